/*
 * Gives two camera drivers classes that meet the IDeviceDriver contract yet fail as soon as they
 * are built. The base constructor formats a message from the camera's name and protocol, logs it
 * as an error and throws. Every subclass must pass through that one constructor, so no instance is
 * ever finished and the interface members below are never reached.
 */
using System;
using Solrovan.Plugins;
using Solrovan.Sys;

namespace Solrovan.ManCamSystem.Objects.Driver
{
    /// <summary>
    /// A driver for a protocol that no code in the suite speaks: creating one throws
    /// NotSupportedException, so CameraControlDriver leaves the camera out.
    /// </summary>
    public abstract class UnsupportedCameraDriver : IDeviceDriver
    {
        /// <summary>
        /// A null device_settings throws NullReferenceException in the format call, so nothing is
        /// logged and the caller sees that exception, not NotSupportedException.
        /// </summary>
        protected UnsupportedCameraDriver(VideoDevice device_settings)
        {
            // The text names the camera and its ProtocolType, for example "Camera Studio: the
            // Panasonic protocol is not supported". The same text goes to the log and into the
            // exception.
            string message = string.Format("Camera {0}: the {1} protocol is not supported", device_settings.Name, device_settings.ProtocolType);
            DebugLog.DoDbgLog("ManCamSystem", "CameraControlDriver", message, EVT_LOG_TYPE.ERROR);
            throw new NotSupportedException(message);
        }

        /// <summary>
        /// Each call builds a fresh exception with the default message, without the camera name
        /// that the constructor reports.
        /// </summary>
        private static NotSupportedException Unsupported() { return new NotSupportedException(); }

        public void RefreshDevicesList() { throw Unsupported(); }
        public ICamera[] GetDevices() { throw Unsupported(); }
        public void SetActiveCamera(ICamera device) { throw Unsupported(); }
        public ICamera GetActiveCamera() { throw Unsupported(); }
        public State GetPowerState() { throw Unsupported(); }
        public void SetPower(State power) { throw Unsupported(); }
        public void SetStateMode(StateMode stateMode) { throw Unsupported(); }
        public StateMode GetStateMode() { throw Unsupported(); }
        public void SetIris(CameraIrisType irisType) { throw Unsupported(); }
        public CameraIrisType GetIris() { throw Unsupported(); }
        public void SetShutter(CameraShutterType shutterType) { throw Unsupported(); }
        public CameraShutterType GetShutter() { throw Unsupported(); }
        public void SetGain(CameraGainType gainType) { throw Unsupported(); }
        public CameraGainType GetGain() { throw Unsupported(); }
        public void SetFocus(CameraFocusType focusType) { throw Unsupported(); }
        public CameraFocusType GetFocus() { throw Unsupported(); }
        public void SetWhiteBalance(CameraWhiteBalanceType wbType) { throw Unsupported(); }
        public CameraWhiteBalanceType GetWhiteBalance() { throw Unsupported(); }
        public EngineValue GetEngineValue(CameraEngineType engineType) { throw Unsupported(); }
        public string GetCustomValue(CameraEngineType engineType) { throw Unsupported(); }
        public void SetSpeed(CameraEngineType engineType, int speed) { throw Unsupported(); }
        public void Zoom(CameraZoomType zoomType) { throw Unsupported(); }
        public void MoveDevice(CameraMoveType moveType) { throw Unsupported(); }
        public void CheckState() { throw Unsupported(); }
        public void ResetCamerasState() { throw Unsupported(); }
        public void CallbackSubscribe() { throw Unsupported(); }
        public void CallbackUnsubscribe() { throw Unsupported(); }
        public int GetMaxAvailablePresets() { throw Unsupported(); }
        public IDevicePreset[] GetDevicePresets() { throw Unsupported(); }
        public void SelectPreset(IDevicePreset preset) { throw Unsupported(); }
        public void SelectPresetById(string presetId) { throw Unsupported(); }
        public void SavePreset(IDevicePreset preset) { throw Unsupported(); }
        public void RemovePreset(IDevicePreset preset) { throw Unsupported(); }
        public void RefreshPresetList() { throw Unsupported(); }
        public void ClearAllPresets() { throw Unsupported(); }
        /// <summary>
        /// Dispose is the one member that does nothing instead of throwing.
        /// </summary>
        public void Dispose() { }
    }

    public class ProductionViewVaddioDriver : UnsupportedCameraDriver
    {
        /// <summary>
        /// plugSite and callback are not used; only device_settings reaches the base constructor.
        /// </summary>
        public ProductionViewVaddioDriver(IPluginSite plugSite, ICallbackReceived callback, VideoDevice device_settings)
            : base(device_settings) { }
    }

    public class PanasonicCameraDriver : UnsupportedCameraDriver
    {
        public PanasonicCameraDriver(IPluginSite plugSite, ICallbackReceived callback, VideoDevice device_settings)
            : base(device_settings) { }
    }
}
