/*
 * Loads a DiscountValue into the controls. On OK it first fills a clone, so that subscribers can
 * reject the input without the original being touched. Only after the check passes are the same
 * values written into the discount itself.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Edits one discount value of a tariff scale. The input is checked on a copy through
    /// OnCheckDiscountValue and written to the discount only when the check passes.
    /// </summary>
    public partial class DiscountEditForm : Form
    {
        private readonly DiscountValue discount;

        public event CheckDiscountValue OnCheckDiscountValue;

        public DiscountEditForm(DiscountValue discount)
        {
            InitializeComponent();
            this.discount = discount;
            // Apply methods are added as objects and shown by their Title.
            methodComboBox.Items.AddRange(new object[] { DiscountApplyMethod.Auto, DiscountApplyMethod.Manual, DiscountApplyMethod.NotApply });
            combinationComboBox.DataSource = Enum.GetValues(typeof(DiscountCombinationType));
            // The combination is listed by its caption, as the scale's grid shows it.
            combinationComboBox.FormattingEnabled = true;
            // Addition shows the addition caption; any other combination shows the multiplication
            // caption.
            combinationComboBox.Format += (s, e) => e.Value = (DiscountCombinationType)e.ListItem == DiscountCombinationType.Addition ? Properties.Resources.Str_Addition : Properties.Resources.Str_Multiplication;
            nameTextBox.Text = discount.Name;
            // Values are converted from double to decimal and must lie within the up-downs' range
            // of -1000 to 1000.
            minUpDown.Value = (decimal)discount.MinValue;
            maxUpDown.Value = (decimal)discount.MaxValue;
            defaultUpDown.Value = (decimal)discount.DefaultValue;
            // A discount with no apply method opens as Manual.
            methodComboBox.SelectedItem = discount.ApplyMethod ?? DiscountApplyMethod.Manual;
            combinationComboBox.SelectedItem = discount.DiscountCombinationType;
        }

        private void Fill(DiscountValue value)
        {
            value.Name = nameTextBox.Text.Trim();
            value.MinValue = (double)minUpDown.Value;
            value.MaxValue = (double)maxUpDown.Value;
            value.DefaultValue = (double)defaultUpDown.Value;
            value.ApplyMethod = (DiscountApplyMethod)methodComboBox.SelectedItem;
            value.DiscountCombinationType = (DiscountCombinationType)combinationComboBox.SelectedItem;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            var copy = (DiscountValue)discount.Clone();
            Fill(copy);
            // With no subscriber, every input is accepted.
            if (OnCheckDiscountValue != null && !OnCheckDiscountValue(copy)) return;
            Fill(discount);
            // A discount type that has no name yet takes the discount's name.
            if (discount.Type != null && string.IsNullOrEmpty(discount.Type.Name)) discount.Type.Name = discount.Name;
            DialogResult = DialogResult.OK;
        }
    }
}
