using System;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Asks for one string. OK is accepted only when every OnCheckString handler accepts the text
    /// (the handlers tell the user why not).
    /// </summary>
    public partial class EditStringItemForm : Form
    {
        public event CheckString OnCheckString;

        public EditStringItemForm() : this(string.Empty) { }

        public EditStringItemForm(string value)
        {
            InitializeComponent();
            valueTextBox.Text = value;
        }

        public string StringName
        {
            get { return valueTextBox.Text; }
            set { valueTextBox.Text = value; }
        }

        public string FieldName
        {
            get { return fieldLabel.Text; }
            set { fieldLabel.Text = value; }
        }

        /// <summary>The object the string belongs to; handed to the check handlers.</summary>
        public object ParentObject { get; set; }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (OnCheckString != null)
                foreach (CheckString check in OnCheckString.GetInvocationList())
                    if (!check(ParentObject, StringName)) return;
            DialogResult = DialogResult.OK;
        }
    }
}
