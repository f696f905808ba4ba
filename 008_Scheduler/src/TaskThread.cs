/*
 * Wraps one background thread that waits on registered wait handles plus a stop event and runs the
 * action tied to whichever handle is signalled. AddEventAction registers an action and returns a
 * new auto-reset event that callers set to wake the thread. The handle array is rebuilt under the
 * lock on every loop pass, so handles added later are seen on the next wait. A finite WaitTimeout
 * makes the thread call IdleAction when nothing fires. Stop sets the stop event, which runs
 * ExitAction and ends the loop, then waits up to ten seconds for the thread to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovan;
using Solrovan.Sys;

using NetHelpers;

using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Solrovan.Sys;


namespace Scheduler
{
    internal class TaskThread
    {
		private class EvtAct
		{
			public WaitHandle Evt;
			public Action Act;
			public EvtAct(WaitHandle wh, Action act)
			{
				this.Evt=wh;
				this.Act=act;
			}
		}
        private string _Name;
		private Thread ThreadObj;
		/// <summary>
		/// Placed at index 0 of the wait array. WaitAny reports the lowest signalled index, so a
		/// stop request wins over pending task events.
		/// </summary>
		private ManualResetEvent _StopThread = new ManualResetEvent(false);
		private List<EvtAct> TaskEvents = new List<EvtAct>();
        
        /// <summary>
        /// -1 means wait without a timeout, so IdleAction is never called until a non-negative
        /// value is set.
        /// </summary>
        private int _WaitTimeout=-1;

        public ManualResetEvent StopThread
        {
            get { return _StopThread; }
        }

        public int WaitTimeout
        {
            get { return _WaitTimeout; }
            set
            {   lock(TaskEvents)
                {
                    _WaitTimeout = value;
                }
            }
        }

        private Action _ExitAction;
        public Action ExitAction
        {
            get { return _ExitAction; }
            set { lock (TaskEvents) { _ExitAction = value; } }
        }

        private Action _IdleAction;
        public Action IdleAction
        {
            get { return _IdleAction; }
            set { lock (TaskEvents) { _IdleAction = value; } }
        }

        public string Name { get { return _Name; } }


		public TaskThread(string name)
		{
            Solrovan.Sys.DebugLog.Register("Task thread", "Task thread", true);
			_Name = name;
			ThreadObj = new Thread(ThreadBody);
            // The new thread copies the creating thread's cultures, so formatting and resources
            // match the caller.
            ThreadObj.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            ThreadObj.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
		}
		
		public void Start()
		{
			if(!ThreadObj.IsAlive)
				ThreadObj.Start();
		}
		
		public AutoResetEvent AddEventAction(Action action)
		{   lock(TaskEvents)
			{
				var sg=new AutoResetEvent(false);
				TaskEvents.Add(new EvtAct(sg,action));
				return sg;
			}
		}
		
		private void ThreadBody()
		{
            DebugLog.DoDbgLog("Task thread", "Managed thread started",
                         string.Format("ID={0}", System.Threading.Thread.CurrentThread.ManagedThreadId), EVT_LOG_TYPE.Development);
			
			ThreadAction();
            DebugLog.DoDbgLog("Task thread", "Managed thread ended",
                         string.Format("ID={0}", System.Threading.Thread.CurrentThread.ManagedThreadId), EVT_LOG_TYPE.Development);
		}
		
		private void ThreadAction()
		{
			while(true)
			{
				WaitHandle[] evs=null;
				var timeout=-1;
				lock(TaskEvents)
				{
					///Массив событий + событие для остановки потока
					evs=new WaitHandle[TaskEvents.Count+1];
					evs[0]=StopThread;
					var pos=1;
					foreach (var e in TaskEvents)
						evs.SetValue(e.Evt,pos++);
					timeout=_WaitTimeout;
				}
				// Returns 0 for stop, WaitHandle.WaitTimeout when the timeout expires, or 1 to N
				// for the task handle at index i-1.
				var i = WaitHandle.WaitAny(evs, timeout);
				if(i==0)
				{   if (_ExitAction!=null) _ExitAction();
					return;
				}
				if(i==WaitHandle.WaitTimeout)
				{
					if (_IdleAction!=null) _IdleAction();
                    continue;
                }
				
				try
				{	///Выполнить задачу, сопоставленную с событием
					// Entries are only ever added, never removed, so index i-1 still matches the
					// entry used to build the array. A throwing action is logged and the loop
					// keeps running.
					TaskEvents[i-1].Act();
				}
				catch(Exception exc)
				{
                    DebugLog.DoDbgLog("Task thread", "Managed thread action exception",
                        string.Format("ID={0}, Action{1}, Exception:{2}", System.Threading.Thread.CurrentThread.ManagedThreadId, 
				               TaskEvents[i-1].Act.GetType().ToString(), exc.ToString()), EVT_LOG_TYPE.Development);
				}
			}
		}

        public void Stop()
        {
            if (!ThreadObj.IsAlive)
                return;
            StopThread.Set();

            // Waits at most 10 seconds. If the thread is still running after that, the failure is
            // reported but the method does not wait further.
            if (!ThreadObj.Join(10000))
                DigiException.AssertAndLog(string.Format("Can't stop thread {0}. Long wait.", ThreadObj.ManagedThreadId));
        }
    }
}
