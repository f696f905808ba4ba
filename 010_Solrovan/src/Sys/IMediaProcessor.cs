/*
 * Declares the conversion of a media element into a PCM file, with a progress callback, callback
 * data and a ref error.
 */
using System;

namespace Solrovan.Sys
{
    public interface IMediaProcessor
    {
        bool DownmixToPcm(IMediaElem elem, string dst_file, CopyDelegate prog_delegate, IntPtr delegate_data, ref Exception error);
    }
}
