/*
 * Runs SwitchCameraLogic on scenes built in memory, where device maps tie virtual cameras to
 * microphone detectors and detector changes are pushed in with UpdateDetectorsStatus. The
 * OnSwitchView handler records each target camera id and sets an AutoResetEvent, so every step
 * waits up to 2 s for the next switch. Handlers and automatic mode are set before MonitorStart so
 * no switch is missed, and MonitorStop always runs in finally. One test goes from the common view
 * to a close-up and back with a caption; the other switches straight between two microphones'
 * cameras when the scene has no common view.
 */
using System.Collections.Generic;
using System.Threading;
using Solrovan.ManCamSystem.Objects;
using Xunit;

namespace Tests.Camera
{
    /// <summary>
    /// The same Item instances are used as detectors in the maps and as keys in
    /// UpdateDetectorsStatus.
    /// </summary>
    public class Item : ICustomItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class SwitchCameraLogicTests
    {
        [Fact]
        public void ActiveMicrophone_SwitchesToItsCamera_SilenceReturnsToCommonView()
        {
            var mic = new Item { Id = "mic1", Name = "Host microphone" };
            // The common view has no detectors; only the close-up camera cam1 is tied to the
            // microphone.
            var common = new DeviceMap { VirtualDevice = new Item { Id = "cam0" }, SourceType = VideoSourceType.CommonView };
            var close = new DeviceMap { VirtualDevice = new Item { Id = "cam1" }, SourceType = VideoSourceType.LargeView };
            close.DeviceDetectors.Add(mic);
            var scene = new SceneItem { Id = "studio", Name = "Studio" };
            scene.DeviceMapItems.AddRange(new[] { common, close });
            scene.TitrationItems.Add(new TitrationItem { DeviceId = "cam1", Text = "The host" });
            // TitrationSwitchCount of 1 with action "caption" yields exactly one caption entry,
            // built from the titration text for cam1.
            scene.ViewLogicParam = new ViewLogicParam { ActivationTime = 100, DeactivationTime = 200, TitrationAction = "caption", TitrationSwitchCount = 1 };

            var logic = new SwitchCameraLogic(scene);
            var views = new List<string>();
            var captions = new List<string>();
            var switched = new AutoResetEvent(false);
            logic.OnSwitchView += (from, to) => { lock (views) views.Add(to.VirtualDevice.Id); switched.Set(); };
            logic.OnEnterTitration += (action, text) => { lock (captions) captions.Add(action + ":" + text); };
            logic.CurrentCamera.AutomaticMode = true;
            logic.MonitorStart();
            try
            {
                // The first switch happens with no detector active and, per the final assertion,
                // goes to the common view cam0.
                Assert.True(switched.WaitOne(2000));
                logic.UpdateDetectorsStatus(new Dictionary<ICustomItem, DetectorState> { { mic, DetectorState.Activating } });
                Assert.True(switched.WaitOne(2000));
                Assert.Equal("cam1", logic.CurrentCamera.ActiveCameraId);

                logic.UpdateDetectorsStatus(new Dictionary<ICustomItem, DetectorState> { { mic, DetectorState.Deactivating } });
                bool ok = switched.WaitOne(2000);
                // On timeout the message lists the views so far and the state and type of every
                // device found for cam1 and cam0.
                Assert.True(ok, string.Join(",", views) + " | " + string.Join(",", logic.FindDevices("cam1").ConvertAll(d => d.State + " " + d.GetType().Name)) + " | " + string.Join(",", logic.FindDevices("cam0").ConvertAll(d => d.State + " " + d.GetType().Name)));
            }
            finally
            {
                logic.MonitorStop();
            }
            // Full sequence: common view at start, close-up on activation, common view again after
            // silence.
            Assert.Equal(new[] { "cam0", "cam1", "cam0" }, views);
            Assert.Equal(new[] { "caption:The host" }, captions);
        }

        [Fact]
        public void SwitchWithCommonView_WithoutCommonView_SwitchesBetweenMicrophones()
        {
            var mic1 = new Item { Id = "mic1", Name = "Host microphone" };
            var mic2 = new Item { Id = "mic2", Name = "Guest microphone" };
            var host = new DeviceMap { VirtualDevice = new Item { Id = "cam1" }, SourceType = VideoSourceType.LargeView };
            host.DeviceDetectors.Add(mic1);
            var guest = new DeviceMap { VirtualDevice = new Item { Id = "cam2" }, SourceType = VideoSourceType.LargeView };
            guest.DeviceDetectors.Add(mic2);
            var scene = new SceneItem { Id = "studio", Name = "Studio" };
            scene.DeviceMapItems.AddRange(new[] { host, guest });
            // IsSwitchWithCmnView is on but no map is a CommonView, so the expected views contain
            // only cam1 and cam2.
            scene.ViewLogicParam = new ViewLogicParam { ActivationTime = 100, DeactivationTime = 100, IsSwitchWithCmnView = true, MinHoldCmnView = 100 };

            var logic = new SwitchCameraLogic(scene);
            var views = new List<string>();
            var switched = new AutoResetEvent(false);
            logic.OnSwitchView += (from, to) => { lock (views) views.Add(to.VirtualDevice.Id); switched.Set(); };
            logic.CurrentCamera.AutomaticMode = true;
            logic.MonitorStart();
            try
            {
                // Unlike the first test, no initial switch is awaited; with no common view the
                // first recorded switch is cam1 on activation.
                logic.UpdateDetectorsStatus(new Dictionary<ICustomItem, DetectorState> { { mic1, DetectorState.Activating } });
                Assert.True(switched.WaitOne(2000));
                // One update carries both changes, mic1 going quiet and mic2 starting, which leads
                // straight to cam2.
                logic.UpdateDetectorsStatus(new Dictionary<ICustomItem, DetectorState> { { mic1, DetectorState.Deactivating }, { mic2, DetectorState.Activating } });
                Assert.True(switched.WaitOne(2000));
            }
            finally
            {
                logic.MonitorStop();
            }
            Assert.Equal(new[] { "cam1", "cam2" }, views);
            Assert.Equal("cam2", logic.CurrentCamera.ActiveCameraId);
        }
    }
}
