using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// Picks recordings of the host's media database: the host's browse dialog fills the list
	/// (at once and on "Фонотека..."), the user chooses one, or several when multiSelect is set.
	/// </summary>
	public partial class ExternalPhonogramsSelectForm : Form
	{
		private readonly MediaPlannerControl component;

		public ExternalPhonogramsSelectForm(MediaPlannerControl component, bool multiSelect)
		{
			InitializeComponent();
			this.component = component;
			phonogramsList.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
		}

		public IEnumerable<IPhonogramItem> SelectedPhonograms
		{
			get
			{
				foreach (object item in phonogramsList.SelectedItems)
					yield return (IPhonogramItem)item;
			}
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			foreach (ExternalPhonogram phonogram in component.DataAccessor.GetExternalPhonograms(this))
				phonogramsList.SelectedIndex = phonogramsList.Items.Add(phonogram);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (phonogramsList.SelectedItems.Count == 0)
			{
				MessageBox.Show(Resources.Str_ChooseLine, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
