/*
 * Shows the spots to search for and the candidate replacements, and on OK checks that one is
 * picked and at least one is ticked. The caller fills both lists through the write-only setters
 * before showing the dialog. After an OK result it reads FindPhonogram, ReplacePhonograms and
 * ReplacementType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Bulk replacement in the selected grid cells: which spot to find, which spots replace it,
    /// and whether one replacement goes everywhere or the replacements alternate cell by cell.
    /// </summary>
    public partial class PhonogramReplacementForm : Form
    {
        public PhonogramReplacementForm(MediaPlannerControl component)
        {
            InitializeComponent();
        }

        public List<Phonogram> FindWhatTrailers
        {
            set
            {
                findListBox.Items.Clear();
                foreach (Phonogram ph in value) findListBox.Items.Add(ph);
                // Preselects the first entry so FindPhonogram is non-null whenever the list has
                // items; an empty list leaves it null and OK is refused.
                if (findListBox.Items.Count > 0) findListBox.SelectedIndex = 0;
            }
        }

        public List<Phonogram> ReplaceWithTrailers
        {
            set
            {
                replaceListBox.Items.Clear();
                foreach (Phonogram ph in value) replaceListBox.Items.Add(ph);
            }
        }

        public Phonogram FindPhonogram { get { return findListBox.SelectedItem as Phonogram; } }

        public List<Phonogram> ReplacePhonograms
        {
            get
            {
                var result = new List<Phonogram>();
                // Copies the ticked items in list order into a fresh list on every read.
                foreach (Phonogram ph in replaceListBox.CheckedItems) result.Add(ph);
                return result;
            }
        }

        public ReplacementType ReplacementType
        {
            // Falls back to OneToAll unless the alternating option is chosen.
            get { return oneToOneRadioButton.Checked ? ReplacementType.OneToOne : ReplacementType.OneToAll; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (FindPhonogram == null || replaceListBox.CheckedItems.Count == 0)
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning without setting DialogResult keeps the dialog open so the choice can
                // be corrected.
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
