using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovan.ManCamSystem.Objects
{
    /// <summary>
    /// A source the switch logic can put on air: a common view, or the camera of a detector.
    /// </summary>
    public interface IDevice
    {
        string Id { get; }
        string DetectorId { get; }
        DetectorState State { get; }
        DateTime StateTime { get; }
        long SwitchCount { get; set; }
        DeviceMap DeviceMap { get; }
        void ResetSwitchCount();
        void UpdateState(DetectorState state);
    }

    public abstract class DeviceView : IDevice
    {
        protected DeviceView(DeviceMap map, ICustomItem detector, DetectorState state)
        {
            DeviceMap = map;
            Detector = detector;
            UpdateState(state);
        }

        public ICustomItem Detector { get; private set; }

        /// <summary>
        /// The id of the camera (the map's virtual device), by which the scene finds the map.
        /// </summary>
        public virtual string Id
        {
            get { return DeviceMap != null && DeviceMap.VirtualDevice != null ? DeviceMap.VirtualDevice.Id : null; }
        }

        public string DetectorId
        {
            get { return Detector != null ? Detector.Id : null; }
        }

        public DetectorState State { get; private set; }
        public DateTime StateTime { get; private set; }
        public long SwitchCount { get; set; }
        public DeviceMap DeviceMap { get; private set; }

        public void ResetSwitchCount()
        {
            SwitchCount = 0;
        }

        public virtual void UpdateState(DetectorState state)
        {
            State = state;
            StateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// A view with no detector: it stays NotActive, so it never holds the camera against a
    /// detector's device and is chosen whenever no detector's device asks for or holds the camera.
    /// </summary>
    public class CommonView : DeviceView
    {
        public CommonView(DeviceMap map) : base(map, null, DetectorState.NotActive) { }

        public override void UpdateState(DetectorState state) { }
    }

    public class MicrophoneView : DeviceView
    {
        public MicrophoneView(DeviceMap map, ICustomItem detector, DetectorState state) : base(map, detector, state) { }
    }

    /// <summary>
    /// A player's view; the scene finds its map by the detector, so its id is the detector's.
    /// </summary>
    public class PlayerView : DeviceView
    {
        public PlayerView(DeviceMap map, ICustomItem detector, DetectorState state) : base(map, detector, state) { }

        public override string Id
        {
            get { return DetectorId; }
        }
    }

    public class CameraControlManager
    {
        public List<IDevice> devicesList = new List<IDevice>();

        public void Add(IDevice device) { devicesList.Add(device); }
        public void Clear() { devicesList.Clear(); }
        public IDevice Find(string deviceId) { return devicesList.Find(d => d.Id == deviceId); }
        public List<IDevice> FindAll(string deviceId) { return devicesList.FindAll(d => d.Id == deviceId); }
        public List<IDevice> FindAllByDetectorId(string detectorId) { return devicesList.FindAll(d => d.DetectorId == detectorId); }
        public List<IDevice> FindCmnViews() { return devicesList.FindAll(d => d is CommonView); }
        public IDevice FindByMap(DeviceMap map) { return map == null ? null : devicesList.Find(d => d.DeviceMap == map); }
        public List<IDevice> FindByState(DetectorState state) { return devicesList.FindAll(d => d.State == state); }

        /// <summary>
        /// The common view switched to least often (the first of equals).
        /// </summary>
        public IDevice FindMinCmnView()
        {
            IDevice result = null;
            foreach (IDevice dev in FindCmnViews())
                if (result == null || dev.SwitchCount < result.SwitchCount)
                    result = dev;
            return result;
        }

        /// <summary>
        /// Moves the devices on by the scene's times: a detector active for ActivationTime asks for
        /// the camera (NeedMapToCamera), one silent for DeactivationTime is no longer active.
        /// </summary>
        public void CheckState(ViewLogicParam cfg)
        {
            DateTime now = DateTime.Now;
            foreach (IDevice dev in devicesList)
            {
                double held = (now - dev.StateTime).TotalMilliseconds;
                if (dev.State == DetectorState.Activating && held >= cfg.ActivationTime)
                    dev.UpdateState(DetectorState.NeedMapToCamera);
                else if (dev.State == DetectorState.Deactivating && held >= cfg.DeactivationTime)
                    dev.UpdateState(DetectorState.NotActive);
            }
        }

        /// <summary>
        /// The devices of the highest priority in the list: a player's view over a detector's
        /// device over a common view.
        /// </summary>
        public static List<IDevice> SelectPriorityDevices(List<IDevice> devices)
        {
            if (devices.Count == 0)
                return new List<IDevice>();
            int top = devices.Max(Priority);
            return devices.FindAll(d => Priority(d) == top);
        }

        private static int Priority(IDevice device)
        {
            return device is PlayerView ? 2 : device is CommonView ? 0 : 1;
        }
    }
}
