/*
 * Keeps every child control's Enabled in step with the caption check box: the check box's
 * CheckedChanged updates all children and then raises this box's own CheckedChanged, and
 * OnControlAdded gives each newly added child the current state.
 */
using System;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A group box whose caption is a check box; the controls inside are enabled only while it is
	/// checked.
	/// </summary>
	public class CheckableGroupBox : GroupBox {
		private readonly CheckBox checkBox = new CheckBox();

		public event EventHandler CheckedChanged;

		public CheckableGroupBox() {
			checkBox.AutoSize = true;
			checkBox.Location = new System.Drawing.Point(8, 0);
			checkBox.CheckedChanged += delegate {
				UpdateChildren();
				if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
			};
			Controls.Add(checkBox);
			UpdateChildren();
		}

		public bool Checked {
			get { return checkBox.Checked; }
			set { checkBox.Checked = value; }
		}

		public override string Text {
			get { return checkBox == null ? base.Text : checkBox.Text; }
			set {
				if (checkBox != null) checkBox.Text = value;
			}
		}

		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded(e);
			// The check box itself is skipped, or unchecking would disable the only control that
			// can check it again.
			if (e.Control != checkBox) e.Control.Enabled = checkBox.Checked;
		}

		private void UpdateChildren() {
			foreach (Control c in Controls) {
				if (c != checkBox) c.Enabled = checkBox.Checked;
			}
		}
	}
}
