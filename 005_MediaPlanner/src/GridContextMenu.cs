using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlanner
{
    /// <summary>
    /// Context menu of a grid that mirrors the grid's toolbar: each time it opens it lists the
    /// toolbar's buttons (text, image, enabled state, drop-down items) and a click presses the button.
    /// Without a ToolStrip it keeps its own items.
    /// </summary>
    public class GridContextMenu : ContextMenuStrip
    {
        public GridContextMenu() { }

        public GridContextMenu(IContainer container) : base(container) { }

        [DefaultValue(null)]
        public ToolStrip ToolStrip { get; set; }

        protected override void OnOpening(CancelEventArgs e)
        {
            if (ToolStrip != null)
            {
                Items.Clear();
                foreach (ToolStripItem item in ToolStrip.Items)
                {
                    ToolStripItem mirror = Mirror(item);
                    if (mirror != null) Items.Add(mirror);
                }
                e.Cancel = Items.Count == 0;
            }
            base.OnOpening(e);
        }

        private static ToolStripItem Mirror(ToolStripItem item)
        {
            if (!item.Available) return null;
            if (item is ToolStripSeparator) return new ToolStripSeparator();
            if (!(item is ToolStripButton || item is ToolStripDropDownItem || item is ToolStripMenuItem)) return null;
            var mirror = new ToolStripMenuItem(string.IsNullOrEmpty(item.Text) ? item.ToolTipText : item.Text, item.Image);
            mirror.Enabled = item.Enabled;
            var button = item as ToolStripButton;
            if (button != null) mirror.Checked = button.Checked;
            var dropDown = item as ToolStripDropDownItem;
            if (dropDown != null && dropDown.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem sub in dropDown.DropDownItems)
                {
                    ToolStripItem subMirror = Mirror(sub);
                    if (subMirror != null) mirror.DropDownItems.Add(subMirror);
                }
                if (!(item is ToolStripSplitButton)) return mirror;
            }
            mirror.Click += (s, e) => item.PerformClick();
            return mirror;
        }
    }
}
