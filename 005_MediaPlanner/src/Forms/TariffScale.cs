/*
 * Declares the callbacks and contracts used by the tariff scale forms. These include yes/no checks
 * on a date, a discount value, a string with its parent, or a scale name, and notifications for
 * cursor moves and a finished schedule extract. Two interfaces expose a tariff scale with its
 * control, and update and save a scale.
 */
using System;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    public delegate bool ChangeDateTime(DateTime currentDate);

    public delegate bool CheckDiscountValue(DiscountValue discountValue);
    
    public delegate bool CheckString(object parent, string sString);

    public enum ReplacementType { OneToAll, OneToOne }

    public delegate bool ScaleWithNameExists(string scaleName);

    public delegate void CursorPositionChangedEvent(int row, int column);

    public delegate void ExtractScheduleFinish();

    public interface ITariffScale
    {
        TariffScale TariffScale { get; }

        MediaPlannerControl Component { get; }
    }

    public interface ITariffication
    {
        void Update(TariffScale tariffScale);

        void Save(TariffScale tariffScale);
    }

    /// <summary>
    /// Each of the three internal progress delegates takes the control to change together with its
    /// new text, step or maximum.
    /// </summary>
    internal delegate void OnUpdateProgressTextCallback(Progress progress, string text);

    internal delegate void OnUpdateStateCallback(System.Windows.Forms.ProgressBar progress, int step);

    internal delegate void OnUpdateProgressMaximumCallback(System.Windows.Forms.ProgressBar progress, int maximum);
}
