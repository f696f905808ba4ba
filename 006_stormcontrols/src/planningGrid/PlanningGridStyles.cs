using System;
using System.Drawing;

namespace storm.controls.planningGrid {
	/// <summary>
	/// How a spot number is written: its colour (Transparent: the grid's own) and font styles
	/// (null: not set).
	/// </summary>
	[Serializable]
	public class PlanningGridTrailerStyle {
		public PlanningGridTrailerStyle(Color color, bool? bold, bool? italic, bool? underline) {
			Color = color;
			Bold = bold;
			Italic = italic;
			Underline = underline;
		}

		public Color Color { get; set; }
		public bool? Bold { get; set; }
		public bool? Italic { get; set; }
		public bool? Underline { get; set; }

		/// <summary>The default font with the styles that are set.</summary>
		public Font GetRealFont() {
			FontStyle fs = FontStyle.Regular;
			if (Bold == true) fs |= FontStyle.Bold;
			if (Italic == true) fs |= FontStyle.Italic;
			if (Underline == true) fs |= FontStyle.Underline;
			return new Font(SystemFonts.DefaultFont, fs);
		}
	}

	/// <summary>
	/// The keys of PlanningGrid.TrailerStyles.
	/// </summary>
	public enum PlanningGridStyleSettings {
		DefaultStyle,
		NotReleased,
		ReleasedNotOnAir,
		BonusRelease,
		MediaPlanSpotsInTimeState
	}

	public enum SortOrder {
		None,
		Ascending,
		Descending
	}

	/// <summary>
	/// An element of the grid's look edited in the settings: its colours and font styles. Each
	/// change is written back to the edited object through UpdateEditingObject.
	/// </summary>
	public abstract class DisplayItem {
		private Color foreColor;
		private Color backColor;
		private bool? bold;
		private bool? italic;
		private bool? underline;

		public string Name { get; set; }

		public Color ForeColor {
			get { return foreColor; }
			set {
				foreColor = value;
				UpdateEditingObject();
			}
		}

		public Color BackColor {
			get { return backColor; }
			set {
				backColor = value;
				UpdateEditingObject();
			}
		}

		public bool? Bold {
			get { return bold; }
			set {
				bold = value;
				UpdateEditingObject();
			}
		}

		public bool? Italic {
			get { return italic; }
			set {
				italic = value;
				UpdateEditingObject();
			}
		}

		public bool? Underline {
			get { return underline; }
			set {
				underline = value;
				UpdateEditingObject();
			}
		}

		public abstract bool HasForeColor { get; }
		public abstract bool HasBackColor { get; }
		public abstract bool HasFont { get; }
		public abstract Color DefaultForeColorBase { get; }
		public abstract Color DefaultBackColorBase { get; }

		/// <summary>The colour shown for the default fore colour.</summary>
		public virtual Color DefaultForeColorRepr {
			get { return DefaultForeColorBase; }
		}

		/// <summary>The colour shown for the default back colour.</summary>
		public virtual Color DefaultBackColorRepr {
			get { return DefaultBackColorBase; }
		}

		public abstract void ResetSettings();

		protected abstract void UpdateEditingObject();

		public override string ToString() {
			return Name;
		}
	}
}
