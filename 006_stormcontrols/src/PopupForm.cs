using System;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A borderless form for pop-ups; it closes as soon as the user clicks elsewhere.
	/// </summary>
	public class PopupForm : Form {
		public PopupForm() {
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
		}

		protected override void OnDeactivate(EventArgs e) {
			base.OnDeactivate(e);
			if (Visible) Close();
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape && CancelButton == null) Close();
		}
	}
}
