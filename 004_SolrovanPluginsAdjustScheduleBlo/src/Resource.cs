namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// The plug-in card's texts and image (Resource.resx), read by the host through the extender's
    /// attributes with new ResourceManager(typeof(Resource)).
    /// </summary>
    internal class Resource
    {
    }
}
