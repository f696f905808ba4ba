/*
 * Tests the host's plugin, event and schedule services against the shared TestHost environment.
 * Three small plugins are fixtures: SettingsPlugin keeps its site for settings access, and
 * BaseService and DependentExtender record creation in static fields to show a dependency is
 * created before its extender and then reused. The event tests fire and send events through the
 * event manager, checking the sender filter, delivery on the UI thread and a synchronous answer.
 * The schedule test writes a day file, edits a block under an exclusive open, and reads the saved
 * result back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Solrovan;
using Solrovan.Actions;
using Solrovan.AirSchedule;
using Solrovan.Events;
using Solrovan.Plugins;
using Solrovan.Sys;
using SolrovanHost;
using Xunit;

namespace Tests.Host
{
    /// <summary>
    /// Keeps the site given in SetSite so tests can reach its settings nodes and UniqueId.
    /// </summary>
    public class SettingsPlugin : IBasePlugin
    {
        public IPluginSite Site;
        public void SetSite(IPluginSite environment) { Site = environment; }
        public void Shutdown() { }
    }

    public class BaseService : IBasePlugin
    {
        /// <summary>
        /// Static, so it counts across tests and plugin managers; the test compares against a
        /// snapshot rather than an absolute number.
        /// </summary>
        public static int Created;
        /// <summary>
        /// Appending to DependentExtender.Log puts both plugins' creations in one ordered log.
        /// </summary>
        public void SetSite(IPluginSite environment) { Created++; DependentExtender.Log += "service;"; }
        public void Shutdown() { }
    }

    /// <summary>
    /// Registered for the HostTestPoint point and depending on BaseService, so BaseService's
    /// SetSite is expected to run before this one's.
    /// </summary>
    [Extender("HostTestPoint")]
    [DependsFrom(typeof(BaseService))]
    public class DependentExtender : IBasePlugin, IActionExtender
    {
        /// <summary>
        /// Static; the extension point test resets it before use.
        /// </summary>
        public static string Log = "";
        public void SetSite(IPluginSite environment) { Log += "extender;"; }
        public void Shutdown() { }
        public System.Collections.Generic.IEnumerable<IAction> GetActionsFor(object target) { return new IAction[0]; }
    }

    public class HostTests
    {
        [Fact]
        public void PluginSettings_SurviveSaveAndReload()
        {
            HostEnvironment env = TestHost.Environment;
            // A new GUID each run, so a settings file left from an earlier run cannot make the
            // check pass.
            string text = Guid.NewGuid().ToString();
            var first = (SettingsPlugin)SolrovanEnvironment.PluginManagerImpl.CreatePlugin(typeof(SettingsPlugin), null);
            // The user-scope node is cleared right after this, so leftovers cannot change the
            // child list asserted later.
            var node = ((IPluginSitePersist)first.Site).GetSettingsNode(SettingsScope.User);
            ((IValueContainerEditable)node).DeleteAllNodes();
            // Backslash-separated paths create nested nodes, here a, then b under it, holding
            // value c.
            node.SetValue("a\\b\\c", text);
            node.SetValue("a\\count", 7);
            node.SetValue("a\\gone", "x");
            // Creates an empty node; it still shows up later as the child list under list.
            node.CreateNode("list\\one");
            ((IValueContainerEditable)node).DeleteValue("a\\gone");
            // The second instance sees only what this shutdown sequence persisted to the user
            // settings file.
            first.Shutdown();
            first.Site.OnShutdownPlugin();

            // Created through env.PluginManager, it gets a new site with a different UniqueId but
            // reads the same file, whose path depends only on the user login and plugin type name.
            var second = (SettingsPlugin)env.PluginManager.CreatePlugin(typeof(SettingsPlugin), null);
            Assert.NotEqual(first.Site.UniqueId, second.Site.UniqueId);
            var back = ((IPluginSitePersist)second.Site).GetSettingsNode(SettingsScope.User);
            Assert.NotSame(node, back);
            Assert.Equal(text, back.GetValue("a\\b\\c"));
            Assert.Equal(7, back.GetValue("a\\count"));
            Assert.Null(back.GetValue("a\\gone"));
            // Children come back in the order a, list; the deleted a\gone value reads back as
            // null.
            Assert.Equal(new[] { "a", "list" }, back.Cast<IValueContainer>().Select(n => n.ContainerName));
            Assert.Equal("one", back.FindNode("list").Cast<IValueContainer>().Single().ContainerName);
            // Shared settings are another file.
            Assert.Null(((IPluginSitePersist)second.Site).GetSettingsNode(SettingsScope.Global).GetValue("a\\b\\c"));
            Assert.True(File.Exists(Path.Combine(env.SettingsFolder, "users", Administration.CurrentUser.Login, typeof(SettingsPlugin).FullName + ".xml")));
        }

        [Fact]
        public void Extenders_GetTheirDependencyCreatedFirstAndExported()
        {
            // A fresh manager scanning this test assembly, so HostTestPoint finds
            // DependentExtender.
            var manager = new PluginManager(TestHost.Environment, TestHost.Environment.MainThreadContext, typeof(HostTests).Assembly);
            int created = BaseService.Created;
            IExtensionPoint point = manager.DefineExtensionPoint("HostTestPoint", typeof(IActionExtender));
            DependentExtender.Log = "";
            // Log order "service;extender;" shows the dependency was created first.
            Assert.Single(point.CreateExtenders("one").Cast<DependentExtender>());
            Assert.Equal("service;extender;", DependentExtender.Log);
            // ImportOne hands out the BaseService created as the dependency.
            Assert.IsType<BaseService>(manager.ImportOne(typeof(BaseService)));
            point.CreateExtenders("two");
            // The second CreateExtenders reuses that instance: Created rose by one overall, not
            // two.
            Assert.Equal(created + 1, BaseService.Created);
            point.Shutdown();
        }

        [Fact]
        public void FiredEvent_ReachesMainThreadSubscriber()
        {
            HostEnvironment env = TestHost.Environment;
            IEvent received = null;
            Thread on = null;
            using (var done = new ManualResetEventSlim())
            {
                // Delivered on the "MAIN_THREAD" context; the handler records event and thread and
                // returns null as no answer.
                var receiver = new DelegateEventReceiver(e => { received = e; on = Thread.CurrentThread; done.Set(); return null; }, null, "MAIN_THREAD");
                // Subscribed to HOST_TEST from test-sender only; the event from someone-else fired
                // first must be rejected by that filter.
                receiver.Subscribe("HOST_TEST", null, "test-sender", null);
                IEvent other = EventManager.CreateDigiEvent();
                other.Type = "HOST_TEST";
                other.Sender = "someone-else";
                D23Environment.EventManagerImpl.FireEvent(other);
                IEvent evt = EventManager.CreateDigiEvent();
                evt.Type = "HOST_TEST";
                evt.Sender = "test-sender";
                evt.SetValue("payload\\n", 5);
                D23Environment.EventManagerImpl.FireEvent(evt);
                // Delivery is asynchronous, so this waits up to 10 s.
                Assert.True(done.Wait(10000));
                receiver.Disconnect();
            }
            Assert.Equal("test-sender", received.Sender);
            Assert.Equal(5, received.GetValue("payload\\n"));
            // The handler must have run on the host's UI thread.
            Assert.Same(TestHost.UiThread, on);
        }

        [Fact]
        public void SentEvent_ReturnsTheAnswerFromAWorkerThread()
        {
            HostEnvironment env = TestHost.Environment;
            var receiver = new DelegateEventReceiver(e =>
            {
                IEvent answer = EventManager.CreateDigiEvent();
                answer.SetValue("result", (int)e.GetValue("arg") * 2);
                return answer;
            });
            // Subscribed by receiver name "calc", which SendEvent targets through evt.Receiver.
            receiver.Subscribe("HOST_SEND", "calc", null, null);
            IEvent evt = EventManager.CreateDigiEvent();
            evt.Type = "HOST_SEND";
            evt.Receiver = "calc";
            evt.SetValue("arg", 21);
            // The answer comes back from SendEvent itself: arg 21 doubled gives 42.
            Assert.Equal(42, D23Environment.EventManagerImpl.SendEvent(evt).GetValue("result"));
            receiver.Disconnect();
            // After Disconnect no receiver matches, and SendEvent returns null.
            Assert.Null(D23Environment.EventManagerImpl.SendEvent(evt));
        }

        [Fact]
        public void ScheduleEdit_IsSavedAndReadBack()
        {
            HostEnvironment env = TestHost.Environment;
            var folder = (ScheduleFolder)ScheduleManager.GetDefaultSchedule();
            var date = new DateTime(2030, 1, 2);
            // A commercial block (type 1) holding one 20000 element and a second block with
            // realsize 590000 are written straight into the day file.
            File.WriteAllText(folder.FileFor(date),
                "<schedule date='2030-01-02'>" +
                "<block type='1' time='3600000' size='60000' name='Ads' file='ads.blk'><element id='1' plansize='20000' name='Spot' /></block>" +
                "<block type='0' time='3660000' size='600000' realsize='590000' name='Music' file='music.blk' />" +
                "</schedule>");

            using (ISchedule sch = folder.OpenScheduleExclusive(date))
            {
                // While the exclusive open is held, a second exclusive open returns null.
                Assert.Null(folder.OpenScheduleExclusive(date));
                var block = sch.Blocks.Cast<IScheduleBlock>().First(b => b.Type == ScheduleBlockTypes.COMMERCIAL);
                var ed = (IScheduleBlockEditable)block;
                // This edit inserts a 30000 pause at the front and grows the block from 60000 to
                // 90000; EndEdit commits both.
                Assert.True(ed.BeginEdit(new FileEditInfo { Operation = "test", Reason = "System", Comment = "pause" }));
                IMediaElem pause = MdbEngine.CreateNewMediaElem();
                pause.Name = "PAUSE";
                pause.PhonoType = PhonoTypes.PHONO_PAUSE;
                pause.PlanSize = 30000;
                ed.InsertElement(pause, 0, 0);
                block.Size = 90000;
                ed.EndEdit();

                // A second edit removes an element and sets size 1, but CancelEdit discards both,
                // leaving size 90000 and two elements.
                Assert.True(ed.BeginEdit(null));
                ed.RemoveElement(1);
                block.Size = 1;
                ed.CancelEdit();
                Assert.False(ed.IsEdit());
                Assert.Equal(90000, block.Size);
                Assert.Equal(2, block.Elements.Cast<object>().Count());
            }

            using (ISchedule sch = folder.OpenSchedule(date))
            {
                var blocks = sch.Blocks.Cast<IScheduleBlock>().ToList();
                Assert.Equal(2, blocks.Count);
                Assert.Equal(90000, blocks[0].Size);
                // RealSize 50000 is the planned sizes of the block's elements, 30000 for the pause
                // plus 20000 for the spot.
                Assert.Equal(50000, blocks[0].RealSize);
                Assert.Equal(new[] { "PAUSE", "Spot" }, blocks[0].Elements.Cast<IMediaElem>().Select(e => e.Name));
                Assert.Equal(PhonoTypes.PHONO_PAUSE, blocks[0].Elements.Cast<IMediaElem>().First().PhonoType);
                Assert.Equal(590000, blocks[1].RealSize);
                // A schedule opened without exclusivity refuses BeginEdit.
                Assert.False(((IScheduleBlockEditable)blocks[0]).BeginEdit(null));
            }
            // Disposing the earlier exclusive open released it, so opening exclusively works
            // again.
            using (ISchedule again = folder.OpenScheduleExclusive(date))
                Assert.NotNull(again);
        }
    }
}
