/*
 * Drives the task scheduler entirely through its settings. Each test writes task and step nodes
 * under the manager's shared Tasks node, then creates the manager plugin and picks the task from
 * its Tasks list. Runs are started with RunTask and polled until ActiveRuns drops to zero. They
 * are judged by each step's LastResult and the task's result column. The constructor empties the
 * Tasks node so tasks from other tests are not picked up, and Dispose shuts the manager down so no
 * run outlives its test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Scheduler;
using Solrovan;
using Solrovan.Actions;
using Solrovan.Email;
using Solrovan.Plugins;
using SmtpStandIn;
using SolrovanHost;
using Tests.Host;
using Xunit;

namespace Tests.Scheduler
{
    /// <summary>
    /// Tasks of the demo actions, kept in the manager's settings node and run through the manager
    /// in the host's environment.
    /// </summary>
    public class SchedulerTests : IDisposable
    {
        /// <summary>
        /// Used as step actions: Log for quick steps, Work for long steps that can be cancelled,
        /// MainThread for steps that run on the host's main thread.
        /// </summary>
        private const string Log = "TaskSchedulerTestAction.TestAct1";
        private const string Work = "TaskSchedulerTestAction.TestAct2";
        private const string MainThread = "TaskSchedulerTestAction.TestAct3";

        private readonly PluginSite _site;
        private readonly IValueContainer _tasks;
        /// <summary>
        /// Stays null until Start runs, which is why Dispose uses the null-conditional call.
        /// </summary>
        private TaskSchedulerManager _manager;

        public SchedulerTests()
        {
            _site = new PluginSite(TestHost.Environment, typeof(TaskSchedulerManager));
            _tasks = _site.GetSettingsNode(SettingsScope.PluginShared).CreateNode("Tasks");
            ((IValueContainerEditable) _tasks).DeleteAllNodes();
        }

        public void Dispose()
        {
            _manager?.Shutdown();
        }

        /// <summary>
        /// Writes a task into the settings node; a step is (action, condition, duration of the
        /// demo action in ms).
        /// </summary>
        private IValueContainer AddTask(string uid, params (string action, string condition, int duration)[] steps)
        {
            // Steps are numbered from 1, so the second step of task "rules" lands at Steps\2. The
            // duration and message go under the step's Args for the demo action to read.
            IValueContainer task = _tasks.CreateNode(uid);
            task.SetValue("Title", uid);
            for (int i = 0; i < steps.Length; i++)
            {
                IValueContainer step = task.CreateNode("Steps\\" + (i + 1));
                step.SetValue("Title", "Step " + (i + 1));
                step.SetValue("Action", steps[i].action);
                step.SetValue("StepCondition", steps[i].condition);
                step.SetValue("Args\\ErrorLogMessageText", uid);
                step.SetValue("Args\\TaskDuration_millisec", steps[i].duration);
            }
            return task;
        }

        private ScheduledTask Start(string uid)
        {
            // AddTask has to run first, because the task is looked up in the manager's Tasks right
            // after creation. A second Start replaces the previous manager.
            _manager = (TaskSchedulerManager) SolrovanEnvironment.PluginManagerImpl.CreatePlugin(typeof(TaskSchedulerManager), _site);
            return _manager.Tasks.Single(t => t.UID == uid);
        }

        /// <summary>
        /// Polls every 20 ms and fails the test with "timed out" once the deadline passes (10 s by
        /// default). It never returns without the condition holding.
        /// </summary>
        private static void WaitFor(Func<bool> done, int ms = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(20);
            }
        }

        private static void RunToEnd(TaskSchedulerManager manager, ScheduledTask task)
        {
            // RunTask returns null for a refused run. Asserting here stops WaitFor from seeing
            // zero active runs at once and passing.
            Assert.NotNull(manager.RunTask(task));
            WaitFor(() => task.ActiveRuns == 0);
        }

        // A main-thread step given a negative duration fails (Thread.Sleep rejects it).
        [Theory]
        [InlineData("Success", -5, false)]
        [InlineData("Success", 0, true)]
        [InlineData("Fail", 0, false)]
        [InlineData("Fail", -5, true)]
        [InlineData("Any", -5, true)]
        public void NextStepCondition_DecidesWhetherTheRunGoesOn(string condition, int first_duration, bool second_runs)
        {
            // Trace for ("Fail", -5, true): step 1 fails, and its Fail condition lets the run
            // continue, so step 2 gets a LastResult. The task still reports Failed because step 1
            // failed.
            AddTask("rules", (MainThread, condition, first_duration), (Log, "Any", 0));
            ScheduledTask task = Start("rules");

            RunToEnd(_manager, task);

            List<ActionStep> steps = task.Settings.Steps.ToList();
            bool first_ok = first_duration >= 0;
            Assert.Equal(first_ok, steps[0].LastResult.Success);
            Assert.Equal(second_runs, steps[1].LastResult != null);
            // The result column begins with OK or Failed followed by details, so only the first
            // word is compared.
            Assert.Equal(first_ok ? "OK" : "Failed", task.LastResultCol.Split(' ')[0]);
            if (!first_ok)
                Assert.Contains(string.Format(TaskInProgress.fmt_StepFailed, "Step 1", ""), task.LastResultCol);
        }

        [Fact]
        public void MainThreadStep_WaitsForTheMainThread()
        {
            AddTask("main", (MainThread, "Any", 0));
            ScheduledTask task = Start("main");
            using (var gate = new ManualResetEventSlim())
            {
                // The posted callback blocks the main thread until the gate opens. For 500 ms the
                // main-thread step cannot start and has no result; it runs only after gate.Set.
                TestHost.Environment.MainThreadContext.Post(_ => gate.Wait(), null);
                Assert.NotNull(_manager.RunTask(task));
                Thread.Sleep(500);
                Assert.Null(task.Settings.Steps[0].LastResult);
                gate.Set();
                WaitFor(() => task.ActiveRuns == 0);
            }
            Assert.True(task.Settings.Steps[0].LastResult.Success);
        }

        [Fact]
        public void Cancel_StopsTheRunningStepAndTheSteps()
        {
            AddTask("cancel", (Work, "Any", 20000), (Log, "Any", 0));
            ScheduledTask task = Start("cancel");

            TaskInProgress run = _manager.RunTask(task);
            // Waits until the step's progress callback holds a Cancellable, that is, until the
            // step is actually underway.
            WaitFor(() => run.GetSteps()[0].Action.ProgressCallback.Cancellable != null);
            var started = DateTime.Now;
            run.Cancel();
            WaitFor(() => task.ActiveRuns == 0);

            // The step was set to run for 20 s, so ending within 5 s shows it was interrupted.
            // Step 1 still records a result, and step 2 never starts.
            Assert.True(DateTime.Now - started < TimeSpan.FromSeconds(5));
            Assert.IsType<CancelTaskException>(run.ResultException);
            Assert.NotNull(task.Settings.Steps[0].LastResult);
            Assert.Null(task.Settings.Steps[1].LastResult);
        }

        [Fact]
        public void OvertaskReject_RefusesARunWhileACopyRuns()
        {
            IValueContainer node = AddTask("reject", (Work, "Any", 20000));
            // With parallel runs off and the Reject policy, a second RunTask while one copy runs
            // returns null and leaves ActiveRuns at 1.
            node.SetValue("AllowParallel", false);
            node.SetValue("OvertaskAction", "Reject");
            ScheduledTask task = Start("reject");

            TaskInProgress first = _manager.RunTask(task);
            Assert.Null(_manager.RunTask(task));
            Assert.Equal(1, task.ActiveRuns);

            first.Cancel();
            WaitFor(() => task.ActiveRuns == 0);
            // Once the cancelled run has ended, the same task can be started again.
            Assert.NotNull(_manager.RunTask(task));
        }

        [Fact]
        public void RunNow_SendsTheTemplatedResultMail()
        {
            using (var receiver = new SmtpReceiver(0))
            {
                // The shared sender's port is pointed at the local receiver, which was opened on
                // port 0 so it picks a free port. The old port is kept so it can be put back.
                SmtpParams server = SolrovanEnvironment.EmailSenderImpl.ServerParams;
                ushort port = server.Port;
                server.Port = (ushort) receiver.Port;
                IValueContainer node = AddTask("mailed", (Log, "Any", 0));
                node.SetValue("MailSendOnSuccess", true);
                node.SetValue("MailAddressOnSuccess", "ops@localhost");
                // The expected text shows how placeholders resolve: %ACTION_NAME% becomes the task
                // title and %RESULT% the outcome. %ACTION% becomes the step summary, and an
                // unknown %OTHER% is left as written.
                node.SetValue("MailSubject", "%ACTION_NAME%: %RESULT%");
                node.SetValue("MailBody", "%ACTION%|%ACTION_NAME%|%OTHER%");
                ScheduledTask task = Start("mailed");

                // A run-now action is offered per task, with UID Scheduler.RunNow followed by the
                // task's UID.
                IAction run_now = _manager.GetActionsFor("Extenders").Single(a => a.Info.UID == "Scheduler.RunNow.mailed");
                run_now.Do(null, null);
                WaitFor(() => receiver.Messages.Count == 1);

                ReceivedMessage mail = receiver.Messages[0];
                Assert.Equal(new[] { "ops@localhost" }, mail.To);
                Assert.Contains("\r\nSubject: mailed: OK\r\n", mail.Data);
                // The body holds the Cyrillic titles of the demo actions, so it comes in base64.
                Assert.Contains("Content-Transfer-Encoding: base64", mail.Data);
                // The body starts after the first blank line of the raw message and is
                // base64-encoded UTF-8.
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(mail.Data.Substring(mail.Data.IndexOf("\r\n\r\n") + 4)));
                Assert.Equal("Task Steps count [1] |mailed\nStep[Step 1-Тестовое действие без настройки]:OK\r\n|%OTHER%", body);
                server.Port = port;
            }
        }
    }
}
