using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// Enters a text item (a live read) with its duration in seconds; Item gives it back as a
	/// TextPhonogram of that duration.
	/// </summary>
	public partial class PhonogramTextInputForm : Form
	{
		private readonly MediaPlannerControl component;

		public PhonogramTextInputForm(MediaPlannerControl component)
		{
			InitializeComponent();
			this.component = component;
		}

		public decimal Duration
		{
			get { return durationBox.Value; }
			set { durationBox.Value = Math.Min(Math.Max(value, durationBox.Minimum), durationBox.Maximum); }
		}

		public IPhonogramItem Item
		{
			get { return new TextPhonogram { Text = textBox.Text.Trim(), Duration = (int)Duration }; }
			set
			{
				ExternalPhonogram item = value as ExternalPhonogram;
				if (item == null)
					return;
				textBox.Text = item.Text;
				Duration = item.Duration;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (textBox.Text.Trim().Length == 0)
			{
				MessageBox.Show(Resources.Str_EmptyInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
