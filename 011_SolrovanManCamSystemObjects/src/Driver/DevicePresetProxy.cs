/*
 * Wraps a device preset for use as a custom item, or stands in for a preset known only by id. When
 * a preset is attached, Id reads and writes go to the preset and the local id is ignored. Without
 * one, Id uses the local value, Name reads as empty and name writes are dropped. ToString returns
 * Name, so a list shows the preset name.
 */
namespace Solrovan.ManCamSystem.Objects.Driver
{   
    public class DevicePresetProxy : ICustomItem
    {
        private IDevicePreset devicePreset = null;
        private string id = string.Empty;

        public DevicePresetProxy(string id)
        {
            this.id = id;
        }

        public DevicePresetProxy(IDevicePreset devPreset)
        { 
            this.devicePreset = devPreset; 
        }

        public string Id
        {
            get
            {
                if (devicePreset == null)
                    return id;
                return devicePreset.Id;
            }
            set
            {
                if (devicePreset == null)
                    id = value;
                else
                    devicePreset.Id = value;
            }
        }

        public string Name
        {
            get 
            {
                if (devicePreset == null)
                    return "";
                return devicePreset.Name;
            }
            set
            {
                if (devicePreset == null)
                    return;
                devicePreset.Name = value;                
            }
        }

        public IDevicePreset DevicePreset
        {
            get { return devicePreset; }
            // Attaching a preset later makes Id come from the preset instead of the id given to
            // the constructor.
            set { devicePreset = value; }
        }

        public override string ToString()
        {
            return Name;
        }        
    }
}
