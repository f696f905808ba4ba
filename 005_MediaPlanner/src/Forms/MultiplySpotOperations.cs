/*
 * Runs one spot command over a set of spot references that belong to different grid cells. The
 * constructor lists every reference as a checked line showing its block time and spot text, in the
 * same order as the references list. OK then goes through the list by index and calls Apply for
 * each line that is still checked. All these calls run inside a single batch of view
 * modifications.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using Wintellect.PowerCollections;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Applies one spot command (release marks, bonus, placement, removal) to the spots of several
    /// selected cells; the user unchecks the spots to leave alone. Each reference comes with its
    /// cell as {column, row}.
    /// </summary>
    public partial class MultiplySpotOperations : Form
    {
        private readonly ShortCutType operation;
        private readonly MediaGridView view;
        /// <summary>
        /// Each pair holds a spot reference and its cell as {column, row}; the position of a pair
        /// in this list is also the index of its line in spotsListBox.
        /// </summary>
        private readonly List<Pair<ReferenceSet<Phonogram>.ReferenceItem, int[]>> references;

        public MultiplySpotOperations(ShortCutType operation, MediaGridView view, List<Pair<ReferenceSet<Phonogram>.ReferenceItem, int[]>> references)
        {
            InitializeComponent();
            this.operation = operation;
            this.view = view;
            this.references = references;
            operationLabel.Text = "Команда: " + operation;
            foreach (var pair in references)
            {
                // GetBlock takes column then row, matching the order stored in Second.
                GridBlock block = view.GetBlock(pair.Second[0], pair.Second[1]);
                // A cell without a block shows DateTime.MinValue, which prints as 01.01.0001
                // 00:00; every line starts checked, so by default all references are processed.
                spotsListBox.Items.Add(string.Format("{0:dd.MM.yyyy HH:mm}  {1}", block != null ? block.DateTime : DateTime.MinValue, pair.First.Value.Text), true);
            }
        }

        /// <summary>
        /// The arguments arrive as (column, row), but every view call below takes row first, so the
        /// two are swapped when passed on.
        /// </summary>
        private void Apply(ReferenceSet<Phonogram>.ReferenceItem item, int column, int row)
        {
            // An operation with no case here does nothing, even though the dialog still closes
            // with OK.
            switch (operation)
            {
                case ShortCutType.MP_RELEASE: view.SetPhonogramReleased(row, column, item.Value.PlanNumber, true, item.Number); break;
                case ShortCutType.MP_NO_RELEASE: view.SetPhonogramReleased(row, column, item.Value.PlanNumber, false, item.Number); break;
                case ShortCutType.MP_CLEAR_RELEASE: view.SetPhonogramReleased(row, column, item.Value.PlanNumber, null, item.Number); break;
                case ShortCutType.MP_ADD_BONUS: view.SetSpotBonusState(row, column, item, true); break;
                case ShortCutType.MP_REMOVE_BONUS: view.SetSpotBonusState(row, column, item, false); break;
                case ShortCutType.MP_CLOCKBOND_PLACEMENT: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.ClockBound); break;
                case ShortCutType.MP_UNBONDED_PLACEMENT: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.Unbound); break;
                case ShortCutType.MP_FIRST_POS: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.FirstInBlock); break;
                case ShortCutType.MP_SECOND_POS: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.SecondInBlock); break;
                case ShortCutType.MP_THIRD_POS: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.ThirdInBlock); break;
                case ShortCutType.MP_LAST_POS: view.SetSpotPlacement(row, column, item, TrailerPlacementMethod.LastInBlock); break;
                case ShortCutType.MP_ADD_LEFT: view.RemoveTrailer(row, column, item.Value, item.Version); break;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // EndBatchModifications sits in finally, so the batch is closed even when one Apply
            // throws.
            view.BeginBatchModifications();
            try
            {
                // Index i pairs a reference with its line because both were filled in the same
                // order; for example, with three references and the second unchecked, Apply runs
                // for references 0 and 2 only.
                for (int i = 0; i < references.Count; i++)
                    if (spotsListBox.GetItemChecked(i)) Apply(references[i].First, references[i].Second[0], references[i].Second[1]);
            }
            finally
            {
                view.EndBatchModifications();
            }
            DialogResult = DialogResult.OK;
        }
    }
}
