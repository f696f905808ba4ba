/*
 * Builds a grid's column show/hide context menu each time it opens. The menu is rebuilt from the
 * DataGridView it was opened on, with one checkable item per column, ordered as the columns are
 * displayed. Clicking an item toggles the Visible flag of the column held in that item's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner
{
    /// <summary>
    /// Пример использования
    ///
    ///ContextMenuStrip selector;
    ///selector = new DataGridViewColumnSelector();
    ///selector.SourceControl = theDataGridView;
    ///theDataGridView.ContextMenuStrip = selector;
    /// </summary>
    internal class DataGridViewColumnSelector : ContextMenuStrip
    {
        /// <summary>
        /// Colors the check area of the menu items with system colors instead of the renderer
        /// defaults.
        /// </summary>
        private class ColorTable : ProfessionalColorTable
        {
            public override System.Drawing.Color CheckBackground { get { return System.Drawing.SystemColors.Info; } }
            public override System.Drawing.Color CheckSelectedBackground { get { return System.Drawing.SystemColors.ControlLight; } }
        }

        public DataGridViewColumnSelector()
            : base()
        {
            Renderer = new ToolStripProfessionalRenderer(new ColorTable());
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            // The menu works only when it is opened from a DataGridView; from any other control,
            // or with no source control, opening is cancelled.
            DataGridView grid = SourceControl as DataGridView;
            if (grid == null)
            {
                e.Cancel = true;
                return;
            }

            List<DataGridViewColumn> cols = new List<DataGridViewColumn>(grid.Columns.Count);
            foreach (DataGridViewColumn col in grid.Columns)
            {
                cols.Add(col);
            }

            // Columns are sorted by DisplayIndex rather than collection order. For example,
            // display indexes 2, 0, 1 give menu items in order 0, 1, 2, as the user sees them.
            cols.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));

            Items.Clear();
            foreach (DataGridViewColumn col in cols)
            {
                string name = col.HeaderText.Trim();
                // Columns with a blank header, or a header starting with "~" such as "~Id", get no
                // menu item, so they can't be toggled here.
                if (name != "" && !name.StartsWith("~"))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(name, (null), delegate(object sender, EventArgs args)
                    {
                        ((DataGridViewColumn)((ToolStripMenuItem)sender).Tag).Visible = ((ToolStripMenuItem)sender).Checked;
                    });

                    item.Checked = col.Visible;
                    item.CheckOnClick = true;
                    item.Tag = col;
                    Items.Add(item);
                }
            }

            // If every column was skipped, the menu is not shown at all.
            e.Cancel = Items.Count == 0;
            base.OnOpening(e);
        }
    }
}
