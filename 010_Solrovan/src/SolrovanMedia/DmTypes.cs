namespace Solrovan.SolrovanMedia
{
    // Media devices and formats named by the IDm* interfaces; no caller uses their members.
    public interface IDmDeviceInfo { }
    public interface IDmDevice { }
    public interface IDmBuffer { }
    public interface IDmFormat { }
    public interface IDmInfo { }

    public enum EDmSampleDetectResult
    {
        None = 0,
    }
}
