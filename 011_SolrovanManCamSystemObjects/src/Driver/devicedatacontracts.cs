/*
 * Data types exchanged with camera drivers: an engine value bounded by a minimum and a maximum, a
 * command paired with its result, the camera description sent over the service, and presets
 * grouped into sets with ordered, named entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solrovan.ManCamSystem.Objects.Driver
{
    /// <summary>
    /// The private fields are the data members, so the serialized form carries min, max, current
    /// value and step.
    /// </summary>
    [DataContract (Namespace = "solrovan.example/camera_driver_v1")]
    public class EngineValue
    {
        [DataMember]
        private SafeObject<int> value = new SafeObject<int>(0);
        [DataMember]
        private SafeObject<int> min = new SafeObject<int>(0);
        [DataMember]
        private SafeObject<int> max = new SafeObject<int>(0);
        [DataMember]
        private int incrementValue = 1;

        /// <summary>
        /// Values are stored as given; neither the constructor nor the Value setter clamps them to
        /// the range, only ChangeValue keeps the value within it.
        /// </summary>
        public EngineValue(int min, int max, int value)
        {
            this.min.Item = min;
            this.max.Item = max;            
            this.value.Item = value;
        }

        public int Min
        {
            get { return this.min.Item; }            
        }

        public int Max
        {
            get { return this.max.Item; }            
        }

        public int Value
        {
            get { return value.Item; }
            set
            {
                this.value.Item = value;                
            }
        }

        /// <summary>
        /// Step used by ChangeValue; it starts at 1.
        /// </summary>
        public int IncrementValue
        {
            get { return incrementValue; }
            set { incrementValue = value; }
        }

        /// <summary>
        /// Steps the value by IncrementValue and clamps it at the bound. Example: min 0, max 10,
        /// step 3, value 9: Increment gives 12, clamped to 10, and a further Increment does nothing
        /// because 10 is not below max. From 2, Decrement gives -1, clamped to 0. Other change
        /// types leave the value alone.
        /// </summary>
        public void ChangeValue(ValueChangeType changeType)
        {
            switch (changeType)
            {
                case ValueChangeType.Increment:
                    if (value.Item < this.max.Item)
                    {
                        int val = value.Item + incrementValue;
                        value.Item = (val < max.Item) ? val : max.Item;
                    }
                    break;
                case ValueChangeType.Decrement:
                    if (value.Item > this.min.Item)
                    {
                        int val = value.Item - incrementValue;
                        value.Item = (val > min.Item) ? val : min.Item;
                    }
                    break;
            }
        }        
    }

    /// <summary>
    /// Pairs a sent command with its result; CameraControlDriver unpacks both when notifying
    /// subscribers.
    /// </summary>
    public class CmdResult
    {
        public CmdResult(DeviceCommand devCmd, DeviceCommandResult cmdResult)
        {
            DeviceCommand = devCmd;
            DeviceCommandResult = cmdResult;
        }

        public DeviceCommand DeviceCommand { get; set; }
        public DeviceCommandResult DeviceCommandResult { get; set; }
    }

    /// <summary>
    /// KnownType lets the serializer send a Camera where an ICamera is declared.
    /// </summary>
    [DataContract(Namespace = "solrovan.example/camera_driver")]
    [KnownType(typeof(Camera))]
    public abstract class ICamera
    {
        [DataMember]
        public virtual string Id { get; set; }
        [DataMember]
        public virtual string Name { get; set; }
        /// <summary>
        /// CameraControlDriver.SetActiveCamera compares this with each driver's active camera to
        /// find the driver that owns a camera.
        /// </summary>
        [DataMember]
        public virtual string DriverId { get; set; }
        [DataMember]
        public virtual CameraProtocolType CameraType { get; set; }
    }

    [DataContract(Namespace = "solrovan.example/camera_driver_v1")]
    public class Camera : ICamera
    {
        private CameraProtocolType cameraType;
        private string id = string.Empty;
        private string name = string.Empty;
        private string driverId = string.Empty;
        public Camera()
        { }

        /// <summary>
        /// Leaves DriverId empty and CameraType at its default; callers set them afterwards.
        /// </summary>
        public Camera(string camId, string camName)
        {
            this.id = camId;
            this.name = camName;
        }

        [DataMember]
        public override string Id
        {
            get { return id; }
            set { id = value; }
        }

        [DataMember]
        public override string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public override string DriverId
        {
            get { return driverId; }
            set { driverId = value; }
        }

        [DataMember]
        public override CameraProtocolType CameraType
        {
            get { return cameraType; }
            set { cameraType = value; }
        }
    }

    [DataContract(Namespace = "solrovan.example/group_preset_item")]
    public class GroupPresetItem
    {
        [DataMember]
        public int Order { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// A preset made of other presets; the list starts empty so items can be added right away.
    /// </summary>
    public class GroupPreset : IDevicePreset
    {
        public GroupPreset()
        {
            DevicePresets = new List<IDevicePreset>();    
        }
        
        public List<IDevicePreset> DevicePresets { get; set; }
    }
}
