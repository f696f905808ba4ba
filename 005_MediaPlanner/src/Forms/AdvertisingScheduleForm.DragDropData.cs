/*
 * Declares private helper types nested in the schedule form: a small holder that carries a dragged
 * value together with the SourceGrid cell position it came from, and several enumerations that
 * serve as edit-permission flags, menu item numbers, state selectors and column severity levels.
 * None of these types has logic of its own.
 */
#region Usings
using System;
using System.CodeDom;
using System.Media;
using System.Windows.Forms;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;


using SourceGrid;
using Position = SourceGrid.Position;
using SourceGrid.Cells;
using SourceGrid.Cells.Views;
using SourceGrid.Selection;


using MediaPlanner.Properties;
#endregion

namespace MediaPlanner.Forms
{
    public partial class AdvertisingScheduleForm : Form, MediaPlanner.ObjectModel.IAdvertisingScheduleEditor
    {
        /// <summary>
        /// Pairs a payload with a grid position, both public and writable. The constructor stores
        /// its arguments as given, with no checks.
        /// </summary>
        private class DragDropData
        {
            public object Data;
            public Position Position;
            public DragDropData(object data, Position position)
            {
                this.Data = data;
                this.Position = position;
            }
        }

        #region Enums
        /// <summary>
        /// Every value is a distinct power of two, so values combine with bitwise OR, e.g.
        /// ViewEnabled | EditEnabled = 10. AllDisabled is 1, not 0, so it is a separate bit that
        /// must be tested like the others.
        /// </summary>
        [FlagsAttribute]
        private enum BlockEditFunctions : uint
        {
            AllDisabled = 1,
            ViewEnabled = 2,
            AdditionEnabled = 4,
            EditEnabled = 8,
            MultEditEnabled = 16,
        }

        /// <summary>
        /// Members count up from 0 (PositionCap) to 5 (PasteSpot) in declaration order.
        /// </summary>
        private enum AdditionalMenuItems
        {
            PositionCap = 0,
            SpotProperties,
            OpenMediaplan,
            SelectMediaplan,
            CopySpots,
            PasteSpot,
        }

        private enum MenuItemsAvailableState
        {
            Addition = 0,
            Read,
            Write,
            MultWrite
        }

        private delegate void OnCheckDayCallback(System.Windows.Forms.Button btn);
        private enum UiEvents
        {
            UpdateConflicts = 0
        }

        private enum ColumnType
        {
            Normal = 0,
            Warning,
            Error,
            /// <summary>
            /// Negative and Error share the value 2, so a switch over ColumnType cannot list both
            /// as separate cases.
            /// </summary>
            Negative = Error
        }

        /// <summary>
        /// Layers of a plan's positions: the planned one (the manager's request) and the factual
        /// one (the traffic manager's release), as MediaPlanForm.Versions numbers them.
        /// </summary>
        private enum SpotVersions
        {
            Spot_Planned = 0,
            Spot_Factual = 1
        }
        #endregion
    }
}
