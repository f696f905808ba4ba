/*
 * Drives a single VISCA camera over either TCP or a serial port and presents it through the
 * device-driver and preset interfaces as a one-camera list. The constructor picks a transport
 * behind IViscaExplorer, switches the camera to auto focus and auto iris, and loads stored
 * presets. Control methods build a VISCAPacket through VISCAPacketHelper and send it without using
 * the reply, while position queries use SendSyncCommand and decode the nibble-packed reply bytes.
 * The driver keeps its own speed table and auto-focus/auto-iris flags; these flags gate the manual
 * focus and iris commands and are copied into saved presets. Completion notices reach the
 * registered callback on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solrovan.Sys;
using Solrovan.ManCamSystem.Driver.Objects;
using System.IO.Ports;
using Solrovan.Plugins;


namespace Solrovan.ManCamSystem.Objects.Driver
{
    public class ViscaCameraDriver : IDeviceDriver, IDeviceDriverPreset
    {
        /// <summary>
        /// The only device this driver reports; GetDevices and GetActiveCamera both return this one
        /// instance.
        /// </summary>
        private ICamera _camera = null;

        /// <summary>
        /// Kept after construction so SavePreset can read ScheduleId from it.
        /// </summary>
        private VideoDevice _deviceSettings;
        private enum AnswerState
        {
            None = 0,
            Read = 1
        }

        /// <summary>
        /// Transport chosen in the constructor from the connection type; every camera command goes
        /// through it.
        /// </summary>
        private IViscaExplorer _viscaExplorer;
        private ICallbackReceived _callbackReceived;
        /// <summary>
        /// Created and loaded in the constructor, so every preset method relies on the constructor
        /// having finished.
        /// </summary>
        private CameraPresetManager<ViscaPreset> _presetManager = null;
        /// <summary>
        /// Holds only the four speed entries seeded in the constructor; GetEngineValue and SetSpeed
        /// throw KeyNotFoundException for any other CameraEngineType.
        /// </summary>
        private Dictionary<CameraEngineType, EngineValue> _engineValues = new Dictionary<CameraEngineType, EngineValue>();
        /// <summary>
        /// Local record of the focus mode, not read back from the camera; it starts as true to
        /// match the auto-focus packet the constructor sends.
        /// </summary>
        private bool _focusAuto = true;
        private bool _irisAuto = true;

        # region Public methods
        /// <summary>
        /// Copies identity from the settings, with DriverId equal to Id, and builds the transport.
        /// For the serial transport, Id is also converted to the camera address, so Id must be
        /// numeric for both transports.
        /// </summary>
        public ViscaCameraDriver(IPluginSite plugSite, ICallbackReceived callback, VideoDevice device_settings)
        {
            _camera = new Camera();
            _camera.Id = device_settings.Id;

            _camera.DriverId = _camera.Id;
            _camera.Name = device_settings.Name;
            _camera.CameraType = device_settings.ProtocolType;

            _callbackReceived = callback;

            _deviceSettings = device_settings;

            if (device_settings.ConnectionType == CameraConnectionType.Tcp)
                _viscaExplorer = new ViscaTcpExplorer(_deviceSettings.IpAddress, Convert.ToInt32(_deviceSettings.Port), Convert.ToInt32(_deviceSettings.Id));
            else if (device_settings.ConnectionType == CameraConnectionType.Com)
                _viscaExplorer = new ViscaSerialPortExplorer(Convert.ToInt32(_deviceSettings.Id), _deviceSettings.Port);

            // Seeds the speed table; GetCustomValue, Zoom, MoveDevice and the preset code read the
            // Value of these entries.
            _engineValues.Add(CameraEngineType.Pan, new EngineValue(1, 24, 24));
            _engineValues.Add(CameraEngineType.Tilt, new EngineValue(1, 20, 20));
            _engineValues.Add(CameraEngineType.ZoomSpeed, new EngineValue(1, 7, 7));
            _engineValues.Add(CameraEngineType.FocusSpeed, new EngineValue(1, 7, 1));

            //Set auto focus and auto iris by default
            VISCAPacket packet = VISCAPacketHelper.PrepareFocusPacket(CameraFocusType.Auto);
            // Sent straight after the transport is built, so a failed connection only produces a
            // log entry, not an exception from here.
            _viscaExplorer.SendAsyncCommand(packet);
            packet = VISCAPacketHelper.PrepareIrisPacket(CameraIrisType.Auto);
            _viscaExplorer.SendAsyncCommand(packet);

            //Load presets
            _presetManager = new CameraPresetManager<ViscaPreset>(_camera.Id);
            // Presets are keyed by the camera Id given to the manager.
            _presetManager.LoadPresets();
        }




        /// <summary>
        /// No scan takes place because the device list is fixed; the method only reports
        /// completion.
        /// </summary>
        public void RefreshDevicesList()
        {
            SendCallbackResult(new CmdResult(DeviceCommand.RefreshCameraList, DeviceCommandResult.CommandComplete));
        }

        public ICamera[] GetDevices()
        {
            return new ICamera[] { _camera };
        }


        /// <summary>
        /// The argument is ignored because this driver has one camera; only a completion notice is
        /// sent.
        /// </summary>
        public void SetActiveCamera(ICamera device)
        {
            SendCallbackResult(new CmdResult(DeviceCommand.SetCamera, DeviceCommandResult.CommandComplete));
        }

        public ICamera GetActiveCamera()
        {
            return _camera;
        }




        #endregion

        #region Private methods

        /// <summary>
        /// Empty and never called in this code.
        /// </summary>
        private void GetInfo()
        {


        }

        #endregion


        #region IDeviceDriver Members


        #region Power

        /// <summary>
        /// Fixed answer: no power query is sent to the camera.
        /// </summary>
        public State GetPowerState()
        {
            return State.On;
        }

        public void SetPower(State power)
        {
        }
        #endregion

        public void SetStateMode(StateMode stateMode)
        {
        }

        public StateMode GetStateMode()
        {
            return StateMode.None;
        }


        #region Camera settings
        /// <summary>
        /// While iris is in auto mode, Up and Down are dropped without a packet or a callback. Auto
        /// and Manual are always sent and also update _irisAuto, so Manual must come before Up or
        /// Down has any effect.
        /// </summary>
        public void SetIris(CameraIrisType irisType)
        {
            if (_irisAuto == true && (irisType == CameraIrisType.Up || irisType == CameraIrisType.Down))
                return;

            VISCAPacket packet = VISCAPacketHelper.PrepareIrisPacket(irisType);
            _viscaExplorer.SendAsyncCommand(packet);

            // Only the mode values change the flag; an Up or Down sent in manual mode leaves it
            // false.
            if (irisType == CameraIrisType.Auto)
                _irisAuto = true;
            else if (irisType == CameraIrisType.Manual)
                _irisAuto = false;
            SendCallbackResult(new CmdResult(DeviceCommand.Iris, DeviceCommandResult.CommandComplete));
        }


        /// <summary>
        /// Answers from the local flag, so a mode changed on the camera by other means is not
        /// reflected.
        /// </summary>
        public CameraIrisType GetIris()
        {
            if (!_irisAuto)
                return CameraIrisType.Manual;

            return CameraIrisType.Auto;
        }



        /// <summary>
        /// Shutter, gain and white balance have no-op setters and getters that always return Auto.
        /// </summary>
        public void SetShutter(CameraShutterType shutterType)
        {
        }

        public CameraShutterType GetShutter()
        {
            return CameraShutterType.Auto;
        }


        public void SetGain(CameraGainType gainType)
        {
        }

        public CameraGainType GetGain()
        {
            return CameraGainType.Auto;
        }


        /// <summary>
        /// Same gating as SetIris, with Stop also dropped while auto. For example, after
        /// SetFocus(Manual) the flag is false, so a later SetFocus(Up) sends the near/far packet
        /// and a callback.
        /// </summary>
        public void SetFocus(CameraFocusType focusType)
        {
            if (_focusAuto == true && (focusType == CameraFocusType.Up || focusType == CameraFocusType.Down || focusType == CameraFocusType.Stop))
                return;

            VISCAPacket packet = VISCAPacketHelper.PrepareFocusPacket(focusType);
            _viscaExplorer.SendAsyncCommand(packet);

            if (focusType == CameraFocusType.Auto)
                _focusAuto = true;
            else if (focusType == CameraFocusType.Manual)
                _focusAuto = false;
            SendCallbackResult(new CmdResult(DeviceCommand.Focus, DeviceCommandResult.CommandComplete));
        }


        /// <summary>
        /// Reports the local flag rather than asking the camera.
        /// </summary>
        public CameraFocusType GetFocus()
        {
            if (!_focusAuto)
                return CameraFocusType.Manual;

            return CameraFocusType.Auto;
        }


        public void SetWhiteBalance(CameraWhiteBalanceType wbType)
        {
        }

        public CameraWhiteBalanceType GetWhiteBalance()
        {
            return CameraWhiteBalanceType.Auto;
        }

        /// <summary>
        /// Supports only the four position inquiries listed; any other type throws. A missing
        /// reply, a reply for a different command, or fewer than six bytes gives 0, so a real zero
        /// cannot be told from a failed read.
        /// </summary>
        private int GetValue(CameraEngineType type)
        {
            VISCAPacket packet;
            
            if (type == CameraEngineType.ApertureValue)
                packet = VISCAPacketHelper.PrepareGetApertureValuePacket();
            else if (type == CameraEngineType.IrisValue)
                packet = VISCAPacketHelper.PrepareGetIrisValuePacket();
            else if (type == CameraEngineType.FocusValue)
                packet = VISCAPacketHelper.PrepareGetFocusValuePacket();
            else if (type == CameraEngineType.ZoomValue)
                packet = VISCAPacketHelper.PrepareGetZoomValuePacket();
            else
                throw new Exception("Undefined CameraEngineType");

            // The explorers return null only when the serial port is closed; otherwise an
            // unanswered request comes back with the one-byte Results array created by
            // ViscaResult(byte), which the length check below turns into 0.
            ViscaResult result = _viscaExplorer.SendSyncCommand(packet);
            if (result == null)
                return 0;

            // Guards against a reply that belongs to some other command.
            if(result.Command != packet.Command)
            {
                DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("VISCAPacket Command was not equals. Send cmd:{0}, receive cmd:{1}", packet.Command, result.Command), EVT_LOG_TYPE.CONNECT);
                return 0;
            }

            if (result.Results.Length < 6)
                return 0;

            // Joins the low 4 bits of bytes 2 to 5 into one 16-bit value, for example 0x01 0x02
            // 0x03 0x04 gives 0x1234 = 4660. Unlike GetPanTiltPosition, it does not mask each byte
            // with 0x0F.
            int value = (result.Results[2] << 12) + (result.Results[3] << 8) + (result.Results[4] << 4) + result.Results[5];

            return value;
        }

        /// <summary>
        /// Returns the stored object itself, so a caller that changes its Value changes the
        /// driver's speed.
        /// </summary>
        public EngineValue GetEngineValue(CameraEngineType engineType)
        {
            return _engineValues[engineType];
        }

        /// <summary>
        /// Unlike GetEngineValue, an unknown type gives an empty string instead of throwing.
        /// </summary>
        public string GetCustomValue(CameraEngineType engineType)
        {
            if (!_engineValues.ContainsKey(engineType))
                return string.Empty;
            return _engineValues[engineType].Value.ToString();
        }

        /// <summary>
        /// The stored speed is used by later Zoom, MoveDevice and SavePreset calls. Only focus
        /// speed is also pushed to the camera at once, and only in manual focus mode. A focus speed
        /// set while focus is auto is stored but not sent until SetSpeed is called again in manual
        /// mode.
        /// </summary>
        public void SetSpeed(CameraEngineType engineType, int speed)
        {
            _engineValues[engineType].Value = speed;

            if(engineType == CameraEngineType.FocusSpeed && !_focusAuto)
            {
                // Both far and near speeds get the same value, so focus moves at one speed in
                // either direction.
                VISCAPacket packet = VISCAPacketHelper.PrepareFocusFarSpeedPacket(speed);
                _viscaExplorer.SendAsyncCommand(packet);

                packet = VISCAPacketHelper.PrepareFocusNearSpeedPacket(speed);
                _viscaExplorer.SendAsyncCommand(packet);
            }
        }

        /// <summary>
        /// Uses the stored zoom speed for In and Out; Stop needs no speed. Other zoom types send
        /// nothing. None of these send a callback.
        /// </summary>
        public void Zoom(CameraZoomType zoomType)
        {
            int zoomSpeed = _engineValues[CameraEngineType.ZoomSpeed].Value;
            if (zoomType == CameraZoomType.In)
            {
                VISCAPacket packet = VISCAPacketHelper.PrepareZomeTeleSpeedPacket(zoomSpeed);
                this._viscaExplorer.SendAsyncCommand(packet);
            }
            else if (zoomType == CameraZoomType.Out)
            {
                VISCAPacket packet = VISCAPacketHelper.PrepareZomeWideSpeedPacket(zoomSpeed);
                this._viscaExplorer.SendAsyncCommand(packet);
            }
            else if (zoomType == CameraZoomType.Stop)
            {
                VISCAPacket packet = VISCAPacketHelper.PrepareZomeStopPacket();
                this._viscaExplorer.SendAsyncCommand(packet);
            }
        }


        #region Move types methods
        /// <summary>
        /// Pan and tilt speeds come from the table on every call, so a SetSpeed change affects the
        /// next move packet.
        /// </summary>
        public void MoveDevice(CameraMoveType moveType)
        {
            VISCAPacket packet = VISCAPacketHelper.PrepareMovePacket(moveType,_engineValues[CameraEngineType.Pan].Value, _engineValues[CameraEngineType.Tilt].Value);
            this._viscaExplorer.SendAsyncCommand(packet);

            // Home also resets the local flags to auto and raises the Focus and Iris callbacks for
            // each flag that changes; no focus or iris packet is sent here.
            if (moveType == CameraMoveType.Home)
            {
                SetFocusAndIrisMode(true, true);
            }

        }
        #endregion


        /// <summary>
        /// Returns (0,0) when there is no reply or it is shorter than 11 bytes, which includes the
        /// one-byte default when no packet completed.
        /// </summary>
        public Tuple<int, int> GetPanTiltPosition()
        {
            VISCAPacket packet = VISCAPacketHelper.PrepareGetPanTiltPacket();
            ViscaResult result  = this._viscaExplorer.SendSyncCommand(packet);

            if(result == null || result.Results.Length < 11)
                return new Tuple<int, int>(0,0);

            // Bytes 2 to 5 carry pan and bytes 6 to 9 carry tilt, one nibble each, for example pan
            // bytes 0x00 0x0F 0x0A 0x01 give 0x0FA1 = 4001.
            int panValue= ((result.Results[2] & 0x0F) << 12) + ((result.Results[3] & 0x0F) << 8) + ((result.Results[4] & 0x0F) << 4) + (result.Results[5] & 0x0F);
            int tiltValue = ((result.Results[6] & 0x0F) << 12) + ((result.Results[7] & 0x0F) << 8) + ((result.Results[8] & 0x0F) << 4) + (result.Results[9] & 0x0F);

            return new Tuple<int, int>(panValue, tiltValue);
        }

        /// <summary>
        /// Bytes 2 and 3 of the reply are returned whole as pan and tilt; a reply shorter than 4
        /// bytes gives (0,0).
        /// </summary>
        public Tuple<int, int> GetPanTiltMaxSpeed()
        {
            VISCAPacket packet = VISCAPacketHelper.PrepareGetPanTiltMaxSpeedPacket();
            ViscaResult result = this._viscaExplorer.SendSyncCommand(packet);

            if (result == null || result.Results.Length < 4)
                return new Tuple<int, int>(0, 0);

            int panValue = (result.Results[2] & 0xFF);
            int tiltValue = (result.Results[3] & 0xFF);

            return new Tuple<int, int>(panValue, tiltValue);
        }
        #endregion


        #region Misc
        /// <summary>
        /// CheckState and ResetCamerasState have no effect in this driver.
        /// </summary>
        public void CheckState()
        {
        }

        public void ResetCamerasState()
        {
        }
        #endregion
        #endregion

        #region IDeviceDriverPreset
        public int GetMaxAvailablePresets()
        {
            return _presetManager.MaxAvailablePresets;
        }


        /// <summary>
        /// Returns a new array of the manager's current list, so later reloads do not change an
        /// array already returned.
        /// </summary>
        public IDevicePreset[] GetDevicePresets()
        {
            return _presetManager.Presets.ToArray();
        }

        /// <summary>
        /// The preset must be a ViscaPreset, or the cast throws. Packets go in this order: pan/tilt
        /// move, zoom, focus mode then focus position if manual, iris mode then iris position if
        /// manual. The mode packet comes before its value packet so the camera is already in manual
        /// mode when the value arrives.
        /// </summary>
        public void SelectPreset(IDevicePreset preset)
        {
            ViscaPreset viscaPreset = (ViscaPreset)preset;

            VISCAPacket packet = null;
            packet = VISCAPacketHelper.PrepareSetPanTiltPacket(viscaPreset.PanSpeed, viscaPreset.TiltSpeed, viscaPreset.PanPosition, viscaPreset.TiltPosition);
            this._viscaExplorer.SendAsyncCommand(packet);

            packet = VISCAPacketHelper.PrepareZomePacket(viscaPreset.ZoomPosition);
            this._viscaExplorer.SendAsyncCommand(packet);

            packet = VISCAPacketHelper.PrepareFocusPacket(viscaPreset.FocusAuto ? CameraFocusType.Auto : CameraFocusType.Manual);
            this._viscaExplorer.SendAsyncCommand(packet);

            if (!viscaPreset.FocusAuto)
            {
                packet = VISCAPacketHelper.PrepareFocusValuePacket(viscaPreset.FocusPosition);
                this._viscaExplorer.SendAsyncCommand(packet);
            }

            packet = VISCAPacketHelper.PrepareIrisPacket(viscaPreset.IrisAuto ? CameraIrisType.Auto : CameraIrisType.Manual);
            this._viscaExplorer.SendAsyncCommand(packet);

            if (!viscaPreset.IrisAuto)
            {
                packet = VISCAPacketHelper.PrepareIrisValuePacket(viscaPreset.IrisPosition);
                this._viscaExplorer.SendAsyncCommand(packet);
            }

            // Brings the local flags in line with the modes just sent, raising a callback only for
            // a flag that actually changes.
            SetFocusAndIrisMode(viscaPreset.FocusAuto,viscaPreset.IrisAuto);
        }

        /// <summary>
        /// Changes only local state and notifications; callers are expected to have sent the
        /// matching packets already.
        /// </summary>
        private void SetFocusAndIrisMode(bool auto_focus,bool auto_iris)
        {
            if (auto_focus != _focusAuto)
            {
                _focusAuto = auto_focus;
                SendCallbackResult(new CmdResult(DeviceCommand.Focus, DeviceCommandResult.CommandComplete));
            }
            if (auto_iris != _irisAuto)
            {
                _irisAuto = auto_iris;
                SendCallbackResult(new CmdResult(DeviceCommand.Iris, DeviceCommandResult.CommandComplete));
            }

        }

        /// <summary>
        /// An unknown Id is ignored without error or callback.
        /// </summary>
        public void SelectPresetById(string presetId)
        {
            IDevicePreset preset = _presetManager.Presets.Find(x=>x.Id == presetId);
            if (preset == null) 
                return;

            SelectPreset(preset);
        }

        /// <summary>
        /// Fills the preset from the camera's live position and the driver's current speeds and
        /// modes, then stores it and reloads the list. The cast throws for a non-ViscaPreset before
        /// anything is saved.
        /// </summary>
        public void SavePreset(IDevicePreset preset)
        {
            ViscaPreset viscaPreset = (ViscaPreset)preset;
            // Taken from the device settings rather than from the camera; a non-numeric ScheduleId
            // throws here, outside the try.
            viscaPreset.ScheduleId = Convert.ToInt32(_deviceSettings.ScheduleId);

            // Any exception from the position reads is caught, and the preset is still saved with
            // whatever fields were set before the throw.
            try
            {
                Tuple<int, int> value = GetPanTiltPosition();
                viscaPreset.PanPosition = value.Item1;
                viscaPreset.TiltPosition = value.Item2;

                viscaPreset.PanSpeed = _engineValues[CameraEngineType.Pan].Value;
                viscaPreset.TiltSpeed = _engineValues[CameraEngineType.Tilt].Value;

                // A failed zoom read stores 0 rather than throwing.
                viscaPreset.ZoomPosition = GetValue(CameraEngineType.ZoomValue);

                viscaPreset.FocusAuto = _focusAuto;
                // Focus and iris positions are read only in manual mode, matching SelectPreset,
                // which sends them only when the stored mode is manual.
                if (!_focusAuto)
                    viscaPreset.FocusPosition = GetValue(CameraEngineType.FocusValue);

                viscaPreset.IrisAuto = _irisAuto;
                if (!_irisAuto)
                    viscaPreset.IrisPosition= GetValue(CameraEngineType.IrisValue);

                viscaPreset.ZoomSpeed = _engineValues[CameraEngineType.ZoomSpeed].Value;
                viscaPreset.FocusSpeed = _engineValues[CameraEngineType.FocusSpeed].Value;

            }
            catch(Exception exc)
            {
                string err = exc.Message;
            }
            // Saves the preset through the manager whether or not the reads succeeded.
            _presetManager.UpdatePreset(viscaPreset);

            // Reloads from the manager and notifies, so listeners re-read the presets after each
            // save.
            RefreshPresetList();
        }

        public void RemovePreset(IDevicePreset preset)
        {
            _presetManager.RemovePreset(preset);
            RefreshPresetList();
        }

        /// <summary>
        /// Reloads presets and raises RefreshPresetsList; SavePreset, RemovePreset and
        /// ClearAllPresets all finish through this method.
        /// </summary>
        public void RefreshPresetList()
        {
            _presetManager.LoadPresets();
            SendCallbackResult(new CmdResult(DeviceCommand.RefreshPresetsList, DeviceCommandResult.CommandComplete));
        }

        public void ClearAllPresets()
        {
            _presetManager.ClearAll();
            RefreshPresetList();
        }

        #endregion


        #region Misc methods

        /// <summary>
        /// The callback runs on a thread-pool thread, so callers never block on it, and two notices
        /// raised in a row may arrive in either order.
        /// </summary>
        private void SendCallbackResult(CmdResult cmdResult)
        {
            Task.Run(() => { _callbackReceived.CallbackReceivedData(cmdResult); });
        }

        #endregion

        #region ICallbackSubscriber Members

        public void CallbackSubscribe()
        {
        }

        public void CallbackUnsubscribe()
        {
        }

        #endregion

        #region IDispose Members
        /// <summary>
        /// Closes the transport before the preset manager.
        /// </summary>
        public void Dispose()
        {
            _viscaExplorer.Dispose();
            _presetManager.Dispose();
        }
        #endregion

        #region ViscaCameraDriver.ViscaResult
        /// <summary>
        /// Reply holder: Command records the command byte of the request, and Results holds the raw
        /// bytes of the last complete reply packet.
        /// </summary>
        public class ViscaResult
        {
            public ViscaResult()
            { }
            /// <summary>
            /// Starting Results at one byte keeps every length check in the driver failing when no
            /// reply arrives, so callers fall back to 0 instead of reading a null array.
            /// </summary>
            public ViscaResult(byte command)
            {
                this.Command = command;
                this.Results = new byte[1];
            }

            public byte Command { get; set; }
            public byte[] Results { get; set; }

        }
        #endregion

        #region IViscaExplorer
        /// <summary>
        /// Both transports serialize calls so that only one request and its reply are in flight at
        /// a time.
        /// </summary>
        private interface IViscaExplorer : IDisposable
        {
            /// <summary>
            /// Sends the packet and returns the reply; Results keeps its one-byte default when
            /// nothing complete came back.
            /// </summary>
            ViscaResult SendSyncCommand(VISCAPacket packet);
            void SendAsyncCommand(VISCAPacket packet);
        }
        #endregion

        #region ViscaSerialPortExplorer
        /// <summary>
        /// Serial transport: each call writes the packet and then reads the port in the calling
        /// thread until the reply stops arriving.
        /// </summary>
        private class ViscaSerialPortExplorer : IViscaExplorer
        {
            private string currentCmd = string.Empty;
            SerialPort serialPort;
            private VISCAReceivePacketAggregator _receivePacketAggregator;
            private VISCACamera _camera = new VISCACamera();
            /// <summary>
            /// Replaced on every send; it also supplies the command byte for the error log in
            /// GetLastCompletePacket.
            /// </summary>
            private ViscaResult _serialPortCommand = new ViscaResult();

            public ViscaSerialPortExplorer(int camera_address, string serialPortName)
            {
                this._camera.address = camera_address;
                this._receivePacketAggregator = new VISCAReceivePacketAggregator((byte)_camera.GetStartPackReceiveByte());
                // Opens at 9600 baud, 8 data bits, no parity and one stop bit; Open throws if the
                // port cannot be opened.
                serialPort = new SerialPort(serialPortName, 9600, Parity.None, 8, StopBits.One);
                serialPort.Open();

                // Logs if the port is still closed after Open.
                if (!serialPort.IsOpen)
                    DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Can`t open serial port {0}", serialPortName), EVT_LOG_TYPE.CONNECT);
            }

            public ViscaResult SendSyncCommand(VISCAPacket packet)
            {
                // Locks the explorer object itself, so one write and its reply read finish before
                // the next command starts.
                lock (this)
                {
                    if (!serialPort.IsOpen)
                    {
                        DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Can`t open serial port {0}", serialPort.PortName), EVT_LOG_TYPE.CONNECT);
                        return null;
                    }
                    // Clears leftover bytes so the reply cannot be confused with one for an
                    // earlier command.
                    _receivePacketAggregator.Clear();
                    _serialPortCommand = new ViscaResult(packet.Command);
                    // Prepare is given the camera before the bytes are read, so the packet is
                    // built for this camera's address.
                    packet.Prepare(_camera);
                    serialPort.Write(packet.Bytes, 0, packet.Length);

                    VISCAReceivePacket lastComplited = GetLastCompletePacket();
                    if (lastComplited != null)
                        _serialPortCommand.Results = lastComplited.Packet.ToArray();
                    return _serialPortCommand;
                }
            }

            /// <summary>
            /// Despite the name, this also waits for and reads the reply under the lock, up to the
            /// 2000 ms limit. The reply is only used for error logging.
            /// </summary>
            public void SendAsyncCommand(VISCAPacket packet)
            {
                lock (this)
                {
                    if (!serialPort.IsOpen)
                    {
                        DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Can`t open serial port {0}", serialPort.PortName), EVT_LOG_TYPE.CONNECT);
                        return;
                    }
                    _receivePacketAggregator.Clear();
                    _serialPortCommand = new ViscaResult(packet.Command);
                    packet.Prepare(_camera);
                    serialPort.Write(packet.Bytes, 0, packet.Length);
                    GetLastCompletePacket();

                }
            }

            /// <summary>
            /// Reads into one buffer for at most 2000 ms. Each time the port is empty it polls 10
            /// times at 10 ms; if nothing arrives in about 100 ms, reading stops. All bytes are
            /// then passed to the aggregator in one batch.
            /// </summary>
            private VISCAReceivePacket GetLastCompletePacket()
            {
                DateTime start = DateTime.Now;
                int i = 0;

                // The write offset i advances across reads, so all chunks end up one after another
                // in this buffer.
                byte[] bb = new byte[1024];
                while ((DateTime.Now - start).TotalMilliseconds < 2000)
                {
                    if (serialPort.BytesToRead == 0)
                    {
                        // An inner wait that gives a slow reply about 100 ms to start or continue
                        // before reading stops.
                        int sleepCount = 0;
                        while (sleepCount++ < 10)
                        {
                            if (serialPort.BytesToRead != 0)
                                break;
                            Thread.Sleep(10);
                        }

                        if (serialPort.BytesToRead == 0)
                            break;
                    }

                    // Reads exactly what is waiting, so Read does not block waiting for more.
                    int toRead = serialPort.BytesToRead;
                    int bytesRead = serialPort.Read(bb, i, toRead);
                    i += bytesRead;
                }
                // Only the filled part of the buffer is passed on.
                _receivePacketAggregator.Aggregate(bb.Take(i).ToArray());

                //alert Error
                VISCAReceivePacket errPack = _receivePacketAggregator.GetLastError();
                // An error reply is only logged; the caller still gets GetLastCompleted, which may
                // be null.
                if (errPack != null)
                {
                    DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Camera receive error pack:0x {0} for cmd:{1}", BitConverter.ToString(errPack.Packet.ToArray()).Replace("-", " "), _serialPortCommand.Command.ToString("X2")), EVT_LOG_TYPE.CONNECT);
                }

                return _receivePacketAggregator.GetLastCompleted();
            }

            public void Dispose()
            {
                // Closing the port is the only cleanup here.
                if (serialPort == null)
                    return;

                serialPort.Close();
            }

        }
        #endregion

        #region ViscaTcpExplorer
        /// <summary>
        /// TCP transport: SocketClient delivers received data on its own events, and _autoEvent
        /// hands completion from those handlers back to a waiting SendSyncCommand.
        /// </summary>
        private class ViscaTcpExplorer : IViscaExplorer
        {
            private string _ipAddress;
            private int _port;
            private SocketClient _socketClient;
            private VISCAReceivePacketAggregator _receivePacketAggregator;
            /// <summary>
            /// Guards sends only; OnReceiveData runs outside this lock.
            /// </summary>
            private object _syncObj = new object();
            /// <summary>
            /// Created non-signalled; released by OnReceiveData on a complete or error reply, or by
            /// OnErrorMessage.
            /// </summary>
            private AutoResetEvent _autoEvent = new AutoResetEvent(false);
            private VISCACamera _camera = new VISCACamera();
            /// <summary>
            /// Replaced on every send; OnReceiveData reads its Command for the error log.
            /// </summary>
            private ViscaResult _viscaResult = new ViscaResult();

            public ViscaTcpExplorer(string address, int port, int camera_address)
            {
                _ipAddress = address;
                _port = port;
                _camera.address = camera_address;
                _receivePacketAggregator = new VISCAReceivePacketAggregator((byte)_camera.GetStartPackReceiveByte());

                // Handlers are attached before the first connect, so data that arrives at once is
                // not missed.
                _socketClient = new SocketClient(address, port);
                _socketClient.OnReceiveData += OnReceiveData;
                _socketClient.OnErrorMessage += OnErrorMessage;

                // A failed connect is only logged; each send tries to connect again through
                // CheckConnection.
                CheckConnection();
            }

            /// <summary>
            /// Reconnects on demand and returns whether a connection is now open.
            /// </summary>
            private bool CheckConnection()
            {
                if (_socketClient.IsConnected)
                    return true;

                bool res = _socketClient.Connect();

                if (!res)
                    DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Can`t connect to camera with address:{0}, port:{1}", _ipAddress, _port), EVT_LOG_TYPE.CONNECT);

                return res;
            }

            #region Sockets methods
            public ViscaResult SendSyncCommand(VISCAPacket packet)
            {
                lock (_syncObj)
                {
                    //init
                    _receivePacketAggregator.Clear();
                    // Returned as is if connecting or sending fails, so callers see the one-byte
                    // Results and fall back to default values.
                    _viscaResult = new ViscaResult(packet.Command);

                    //send data
                    if (!CheckConnection())
                        return _viscaResult;

                    packet.Prepare(_camera);
                    // Reset before sending: a reply that comes back before the wait still releases it.
                    _autoEvent.Reset();
                    if (!_socketClient.SendData(packet.Bytes, packet.Length))
                        return _viscaResult;

                    //Wait data
                    // Waits with no timeout. Only OnReceiveData or OnErrorMessage release it, so
                    // if the camera never answers, this call and every other caller of _syncObj
                    // block.
                    _autoEvent.WaitOne();

                    //Read data
                    VISCAReceivePacket lastComplited = _receivePacketAggregator.GetLastCompleted();
                    // Takes whichever packet the aggregator last completed; after an error reply
                    // this may be null, leaving the default Results.
                    if (lastComplited != null)
                        _viscaResult.Results = lastComplited.Packet.ToArray();
                    return _viscaResult;
                }
            }

            /// <summary>
            /// Sends without waiting; a reply that arrives later still goes into the aggregator
            /// until the next call clears it.
            /// </summary>
            public void SendAsyncCommand(VISCAPacket packet)
            {
                lock (_syncObj)
                {
                    // Clearing here drops any reply to an earlier command that is still being
                    // assembled.
                    _receivePacketAggregator.Clear();
                    _viscaResult = new ViscaResult(packet.Command);

                    //send data
                    if (!CheckConnection())
                        return;

                    packet.Prepare(_camera);
                    if (!_socketClient.SendData(packet.Bytes, packet.Length))
                        return;
                }
            }

            /// <summary>
            /// Runs on SocketClient's thread. Each chunk is added to the aggregator, and the waiter
            /// is released once a packet completes or an error packet appears; partial data waits
            /// for more chunks.
            /// </summary>
            private void OnReceiveData(byte[] data)
            {
                _receivePacketAggregator.Aggregate(data);
                VISCAReceivePacket errPack = _receivePacketAggregator.GetLastError();
                if (errPack != null)
                {
                    DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Camera receive error pack:0x {0} for cmd:{1}", BitConverter.ToString(errPack.Packet.ToArray()).Replace("-", " "), _viscaResult.Command.ToString("X2")), EVT_LOG_TYPE.CONNECT);
                    _autoEvent.Set();
                    return;
                }

                // A later chunk can release the waiter once the aggregator reports a completed
                // packet.
                if (_receivePacketAggregator.GetLastCompleted() != null)
                {
                    _autoEvent.Set();
                }
            }

            /// <summary>
            /// Releases the waiter so a sync call returns with the default result instead of
            /// waiting on the socket.
            /// </summary>
            private void OnErrorMessage(string msg)
            {
                DebugLog.DoDbgLog("ViscaCameraDriver", "ViscaCameraDriver", string.Format("Camera tcp error:{0}", msg), EVT_LOG_TYPE.CONNECT);
                _autoEvent.Set();
            }
            #endregion

            /// <summary>
            /// Detaches the handlers before disconnecting, so no callback reaches the event after
            /// it is disposed.
            /// </summary>
            public void Dispose()
            {
                _socketClient.OnErrorMessage -= OnErrorMessage;
                _socketClient.OnReceiveData -= OnReceiveData;
                _socketClient.Disconnect();
                _autoEvent.Dispose();
            }
        }
        #endregion
    }
}
