/*
 * Dialog that creates or edits one ScheduleBatch: on load it lists the available schedule folders,
 * checks the ones the batch names and fills in the processing parameters; on OK it validates the
 * inputs and writes them back into the Batch object. InitSchedules must run before LoadBatch,
 * because LoadBatch looks up names in the filled list and InitProcessingEditor copies the
 * main-schedule choices from it. Closing runs FormClosing, which can veto the close, before
 * FormClosed, which saves, so only input that passed validation reaches the batch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solrovan.AirSchedule;
using Solrovan.Sys;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Editor for batch items
    /// </summary>
    public partial class EditBatchForm : Form
    {
        /// <summary>
        /// Names that a new batch name is checked against in ValidateBatch; any entered name found
        /// in this set, by the set's own comparer, blocks saving.
        /// </summary>
        private HashSet<string> _existingBatchNames;


        /// <summary>
        /// Starts from an empty batch whose Schedules and ProcSetup are null, so the editor shows
        /// the default processing settings.
        /// </summary>
        public EditBatchForm(HashSet<string> existing_batch_names)
        {
            InitializeComponent();
            Batch = new ScheduleBatch();
            _existingBatchNames = existing_batch_names;
        }

        /// <summary>
        /// Edits the given instance itself: SaveBatch overwrites its Name, Schedules and ProcSetup
        /// when the dialog closes with OK.
        /// </summary>
        public EditBatchForm(ScheduleBatch batch, HashSet<string> existing_batch_names)
        {
            InitializeComponent();
            Batch = batch;
            _existingBatchNames = existing_batch_names;
        }

        /// <summary>
        /// Get or sets a copy of a batch that this form edits
        /// </summary>
        public ScheduleBatch Batch { get; set; }


        #region Initialization/validation


        /// <summary>
        /// Initialize a list of schedules
        /// </summary>
        private void InitSchedules()
        {
            SchedulesList.Items.Clear();
            // Each folder's name becomes one entry; the list is sorted, so entries appear
            // alphabetically whatever order the folders come back in.
            IScheduleFolder[] list = ScheduleManager.GetScheduleFolders(true);
            foreach (IScheduleFolder info in list)
            {
                SchedulesList.Items.Add(info.Name);
            }
        }


        private void InitProcessingEditor()
        {
            MainScheduleCombo.Items.Clear();
            // Copies the already sorted schedule names, so the combo mirrors SchedulesList and
            // needs InitSchedules to have run first.
            foreach (String item in SchedulesList.Items)
            {
                // put all new schedules
                MainScheduleCombo.Items.Add(item);
            }

            if (Batch.ProcSetup != null)
            {
                ProcessingTitleLabel.Text = Batch.ProcSetup.Desc;
                int index = MainScheduleCombo.Items.IndexOf(Batch.ProcSetup.MainSchedule);
                if (index >= 0)
                {
                    MainScheduleCombo.SelectedIndex = index;
                }
                else
                {
                    // A saved main schedule that no longer exists is only logged; the combo then
                    // has no selection, which ValidateBatch rejects on OK.
                    DebugLog.DoDbgLog("AdjustScheduleBlockSizes", "Open batch for edit", string.Format("Main schedule cannot be found anymore: '{0}'", Batch.ProcSetup.MainSchedule), EVT_LOG_TYPE.EVT_LOG_WARNING);
                }
                IncreaseBlockDurWPauseCheck.Checked = Batch.ProcSetup.IncreaseCommBlkWithPauses;
                ModifyBlockPlanSizeCheck.Checked = Batch.ProcSetup.ModifyBlockPlanSizes;
            }
            else
            {
                ProcessingTitleLabel.Text = ProcessingSetup.DefaultDesc;
                // For a new batch the alphabetically first schedule is preselected; with no
                // schedules at all the combo stays empty.
                if (MainScheduleCombo.Items.Count > 0)
                {
                    MainScheduleCombo.SelectedIndex = 0;
                }
                IncreaseBlockDurWPauseCheck.Checked = false;
                ModifyBlockPlanSizeCheck.Checked = false;
            }
        }


        /// <summary>
        /// Load batch into editor
        /// </summary>
        private void LoadBatch()
        {
            // update UI

            // where batch name is
            UserNameTB.Text = Batch.Name;

            foreach (int index in SchedulesList.CheckedIndices)
            {
                // clear all
                SchedulesList.SetItemChecked(index, false);
            }
            // Names not in the list are logged and skipped, and since SaveBatch rebuilds Schedules
            // from the checked items, they are dropped on the next OK.
            if (Batch.Schedules != null)
            {
                foreach (string item in Batch.Schedules)
                {
                    // check provided items 
                    int index = SchedulesList.Items.IndexOf(item);
                    if (index >= 0)
                    {
                        SchedulesList.SetItemChecked(index, true);
                    }
                    else
                    {
                        DebugLog.DoDbgLog("AdjustScheduleBlockSizes", "Open batch for edit", string.Format("Batch schedule cannot be found anymore: '{0}'", item), EVT_LOG_TYPE.EVT_LOG_WARNING);
                    }
                }
            }

            InitProcessingEditor();
        }


        /// <summary>
        /// Save batch from editor
        /// </summary>
        private void SaveBatch()
        {
            // save edited data

            // where batch name is
            Batch.Name = UserNameTB.Text;

            // A fresh list is built, so schedules that are unchecked or missing are removed, and
            // the order follows the sorted list rather than the batch's previous order.
            Batch.Schedules = new List<string>();
            foreach (String item in SchedulesList.CheckedItems)
            {
                Batch.Schedules.Add(item);
            }

            // process
            Batch.ProcSetup = new ProcessingSetup();
            // SelectedItem is null when nothing is selected; by this point validation has already
            // rejected an empty main schedule.
            Batch.ProcSetup.MainSchedule = MainScheduleCombo.SelectedItem as String;
            Batch.ProcSetup.IncreaseCommBlkWithPauses = IncreaseBlockDurWPauseCheck.Checked;
            Batch.ProcSetup.ModifyBlockPlanSizes = ModifyBlockPlanSizeCheck.Checked;
        }


        /// <summary>
        /// Validate batch, ensures that there is no empty batches are saved
        /// </summary>
        private bool ValidateBatch()
        {
            // Checks run in this order and stop at the first failure with a single message; for
            // example, an empty name with no schedules checked reports only the name.
            const string msg_caption = "Apply batch changes";

            // validate name
            if (UserNameTB.Text.Length == 0)
            {
                MessageBox.Show("Batch name cannot be empty.", msg_caption);
                return false;
            }

            // must be unique
            if (_existingBatchNames.Contains(UserNameTB.Text))
            {
                MessageBox.Show("Batch name is not unique, please choose another name.", msg_caption);
                return false;
            }
            if (SchedulesList.CheckedItems.Count == 0)
            {
                MessageBox.Show("Batch is empty: at least one schedule must be selected.", msg_caption);
                return false;
            }
            if (MainScheduleCombo.Text.Length == 0)
            {
                MessageBox.Show("Main schedule is not selected.", msg_caption);
                return false;
            }
            // Both checkboxes off is rejected, so a saved batch always has at least one adjustment
            // method enabled.
            if(!IncreaseBlockDurWPauseCheck.Checked && !ModifyBlockPlanSizeCheck.Checked)
            {
                MessageBox.Show("At least one of the possible adjustment methods must be selected.", msg_caption);
                return false;
            }

            return true;
        }
        

        #endregion


        #region Form events


        private void EditBatchForm_Load(object sender, EventArgs e)
        {
            // Fill the list before LoadBatch, which looks up the batch's names in it and copies it
            // into the main-schedule combo.
            InitSchedules();

            // initialize
            LoadBatch();
        }

        private void EditBatchForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // save only for ok
            if (DialogResult == DialogResult.OK)
            {
                SaveBatch();
            }
        }

        private void EditBatchForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // validate only when ok
            if (DialogResult == DialogResult.Cancel)
                return;

            // Setting e.Cancel keeps the dialog open with the user's edits, so the shown message
            // can be acted on.
            e.Cancel = !ValidateBatch();
        }


        #endregion
    }
}
