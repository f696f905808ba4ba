/*
 * Runs one scheduled task's ordered list of action steps and reports progress back to the
 * ScheduledTask it was created from. Create copies the source's settings, title and UID, and Do
 * calls DoStep repeatedly until the step index moves past the last step. Each step runs either
 * through the manager's main-thread path or directly, and its outcome, together with the step's
 * next-step condition, decides whether the next step runs or the run ends at once. Step outcomes
 * are merged into ResultException, and cancellation sets a CancelTaskException instead. Log lines
 * carry a per-instance serial number taken from a shared static counter.
 */
using System;
using System.Linq;
using Solrovan;
using Solrovan.Actions;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Scheduler {

    //---------------------------------------------------------------------------
    internal class TaskInProgress : CancellableImpl {
        //-----------------------------------------------------------------------
        static int TotalSerialNumber = 0;
        //-----------------------------------------------------------------------
        int SerialNumber;
        //-----------------------------------------------------------------------
        public  ScheduledTask SourceTask;
        string SourceTaskTitle;
        string SourceTaskUID;
        //-----------------------------------------------------------------------
        protected TaskSettings Settings;
        //-----------------------------------------------------------------------
        int StepIndex;
        /// <summary>
        /// Returns null whenever the index is out of range, for example after a jump to the end, so
        /// callers such as OnCancel can test for null instead of checking bounds.
        /// </summary>
        ActionStep StepToDo {
            get { return (StepIndex >= 0 &&
                          StepIndex < Settings.Steps.Count)
                       ? Settings.Steps[StepIndex] : null; }
        }
        public int StepCount { get { return Settings.Steps.Count; } }
        /// <summary>
        /// Builds a new list holding the same step objects, so adding to or removing from the
        /// returned list leaves the settings untouched.
        /// </summary>
        public List<ActionStep> GetSteps () {
            return new List<ActionStep> ((IEnumerable<ActionStep>) Settings.Steps);
        }
        //-----------------------------------------------------------------------
        bool Ended { get { return StepIndex >= Settings.Steps.Count; } }
        //-----------------------------------------------------------------------
        public ActionResultException   ResultException;
        public int                     SuccessedCount;
        public int                     FailCount;
        //-----------------------------------------------------------------------
        public bool                    Successed {
            // Also true before any step has finished, while ResultException is still null.
            get { return (ResultException == null) || ResultException.Success; }
        }
        //-----------------------------------------------------------------------
        protected void OnCancel () {
            // Stops only the step currently running, through its progress callback; after the run
            // has ended there is no current step, so nothing happens.
            if (StepToDo == null)  return;

            if (StepToDo.Action != null && StepToDo.Action.ProgressCallback != null) {
                StepToDo.Action.ProgressCallback.Cancel ();
                return;
            }
        }
        //-----------------------------------------------------------------------
        ObjectCounter<TaskInProgress>   RuntimeCounter = new ObjectCounter<TaskInProgress> ();
        //-----------------------------------------------------------------------
        private TaskInProgress () {
            // Hooks the base class's cancel action so that a cancel request also reaches the
            // running step.
            OnCancelAction = OnCancel;
            // Interlocked keeps the numbers distinct when instances are created concurrently; the
            // first instance gets 1.
            SerialNumber = System.Threading.Interlocked.Increment (ref TotalSerialNumber);
        }
        //-----------------------------------------------------------------------
        public static TaskInProgress Create (ScheduledTask source) {
            // The constructor is private, so this factory is the only way to build an instance;
            // title and UID are copied for use in log lines.
            return new TaskInProgress {
                SourceTask  = source,
                Settings    = (TaskSettings) source.TunableSettings,
                SourceTaskTitle = source.Title,
                SourceTaskUID   = source.UID,
            };
        }
        //-----------------------------------------------------------------------
        public static string fmt_StepFailed = Scheduler.Properties.Scheduler.fmt_StepFailed;

        //-----------------------------------------------------------------------
        protected void OnBeginExecution () {
            Log ("Task begins");
            SourceTask.OnBeginExecution (this);
        }
        protected void OnStepBegin () {
            SourceTask.OnStepBegin (this, StepToDo);
        }
        protected void OnStepDone (ActionResultException result) {
            string result_text = result.ToString ();

            if (result.Success) {
                SuccessedCount++;
                // The log shows steps counted from one, so index 0 appears as "Step:1".
                string step_name = string.Format ("({0}) Step:{1} {2}", SerialNumber, 1 + StepIndex, StepToDo.Title);
                Solrovan.Sys.DebugLog.DoDbgLog ("TaskScheduler", "Task step", step_name, Solrovan.Sys.EVT_LOG_TYPE.evlInformation);

                // A successful step keeps the previous success flag and appends its own message on
                // a new line: a previous "A" and a step message "B" give "A\nB", with the earlier
                // result passed as the third argument.
                string result_message = ResultException == null ? "" : ResultException.Message;
                bool   result_success = ResultException == null || ResultException.Success;
                if (!string.IsNullOrEmpty (result_message)) result_message += "\n";
                result_message +=  result.Message;

                ResultException = new ActionResultException (result_success, result_message, ResultException);
            }
            else {
                string result_message = ResultException == null ? "" : ResultException.Message;

                // The failure text is formatted from the step title and the step's message, then
                // appended to the earlier messages in the same way as on the success path.
                string error_message = string.Format (
                    fmt_StepFailed,
                    StepToDo.Title, result.Message
                    );
                if (!string.IsNullOrEmpty (result_message)) result_message += "\n";
                result_message +=  error_message;

                // The failed step's own exception is passed as the second argument of the new
                // accumulated result.
                ResultException = new ActionResultException (result_message, result);

                FailCount++;
                string fail_text = string.Format ("({0}) Step:{1} {2}. Exception:{3}", SerialNumber, StepIndex + 1, StepToDo.Title, result_text);
                Solrovan.Sys.DebugLog.DoDbgLog ("TaskScheduler", "Task step failed", fail_text, Solrovan.Sys.EVT_LOG_TYPE.evlError);
            }
            
            // Called before StepIndex advances, so StepToDo still refers to the step that just
            // finished.
            SourceTask.OnStepDone (this, StepToDo, result);
        }
        protected void OnEndExecution () {
            SourceTask.OnEndExecution (this);
            Log ("Task ends", string.Format ("OK:{0}, Failed:{1}", SuccessedCount, FailCount));
            RuntimeCounter.Dispose ();
        }
        //-----------------------------------------------------------------------
        public void Do () {
            // With no steps, DoStep would never run and begin/end would never be reported, so both
            // are reported here around a success result.
            if (Settings.Steps.Count == 0) {
                OnBeginExecution ();
                if (ResultException == null)  ResultException = new ActionResultException (true, "");
                OnEndExecution ();
                return;
            }
            while (!Ended) {
                DoStep ();
            }
        }
        void DoStep () {
            // StepIndex starts at 0 as the int default, so the first DoStep call reports the start
            // of the run.
            if (StepToDo != null && StepToDo == Settings.Steps.First ()) {
                OnBeginExecution ();
            }

            // A cancel seen before the step starts skips OnStepBegin and ends the run; moving the
            // index to Count makes Ended true, so Do's loop stops.
            if (IsCancelRequested) {
                StepIndex = Settings.Steps.Count;
                ResultException = new CancelTaskException ();
                OnEndExecution ();
                return;
            }
            OnStepBegin ();

            ActionResultException result = null;
            try {
                try {
                    // Main-thread actions return their result through the out parameter; other
                    // actions report failure by throwing, and those exceptions are caught below.
                    if (StepToDo.Action.Action.IsMainThread) {
                        TaskSchedulerManager.Manager.DoInMainThread (StepToDo.Action, out result);
                    }
                    else {
                        StepToDo.Action.Do ();
                    }
                }
                catch (ActionResultException e) {
                    result = e;
                }
                catch (Exception e) {
                    // Any other exception becomes a result built from its message, so one faulting
                    // step still flows through the step-condition logic.
                    result = new ActionResultException (e.Message, e);
                }
            }
            finally {
                // A step that returned nothing and threw nothing counts as a success with an empty
                // message.
                if (result == null)  result = new ActionResultException (true, "");

                bool us_success = result.Success;
                bool exit       = false;
                // Fail means continue only after a failure, and Success means continue only after
                // a success; any other condition always continues. A failing step marked Success
                // sets exit, and the remaining steps are skipped.
                switch (StepToDo.StepCondition) {
                    case NextStepCondition.Fail    : exit = us_success;  break;
                    case NextStepCondition.Success : exit = !us_success; break;
                }

                OnStepDone (result);
                // Read after OnStepDone, so a cancel raised during the step or its callbacks still
                // prevents the following steps.
                bool cancel_requested = IsCancelRequested;
                if (cancel_requested)  exit = true;

                if (exit) {
                    StepIndex = Settings.Steps.Count;
                }
                else {
                    StepIndex++;
                }

                // The end of the run is reported once, and a cancel replaces whatever result had
                // been merged so far.
                if (Ended) {
                    if (cancel_requested) {
                        ResultException = new CancelTaskException ();
                    }
                    else if (ResultException == null) {
                        ResultException = new ActionResultException (true, "");
                    }
                    OnEndExecution ();
                }
            }
        }
        //-----------------------------------------------------------------------
        public bool            IsSequental { get { return !Settings.AllowParallel; } }
        /// <summary>
        /// Always the opposite of IsSequental; both read AllowParallel.
        /// </summary>
        public bool            IsParallel { get { return Settings.AllowParallel; } }
        //-----------------------------------------------------------------------
        public void Log (string type, Solrovan.Sys.EVT_LOG_TYPE rec_type = Solrovan.Sys.EVT_LOG_TYPE.evlInformation) {
            // Produces a name such as "(3) Title (UID)" under the "TaskScheduler" source.
            string task_name = string.Format (
                "({0}) {1} ({2})",
                SerialNumber, SourceTaskTitle, SourceTaskUID
                );

            Solrovan.Sys.DebugLog.DoDbgLog ("TaskScheduler", type, task_name, rec_type);
        }
        public void Log (string type, string text, Solrovan.Sys.EVT_LOG_TYPE rec_type = Solrovan.Sys.EVT_LOG_TYPE.evlInformation) {
            // Like the other overload, but appends the text after the UID, as in the "OK:n,
            // Failed:m" summary written at the end of a run.
            string task_name = string.Format (
                "({0}) {1} ({2}) {3}",
                SerialNumber, SourceTaskTitle, SourceTaskUID, text
                );

            Solrovan.Sys.DebugLog.DoDbgLog ("TaskScheduler", type, task_name, rec_type);
        }
    }
    //---------------------------------------------------------------------------
}
