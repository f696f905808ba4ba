/*
 * Represents a media time as an integer tick count plus a rational tick length. It converts that
 * time to seconds and to a clock-style string. Two times can be added only when their tick lengths
 * match.
 */
using System;
using D23s = Solrovan.Sys;
using System.Net.Sockets;
using System.Xml.Serialization;
using Solrovan.Events;


namespace Solrovan.SolrovanMedia
{
    public struct DmFractional
    {
        public Int32 Num;
        public Int32 Den;

        public DmFractional(int num, int den) { Num = num; Den = den; }
    }

    public struct DmTime
    {
        public Int64 Value;
        public DmFractional Ticks;
        /// <summary>
        /// Example: Value 90000 with ticks 1/90000 gives 1.0 second. The maths is done in double,
        /// so a zero Den gives infinity or NaN instead of throwing.
        /// </summary>
        public Double Seconds { get { return (Double)Value * Ticks.Num / Ticks.Den; } }

        public DmTime(Int64 val, DmFractional ticks)
        {
            this.Value = val;
            this.Ticks = ticks;
        }

        public DmTime(Int64 val, Int32 num, Int32 den)
        {
            this.Value = val;
            this.Ticks = new DmFractional(num, den);
        }

        public static DmTime operator +(DmTime c1, DmTime c2)
        {
            // Ticks are compared field by field, so 1/1000 and 2/2000 count as different and
            // throw. A Den of zero or below also throws.
            if (!c1.Ticks.Equals(c2.Ticks) || c1.Ticks.Den <= 0)
                throw new DigiAssException("Addition available only for time with same ticks");
            return new DmTime( c1.Value + c2.Value, c1.Ticks);

        }
        public override string ToString()
        {
            // Under one hour the hours field is left out, so 75.5 seconds prints as 01:15:500.
            // Hours excludes whole days.
            TimeSpan ts = TimeSpan.FromSeconds(Seconds);
            if (ts.Hours > 0)
                return ts.ToString(@"hh\:mm\:ss\:fff");
            return ts.ToString(@"mm\:ss\:fff");
        }

    }
}  // end of Solrovan.SolrovanMedia namespace
