using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class SaveChangesDialog
    {
        private Label questionLabel;
        private ListBox itemsListBox;
        private Panel buttonsPanel;
        private Button yesButton;
        private Button noButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.questionLabel = new Label { Dock = DockStyle.Top, Height = 36, Padding = new Padding(4) };
            this.itemsListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            this.buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            this.yesButton = new Button { Location = new Point(105, 6), Size = new Size(75, 23), Text = "Да", DialogResult = DialogResult.Yes };
            this.noButton = new Button { Location = new Point(186, 6), Size = new Size(75, 23), Text = "Нет", DialogResult = DialogResult.No };
            this.cancelButton = new Button { Location = new Point(267, 6), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.buttonsPanel.Controls.AddRange(new Control[] { this.yesButton, this.noButton, this.cancelButton });
            this.AcceptButton = this.yesButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(350, 220);
            this.Controls.AddRange(new Control[] { this.itemsListBox, this.questionLabel, this.buttonsPanel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveChangesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
