using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	public enum ProgressStatus {
		None,
		Passed
	}

	/// <summary>
	/// One step of a ProgressControl; the step marked Passed is drawn as the current one.
	/// </summary>
	public interface IProgressButton {
		string Text { get; set; }
		bool Enabled { get; set; }
		ProgressStatus Status { get; set; }
		event EventHandler Click;
	}

	/// <summary>
	/// A row of step buttons (e.g. the statuses of a plan), laid out left to right in the order
	/// they are added to Buttons.
	/// </summary>
	public class ProgressControl : FlowLayoutPanel {
		private readonly ButtonCollection buttons;

		public ProgressControl() {
			buttons = new ButtonCollection(this);
			WrapContents = false;
		}

		public IProgressButton CreateButton() {
			return new ProgressButton();
		}

		public Collection<IProgressButton> Buttons {
			get { return buttons; }
		}

		private class ButtonCollection : Collection<IProgressButton> {
			private readonly ProgressControl owner;

			public ButtonCollection(ProgressControl owner) {
				this.owner = owner;
			}

			protected override void InsertItem(int index, IProgressButton item) {
				base.InsertItem(index, item);
				owner.Controls.Add((Control)item);
				owner.Controls.SetChildIndex((Control)item, index);
			}

			protected override void RemoveItem(int index) {
				owner.Controls.Remove((Control)this[index]);
				base.RemoveItem(index);
			}

			protected override void ClearItems() {
				foreach (IProgressButton b in this) owner.Controls.Remove((Control)b);
				base.ClearItems();
			}
		}

		private class ProgressButton : Button, IProgressButton {
			private ProgressStatus status;

			public ProgressButton() {
				AutoSize = true;
				FlatStyle = FlatStyle.Flat;
			}

			public ProgressStatus Status {
				get { return status; }
				set {
					status = value;
					bool passed = value == ProgressStatus.Passed;
					Font = new Font(Font, passed ? FontStyle.Bold : FontStyle.Regular);
					BackColor = passed ? SystemColors.Highlight : SystemColors.Control;
					ForeColor = passed ? SystemColors.HighlightText : SystemColors.ControlText;
				}
			}
		}
	}
}
