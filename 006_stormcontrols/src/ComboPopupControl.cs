/*
 * Provides a TreeView used as a grid column filter popup: a fixed All node, an optional Blanks
 * node, and one node per distinct value. Clear resets the tree to the All node alone, and Update
 * appends the value nodes and preselects those matching the grid's current filter. A mouse or
 * keyboard selection raises Applied, and Fill turns the selected node into a filter for the header
 * cell's column. The ignoreSelected flag keeps selections made in code from raising Applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	public class ComboPopupControl : IGridPopupControl, IDisposable {

		private TreeView tree;
		/// <summary>
		/// Kept across Clear, so the same node is re-added and Fill can recognise it by reference.
		/// </summary>
		private TreeNode allNode;

		public event EventHandler Hidden;
		public event EventHandler Applied;

		private bool ignoreSelected = true;
		
		public ComboPopupControl() {
			tree = new TreeView();
			tree.ShowRootLines = false;
			tree.ShowLines = false;
			tree.FullRowSelect = true;

			allNode = new TreeNode();
			allNode.Text = Resources.Str_Filter_All;
			tree.Nodes.Add(allNode);
			tree.AfterSelect += tree_AfterSelect;

			ignoreSelected = false;
		}

		private void tree_AfterSelect(object sender, TreeViewEventArgs e) {
			if (ignoreSelected) return;
			// Only user selections count. Selections set in code report neither ByKeyboard nor
			// ByMouse.
			if (e.Action == TreeViewAction.ByKeyboard || 
				e.Action == TreeViewAction.ByMouse) {
				if (Applied != null)
					Applied(this, EventArgs.Empty);
			}
		}

		#region IGridPopupControl Members

		/// <summary>
		/// Always 180x260, whatever size is proposed.
		/// </summary>
		public Size GetPreferredSize(Size proposedSize) {
			return new Size(180, 260);
		}

		public void Clear() {
			tree.Nodes.Clear();
			tree.Nodes.Add(allNode);
		}

		public void Update(DataGridViewEx grid, 
						   string prop, 
						   IList<object> values,
						   Dictionary<object, string> valueMap,
						   bool hasBlanks,
						   bool all) {
			// Selections made below must not raise Applied.
			ignoreSelected = true;
			if (hasBlanks) {
				TreeNode n = new TreeNode();
				n.Text = Resources.Str_Filter_Blanks;
				n.Tag = null;
				// A blank is represented by a null filter value, matching the node's null Tag.
				if (grid.HasFilter(prop, null)) {
					tree.SelectedNode = n;
				}
				tree.Nodes.Add(n);
			}
			foreach (object o in values) {
				TreeNode n = new TreeNode();
				n.Text = valueMap[o];
				n.Tag = o;
				if (grid.HasFilter(prop, o) || all) {
					tree.SelectedNode = n;
				}
				tree.Nodes.Add(n);
			}
			// When all is set, this assignment replaces any node selected in the loop.
			if (all) {
				tree.SelectedNode = allNode;
			}
			ignoreSelected = false;
		}

		/// <summary>
		/// Choosing All removes every filter on the column. Any other node filters by its Tag,
		/// which is null for Blanks.
		/// </summary>
		public void Fill(DataGridViewEx grid, DataGridViewHeaderCellEx cell) {
			if (tree.SelectedNode == allNode) {
				grid.RemoveFilters(cell.OwningColumn.DataPropertyName);
			} else {
				object val = tree.SelectedNode.Tag;
				grid.SetFilter(cell.OwningColumn.DataPropertyName, val);
			}
		}

		public Control Control
		{
			get { return tree; }
		}

		protected virtual void OnHidden(EventArgs e) {
			if (Hidden != null)
				Hidden(this, e);
		}

		#endregion
		#region IDisposable Members

		public void Dispose() {
			tree.Dispose();
		}

		#endregion
	}
}
