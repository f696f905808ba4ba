/*
 * Static helpers for the planner's forms and grid. They walk nested controls depth first and list
 * calendar days lazily in either direction. They map the model's enums to localized resource
 * strings or default colors, format time spans as minutes and seconds, and load images from
 * embedded resources. None of them keeps state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.IO;

using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using System.Drawing;
using MediaPlanner.ObjectModel.GridCells;

namespace MediaPlanner
{
    /// <summary>
    /// Класс с вспомогательными функциями
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Метод обхода всех вложенных контролов
        /// </summary>
        public static IEnumerable<Control> GetControls(Control ctl)
        {
            // Walks the children recursively and returns each child only after all of its
            // descendants. For a panel holding a button, it yields the button, then the panel. The
            // starting control itself is never returned.
            foreach (Control child in ctl.Controls)
            {
                foreach (Control control in GetControls(child))
                {
                    yield return control;
                }
                yield return child;
            }
        }

        /// <summary>
        /// Only the date parts count, and both ends are included. From the 3rd to the 1st it yields
        /// the 3rd, 2nd and 1st. When begin equals end, direct is -1 and the single day is yielded
        /// once before the loop stops.
        /// </summary>
        public static IEnumerable<DateTime> EachDay(DateTime begin, DateTime end)
        {
            begin = begin.Date;
            end = end.Date;

            int direct = begin < end ? +1 : -1;

            for (var day = begin; direct > 0 && day <= end || direct < 0 && day >= end; day = day.AddDays(direct))
            {
                yield return day;
            }
        }

        /// <summary>
        /// Matches exact values only. A combined flag such as Advertisement | News (3) has no case
        /// and gets an empty string.
        /// </summary>
        public static string GridBlockTypeToString(GridBlockType type)
        {
            switch (type)
            {
                case GridBlockType.Advertisement:
                    return Resources.Str_GridBlockType_Advertisement;
                case GridBlockType.Music:
                    return Resources.Str_GridBlockType_Music;
                case GridBlockType.News:
                    return Resources.Str_GridBlockType_News;
                case GridBlockType.Show:
                    return Resources.Str_GridBlockType_Show;
                case GridBlockType.Undefined:
                    return Resources.Str_GridBlockType_Undefined;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Aliases such as Planning or Preliminary share the numeric value of a main status and map
        /// the same way. None gives an empty string, and any value outside 1 to 7 throws
        /// ArgumentException.
        /// </summary>
        public static string MediaPlanStatusToString(MediaPlanStatus status)
        {
            switch (status)
            {
                case MediaPlanStatus.None:
                    return string.Empty;
                case MediaPlanStatus.Agreed:
                    return Resources.Str_MediaPlanAgreedStatus;
                case MediaPlanStatus.Approved:
                    return Resources.Str_MediaPlanApprovedStatus;
                case MediaPlanStatus.Reserved:
                    return Resources.Str_MediaPlanReservedStatus;
                case MediaPlanStatus.ToAir:
                    return Resources.Str_MediaPlanToAirStatus;
                case MediaPlanStatus.Closed:
                    return Resources.Str_MediaPlanClosedStatus;
                case MediaPlanStatus.Blocked:
                    return Resources.Str_MediaPlanBlockedStatus;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// A value without a case falls back to the direct sale text.
        /// </summary>
        public static string PaymentWayToString(PaymentWay paymentWay)
        {
            switch (paymentWay)
            {
                case PaymentWay.Barter:
                    return Resources.Str_PaymentWay_Barter;
                case PaymentWay.Promo:
                    return Resources.Str_PaymentWay_Promo;
                case PaymentWay.Agency:
                    return Resources.Str_PaymentWay_Agency;
                case PaymentWay.DirectSale:
                    return Resources.Str_PaymentWay_DirectSale;
                case PaymentWay.RegionalSale:
                    return Resources.Str_PaymentWay_RegionalSale;
                default:
                    return Resources.Str_PaymentWay_DirectSale;
            }
        }

        /// <summary>
        /// Each payment way has a fixed default color, and a value without a case gets white.
        /// </summary>
        public static Color GetPaymentTypeDefaultColor(PaymentWay paymentWay)
        {
            switch (paymentWay)
            {
                case PaymentWay.Barter:
                    return Color.FromArgb(54, 167, 195);
                case PaymentWay.Promo:
                    return Color.FromArgb(229, 188, 46);
                case PaymentWay.Agency:
                    return Color.FromArgb(63, 48, 156);
                case PaymentWay.DirectSale:
                    return Color.FromArgb(68, 156, 48);
                case PaymentWay.RegionalSale:
                    return Color.FromArgb(226, 142, 32);
                default:
                    return Color.FromArgb(255, 255, 255);
            }
        }

        /// <summary>
        /// NoConflict and any conflict value without a case both give an empty string, so callers
        /// cannot tell them apart by the text.
        /// </summary>
        public static string ConflictToString(Conflicts conflict)
        {
            switch (conflict)
            {
                case Conflicts.NoConflict:
                    return string.Empty;
                case Conflicts.BlockLengthOverflow:
                    return Resources.Str_BlockLengthOverflow;
                case Conflicts.WholenessViolation:
                    return Resources.Str_WholenessViolation;
                case Conflicts.AttributeConflictFull:
                    return Resources.Str_AttributeConflictFull;
                case Conflicts.SpotIsAbsent:
                    return Resources.Str_SpotIsAbsent;
                case Conflicts.BlockTrailerCountOverflow:
                    return Resources.Str_BlockTrailerCountOverflow;
                case Conflicts.PhonogramMarkedDeleted:
                    return Resources.Str_PhonogramMarkedDeleted;
                case Conflicts.MoreThenOneFirstTrailer:
                    return Resources.Str_MoreThenOneFirstTrailer;
                case Conflicts.MoreThenOneSecondTrailer:
                    return Resources.Str_MoreThenOneSecondTrailer;
                case Conflicts.MoreThenOneThirdTrailer:
                    return Resources.Str_MoreThenOneThirdTrailer;
                case Conflicts.MoreThenOneLastTrailer:
                    return Resources.Str_MoreThenOneLastTrailer;
                case Conflicts.SpotDoNotContainSectoring:
                    return Resources.Str_SpotDoNotContainSectoring;
                case Conflicts.MoreThenOneSpotInBlockForClient:
                    return Resources.Str_MoreThenOneSpotInBlockForClient;
                case Conflicts.RepeatBlockCheck:
                    return Resources.Str_VoiceRepeatBlockCheck;
                case Conflicts.MinNonRepeatableIntervalCheck:
                    return Resources.Str_MinNonRepeatableIntervalCheck;
                case Conflicts.SpotRuntimeIsEmpty:
                    return Resources.Str_SpotRuntimeIsEmpty;
                case Conflicts.BadFrequency:
                    return Resources.Str_BadFrequency;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each alias resolves to Local or MultiLocal. Undefined (-1) has no case and gets an empty
        /// string.
        /// </summary>
        public static string MediaplanTypeToString(MediaPlanType planType)
        {
            switch (planType)
            {
                case MediaPlanType.Local:
                    return Resources.Str_LocalMediaplan;
                case MediaPlanType.MultiLocal:
                    return Resources.Str_MultiLocalMediaplan;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// DependOnFrequency has the same value as Unbound and gets the Unbound text; values
        /// without a case get an empty string.
        /// </summary>
        public static string PlacementMethodToString(TrailerPlacementMethod method)
        {
            switch (method)
            {
                case TrailerPlacementMethod.ClockBound:
                    return Resources.Str_ClockBound;
                case TrailerPlacementMethod.FirstInBlock:
                    return Resources.Str_FirstInBlock;
                case TrailerPlacementMethod.LastInBlock:
                    return Resources.Str_LastInBlock;
                case TrailerPlacementMethod.SecondInBlock:
                    return Resources.Str_SecondInBlock;
                case TrailerPlacementMethod.ThirdInBlock:
                    return Resources.Str_ThirdInBlock;
                case TrailerPlacementMethod.Unbound:
                    return Resources.Str_Unbound;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Представление интервала в виде минут и секунд
        /// </summary>
        public static string ToString(TimeSpan ts)
        {
            StringBuilder sb = new StringBuilder();
            // The sign is taken off first because negative minutes and seconds would each print
            // their own minus under D2. A span of minus 1 h 15 min 7 s becomes "-" followed by 75,
            // the culture's time separator, and 07.
            if (ts.Ticks < 0)
            {
                sb.Append("-");
                ts = ts.Negate();
            }
            // Minutes are total minutes, so hours are not split off and the value may grow past
            // two digits. Fractions of a second are dropped, and argument 2 is the current UI
            // culture's time separator placed between minutes and seconds.
            sb.AppendFormat("{0:D2}{2}{1:D2}", (int)ts.TotalMinutes, ts.Seconds, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator);

            return sb.ToString();
        }

        public static Image ImageFromResource(string resourceName)
        {
            // The resource is looked up in the assembly of the method that called this helper, so
            // the name must be a full manifest resource name in that assembly.
            Assembly assembly = Assembly.GetCallingAssembly();
            Stream manifestResourceStream = assembly.GetManifestResourceStream(resourceName);
            // A missing resource gives null rather than an exception.
            if (manifestResourceStream == null)
            {
                return null;
            }

            // The stream is not disposed here; Image.FromStream needs its stream to stay open for
            // the lifetime of the image.
            return Image.FromStream(manifestResourceStream);
        }
    }
}
