using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class SchedulesForm
    {
        private SplitContainer splitContainer;
        private ListBox networksListBox;
        private DataGridView schedulesGrid;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn pathColumn;
        private DataGridViewTextBoxColumn disabledColumn;
        private Button closeButton;

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 160 };
            this.networksListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            this.schedulesGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, AutoGenerateColumns = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            this.nameColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Расписание", Width = 150 };
            this.pathColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Path", HeaderText = "Путь", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.disabledColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Disabled", HeaderText = "Отключено", Width = 70 };
            this.closeButton = new Button { Dock = DockStyle.Bottom, Height = 26, Text = "Закрыть", DialogResult = DialogResult.OK };
            this.SuspendLayout();
            this.networksListBox.SelectedIndexChanged += new System.EventHandler(this.networksListBox_SelectedIndexChanged);
            this.schedulesGrid.Columns.AddRange(new DataGridViewColumn[] { this.nameColumn, this.pathColumn, this.disabledColumn });
            this.splitContainer.Panel1.Controls.Add(this.networksListBox);
            this.splitContainer.Panel2.Controls.Add(this.schedulesGrid);
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(600, 360);
            this.Controls.AddRange(new Control[] { this.splitContainer, this.closeButton });
            this.MinimizeBox = false;
            this.Name = "SchedulesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Каналы и расписания";
            this.ResumeLayout(false);
        }
    }
}
