using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ReleasedForm
    {
        private Panel filterPanel;
        private ComboBox networkComboBox;
        private ComboBox scheduleComboBox;
        private DateTimePicker datePicker;
        private Button showButton;
        private Label summaryLabel;
        private DataGridView positionsGrid;
        private DataGridViewTextBoxColumn positionColumn;
        private DataGridViewCheckBoxColumn releasedColumn;
        private DataGridViewTextBoxColumn releaseDateColumn;
        private DataGridViewTextBoxColumn placementColumn;
        private DataGridViewCheckBoxColumn bonusColumn;

        private void InitializeComponent()
        {
            this.filterPanel = new Panel { Dock = DockStyle.Top, Height = 36 };
            this.networkComboBox = new ComboBox { Location = new Point(8, 8), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.scheduleComboBox = new ComboBox { Location = new Point(164, 8), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.datePicker = new DateTimePicker { Location = new Point(320, 8), Size = new Size(220, 20) };
            this.showButton = new Button { Location = new Point(546, 7), Size = new Size(90, 23), Text = "Показать" };
            this.summaryLabel = new Label { Dock = DockStyle.Bottom, Height = 22 };
            this.positionsGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, AutoGenerateColumns = false, RowHeadersVisible = false };
            this.positionColumn = new DataGridViewTextBoxColumn { DataPropertyName = "PositionId", HeaderText = "Позиция", Width = 80 };
            this.releasedColumn = new DataGridViewCheckBoxColumn { DataPropertyName = "Released", HeaderText = "Вышел", Width = 60, ThreeState = true };
            this.releaseDateColumn = new DataGridViewTextBoxColumn { DataPropertyName = "ReleaseDate", HeaderText = "Время выхода", Width = 130 };
            this.placementColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Placement", HeaderText = "Размещение", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.bonusColumn = new DataGridViewCheckBoxColumn { DataPropertyName = "Bonus", HeaderText = "Бонус", Width = 50 };
            this.SuspendLayout();
            this.networkComboBox.SelectedIndexChanged += new System.EventHandler(this.networkComboBox_SelectedIndexChanged);
            this.showButton.Click += new System.EventHandler(this.showButton_Click);
            this.filterPanel.Controls.AddRange(new Control[] { this.networkComboBox, this.scheduleComboBox, this.datePicker, this.showButton });
            this.positionsGrid.Columns.AddRange(new DataGridViewColumn[] { this.positionColumn, this.releasedColumn, this.releaseDateColumn, this.placementColumn, this.bonusColumn });
            this.ClientSize = new Size(650, 400);
            this.Controls.AddRange(new Control[] { this.positionsGrid, this.filterPanel, this.summaryLabel });
            this.MinimizeBox = false;
            this.Name = "ReleasedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Контроль выхода в эфир";
            this.ResumeLayout(false);
        }
    }
}
