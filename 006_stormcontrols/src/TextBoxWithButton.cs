using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A text box with a "..." button at its right; the owner handles the button's Click.
	/// </summary>
	public class TextBoxWithButton : UserControl {
		private readonly TextBox tbox = new TextBox();
		private readonly Button buttonAction = new Button();

		public TextBoxWithButton() {
			tbox.Dock = DockStyle.Fill;
			buttonAction.Dock = DockStyle.Right;
			buttonAction.Width = 24;
			buttonAction.Text = "...";
			Controls.Add(tbox);
			Controls.Add(buttonAction);
			Height = tbox.PreferredHeight;
		}

		public TextBox Tbox {
			get { return tbox; }
		}

		public Button ButtonAction {
			get { return buttonAction; }
		}
	}
}
