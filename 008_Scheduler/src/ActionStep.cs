using System;
using Solrovan;
using Solrovan.Actions;
using D3API.Common.Action;

namespace Scheduler
{
    /// <summary>
    /// An action the scheduler can put in a step, as one of the "ScheduledTasks" extenders offers
    /// it.
    /// </summary>
    internal class ActionInfo
    {
        public ActionInfo(DelegateAction action)
        {
            Action = action;
        }

        public DelegateAction Action { get; private set; }
        public string UID { get { return Action.UID; } }
    }

    /// <summary>
    /// An action with its own arguments and the progress callback of its current run.
    /// </summary>
    internal class ActionWithArgs
    {
        public ActionWithArgs(DelegateAction action, object args)
        {
            Action = action;
            Args = args;
            ProgressCallback = new StepProgress();
        }

        public DelegateAction Action { get; private set; }
        public object Args { get; private set; }
        public IProgressCallback ProgressCallback { get; private set; }

        public void Do()
        {
            Action.Do(null, Args, ProgressCallback);
        }

        /// <summary>
        /// A copy with its own arguments and a fresh progress callback.
        /// </summary>
        public ActionWithArgs Clone()
        {
            var args = Args as ICloneable;
            return new ActionWithArgs(Action, args == null ? Args : args.Clone());
        }

        private class StepProgress : IProgressCallback
        {
            public string Status { get; set; }
            public string Title { get; set; }
            public string Text { get; set; }
            public double From { get; set; }
            public double To { get; set; }
            public double Position { get; set; }
            public double Progress { get { return this.Percent(); } }
            public ICancellable Cancellable { get; set; }
        }
    }

    /// <summary>
    /// One step of a task: an action with its arguments, the rule for going on after it, and the
    /// result of its last run.
    /// </summary>
    internal class ActionStep
    {
        public ActionStep(ActionWithArgs action, NextStepCondition condition, string title)
        {
            Action = action;
            StepCondition = condition;
            Title = title;
        }

        public string Title { get; set; }
        public ActionWithArgs Action { get; private set; }
        public NextStepCondition StepCondition { get; set; }

        /// <summary>
        /// The title of the step's action.
        /// </summary>
        public string Type { get { return Action.Action.Title; } }

        /// <summary>
        /// The step of the stored task that this running copy was made from.
        /// </summary>
        public ActionStep SourceStep { get; set; }

        public DateTime LastDoneTime { get; set; }
        public ActionResultException LastResult { get; set; }

        public bool MailSendOnSuccess { get; set; }
        public bool MailSendOnFail { get; set; }

        public ActionStep Clone()
        {
            return new ActionStep(Action.Clone(), StepCondition, Title)
            {
                MailSendOnSuccess = MailSendOnSuccess,
                MailSendOnFail = MailSendOnFail,
            };
        }
    }

    /// <summary>
    /// The result of a run that was cancelled.
    /// </summary>
    internal class CancelTaskException : ActionResultException
    {
        public CancelTaskException() : base(false, Properties.Scheduler.txt_Cancelled_by_user) { }
    }
}
