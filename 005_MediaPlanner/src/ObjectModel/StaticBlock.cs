/*
 * Carries a static offset value for one network, keyed by the network id; the network name is kept
 * for display but is not serialized.
 */
using System;

namespace MediaPlanner.ObjectModel
{
    [Serializable]
    public class StaticBlock
    {
        private int networkId;
        private int staticValue;

        /// <summary>
        /// Because this field is NonSerialized, a deserialized StaticBlock has a null NetworkName
        /// until it is set again.
        /// </summary>
        [NonSerialized]
        private String networkName;

        public StaticBlock()
        {
        }

        public StaticBlock(Network network) {
            networkId = network.Id;
            networkName = network.Name;
            staticValue = 0;
        }

        public int NetworkId {
            get { return networkId; }
            set { networkId = value; }
        }

        public int StaticOffsetValue {
            get { return staticValue; }
            set { staticValue = value; }
        }

        public String NetworkName {
            get { return networkName; }
            set { networkName = value; }
        }
    }
}
