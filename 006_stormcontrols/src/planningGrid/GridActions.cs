using System;
using System.Windows.Forms;

namespace storm.controls.planningGrid {
	/// <summary>
	/// Parts of the grid a binding applies to, by rows or by columns.
	/// </summary>
	[Flags]
	public enum GridBand {
		Header = 1,
		Cells = 2,
		Summary = 4,
		All = Header | Cells | Summary
	}

	/// <summary>
	/// A click: the mouse button and whether it is a double click.
	/// </summary>
	public struct ClickKind {
		public readonly MouseButtons Button;
		public readonly bool IsDoubleClick;

		public ClickKind(MouseButtons button, bool isDoubleClick) {
			Button = button;
			IsDoubleClick = isDoubleClick;
		}
	}

	/// <summary>
	/// A mouse action (pressing a button and dragging); the instances are identities.
	/// </summary>
	public class MouseAction {
	}

	/// <summary>
	/// A click action; the grid performs its own, the owner handles the others through
	/// PerformingClickAction.
	/// </summary>
	public class ClickAction {
	}

	public static class BaseGridMouseActions {
		public static readonly MouseAction NewSelection = new MouseAction();
		public static readonly MouseAction AddSelection = new MouseAction();
		public static readonly MouseAction BeginDragDrop = new MouseAction();
	}

	public static class BaseGridClickActions {
		public static readonly ClickAction ShowContextMenu = new ClickAction();
	}

	public static class PlanningGridClickActions {
		/// <summary>Adds the spot numbered TrailerIndex to the clicked cell.</summary>
		public static readonly ClickAction AddTrailer = new ClickAction();
	}

	/// <summary>
	/// The rows and columns (header, cells, summary) a binding or a setting applies to; cells by
	/// default.
	/// </summary>
	[Serializable]
	public abstract class GridBandRange {
		private GridBand rows = GridBand.Cells;
		private GridBand columns = GridBand.Cells;

		public GridBand Rows {
			get { return rows; }
			set { rows = value; }
		}

		public GridBand Columns {
			get { return columns; }
			set { columns = value; }
		}
	}

	/// <summary>
	/// Binds an action to a mouse button with Shift and Control (Keys.None when not pressed).
	/// </summary>
	public abstract class ActionBinding : GridBandRange {

		protected ActionBinding(Keys shift, Keys ctrl) {
			Modifiers = shift | ctrl;
		}

		public Keys Modifiers { get; private set; }

		internal bool Applies(Keys modifiers, GridBand row, GridBand column) {
			return (modifiers & (Keys.Shift | Keys.Control)) == Modifiers && (Rows & row) != 0 && (Columns & column) != 0;
		}
	}

	public class MouseActionBinding : ActionBinding {
		public MouseActionBinding(MouseAction action, MouseButtons button, Keys shift, Keys ctrl)
			: base(shift, ctrl) {
			Action = action;
			Button = button;
		}

		public MouseAction Action { get; private set; }
		public MouseButtons Button { get; private set; }
	}

	public class ClickActionBinding : ActionBinding {
		public ClickActionBinding(ClickAction action, ClickKind clickKind, Keys shift, Keys ctrl)
			: base(shift, ctrl) {
			Action = action;
			ClickKind = clickKind;
		}

		public ClickAction Action { get; private set; }
		public ClickKind ClickKind { get; private set; }
	}

	public class MouseActionEventArgs : EventArgs {
		public MouseActionEventArgs(MouseAction action) {
			Action = action;
		}

		public MouseAction Action { get; private set; }
	}

	public class ClickActionEventArgs : EventArgs {
		public ClickActionEventArgs(ClickAction action) {
			Action = action;
		}

		public ClickAction Action { get; private set; }
		/// <summary>Set by a handler that performed the action itself.</summary>
		public bool Handled { get; set; }
	}

	/// <summary>
	/// A click as the settings keep it: single or double, a mouse button and modifier keys.
	/// </summary>
	[Serializable]
	public class MouseClickInfo : GridBandRange {

		public MouseClickInfo(bool isDoubleClick, MouseButtons buttons, Keys modifiers) {
			IsDoubleClick = isDoubleClick;
			MouseButtons = buttons;
			ModifierKeys = modifiers;
		}

		public bool IsDoubleClick { get; private set; }
		public MouseButtons MouseButtons { get; private set; }
		public Keys ModifierKeys { get; private set; }

		public ClickKind ClickKind {
			get { return new ClickKind(MouseButtons, IsDoubleClick); }
		}

		public bool ShiftKey {
			get { return (ModifierKeys & Keys.Shift) != 0; }
		}

		public bool CtrlKey {
			get { return (ModifierKeys & Keys.Control) != 0; }
		}
	}

	/// <summary>
	/// A mouse button with Shift and Control as the settings keep it, for a MouseActionBinding.
	/// </summary>
	[Serializable]
	public class MouseButtonInfo : GridBandRange {
		public MouseButtons Button { get; set; }
		public bool ShiftKey { get; set; }
		public bool CtrlKey { get; set; }
	}
}
