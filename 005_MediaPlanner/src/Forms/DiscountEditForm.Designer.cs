using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class DiscountEditForm
    {
        private Label nameLabel;
        private Label minLabel;
        private Label maxLabel;
        private Label defaultLabel;
        private Label methodLabel;
        private Label combinationLabel;
        private TextBox nameTextBox;
        private NumericUpDown minUpDown;
        private NumericUpDown maxUpDown;
        private NumericUpDown defaultUpDown;
        private ComboBox methodComboBox;
        private ComboBox combinationComboBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.nameLabel = new Label { Location = new Point(12, 15), Size = new Size(150, 20), Text = "Название" };
            this.nameTextBox = new TextBox { Location = new Point(168, 12), Size = new Size(180, 20) };
            this.minLabel = new Label { Location = new Point(12, 45), Size = new Size(150, 20), Text = "Минимум, %" };
            this.minUpDown = new NumericUpDown { Location = new Point(168, 42), Size = new Size(90, 20), DecimalPlaces = 2, Minimum = -1000, Maximum = 1000 };
            this.maxLabel = new Label { Location = new Point(12, 75), Size = new Size(150, 20), Text = "Максимум, %" };
            this.maxUpDown = new NumericUpDown { Location = new Point(168, 72), Size = new Size(90, 20), DecimalPlaces = 2, Minimum = -1000, Maximum = 1000 };
            this.defaultLabel = new Label { Location = new Point(12, 105), Size = new Size(150, 20), Text = "По умолчанию, %" };
            this.defaultUpDown = new NumericUpDown { Location = new Point(168, 102), Size = new Size(90, 20), DecimalPlaces = 2, Minimum = -1000, Maximum = 1000 };
            this.methodLabel = new Label { Location = new Point(12, 135), Size = new Size(150, 20), Text = "Применение" };
            this.methodComboBox = new ComboBox { Location = new Point(168, 132), Size = new Size(180, 21), DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Title" };
            this.combinationLabel = new Label { Location = new Point(12, 165), Size = new Size(150, 20), Text = "Сочетание скидок" };
            this.combinationComboBox = new ComboBox { Location = new Point(168, 162), Size = new Size(180, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.okButton = new Button { Location = new Point(192, 198), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(273, 198), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(360, 233);
            this.Controls.AddRange(new Control[] { this.nameLabel, this.nameTextBox, this.minLabel, this.minUpDown, this.maxLabel, this.maxUpDown, this.defaultLabel, this.defaultUpDown, this.methodLabel, this.methodComboBox, this.combinationLabel, this.combinationComboBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiscountEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Скидка";
            this.ResumeLayout(false);
        }
    }
}
