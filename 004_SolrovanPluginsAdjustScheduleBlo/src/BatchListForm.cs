/*
 * Windows Forms dialog that keeps a list of schedule batches, lets the user add, edit and delete
 * them, and runs the selected ones over a date range. Batches and the last date range are read
 * from and written to the IValueContainer given to the constructor: batches on Load and
 * FormClosed, and the range each time execution is confirmed. Running creates one
 * AdjustCommercialBlkSizes per batch per day and registers their progress items in a shared
 * TaskBatchImpl shown in a progress window. The processors are then awaited one by one on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using D3API.Common.Generic;
using Solrovan.Actions;
using Solrovan.Sys;
using D3API.Common.ValueContainer;
using TaskProgress;
using TaskProgressIndication.Helpers;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    public class BatchListForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Root settings node; the ExecParams, Batches and ProgressWindow children are created or
        /// looked up under it.
        /// </summary>
        Solrovan.IValueContainer _config;

        #region Auto-run Support
        /// <summary>
        /// Observable progress list that also satisfies ITaskBatch so that the progress window can
        /// display it; it adds no members of its own.
        /// </summary>
        private class TaskBatchImpl
            : ThreadSafeObservableCollection<ITaskProgress>, ITaskBatch
        {
        }
        /// <summary>
        /// Declared async void because it is started from a click handler and nothing awaits it.
        /// Every per-item failure is caught inside the loop, and the Execute button stays disabled
        /// until the whole run ends.
        /// </summary>
        private async void ExecuteBatches(List<ScheduleBatch> batch_list, ExecutionParams exec_params)
        {
            ExecuteBtn.Enabled = false;
            TaskBatchImpl tb = new TaskBatchImpl();
            // start the progress form first
            TaskProgressHelper.ShowProgressWindow(tb,
                _config.CreateNode("ProgressWindow"));
            // preprocess
            List<AdjustCommercialBlkSizes> batch_proc_list = new List<AdjustCommercialBlkSizes>();
            foreach (var batch in batch_list)
            {
                // Both ends are inclusive and compared by date only. Example: two batches over
                // Monday to Wednesday create six processors and six progress rows before any work
                // starts.
                for (DateTime sch_date = exec_params.From.Date;
                    sch_date <= exec_params.To.Date;
                    sch_date = sch_date.AddDays(1))
                {
                    TaskProgressImpl tp = new TaskProgressImpl();
                    tp.Cancellable = new CancellableImpl();
                    tb.Add(tp);
                    AdjustCommercialBlkSizes batch_proc = new AdjustCommercialBlkSizes(batch, sch_date, tp);
                    batch_proc_list.Add(batch_proc);
                }
            }
            // process
            int error_count = 0;
            // Processors run strictly one after another, and each await resumes on the UI thread
            // before the next one starts.
            foreach (AdjustCommercialBlkSizes batch_proc in batch_proc_list)
            {
                try
                {
                    var task = batch_proc.Execute();
                    if (task != null)
                    {
                        batch_proc.TaskProgress.Status = "In Progress";
                        await task;
                    }
                    // A null task means Execute declined to run, either because both options were
                    // off or because of an early cancel, and it is shown as Cancelled.
                    if (task == null
                        || batch_proc.TaskProgress.IsCancelled())
                    {
                        batch_proc.TaskProgress.Status = "Cancelled";
                    }
                    else
                    {
                        batch_proc.TaskProgress.Status = "Completed";
                    }
                }
                catch (Exception ex)
                {
                    // Covers both synchronous throws from Execute, such as an unknown schedule
                    // name, and exceptions rethrown by await; the loop then continues with the
                    // next processor.
                    DebugLog.DoDbgLog("AdjustScheduleBlockSizes",
                        "Batch execution error",
                        String.Format("Processing: {0} [{1}]; Error: {2}",
                        batch_proc.Batch.Name, batch_proc.ScheduleDate, ex.Message),
                        EVT_LOG_TYPE.EVTLOG_ERROR);
                    batch_proc.TaskProgress.Status = "Error";
                    ++error_count;
                }
            }
            // The progress window stays open when any item failed, so its Error rows remain
            // visible.
            if (error_count == 0)
            {
                TaskProgressHelper.CloseProgressWindow();
            }
            // Re-enabled regardless of the current selection.
            ExecuteBtn.Enabled = true;
        }
        #endregion

        #region Constructors
        public BatchListForm(Solrovan.IValueContainer vc)
        {
            InitializeComponent();
            _config = vc;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the row from scratch, with the name in the first column and the processing
        /// setup name in the second. The batch is kept in Tag for later editing, saving and
        /// execution.
        /// </summary>
        private void AttachBatchToViewItem(ListViewItem item, ScheduleBatch batch)
        {
            item.Tag = batch;
            item.SubItems.Clear();
            item.Text = batch.Name;
            item.SubItems.Add(batch.ProcSetup.Name);
        }
        /// <summary>
        /// Returns the names already shown in the list. The except argument removes the edited
        /// item's own name, so keeping that name is not counted as a clash; with null, nothing is
        /// removed.
        /// </summary>
        private HashSet<String> GetExistingBatchNames(String except = null)
        {
            HashSet<String> names = new HashSet<String>();
            foreach (ListViewItem item in BatchesView.Items)
            {
                names.Add(item.Text);
            }
            names.Remove(except);
            return names;
        }
        private ExecutionParams LoadExecParams()
        {
            ExecutionParams par = new ExecutionParams();
            IValueContainer nd = _config.FindNode("ExecParams");
            if (nd != null)
            {
                // Values are read only when the node exists; otherwise the ExecutionParams
                // defaults are returned as constructed.
                par.From = nd.Load("DateTimeRange.From", DateTime.Now);
                par.To = nd.Load("DateTimeRange.To", DateTime.Now);
            }
            return par;
        }
        private void SaveExecParams(ExecutionParams par)
        {
            IValueContainer nd = _config.CreateNode("ExecParams");
            if (nd != null)
            {
                // The range is stored as tick counts.
                nd.SetValue("DateTimeRange.From", par.From.Ticks);
                nd.SetValue("DateTimeRange.To", par.To.Ticks);
            }
        }
        #endregion

        #region Methods
        private void AddBatchUseDialog()
        {
            using (EditBatchForm ebf = new EditBatchForm(GetExistingBatchNames()))
            {
                if (ebf.ShowDialog() == DialogResult.OK)
                {
                    AddBatch(ebf.Batch);
                }
            }
        }
        private void AddBatch(ScheduleBatch batch)
        {
            ListViewItem item = new ListViewItem();
            AttachBatchToViewItem(item, batch);
            BatchesView.Items.Add(item);
            UpdateControls();
        }
        private void ClearBatches()
        {
            BatchesView.Items.Clear();
            UpdateControls();
        }
        private void EditBatch(ListViewItem item)
        {
            using (EditBatchForm ebf = new EditBatchForm(item.Tag as ScheduleBatch, GetExistingBatchNames(item.Text)))
            {
                if (ebf.ShowDialog() == DialogResult.OK)
                {
                    AttachBatchToViewItem(item, ebf.Batch);
                    UpdateControls();
                }
            }
        }
        private void LoadBatches()
        {
            ClearBatches();
            IValueContainer ct = _config.FindNode("Batches");
            if (ct != null)
            {
                foreach (IValueContainer node in ct)
                {
                    if (node != null)
                    {
                        AddBatch(ScheduleBatchSerializer.LoadBatch(node));
                    }
                }
            }
        }
        private void SaveBatches()
        {
            // Existing children are deleted first, when the container allows it, so that removed
            // batches do not come back on the next load.
            IValueContainer ct = _config.CreateNode("Batches");
            IValueContainerEditable ct_ed = ct as IValueContainerEditable;
            if (ct_ed != null)
            {
                ct_ed.DeleteAllNodes();
            }

            foreach (ListViewItem item in BatchesView.Items)
            {
                ScheduleBatch sb = item.Tag as ScheduleBatch;
                if (sb != null)
                {
                    // Each batch is saved under a node named after the batch.
                    IValueContainer node = ct.CreateNode(sb.Name);
                    ScheduleBatchSerializer.SaveBatch(sb, node);
                }
            }
        }
        private void UpdateControls()
        {
            AddBatchBtn.Enabled = true;
            // Edit needs exactly one selected row, while delete and execute need at least one.
            EditBatchBtn.Enabled = BatchesView.SelectedItems.Count == 1;
            DeleteBatchBtn.Enabled = BatchesView.SelectedItems.Count > 0;
            ExecuteBtn.Enabled = BatchesView.SelectedItems.Count > 0;
        }
        #endregion

        #region Event Handlers
        private void AddBatchBtn_Click(object sender, EventArgs e)
        {
            AddBatchUseDialog();
        }

        private void EditBatchBtn_Click(object sender, EventArgs e)
        {
            EditBatch(BatchesView.SelectedItems[0]);
        }

        private void DeleteBatchBtn_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Do you really want to delete selected batch?", "Delete Batch",
                MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Always removes the first selected item, because each removal shrinks
                // SelectedItems and an index-based loop would skip entries.
                while (BatchesView.SelectedItems.Count > 0)
                {
                    BatchesView.Items.Remove(BatchesView.SelectedItems[0]);
                }
            }
        }

        private void ExecuteAllBtn_Click(object sender, EventArgs e)
        {
            var exec_params = LoadExecParams();
            ExecParamsForm epf = new ExecParamsForm(exec_params);
            // Cancelling the dialog leaves the saved range untouched and runs nothing.
            if (epf.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            SaveExecParams(exec_params);
            List<ScheduleBatch> l = new List<ScheduleBatch>();
            foreach (ListViewItem item in BatchesView.SelectedItems)
            {
                // The run receives Clone() results rather than the rows' own batch objects.
                l.Add((item.Tag as ScheduleBatch).Clone() as ScheduleBatch);
            }
            // Not awaited; the handler returns while ExecuteBatches continues through its awaits.
            ExecuteBatches(l, exec_params);
        }

        private void BatchListForm_Load(object sender, EventArgs e)
        {
            LoadBatches();
            UpdateControls();
        }

        private void BatchListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Batches are persisted only when the form closes.
            SaveBatches();
        }

        private void BatchesView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void BatchesView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (BatchesView.SelectedItems.Count > 0)
            {
                EditBatch(BatchesView.SelectedItems[0]);
            }
        }
        #endregion

        #region Form stuff
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView BatchesView;
        private System.Windows.Forms.Button AddBatchBtn;
        private System.Windows.Forms.Button DeleteBatchBtn;
        private System.Windows.Forms.Button ExecuteBtn;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button EditBatchBtn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The Execute Selected button is wired to ExecuteAllBtn_Click, and the
        /// Load and FormClosed events drive the loading and saving of batches.
        /// </summary>
        private void InitializeComponent()
        {
            this.BatchesView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.AddBatchBtn = new System.Windows.Forms.Button();
            this.DeleteBatchBtn = new System.Windows.Forms.Button();
            this.ExecuteBtn = new System.Windows.Forms.Button();
            this.EditBatchBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // BatchesView
            // 
            this.BatchesView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BatchesView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.BatchesView.FullRowSelect = true;
            this.BatchesView.GridLines = true;
            this.BatchesView.HideSelection = false;
            this.BatchesView.Location = new System.Drawing.Point(12, 12);
            this.BatchesView.Name = "BatchesView";
            this.BatchesView.Size = new System.Drawing.Size(566, 310);
            this.BatchesView.TabIndex = 1;
            this.BatchesView.UseCompatibleStateImageBehavior = false;
            this.BatchesView.View = System.Windows.Forms.View.Details;
            this.BatchesView.SelectedIndexChanged += new System.EventHandler(this.BatchesView_SelectedIndexChanged);
            this.BatchesView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.BatchesView_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Batch";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Processing";
            this.columnHeader2.Width = 400;
            // 
            // AddBatchBtn
            // 
            this.AddBatchBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddBatchBtn.Location = new System.Drawing.Point(12, 328);
            this.AddBatchBtn.Name = "AddBatchBtn";
            this.AddBatchBtn.Size = new System.Drawing.Size(121, 23);
            this.AddBatchBtn.TabIndex = 2;
            this.AddBatchBtn.Text = "Add Batch";
            this.AddBatchBtn.UseVisualStyleBackColor = true;
            this.AddBatchBtn.Click += new System.EventHandler(this.AddBatchBtn_Click);
            // 
            // DeleteBatchBtn
            // 
            this.DeleteBatchBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteBatchBtn.Location = new System.Drawing.Point(266, 328);
            this.DeleteBatchBtn.Name = "DeleteBatchBtn";
            this.DeleteBatchBtn.Size = new System.Drawing.Size(121, 23);
            this.DeleteBatchBtn.TabIndex = 3;
            this.DeleteBatchBtn.Text = "Delete Batch";
            this.DeleteBatchBtn.UseVisualStyleBackColor = true;
            this.DeleteBatchBtn.Click += new System.EventHandler(this.DeleteBatchBtn_Click);
            // 
            // ExecuteBtn
            // 
            this.ExecuteBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ExecuteBtn.Location = new System.Drawing.Point(457, 328);
            this.ExecuteBtn.Name = "ExecuteBtn";
            this.ExecuteBtn.Size = new System.Drawing.Size(121, 23);
            this.ExecuteBtn.TabIndex = 4;
            this.ExecuteBtn.Text = "Execute Selected";
            this.ExecuteBtn.UseVisualStyleBackColor = true;
            this.ExecuteBtn.Click += new System.EventHandler(this.ExecuteAllBtn_Click);
            // 
            // EditBatchBtn
            // 
            this.EditBatchBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EditBatchBtn.Location = new System.Drawing.Point(139, 328);
            this.EditBatchBtn.Name = "EditBatchBtn";
            this.EditBatchBtn.Size = new System.Drawing.Size(121, 23);
            this.EditBatchBtn.TabIndex = 5;
            this.EditBatchBtn.Text = "Edit Batch";
            this.EditBatchBtn.UseVisualStyleBackColor = true;
            this.EditBatchBtn.Click += new System.EventHandler(this.EditBatchBtn_Click);
            // 
            // BatchListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 363);
            this.Controls.Add(this.EditBatchBtn);
            this.Controls.Add(this.ExecuteBtn);
            this.Controls.Add(this.DeleteBatchBtn);
            this.Controls.Add(this.AddBatchBtn);
            this.Controls.Add(this.BatchesView);
            this.Name = "BatchListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Batch Schedule Processing";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BatchListForm_FormClosed);
            this.Load += new System.EventHandler(this.BatchListForm_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
