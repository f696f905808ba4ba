using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class EditCommentForm
    {
        private TextBox commentTextBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.commentTextBox = new TextBox { Location = new Point(12, 12), Size = new Size(360, 150), Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom };
            this.okButton = new Button { Location = new Point(216, 172), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            this.cancelButton = new Button { Location = new Point(297, 172), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            this.SuspendLayout();
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(384, 207);
            this.Controls.AddRange(new Control[] { this.commentTextBox, this.okButton, this.cancelButton });
            this.MinimizeBox = false;
            this.Name = "EditCommentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Комментарий";
            this.ResumeLayout(false);
        }
    }
}
