using System.Collections.Generic;

namespace BMD.Api
{
    // The vision-mixer API that SwitchCameraLogic imports; nothing of it is used, so it stands empty.
}

namespace Solrovan.ManCamSystem.Objects
{
    public enum VideoSourceType { NotSet, ExternalView, LargeView, CommonView }

    /// <summary>
    /// A detector's device on its way to the camera and back. The order matters: a state at or
    /// above Activating is an active one.
    /// </summary>
    public enum DetectorState { NotActive, Deactivating, Activating, ActiveSwitch, NeedMapToCamera, MapToCamera }

    public delegate void SwitchView(DeviceMap oldMap, DeviceMap newMap);

    public delegate void EnterTitration(string action, string text);

    /// <summary>
    /// The scene's switching rules; times are in milliseconds. ActivationTime is how long a
    /// detector stays active before its device asks for the camera, DeactivationTime how long a
    /// silent one keeps it.
    /// </summary>
    public class ViewLogicParam
    {
        public bool IsChangeView { get; set; }
        public int ChangeView { get; set; }
        public bool IsSwitchWithCmnView { get; set; }
        public int MinHoldCmnView { get; set; }
        public string TitrationAction { get; set; }
        public int TitrationSwitchCount { get; set; }
        public int ActivationTime { get; set; }
        public int DeactivationTime { get; set; }
    }

    /// <summary>
    /// A camera (the virtual device) in a scene, with the detectors (microphones) that call it.
    /// </summary>
    public class DeviceMap
    {
        public DeviceMap()
        {
            DeviceDetectors = new List<ICustomItem>();
        }

        public ICustomItem VirtualDevice { get; set; }
        public VideoSourceType SourceType { get; set; }
        public List<ICustomItem> DeviceDetectors { get; set; }
    }

    /// <summary>
    /// The caption shown with a camera.
    /// </summary>
    public class TitrationItem
    {
        public string DeviceId { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class UsingCamera
    {
        public string ActiveSceneId { get; set; }
        public string ActiveCameraId { get; set; }
        public bool AutomaticMode { get; set; }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(ActiveCameraId); }
        }
    }

    public interface ISceneItem
    {
        string Id { get; set; }
        string Name { get; set; }
        ViewLogicParam ViewLogicParam { get; set; }
        List<DeviceMap> DeviceMapItems { get; set; }
        List<TitrationItem> TitrationItems { get; set; }
        List<DeviceMap> GetDevicesForDetector(string detectorId);
        DeviceMap GetFirstDeviceForDetector(string detectorId);
        DeviceMap GetVirtualDevice(string virtualDeviceId);
        DeviceMap FindDevice(string deviceId);
    }

    /// <summary>
    /// A scene: its cameras with their detectors, captions and switching rules.
    /// </summary>
    public class SceneItem : ISceneItem
    {
        public SceneItem()
        {
            ViewLogicParam = new ViewLogicParam();
            DeviceMapItems = new List<DeviceMap>();
            TitrationItems = new List<TitrationItem>();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public ViewLogicParam ViewLogicParam { get; set; }
        public List<DeviceMap> DeviceMapItems { get; set; }
        public List<TitrationItem> TitrationItems { get; set; }

        public List<DeviceMap> GetDevicesForDetector(string detectorId)
        {
            return DeviceMapItems.FindAll(map => map.DeviceDetectors.Exists(det => det.Id == detectorId));
        }

        public DeviceMap GetFirstDeviceForDetector(string detectorId)
        {
            return DeviceMapItems.Find(map => map.DeviceDetectors.Exists(det => det.Id == detectorId));
        }

        public DeviceMap GetVirtualDevice(string virtualDeviceId)
        {
            return DeviceMapItems.Find(map => map.VirtualDevice != null && map.VirtualDevice.Id == virtualDeviceId);
        }

        public DeviceMap FindDevice(string deviceId)
        {
            return GetVirtualDevice(deviceId);
        }
    }
}
