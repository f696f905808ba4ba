using System;
using Solrovan;

namespace Scheduler
{
    /// <summary>
    /// A task as the scheduler keeps it: its title, UID and settings with the steps. Each run
    /// works on a copy of the settings and reports back here.
    /// </summary>
    internal class ScheduledTask
    {
        public ScheduledTask(string uid, string title, TaskSettings settings)
        {
            UID = uid;
            Title = title;
            Settings = settings;
        }

        public string UID { get; private set; }
        public string Title { get; set; }

        /// <summary>
        /// The stored settings; edits go here.
        /// </summary>
        public TaskSettings Settings { get; set; }

        /// <summary>
        /// A copy of the settings for one run; its steps link to the stored ones.
        /// </summary>
        public object TunableSettings
        {
            get { return Settings.Clone(); }
        }

        /// <summary>
        /// The result of the last run, as the task list and the result mail show it.
        /// </summary>
        public string LastResultCol { get; private set; }

        /// <summary>
        /// Runs queued or running now.
        /// </summary>
        public int ActiveRuns;

        public void OnBeginExecution(TaskInProgress task)
        {
        }

        public void OnStepBegin(TaskInProgress task, ActionStep step)
        {
        }

        public void OnStepDone(TaskInProgress task, ActionStep step, ActionResultException result)
        {
            ActionStep source = step.SourceStep ?? step;
            source.LastDoneTime = step.LastDoneTime = DateTime.Now;
            source.LastResult = step.LastResult = result;
            new TaskNotify().SendOnEnd(step, Settings);
        }

        public void OnEndExecution(TaskInProgress task)
        {
            LastResultCol = task.ResultException.ToString();
        }
    }
}
