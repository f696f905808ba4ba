/*
 * Declares the kinds a media item can be and how it plays, and the interface through which other
 * code reads and sets one item's database id, names, file, sampling frequency, planned duration
 * and attribute lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Solrovan
{
    public enum MediaType
    {
        /// <summary>
        /// Description holds each kind's display text; the values count up from 0, so mtDbMusic is
        /// 1 and mtDbNews is 4.
        /// </summary>
        [Description("Unknown")] mtUnknown = 0,
        [Description("Music")] mtDbMusic,
        [Description("Jingle")] mtDbJingle,
        [Description("Commercial")] mtDbCommercial,
        [Description("News")] mtDbNews,
    }

    public enum PhonoTypes
    {
        PHONO_FILE = 0,
        PHONO_PAUSE,
    }

    /// <summary>
    /// A media item of the media database or of a schedule block.
    /// </summary>
    public interface IMediaElem
    {
        MediaType Type { get; set; }
        uint DbId { get; set; }
        string Name { get; set; }
        string Comment { get; set; }
        string FileName { get; set; }
        string IdNumber { get; set; }
        uint SamplingFrequency { get; set; }
        PhonoTypes PhonoType { get; set; }
        /// <summary>
        /// Planned duration.
        /// </summary>
        int PlanSize { get; set; }
        List<AttributeValue> Category { get; set; }
        List<AttributeValue> Artist { get; set; }
        List<AttributeValue> Author { get; set; }
    }
}
