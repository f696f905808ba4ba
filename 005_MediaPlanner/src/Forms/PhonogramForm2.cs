/*
 * Edits the ordered list of inner items of a sponsoring spot. The list box works on its own list
 * while the dialog is open: items can be added from the spot picker or the text dialog, edited in
 * place or removed. The spot itself is changed only when OK is pressed, which replaces its inner
 * items in list order and sets its show type. Cancel leaves the spot untouched.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// Edits a sponsoring spot: the recordings and text items it is made of, in order. OK writes
	/// them into the spot and makes it a sponsoring spot; Cancel leaves it as it was.
	/// </summary>
	public partial class PhonogramForm2 : Form
	{
		private readonly MediaPlannerControl component;
		private readonly Phonogram phonogram;

		public PhonogramForm2(MediaPlannerControl component, Phonogram phonogram)
		{
			InitializeComponent();
			this.component = component;
			this.phonogram = phonogram;
			// Null entries in the stored items are skipped, so they disappear if the user presses
			// OK.
			foreach (IPhonogramItem item in phonogram.InnerPhonograms.Items)
				if (item != null)
					itemsList.Items.Add(item);
		}

		private void addSpotButton_Click(object sender, EventArgs e)
		{
			using (ExternalPhonogramsSelectForm form = new ExternalPhonogramsSelectForm(component, true))
				if (form.ShowDialog(this) == DialogResult.OK)
					foreach (IPhonogramItem item in form.SelectedPhonograms)
						itemsList.Items.Add(item);
		}

		private void addTextButton_Click(object sender, EventArgs e)
		{
			using (PhonogramTextInputForm form = new PhonogramTextInputForm(component))
			{
				// The default inner duration is passed to the text dialog divided by 1000.
				form.Duration = component.Settings.DefaultInnerPhonogramDuration / 1000;
				if (form.ShowDialog(this) == DialogResult.OK)
					itemsList.Items.Add(form.Item);
			}
		}

		/// <summary>
		/// Text items open in the text dialog; recordings are edited by the host's editor.
		/// </summary>
		private void editButton_Click(object sender, EventArgs e)
		{
			// Without a selected item, editing does nothing.
			int index = itemsList.SelectedIndex;
			if (index < 0)
				return;
			if (itemsList.Items[index] is TextPhonogram)
			{
				using (PhonogramTextInputForm form = new PhonogramTextInputForm(component))
				{
					form.Item = (IPhonogramItem)itemsList.Items[index];
					if (form.ShowDialog(this) == DialogResult.OK)
						itemsList.Items[index] = form.Item;
				}
			}
			else if (itemsList.Items[index] is ExternalPhonogram)
			{
				ExternalPhonogram spot = (ExternalPhonogram)itemsList.Items[index];
				// The list entry is reloaded from the data accessor only when the host's editor
				// returns true.
				if (component.CallbackTable.EditTrailer(Handle.ToInt32(), spot.Id))
					itemsList.Items[index] = component.DataAccessor.GetExternalPhonogram(spot.Id);
			}
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			if (itemsList.SelectedIndex >= 0)
				itemsList.Items.RemoveAt(itemsList.SelectedIndex);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// A spot with no items is refused with a warning, so OK never leaves the spot empty.
			if (itemsList.Items.Count == 0)
			{
				MessageBox.Show(Resources.Str_EmptyInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The old items are cleared before the list is copied in, so the spot ends up with
			// exactly the list's items in the list's order.
			phonogram.InnerPhonograms.Clear();
			foreach (IPhonogramItem item in itemsList.Items)
				phonogram.InnerPhonograms.Add(null, item);
			// The show type is set on every OK, so even a spot that was not a sponsoring spot
			// becomes one.
			phonogram.Type = SpotShowTypeExt.GetCustomSpotShowType(component.SpotShowTypes, (int)SpotType.SponsoringSpot);
			DialogResult = DialogResult.OK;
		}
	}
}
