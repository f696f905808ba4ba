/*
 * Adds a settable switch counter to the preset proxy. Nothing here changes the counter, so whoever
 * holds the proxy sets it and reads it.
 */
using Solrovan.ManCamSystem.Objects.Driver;

namespace Solrovan.ManCamSystem.Objects
{
    public class DevicePresetProxyDynamic : DevicePresetProxy
    {        
        private long presetSwitchCount;

        public DevicePresetProxyDynamic(IDevicePreset devPreset)
            : base(devPreset)
        {            
        }

        public DevicePresetProxyDynamic(string id)
            : base(id)
        {            
        }

        public long SwitchCount
        {
            get { return presetSwitchCount; }
            set { presetSwitchCount = value; }
        }
    }
}
