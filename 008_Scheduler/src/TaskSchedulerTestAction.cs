/*
 * Plugin that offers three test actions to the scheduler. One writes only a warning to the debug
 * log. One sleeps for a configured time in steps while reporting progress and checking for
 * cancellation. One carries a Main thread requirement and sleeps in a single call. The two
 * configurable actions share a nested argument class that the host creates through CreateTestArgs
 * and that can be loaded, saved and cloned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovan;
using Solrovan.Sys;
using Solrovan.Actions;
using Solrovan.Plugins;
using D3API;
using D3API.Common;
using D3API.Common.Action;
using D3API.Common.ValueContainer;

[Extender("ScheduledTasks")]
[DependsFrom(typeof(Scheduler.TaskSchedulerManager))]
public class TaskSchedulerTestAction : Plugin.BasePlugin, IActionExtender
{
	public virtual IEnumerable<IAction> GetActionsFor(object any_object)
	{
		return new List<IAction>()
		{ 
			new DelegateAction(null, TestAction1, null, 
			   GetType().ToString() + ".TestAct1",
			   "Тестовое действие без настройки",
			   "Печатает текст 'Test task' в окно ошибок"),

			new DelegateAction(null, TestAction2, CreateTestArgs, 
			   GetType().ToString() + ".TestAct2",
			   "Тестовое действие с настройкой и прогрессом",
			   "Печатает указанный текст. Выполняется указанное время."),

			new DelegateAction(null, TestAction3, CreateTestArgs, 
			   GetType().ToString() + ".TestAct3",
			   "Тестовое действие с настройкой. Главный поток.",
			   "Печатает указанный текст. Выполняется указанное время.")
		};
	}

	private void TestAction1(IAction act, Object obj, object param)
	{
		DebugLog.DoDbgLog("Main", "TestAct1", "Test task", EVT_LOG_TYPE.Warning);
	}

	private void TestAction2(IAction act, Object obj, object param, IProgressCallback ipc)
	{
		var a=(TaskSchedulerTestActionArgs)param;
		var pcb=new ProgressCallbackProxy(ipc);
		pcb.From=0;
		// Progress runs from 0 to the duration in milliseconds, so Position can be set directly to
		// elapsed time.
		pcb.To=a.TaskDuration_millisec;
		pcb.Cancellable=new CancellableImpl();

		DebugLog.DoDbgLog("Main", "TestAct2", a.ErrorLogMessageText+":START",EVT_LOG_TYPE.DEBUG);
        var i = 0;
		while(i<a.TaskDuration_millisec)
		{
            // Sleeps in steps of at most 500 ms. For a duration of 1200 the steps are 500, 500 and
            // 200, and Position goes to 500, 1000 and 1200.
            var dt = Math.Min(500, a.TaskDuration_millisec-i);
			System.Threading.Thread.Sleep(dt);
			
			// Cancellation is checked only after each sleep, so it can take up to 500 ms to be
			// noticed, and Position keeps its last value when the loop breaks.
			if(pcb.IsCancelled())
			{
				DebugLog.DoDbgLog("Main", "TestAct2", "Cancelled by user!", EVT_LOG_TYPE.DEBUG);
				break;
			}
            i+= dt;
			pcb.Position=i;
		}
		
		DebugLog.DoDbgLog("Main", "TestAct2", a.ErrorLogMessageText+":END",EVT_LOG_TYPE.DEBUG);
	}

	[Requirement("Thread", "Main")]
	private void TestAction3(IAction act, Object obj, object param)
	{
		var a=(TaskSchedulerTestActionArgs)param;
		DebugLog.DoDbgLog("Main", "TestAct3", a.ErrorLogMessageText+":START",EVT_LOG_TYPE.DEBUG);
		
		// Unlike TestAction2, this blocks for the whole duration in one call, with no progress
		// reporting or cancellation check.
		System.Threading.Thread.Sleep(a.TaskDuration_millisec);
		
		DebugLog.DoDbgLog("Main", "TestAct3", a.ErrorLogMessageText+":END",EVT_LOG_TYPE.DEBUG);
	}
	
	private ICloneable CreateTestArgs(IAction act)
	{
	   return new TaskSchedulerTestActionArgs();
	}
	
	class TaskSchedulerTestActionArgs : IVCSerializable, IVCDeserializable, ICloneable
	{
		public string ErrorLogMessageText{get;set;}

		public Int32 TaskDuration_millisec{get;set;}
		public TaskSchedulerTestActionArgs()
		{
            // A fresh instance starts with an empty text, while LoadFrom falls back to "Test task"
            // and 0 for values it does not load.
            ErrorLogMessageText = "";
		}
		public virtual void LoadFrom(IValueContainer src)
		{
            ErrorLogMessageText = VCLoader.Load<string>(src, "ErrorLogMessageText", "Test task");
            TaskDuration_millisec = VCLoader.Load<Int32>(src, "TaskDuration_millisec", 0);
		}
		public virtual void SaveTo(IValueContainer src, ISerializeOptions opt)
		{
            src.SetValue("ErrorLogMessageText", ErrorLogMessageText);
            src.SetValue("TaskDuration_millisec", TaskDuration_millisec);
		}
		public object Clone()
		{
			// Both properties are copied into a new instance. The string is immutable, so sharing
			// it between copies is harmless.
			return new TaskSchedulerTestActionArgs(){ErrorLogMessageText=this.ErrorLogMessageText,
			       TaskDuration_millisec=this.TaskDuration_millisec};
		}
	}
}
