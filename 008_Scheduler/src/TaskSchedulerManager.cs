/*
 * Runs scheduled tasks for the plug-in host. On first use it gathers the DelegateAction entries
 * offered through the "ScheduledTasks" extension point, then rebuilds each task and its steps from
 * the shared settings, resolving every step's action by UID. RunTask picks or creates one of the
 * task's ActionQueue objects and counts the run in a per-queue load table. The queue calls back
 * into Execute, which performs the run, sends the end notification and gives the load back. The
 * main menu gets "run now" and mail-settings actions per task. SetSite must come before any other
 * use, and Shutdown stops all queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solrovan;
using Solrovan.Actions;
using Solrovan.Plugins;
using Solrovan.Sys;
using D3API.Common.Action;
using D3API.Common.ValueContainer;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Scheduler
{
    /// <summary>
    /// The scheduler plug-in. It collects the actions of the "ScheduledTasks" extenders, keeps the
    /// scheduled tasks in its settings node and runs them on its action queues. In the main menu
    /// it offers, per task, "run now" and the notification settings.
    /// </summary>
    [Extender("MainMenu")]
    public class TaskSchedulerManager : Plugin.BasePlugin, IActionExtender
    {
        /// <summary>
        /// Set in SetSite and cleared in Shutdown only while it still points at this instance, so
        /// an older instance shutting down never unsets a newer one.
        /// </summary>
        public static TaskSchedulerManager Manager { get; private set; }

        private IExtensionPoint _Point;
        private IExtenderSet _Extenders;
        private List<ActionInfo> _Actions;
        private List<ScheduledTask> _Tasks;
        /// <summary>
        /// Each task's queues in creation order; a task never gets more queues than its parallel
        /// slots. Guarded by the same lock as _QueueLoad.
        /// </summary>
        private readonly Dictionary<ScheduledTask, List<ActionQueue>> _Queues = new Dictionary<ScheduledTask, List<ActionQueue>>();
        /// <summary>
        /// Runs queued or running per queue: RunTask adds one, Execute removes one when the run
        /// ends, and zero marks an idle queue that RunTask reuses first.
        /// </summary>
        private readonly Dictionary<ActionQueue, int> _QueueLoad = new Dictionary<ActionQueue, int>();

        private static IPluginManager PluginManager { get { return SolrovanEnvironment.PluginManagerImpl; } }

        public override void SetSite(IPluginSite environment)
        {
            base.SetSite(environment);
            Manager = this;
            // Registers the "TaskScheduler" log category that the warnings and errors below are
            // written under.
            DebugLog.Register("TaskScheduler", "Task scheduler", true);
            // The extenders of "ScheduledTasks" depend on the manager; exported, they get this one.
            PluginManager.Export(typeof(TaskSchedulerManager), this);
        }

        public override void Shutdown()
        {
            // Stops every queue under the lock RunTask takes, and empties both tables so a later
            // RunTask starts with fresh queues.
            lock (_Queues)
            {
                foreach (ActionQueue q in _QueueLoad.Keys) q.Stop();
                _QueueLoad.Clear();
                _Queues.Clear();
            }
            if (_Extenders != null) _Extenders.Shutdown();
            if (_Point != null) _Point.Shutdown();
            _Extenders = null;
            _Point = null;
            if (Manager == this) Manager = null;
            base.Shutdown();
        }

        /// <summary>
        /// Each access goes to the plug-in-shared settings; every child of "Tasks" is one task,
        /// named by the task UID.
        /// </summary>
        private IValueContainer SettingsNode
        {
            get { return ((IPluginSitePersist) Site).GetSettingsNode(SettingsScope.PluginShared).CreateNode("Tasks"); }
        }

        /// <summary>
        /// The actions the extenders of "ScheduledTasks" offer.
        /// </summary>
        internal List<ActionInfo> Actions
        {
            get { Load(); return _Actions; }
        }

        internal List<ScheduledTask> Tasks
        {
            get { Load(); return _Tasks; }
        }

        /// <summary>
        /// Builds both lists once, on the first read of Actions or Tasks, and a non-null _Tasks
        /// marks loading as done. Actions are collected before tasks because LoadTask resolves each
        /// step's action UID against _Actions. Only DelegateAction results are kept, so other
        /// IAction types an extender returns never become step actions.
        /// </summary>
        private void Load()
        {
            if (_Tasks != null) return;
            _Point = PluginManager.DefineExtensionPoint("ScheduledTasks", typeof(IActionExtender));
            _Extenders = _Point.CreateExtenders(Site.UniqueId);
            _Actions = new List<ActionInfo>();
            foreach (IActionExtender extender in _Extenders)
                foreach (IAction action in extender.GetActionsFor(this))
                    if (action is DelegateAction)
                        _Actions.Add(new ActionInfo((DelegateAction) action));

            _Tasks = new List<ScheduledTask>();
            foreach (IValueContainer node in SettingsNode)
                _Tasks.Add(LoadTask(node));
        }

        /// <summary>
        /// A task node holds the title, the task settings and "Steps": one node per step, in
        /// order, with its title, action UID, condition, mail flags and the action's "Args".
        /// </summary>
        private ScheduledTask LoadTask(IValueContainer node)
        {
            var settings = new TaskSettings();
            // Each task setting keeps its TaskSettings default when the node has no value for it,
            // while the mail fields default to false or null.
            settings.AllowParallel = node.Load("AllowParallel", settings.AllowParallel);
            settings.MaxParallelCount = node.Load("MaxParallelCount", settings.MaxParallelCount);
            settings.OvertaskAction = LoadEnum(node, "OvertaskAction", settings.OvertaskAction);
            settings.Enabled = node.Load("Enabled", settings.Enabled);
            settings.MailSendOnSuccess = node.Load("MailSendOnSuccess", false);
            settings.MailSendOnFail = node.Load("MailSendOnFail", false);
            settings.MailAddressOnSuccess = node.Load<string>("MailAddressOnSuccess", null);
            settings.MailAddressOnFail = node.Load<string>("MailAddressOnFail", null);
            settings.MailSubject = node.Load<string>("MailSubject", null);
            settings.MailBody = node.Load<string>("MailBody", null);

            IValueContainer steps = node.FindNode("Steps");
            if (steps != null)
                foreach (IValueContainer s in steps)
                {
                    string uid = s.Load<string>("Action", null);
                    // A step whose action UID matches no loaded action is logged and skipped, so
                    // the task keeps its remaining steps in their stored order.
                    ActionInfo action = _Actions.FirstOrDefault(a => a.UID == uid);
                    if (action == null)
                    {
                        DebugLog.DoDbgLog("TaskScheduler", "Unknown action", uid, EVT_LOG_TYPE.evlError);
                        continue;
                    }
                    // Args start from the action's defaults and are overwritten from "Args" only
                    // when they can deserialize themselves and that node exists.
                    object args = action.Action.CreateArgs();
                    IValueContainer args_node = s.FindNode("Args");
                    if (args is IVCDeserializable && args_node != null)
                        ((IVCDeserializable) args).LoadFrom(args_node);
                    // The step title falls back to the action's own title, and the condition falls
                    // back to NextStepCondition.Any.
                    ActionStep step = settings.AddStep(null, action, args, s.Load<string>("Title", action.Action.Title),
                                                       LoadEnum(s, "StepCondition", NextStepCondition.Any));
                    step.MailSendOnSuccess = s.Load("MailSendOnSuccess", false);
                    step.MailSendOnFail = s.Load("MailSendOnFail", false);
                }

            // The node name serves as the task UID and, when no title is stored, as the title as
            // well.
            return new ScheduledTask(node.ContainerName, node.Load<string>("Title", node.ContainerName), settings);
        }

        /// <summary>
        /// Enums are stored by name; a missing value yields def, and a stored name the enum lacks
        /// makes Enum.Parse throw an ArgumentException.
        /// </summary>
        private static T LoadEnum<T>(IValueContainer node, string name, T def)
        {
            object v = node.GetValue(name);
            return v == null ? def : (T) Enum.Parse(typeof(T), v.ToString());
        }

        private void SaveTask(ScheduledTask task)
        {
            // Writes the title and task-level settings into the node named by the task UID, which
            // is the node LoadTask reads back; OvertaskAction is written by name so LoadEnum can
            // parse it.
            IValueContainer node = SettingsNode.CreateNode(task.UID);
            TaskSettings s = task.Settings;
            node.SetValue("Title", task.Title);
            node.SetValue("AllowParallel", s.AllowParallel);
            node.SetValue("MaxParallelCount", s.MaxParallelCount);
            node.SetValue("OvertaskAction", s.OvertaskAction.ToString());
            node.SetValue("Enabled", s.Enabled);
            node.SetValue("MailSendOnSuccess", s.MailSendOnSuccess);
            node.SetValue("MailSendOnFail", s.MailSendOnFail);
            node.SetValue("MailAddressOnSuccess", s.MailAddressOnSuccess);
            node.SetValue("MailAddressOnFail", s.MailAddressOnFail);
            node.SetValue("MailSubject", s.MailSubject);
            node.SetValue("MailBody", s.MailBody);
        }

        /// <summary>
        /// Queues a run of the task. Up to MaxParallelCount copies run side by side (one when
        /// parallel runs are not allowed); past that a new run waits in a queue, or is rejected
        /// and null is returned.
        /// </summary>
        internal TaskInProgress RunTask(ScheduledTask task)
        {
            TaskSettings settings = task.Settings;
            // With AllowParallel and MaxParallelCount 3 there are 3 slots; a count of 0 or below
            // still gives 1 through Math.Max.
            int slots = settings.AllowParallel ? Math.Max(1, settings.MaxParallelCount) : 1;
            ActionQueue queue;
            lock (_Queues)
            {
                List<ActionQueue> queues;
                if (!_Queues.TryGetValue(task, out queues))
                    _Queues[task] = queues = new List<ActionQueue>();
                // Example with 3 slots: the first run gets a new queue "#1", a second run while #1
                // is busy gets "#2", and a third gets "#3". A fourth finds no idle queue and no
                // free slot, so it is rejected or added to the least-loaded queue, the earliest
                // one on ties.
                queue = queues.FirstOrDefault(q => _QueueLoad[q] == 0);
                if (queue == null && queues.Count < slots)
                {
                    queue = new ActionQueue(task.UID + " #" + (queues.Count + 1), Execute);
                    queues.Add(queue);
                    _QueueLoad[queue] = 0;
                }
                if (queue == null)
                {
                    if (settings.OvertaskAction == QueuePolicy.Reject)
                    {
                        DebugLog.DoDbgLog("TaskScheduler", "Run rejected", task.Title, EVT_LOG_TYPE.Warning);
                        return null;
                    }
                    queue = queues.OrderBy(q => _QueueLoad[q]).First();
                }
                // Load and ActiveRuns rise inside the lock and before queueing, so a run that ends
                // quickly cannot decrement them first.
                _QueueLoad[queue]++;
                task.ActiveRuns++;
            }
            TaskInProgress run = TaskInProgress.Create(task);
            queue.QueueTask(run);
            return run;
        }

        /// <summary>
        /// Called by an ActionQueue for each run. The finally block gives back the queue load and
        /// ActiveRuns even when Do throws, though no end notification is sent then. The queue is
        /// found again by its name because the callback receives only that.
        /// </summary>
        private void Execute(TaskInProgress run, string queue_name)
        {
            try
            {
                run.Do();
                new TaskNotify().SendOnEnd(run, run.SourceTask.Settings);
            }
            finally
            {
                lock (_Queues)
                {
                    ActionQueue queue = _QueueLoad.Keys.FirstOrDefault(q => q.Name == queue_name);
                    if (queue != null) _QueueLoad[queue]--;
                    run.SourceTask.ActiveRuns--;
                }
            }
        }

        /// <summary>
        /// Runs a step's action on the main thread and hands back its result.
        /// </summary>
        internal void DoInMainThread(ActionWithArgs action, out ActionResultException result)
        {
            ActionResultException r = null;
            // The outcome is copied out through r after Send returns. An ActionResultException is
            // passed on as is, any other exception is wrapped with its message, and success leaves
            // result null.
            PluginManager.MainThreadContext.Send(_ =>
            {
                try { action.Do(); }
                catch (ActionResultException e) { r = e; }
                catch (Exception e) { r = new ActionResultException(e.Message, e); }
            }, null);
            result = r;
        }

        public IEnumerable<IAction> GetActionsFor(object any_object)
        {
            var actions = new List<IAction>();
            // Only the menu's "Extenders" target, matched by its ToString text, gets actions; null
            // or any other target gets an empty list.
            if (any_object == null || any_object.ToString() != "Extenders") return actions;
            foreach (ScheduledTask task in Tasks)
            {
                // Each loop pass takes its own copy, so every lambda keeps its own task instead of
                // sharing the loop variable.
                ScheduledTask t = task;
                // Action UIDs join a fixed prefix with the task UID, "Scheduler.RunNow." or
                // "Scheduler.Notify." followed by the UID, so they stay unique per task.
                actions.Add(new DelegateAction(null, (a, target, args) => RunTask(t), null, "Scheduler.RunNow." + t.UID,
                    Properties.Scheduler.txt_DoNow + ": " + t.Title, Properties.Scheduler.msg_TaskStartedDirectlyFromTaskManager));
                actions.Add(new DelegateAction(null, (a, target, args) => EditNotify(t), null, "Scheduler.Notify." + t.UID,
                    Properties.Scheduler.btn_SetUpMail + ": " + t.Title, Properties.Scheduler.mail_Settings));
            }
            return actions;
        }

        private void EditNotify(ScheduledTask task)
        {
            // The dialog edits the task's own TaskSettings, and the task is saved only when the
            // dialog closes with OK.
            using (var wnd = new NotifySettingsWnd(task.Settings))
                if (wnd.ShowDialog() == DialogResult.OK)
                    SaveTask(task);
        }
    }
}
