/*
 * Reads and writes per-column layout values through the component's settings node, keyed by owner,
 * grid and column names. Grids are found by walking the owner's control tree, so the owner's
 * controls must already exist when this is constructed. Dispose must be called for any changes to
 * be written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MediaPlanner
{
    /// <summary>
    /// Keeps the column widths, order and visibility of every DataGridView on a form or control in
    /// the plug-in's settings node (Owner\Grid\Column\{Width,DisplayIndex,Visible}): loads them when
    /// created and writes them back on Dispose.
    /// </summary>
    public class GridSettings : IDisposable
    {
        private readonly MediaPlannerControl component;
        private readonly Control owner;
        private bool disposed;

        public GridSettings(MediaPlannerControl component, Control owner)
        {
            this.component = component;
            this.owner = owner;
            Load();
        }

        private static IEnumerable<DataGridView> Grids(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Every child is searched, so grids inside panels or other containers at any depth
                // are found.
                if (child is DataGridView) yield return (DataGridView)child;
                foreach (var grid in Grids(child)) yield return grid;
            }
        }

        private string Key(DataGridView grid, DataGridViewColumn column, string value)
        {
            // Example: owner "MainForm", grid "filesGrid", column "fileColumn" and "Width" give
            // MainForm\filesGrid\fileColumn\Width; controls with the same names share keys.
            return string.Format("{0}\\{1}\\{2}\\{3}", owner.Name, grid.Name, column.Name, value);
        }

        private void Load()
        {
            // Without a settings node, the grids keep their designer layout.
            if (component == null || component.SettingsNode == null) return;
            try
            {
                foreach (var grid in Grids(owner))
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        int value;
                        object width = component.SettingsNode.GetValue(Key(grid, column, "Width"));
                        // Stored values are read back as text. A width of zero or less, an index
                        // outside the column range, or text that does not parse is ignored, and
                        // the column keeps its current value.
                        if (width != null && int.TryParse(width.ToString(), out value) && value > 0) column.Width = value;
                        object index = component.SettingsNode.GetValue(Key(grid, column, "DisplayIndex"));
                        if (index != null && int.TryParse(index.ToString(), out value) && value >= 0 && value < grid.Columns.Count) column.DisplayIndex = value;
                        object visible = component.SettingsNode.GetValue(Key(grid, column, "Visible"));
                        bool shown;
                        if (visible != null && bool.TryParse(visible.ToString(), out shown)) column.Visible = shown;
                    }
            }
            catch (Exception ex)
            {
                // A failure leaves the remaining columns as they are and is reported rather than
                // thrown.
                component.SendMessage(2, "Grid settings are not loaded: " + ex.Message);
            }
        }

        public void Save()
        {
            if (component == null || component.SettingsNode == null) return;
            try
            {
                foreach (var grid in Grids(owner))
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        component.SettingsNode.SetValue(Key(grid, column, "Width"), column.Width);
                        component.SettingsNode.SetValue(Key(grid, column, "DisplayIndex"), column.DisplayIndex);
                        component.SettingsNode.SetValue(Key(grid, column, "Visible"), column.Visible);
                    }
            }
            catch (Exception ex)
            {
                component.SendMessage(2, "Grid settings are not saved: " + ex.Message);
            }
        }

        public void Dispose()
        {
            // The flag means that repeated Dispose calls save only once.
            if (disposed) return;
            disposed = true;
            Save();
        }
    }
}
