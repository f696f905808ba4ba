using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ManagersForm
    {
        private DataGridView usersGrid;
        private DataGridViewTextBoxColumn loginColumn;
        private DataGridViewTextBoxColumn fullNameColumn;
        private DataGridViewCheckBoxColumn salesColumn;
        private DataGridViewCheckBoxColumn chiefColumn;
        private DataGridViewCheckBoxColumn trafficColumn;
        private Button closeButton;

        private void InitializeComponent()
        {
            this.usersGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, AutoGenerateColumns = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            this.loginColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Login", HeaderText = "Логин", Width = 110 };
            this.fullNameColumn = new DataGridViewTextBoxColumn { DataPropertyName = "FullName", HeaderText = "Имя", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.salesColumn = new DataGridViewCheckBoxColumn { DataPropertyName = "IsSalesManager", HeaderText = "Менеджер продаж", Width = 80 };
            this.chiefColumn = new DataGridViewCheckBoxColumn { DataPropertyName = "IsChiefManager", HeaderText = "Руководитель", Width = 80 };
            this.trafficColumn = new DataGridViewCheckBoxColumn { DataPropertyName = "IsTrafficManager", HeaderText = "Трафик-менеджер", Width = 80 };
            this.closeButton = new Button { Dock = DockStyle.Bottom, Height = 26, Text = "Закрыть", DialogResult = DialogResult.OK };
            this.SuspendLayout();
            this.usersGrid.Columns.AddRange(new DataGridViewColumn[] { this.loginColumn, this.fullNameColumn, this.salesColumn, this.chiefColumn, this.trafficColumn });
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(560, 360);
            this.Controls.AddRange(new Control[] { this.usersGrid, this.closeButton });
            this.MinimizeBox = false;
            this.Name = "ManagersForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Менеджеры";
            this.ResumeLayout(false);
        }
    }
}
