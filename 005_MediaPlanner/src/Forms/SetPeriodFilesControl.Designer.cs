using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class SetPeriodFilesControl
    {
        private Panel filterPanel;
        private Label periodLabel;
        private DateTimePicker beginPicker;
        private DateTimePicker endPicker;
        private Button checkButton;
        private Label summaryLabel;
        private DataGridView filesGrid;
        private DataGridViewTextBoxColumn covenanteeColumn;
        private DataGridViewTextBoxColumn mediaPlanColumn;
        private DataGridViewTextBoxColumn scheduleColumn;
        private DataGridViewTextBoxColumn spotColumn;
        private DataGridViewTextBoxColumn fileColumn;

        private void InitializeComponent()
        {
            this.filterPanel = new Panel { Dock = DockStyle.Top, Height = 36 };
            this.periodLabel = new Label { Location = new Point(8, 11), Size = new Size(60, 20), Text = "Период" };
            this.beginPicker = new DateTimePicker { Location = new Point(72, 8), Size = new Size(130, 20) };
            this.endPicker = new DateTimePicker { Location = new Point(208, 8), Size = new Size(130, 20) };
            this.checkButton = new Button { Location = new Point(344, 7), Size = new Size(100, 23), Text = "Проверить" };
            this.summaryLabel = new Label { Dock = DockStyle.Bottom, Height = 22 };
            this.filesGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, AutoGenerateColumns = false, RowHeadersVisible = false };
            this.covenanteeColumn = new DataGridViewTextBoxColumn { DataPropertyName = "covenantees_name", HeaderText = "Контрагент", Width = 120 };
            this.mediaPlanColumn = new DataGridViewTextBoxColumn { DataPropertyName = "mp_name", HeaderText = "Медиаплан", Width = 120 };
            this.scheduleColumn = new DataGridViewTextBoxColumn { DataPropertyName = "sch_name", HeaderText = "Расписание", Width = 100 };
            this.spotColumn = new DataGridViewTextBoxColumn { DataPropertyName = "ph_name", HeaderText = "Ролик", Width = 140 };
            this.fileColumn = new DataGridViewTextBoxColumn { DataPropertyName = "ph_filename", HeaderText = "Файл", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.SuspendLayout();
            this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
            this.filterPanel.Controls.AddRange(new Control[] { this.periodLabel, this.beginPicker, this.endPicker, this.checkButton });
            this.filesGrid.Columns.AddRange(new DataGridViewColumn[] { this.covenanteeColumn, this.mediaPlanColumn, this.scheduleColumn, this.spotColumn, this.fileColumn });
            this.ClientSize = new Size(700, 400);
            this.Controls.AddRange(new Control[] { this.filesGrid, this.filterPanel, this.summaryLabel });
            this.MinimizeBox = false;
            this.Name = "SetPeriodFilesControl";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Контроль файлов роликов";
            this.ResumeLayout(false);
        }
    }
}
