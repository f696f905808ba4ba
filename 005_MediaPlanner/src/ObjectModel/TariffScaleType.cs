/*
 * A closed set of three tarification kinds with integer values 0, 1 and 2, each exposed as a
 * static instance. The private constructor means no other instances exist, so FromValue returns
 * the same objects and reference comparison works. Each description is read from resources through
 * its delegate at every ToString call rather than once at construction.
 */
using System;
using System.Collections.Generic;
using MediaPlanner.Collections;
using MediaPlanner.Properties;

namespace MediaPlanner.ObjectModel
{
    public class TariffScaleType
    {
        public static readonly TariffScaleType PerSecond = new TariffScaleType(0, () => Resources.Str_TarificationType_PerSecond);
        public static readonly TariffScaleType ForPlacement = new TariffScaleType(1, () => Resources.Str_TarificationType_PerShow);
        public static readonly TariffScaleType ForStepping = new TariffScaleType(2, () => Resources.Str_TarificationType_PerStep);
        
        /// <summary>
        /// Static field initializers run in textual order before the static constructor, so the
        /// three instances already exist when they are added here.
        /// </summary>
        private static List<TariffScaleType> tariffScaleTypes = new List<TariffScaleType>();

        private readonly Fun<string> description;
        private readonly int value;

        static TariffScaleType()
        {
            tariffScaleTypes.Add(PerSecond);
            tariffScaleTypes.Add(ForPlacement);
            tariffScaleTypes.Add(ForStepping);
        }

        private TariffScaleType(int value, Fun<string> description)
        {
            this.value = value;
            this.description = description;
        }

        public int Value
        {
            get { return value; }
        }

        public static TariffScaleType FromValue(int value)
        {
            switch (value)
            {
                case 0: return PerSecond;
                case 1: return ForPlacement;
                case 2: return ForStepping;
                // Any value outside 0..2, for example 3, raises ArgumentException.
                default: throw new ArgumentException();
            }
        }

        public static List<TariffScaleType> TariffScaleTypes
        {
            get { return tariffScaleTypes; }
        }

        public override string ToString()
        {
            return description();
        }
    }
}
