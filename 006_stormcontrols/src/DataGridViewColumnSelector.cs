/*
 * A context menu that, when opened over a DataGridView, lists the grid's columns in display order
 * as checkable items, and checking or unchecking one shows or hides that column. Columns whose
 * header is blank or starts with "~" are left out. The menu does not open when it is not over a
 * grid or when no column qualifies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace storm.controls {
	class DataGridViewColumnSelector : ContextMenuStrip {
		/// <summary>
		/// Gives the check area behind checked items the system info and control-light colours.
		/// </summary>
		private class ColorTable : ProfessionalColorTable {
			public override Color CheckBackground {
				get { return SystemColors.Info; }
			}
			public override Color CheckSelectedBackground {
				get { return SystemColors.ControlLight; }
			}
		}
		
		public DataGridViewColumnSelector() : base() {
			this.Renderer = new ToolStripProfessionalRenderer(new ColorTable());
		}

		protected override void OnOpening(CancelEventArgs e) {
			DataGridView c = SourceControl as DataGridView;
			if (c == null) {
				e.Cancel = true;
				return;
			}
			List<DataGridViewColumn> colList = new List<DataGridViewColumn>(c.Columns.Count);
			foreach (DataGridViewColumn dgc in c.Columns) {
				colList.Add(dgc);
			}
			// Sorting by DisplayIndex matches the on-screen order, which can differ from
			// collection order once columns are reordered.
			colList.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
			
			// Items are rebuilt on each opening, so they reflect the current columns and their
			// visibility.
			this.Items.Clear();
			foreach (DataGridViewColumn dgc in colList) {
				string txt = dgc.HeaderText.Trim();
				if (txt == "" || txt.StartsWith("~")) continue;
				// The handler finds its column through Tag. With CheckOnClick, Checked has already
				// flipped by the time the handler runs, so it holds the new visibility.
				ToolStripMenuItem item = new ToolStripMenuItem(txt, null,
						delegate(object sender, EventArgs args) {
							((DataGridViewColumn)((ToolStripMenuItem)sender).Tag).Visible = ((ToolStripMenuItem)sender).Checked;
						});
				item.Checked = dgc.Visible;
				item.CheckOnClick = true;
				item.Tag = dgc;
				
				this.Items.Add(item);
			}
			e.Cancel = this.Items.Count == 0;
			base.OnOpening(e);
		}
	}
}
