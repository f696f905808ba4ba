using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class DateRangeSelectForm
    {
        private Label beginLabel;
        private Label endLabel;
        private DateTimePicker beginPicker;
        private DateTimePicker endPicker;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.beginLabel = new Label { Location = new Point(12, 15), Size = new Size(60, 20), Text = "С" };
            this.beginPicker = new DateTimePicker { Location = new Point(80, 12), Size = new Size(160, 20) };
            this.endLabel = new Label { Location = new Point(12, 45), Size = new Size(60, 20), Text = "По" };
            this.endPicker = new DateTimePicker { Location = new Point(80, 42), Size = new Size(160, 20) };
            this.okButton = new Button { Location = new Point(84, 80), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(165, 80), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(254, 115);
            this.Controls.AddRange(new Control[] { this.beginLabel, this.beginPicker, this.endLabel, this.endPicker, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateRangeSelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Период";
            this.ResumeLayout(false);
        }
    }
}
