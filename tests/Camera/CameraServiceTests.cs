using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CameraStandIn;
using Solrovan.ManCamSystem.Objects.Driver;
using SolrovanHost;
using Tests.Host;
using Xunit;

namespace Tests.Camera
{
    /// <summary>
    /// Callbacks are not marshalled to a synchronization context and may run concurrently on WCF
    /// threads, which is why Receive takes a lock.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CallbackLog : IDeviceDriverCallback
    {
        /// <summary>
        /// Written from callback threads; any reader must lock on this same list, as the wait in
        /// Subscriber_ReceivesCommandComplete does.
        /// </summary>
        public readonly List<Tuple<DeviceCommand, DeviceCommandResult>> Received = new List<Tuple<DeviceCommand, DeviceCommandResult>>();
        public void Receive(DeviceCommand command, DeviceCommandResult result)
        {
            lock (Received) Received.Add(Tuple.Create(command, result));
        }
    }

    /// <summary>
    /// The camera-control service as the host serves it, for one camera stand-in, and a client.
    /// </summary>
    public class CameraServiceTests : IDisposable
    {
        /// <summary>
        /// The camera's Port is read only after Start(0) in the constructor, when the device entry
        /// for the service is built.
        /// </summary>
        private readonly ViscaCamera camera = new ViscaCamera(1);
        private readonly CameraService service;
        private readonly DuplexChannelFactory<IDeviceDriver> factory;
        private readonly CallbackLog callbacks = new CallbackLog();
        private readonly IDeviceDriver client;

        public CameraServiceTests()
        {
            camera.Start(0);
            // The same address is used by the service and by the client factory.
            string address = "net.tcp://127.0.0.1:" + CameraTestRig.FreePort() + "/cameras";
            service = new CameraService(TestHost.Environment, address, new List<VideoDevice> { CameraTestRig.Device("1", camera.Port) });
            // Wrapping the log in an InstanceContext makes the server's Receive calls land in
            // callbacks; the client binding has security off.
            factory = new DuplexChannelFactory<IDeviceDriver>(new InstanceContext(callbacks), new NetTcpBinding(SecurityMode.None), address);
            client = factory.CreateChannel();
            // Presets are cleared first so the lookup by name in the preset test finds exactly one
            // match; Single would throw on a duplicate.
            client.ClearAllPresets();
        }

        public void Dispose()
        {
            // Abort drops the channel without a graceful close handshake.
            factory.Abort();
            service.Dispose();
            camera.Stop();
            // Mono's WCF client leaves an ambient transaction on the calling thread; the next test
            // on this thread would have its SQL connections enlist in it.
            System.Transactions.Transaction.Current = null;
        }

        /// <summary>
        /// Polls up to 100 times at 20 ms, about 2 s, and returns quietly on timeout; the caller's
        /// assert that follows reports the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(20);
        }

        /// <summary>
        /// Lets the camera move for 200 ms, then waits 100 ms after the stop command so positions
        /// read afterwards are settled.
        /// </summary>
        private void Drive(Action start, Action stop)
        {
            start();
            Thread.Sleep(200);
            stop();
            Thread.Sleep(100);
        }

        [Fact]
        public void MoveAndZoom_ChangeTheCameraState()
        {
            Assert.Equal("1", client.GetDevices().Single().Id);
            Drive(() => client.MoveDevice(CameraMoveType.UpRight), () => client.MoveDevice(CameraMoveType.Stop));
            Drive(() => client.Zoom(CameraZoomType.In), () => client.Zoom(CameraZoomType.Stop));
            // Positions are read, then read again after 100 ms; equal values show the camera
            // really stopped rather than still drifting.
            int pan = camera.Pan, tilt = camera.Tilt, zoom = camera.Zoom;
            Thread.Sleep(100);

            Assert.True(pan > 0 && tilt > 0 && zoom > 0, "pan " + pan + ", tilt " + tilt + ", zoom " + zoom);
            Assert.Equal(new[] { pan, tilt, zoom }, new[] { camera.Pan, camera.Tilt, camera.Zoom });
            Assert.Equal("24", client.GetCustomValue(CameraEngineType.Pan));
        }

        [Fact]
        public void SavedPreset_RecalledAfterOtherMoves_BringsBackPanTiltZoom()
        {
            Drive(() => client.MoveDevice(CameraMoveType.DownLeft), () => client.MoveDevice(CameraMoveType.Stop));
            Drive(() => client.Zoom(CameraZoomType.In), () => client.Zoom(CameraZoomType.Stop));
            int[] saved = { camera.Pan, camera.Tilt, camera.Zoom };
            client.SavePreset(new ViscaPreset { Name = "wide left" });

            // Going home and zooming again makes sure the state differs from the snapshot before
            // the preset is recalled.
            client.MoveDevice(CameraMoveType.Home);
            Drive(() => client.Zoom(CameraZoomType.In), () => client.Zoom(CameraZoomType.Stop));
            Assert.NotEqual(saved, new[] { camera.Pan, camera.Tilt, camera.Zoom });

            IDevicePreset preset = client.GetDevicePresets().Single(p => p.Name == "wide left");
            client.SelectPreset(preset);
            // Recall is not instant, so this waits for the zoom to reach its saved value before
            // comparing all three axes.
            WaitFor(() => camera.Zoom == saved[2]);
            Assert.Equal(saved, new[] { camera.Pan, camera.Tilt, camera.Zoom });
        }

        [Fact]
        public void Subscriber_ReceivesCommandComplete()
        {
            // Subscribing before the command is needed for its completion callback to be delivered
            // to the log.
            client.CallbackSubscribe();
            client.SetFocus(CameraFocusType.Manual);

            var complete = Tuple.Create(DeviceCommand.Focus, DeviceCommandResult.CommandComplete);
            // Tuples compare by value, so Contains matches the freshly built tuple; the lock
            // guards against concurrent callback writes.
            WaitFor(() => { lock (callbacks.Received) return callbacks.Received.Contains(complete); });
            Assert.Contains(complete, callbacks.Received);
            Assert.False(camera.FocusAuto);
        }

        [Fact]
        public void CamerasThatCannotBeDriven_LeaveTheOthers()
        {
            var devices = new List<VideoDevice>
            {
                new VideoDevice { Id = "2", Name = "Vaddio", ProtocolType = CameraProtocolType.Vaddio },
                new VideoDevice { Id = "3", Name = "Serial", ProtocolType = CameraProtocolType.Visca, ConnectionType = CameraConnectionType.Com, Port = "/dev/no-such-camera-port" },
                CameraTestRig.Device("4", camera.Port),
            };
            // The driver is built directly rather than through the hosted service, and disposed
            // after the single check.
            using (var driver = new CameraControlDriver(null, devices))
                Assert.Equal(new[] { "4" }, driver.GetDevices().Select(c => c.Id));
        }
    }
}
