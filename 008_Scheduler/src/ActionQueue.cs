/*
 * Runs tasks one at a time on a dedicated worker thread. QueueTask adds a task under a lock and
 * signals the thread, which then calls DoTask to drain the queue and pass each task to the
 * executor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solrovan.Sys;

namespace Scheduler
{
    internal class ActionQueue
    {
		private Queue<TaskInProgress> Chain = new Queue<TaskInProgress>();
		private TaskThread WorkerThread;
		private AutoResetEvent SignalHandle;
		
		private Action<TaskInProgress, string> TaskExecutor;
		
		public ActionQueue(string thread_name, Action<TaskInProgress, string> task_executor)
		{
			WorkerThread=new TaskThread(thread_name);
			
			TaskExecutor=task_executor;
			
			SignalHandle=WorkerThread.AddEventAction(DoTask);
			
			WorkerThread.Start();
		}

        public string Name
        {
            get { return WorkerThread.Name; }
        }

		public void QueueTask(TaskInProgress act)
		{   lock(Chain)
			{
				Chain.Enqueue(act);
				SignalHandle.Set();
			}
		}
		
		public void Stop()
		{
			WorkerThread.Stop();
		}
		
		private void DoTask()
		{
			// The queue is copied and cleared under the lock, so executors run without holding it
			// and QueueTask never waits on a running task.
			var tasks=new List<TaskInProgress>();
			lock(Chain)
			{	if(Chain.Count==0)
					return;
				tasks.InsertRange(0,Chain);
				Chain.Clear();
			}
			foreach (var task in tasks)
			{
				TaskExecutor(task, this.Name);
			}
		}
    }
}
