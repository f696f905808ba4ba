using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Per-network figures of the plug-in's settings used when blocks are measured.
    /// </summary>
    public static class MediaPlanUtils
    {
        /// <summary>
        /// The static part of each block of a network (the options' offset, in seconds), in
        /// milliseconds; 0 when the network has none.
        /// </summary>
        public static int GetStaticBlockValue(int networkId, List<StaticBlock> staticBlocks)
        {
            StaticBlock block = staticBlocks == null ? null : staticBlocks.Find(b => b.NetworkId == networkId);
            return block == null ? 0 : block.StaticOffsetValue * 1000;
        }
    }

    public static class MediaPlannerControlHelper
    {
        /// <summary>
        /// The duration, in milliseconds, the settings give a spot of the type that has none.
        /// </summary>
        public static int GetDefaultSpotDuration(MediaPlannerControl component, SpotType spotType)
        {
            MediaPlannerComponentSettings settings = component.Settings;
            switch (spotType)
            {
                case SpotType.DirectInclusionSpot: return settings.DefaultDirectInclusionDuration;
                case SpotType.SponsoringSpot: return settings.DefaultInnerPhonogramDuration;
                default: return settings.DefaultPhonogramDuration;
            }
        }
    }
}
