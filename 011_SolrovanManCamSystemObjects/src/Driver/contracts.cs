/*
 * Declares the data and service contracts through which a camera driver is used over WCF. They
 * cover the preset types and the locked value wrapper that travel as data contracts, the plain
 * settings record of one camera, and the duplex driver contract with its preset operations. The
 * service calls IDeviceDriverCallback.Receive with a command and its result, while
 * ICallbackReceived is the separate receiver that driver constructors are given.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Solrovan.ManCamSystem.Objects
{
    /// <summary>
    /// An item with an id and a name: a preset proxy, a detector, a virtual device.
    /// </summary>
    public interface ICustomItem
    {
        string Id { get; set; }
        string Name { get; set; }
    }
}

namespace Solrovan.ManCamSystem.Objects.Driver
{
    /// <summary>
    /// A value whose reads and writes are locked; a data contract, as EngineValue sends it.
    /// </summary>
    [DataContract(Namespace = "solrovan.example/camera_driver_v1")]
    public class SafeObject<T>
    {
        /// <summary>
        /// The DataMember is on the field, so the serializer carries item itself; the parameterless
        /// constructor leaves it at default(T), which is null for a reference type.
        /// </summary>
        [DataMember]
        private T item;

        public SafeObject() { }

        public SafeObject(T item) { this.item = item; }

        public T Item
        {
            // Both accessors lock the instance itself, so a read and a write on one object never
            // overlap, and other code that locks this object waits on them too.
            get { lock (this) return item; }
            set { lock (this) item = value; }
        }
    }

    /// <summary>
    /// This is an abstract class despite its interface-style name. KnownType lets the serializer
    /// carry a ViscaPreset wherever an IDevicePreset is declared, as in GetDevicePresets and
    /// SelectPreset, and a new preset type needs the same entry. Namespaces are part of each data
    /// contract's name, so both ends must use the same ones.
    /// </summary>
    [DataContract(Namespace = "solrovan.example/camera_driver")]
    [KnownType(typeof(ViscaPreset))]
    public abstract class IDevicePreset
    {
        [DataMember]
        public virtual string Id { get; set; }
        [DataMember]
        public virtual string Name { get; set; }
    }

    [DataContract(Namespace = "solrovan.example/camera_driver_v1")]
    public class ViscaPreset : IDevicePreset
    {
        [DataMember] public int ScheduleId { get; set; }
        [DataMember] public int PanSpeed { get; set; }
        [DataMember] public int TiltSpeed { get; set; }
        [DataMember] public int PanPosition { get; set; }
        [DataMember] public int TiltPosition { get; set; }
        [DataMember] public int ZoomPosition { get; set; }
        [DataMember] public int ZoomSpeed { get; set; }
        [DataMember] public int FocusPosition { get; set; }
        [DataMember] public int FocusSpeed { get; set; }
        [DataMember] public int IrisPosition { get; set; }
        [DataMember] public bool FocusAuto { get; set; }
        [DataMember] public bool IrisAuto { get; set; }
    }

    /// <summary>
    /// One camera of the settings. Id is also the VISCA address (1-7); Port is a TCP port number
    /// for Tcp and a serial port name for Com.
    /// </summary>
    public class VideoDevice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public CameraProtocolType ProtocolType { get; set; }
        public CameraConnectionType ConnectionType { get; set; }
        public string IpAddress { get; set; }
        public string Port { get; set; }
        public string ScheduleId { get; set; }
    }

    public interface ICallbackReceived
    {
        void CallbackReceivedData(CmdResult cmdResult);
    }

    public interface IDeviceDriverCallback
    {
        /// <summary>
        /// As a one-way operation it must return void, and the caller does not wait for the other
        /// end to process the call.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Receive(DeviceCommand command, DeviceCommandResult result);
    }

    /// <summary>
    /// A contract of its own: under Mono an inherited contract interface must be one.
    /// </summary>
    [ServiceContract(Namespace = "solrovan.example/camera_driver")]
    public interface IDeviceDriverPreset
    {
        [OperationContract] int GetMaxAvailablePresets();
        [OperationContract] IDevicePreset[] GetDevicePresets();
        [OperationContract] void SelectPreset(IDevicePreset preset);
        [OperationContract] void SelectPresetById(string presetId);
        [OperationContract] void SavePreset(IDevicePreset preset);
        [OperationContract] void RemovePreset(IDevicePreset preset);
        [OperationContract] void RefreshPresetList();
        [OperationContract] void ClearAllPresets();
    }

    /// <summary>
    /// CallbackContract makes this a duplex contract: it needs a binding that supports duplex, and
    /// the client implements IDeviceDriverCallback to receive Receive calls.
    /// </summary>
    [ServiceContract(Namespace = "solrovan.example/camera_driver", CallbackContract = typeof(IDeviceDriverCallback))]
    public interface IDeviceDriver : IDeviceDriverPreset, IDisposable
    {
        [OperationContract] void RefreshDevicesList();
        [OperationContract] ICamera[] GetDevices();
        [OperationContract] void SetActiveCamera(ICamera device);
        [OperationContract] ICamera GetActiveCamera();
        [OperationContract] State GetPowerState();
        [OperationContract] void SetPower(State power);
        [OperationContract] void SetStateMode(StateMode stateMode);
        [OperationContract] StateMode GetStateMode();
        [OperationContract] void SetIris(CameraIrisType irisType);
        [OperationContract] CameraIrisType GetIris();
        [OperationContract] void SetShutter(CameraShutterType shutterType);
        [OperationContract] CameraShutterType GetShutter();
        [OperationContract] void SetGain(CameraGainType gainType);
        [OperationContract] CameraGainType GetGain();
        [OperationContract] void SetFocus(CameraFocusType focusType);
        [OperationContract] CameraFocusType GetFocus();
        [OperationContract] void SetWhiteBalance(CameraWhiteBalanceType wbType);
        [OperationContract] CameraWhiteBalanceType GetWhiteBalance();
        [OperationContract] EngineValue GetEngineValue(CameraEngineType engineType);
        [OperationContract] string GetCustomValue(CameraEngineType engineType);
        [OperationContract] void SetSpeed(CameraEngineType engineType, int speed);
        [OperationContract] void Zoom(CameraZoomType zoomType);
        [OperationContract] void MoveDevice(CameraMoveType moveType);
        [OperationContract] void CheckState();
        [OperationContract] void ResetCamerasState();
        [OperationContract] void CallbackSubscribe();
        [OperationContract] void CallbackUnsubscribe();
    }
}
