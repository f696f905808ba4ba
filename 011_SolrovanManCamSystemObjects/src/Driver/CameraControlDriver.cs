/*
 * Presents several camera drivers as one driver hosted as a service. The constructor builds one
 * protocol driver per configured video device and makes the first one built the active driver.
 * Most calls are then forwarded to that active driver only, while list refreshes, state resets,
 * preset clearing and disposal go to every driver. Each protocol driver is handed this object, and
 * command results come back through CallbackReceivedData, which passes them to every client that
 * subscribed over its callback channel. SetActiveCamera is what moves later per-camera calls to
 * another driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Solrovan.ManCamSystem.Objects.Driver;

namespace Solrovan.ManCamSystem.Objects.Driver
{
    /// <summary>
    /// With a single instance, every client session shares this object, so the active driver and
    /// the subscriber list are the same for all of them.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class CameraControlDriver : IDeviceDriver, IDeviceDriverPreset, IDisposable, ICallbackReceived
    {        
        /// <summary>
        /// Driver that receives the per-camera calls; the constructor sets it once and
        /// SetActiveCamera replaces it.
        /// </summary>
        private SafeObject<IDeviceDriver> _activeCamera = new SafeObject<IDeviceDriver>();
        /// <summary>
        /// Drivers in the order of the device settings they were built from; GetDevices lists
        /// cameras in this order.
        /// </summary>
        private readonly List<IDeviceDriver> _devices = new List<IDeviceDriver>();        
        /// <summary>
        /// Client callback channels. Subscribing keeps duplicates out, and channels that are no
        /// longer open are dropped after each delivery.
        /// </summary>
        List<IDeviceDriverCallback> callbackSubscribers = new List<IDeviceDriverCallback>();
        
        public CameraControlDriver(Plugins.IPluginSite plugSite, List<VideoDevice> device_settings)
        {            
                foreach (var device in device_settings)
                {
                    // A camera that cannot be driven (its port does not open, its protocol is not
                    // supported) is left out; the cameras after it still come in.
                    try
                    {
                    // A protocol type with no case here adds no driver.
                    switch (device.ProtocolType)
                    {
                        case CameraProtocolType.Vaddio:                            
                            _devices.Add(new ProductionViewVaddioDriver(plugSite, this, device));
                            break;
                        case CameraProtocolType.Visca:                            
                            _devices.Add(new ViscaCameraDriver(plugSite, this, device));
                            break;
                        case CameraProtocolType.Panasonic:
                            _devices.Add(new PanasonicCameraDriver(plugSite, this, device));
                            break;
                    }                    
                    }
                    catch
                    {
                    }
                }

                // The first driver built becomes active; with no driver built it is null.
                _activeCamera.Item = _devices.FirstOrDefault();
        }


        /// <summary>
        /// Asks each driver to refresh its own device list.
        /// </summary>
        public void RefreshDevicesList()
        {
            _devices.ForEach(x => x.RefreshDevicesList());            
        }
        #region Device Interface Members

        /// <summary>
        /// Gathers every driver's cameras into one array, driver by driver; for example, two
        /// drivers with two and three cameras give five entries, the first two from the first
        /// driver.
        /// </summary>
        public ICamera[] GetDevices()
        {
            List<ICamera> cameras = new List<ICamera>();
            _devices.ForEach(x => cameras.AddRange(x.GetDevices()));

            return cameras.ToArray();
        }

        public void SetActiveCamera(ICamera device)
        {
            // Chooses the driver whose current active camera has the same DriverId as the
            // requested camera, then lets that driver make the camera active, so later forwarded
            // calls reach it.
            _activeCamera.Item = _devices.FirstOrDefault(delegate(IDeviceDriver driver)
                                                             {
                                                                 ICamera curCamera = driver.GetActiveCamera();
                                                                 return curCamera.DriverId == device.DriverId;
                                                             });
            _activeCamera.Item.SetActiveCamera(device);
        }

        /// <summary>
        /// The per-camera members from here on act only on the active driver, except those that
        /// loop over every driver; the other drivers keep their own state.
        /// </summary>
        public ICamera GetActiveCamera()
        {
            return _activeCamera.Item.GetActiveCamera();
        }

        public State GetPowerState()
        {
            return _activeCamera.Item.GetPowerState();
        }

        public void SetPower(State power)
        {
            _activeCamera.Item.SetPower(power);
        }

        public void SetStateMode(StateMode stateMode)
        {
            _activeCamera.Item.SetStateMode(stateMode);
        }

        public StateMode GetStateMode()
        {
            return _activeCamera.Item.GetStateMode();
        }

        public void SetIris(CameraIrisType irisType)
        {
            _activeCamera.Item.SetIris(irisType);
        }

        public CameraIrisType GetIris()
        {
            return _activeCamera.Item.GetIris();
        }

        public void SetShutter(CameraShutterType shutterType)
        {
            _activeCamera.Item.SetShutter(shutterType);
        }

        public CameraShutterType GetShutter()
        {
            return _activeCamera.Item.GetShutter();
        }

        public void SetGain(CameraGainType gainType)
        {
            _activeCamera.Item.SetGain(gainType);
        }

        public CameraGainType GetGain()
        {
            return _activeCamera.Item.GetGain();
        }

        public void SetFocus(CameraFocusType focusType)
        {
            _activeCamera.Item.SetFocus(focusType);
        }

        public CameraFocusType GetFocus()
        {
            return _activeCamera.Item.GetFocus();
        }

        public void SetWhiteBalance(CameraWhiteBalanceType wbType)
        {
            _activeCamera.Item.SetWhiteBalance(wbType);
        }

        public CameraWhiteBalanceType GetWhiteBalance()
        {
            return _activeCamera.Item.GetWhiteBalance();
        }

        public EngineValue GetEngineValue(CameraEngineType engineType)
        {
            return _activeCamera.Item.GetEngineValue(engineType);
        }

        public string GetCustomValue(CameraEngineType engineType)
        {
            return _activeCamera.Item.GetCustomValue(engineType);
        }

        public void SetSpeed(CameraEngineType engineType, int speed)
        {
            _activeCamera.Item.SetSpeed(engineType, speed);
        }

        public void Zoom(CameraZoomType zoomType)
        {
            _activeCamera.Item.Zoom(zoomType);
        }

        public void MoveDevice(CameraMoveType moveType)
        {
            _activeCamera.Item.MoveDevice(moveType);
        }

        public void CheckState()
        {
            _activeCamera.Item.CheckState();
        }

        /// <summary>
        /// Resets camera state on every driver, not just the active one.
        /// </summary>
        public void ResetCamerasState()
        {
            _devices.ForEach(x => x.ResetCamerasState());            
        }

        /// <summary>
        /// Preset members act on the active driver; ClearAllPresets below is the exception and
        /// reaches every driver.
        /// </summary>
        public int GetMaxAvailablePresets()
        {
            return _activeCamera.Item.GetMaxAvailablePresets();
        }

        public IDevicePreset[] GetDevicePresets()
        {
            return _activeCamera.Item.GetDevicePresets();
        }

        public void SelectPreset(IDevicePreset preset)
        {            
             _activeCamera.Item.SelectPreset(preset);
        }

        public void SelectPresetById(string presetId)
        {
            _activeCamera.Item.SelectPresetById(presetId);
        }

        public void SavePreset(IDevicePreset preset)
        {
            _activeCamera.Item.SavePreset(preset);
        }

        public void RemovePreset(IDevicePreset preset)
        {
            _activeCamera.Item.RemovePreset(preset);
        }

        public void RefreshPresetList()
        {
            _activeCamera.Item.RefreshPresetList();
        }

        public void ClearAllPresets()
        {
            _devices.ForEach(x => x.ClearAllPresets());        }        

        /// <summary>
        /// Disposes each driver in turn.
        /// </summary>
        public void Dispose()
        {
            _devices.ForEach(x => x.Dispose());
        }

        #endregion

        #region ICallbackReceived

        /// <summary>
        /// Registers the caller's callback channel taken from the current operation context, so it
        /// has to be called inside a service operation; a second subscribe from the same channel
        /// adds nothing.
        /// </summary>
        public void CallbackSubscribe()
        {
            IDeviceDriverCallback sub = OperationContext.Current.GetCallbackChannel<IDeviceDriverCallback>();

            if (!callbackSubscribers.Contains(sub))
                callbackSubscribers.Add(sub);
        }

        /// <summary>
        /// Removes the caller's channel if it is registered; otherwise does nothing.
        /// </summary>
        public void CallbackUnsubscribe()
        {
            IDeviceDriverCallback sub = OperationContext.Current.GetCallbackChannel<IDeviceDriverCallback>();

            if (callbackSubscribers.Contains(sub))
                callbackSubscribers.Remove(sub);
        }
        
        /// <summary>
        /// Called by the protocol drivers with a finished command; forwards the command and its
        /// result to each open subscriber.
        /// </summary>
        public void CallbackReceivedData(CmdResult cmdResult)
        {
            callbackSubscribers.ForEach(callback =>
                                            {
                                                // Channels that are closing, closed or faulted are
                                                // skipped rather than called.
                                                if (((ICommunicationObject)callback).State != CommunicationState.Opened)
                                                    return;
                                                callback.Receive(cmdResult.DeviceCommand,
                                                                 cmdResult.DeviceCommandResult);
                                            });
            // Pruning after the loop also drops a channel that stopped being open during its
            // Receive call, and it avoids changing the list while ForEach walks it.
            callbackSubscribers.RemoveAll(callback => ((ICommunicationObject)callback).State != CommunicationState.Opened);
        }
        
        #endregion ICallbackReceived
    }
}
