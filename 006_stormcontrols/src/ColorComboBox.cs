/*
 * Wraps a drop-down-list ComboBox that fills the control and owner-draws each entry as a colour
 * swatch beside its localized name. RefreshColorList rebuilds the items from scratch: an optional
 * Default entry first, then thirteen fixed colours, then an optional Custom entry. The Color
 * setter, DefaultColor and DefaultColorRepr all lead into that rebuild, and the two default
 * properties restore the previous selection afterwards. The rebuild creates new ColorInfo objects,
 * so selection is re-found afterwards, either by colour or through the fresh Default entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	public class ColorComboBox : Control
	{
		/// <summary>
		/// The value that stands for "use the default". While it is Color.Empty no Default entry is
		/// listed, and Exists and Find treat a request for this value as a request for the Default
		/// entry.
		/// </summary>
		private Color defaultColor;
		/// <summary>
		/// The colour the Default entry shows as its swatch and reports through Color. It can
		/// differ from defaultColor.
		/// </summary>
		private Color defaultColorRepr;
		/// <summary>
		/// A single slot for a colour outside the palette. Setting a new unknown colour replaces
		/// it, so the list holds at most one Custom entry.
		/// </summary>
		private Color customColor;
		/// <summary>
		/// The Default entry made by the latest rebuild. Every rebuild replaces it with a new
		/// object.
		/// </summary>
		private ColorInfo defaultColorInfo;

		public ColorComboBox() {
			InitializeComponent();

			Text = "";//clear text
			// Width is too small with text, which hides the color
			this.Width = 120;

			// ComboBox
			comboBox.SelectedIndex = -1;
			// Names the ColorInfo property the combo box uses as each item's text.
			comboBox.DisplayMember = "LocalName";

			defaultColor = Color.Empty;
			customColor = Color.Empty;

			// Fills the fixed palette now, so the control can be used before any property is set.
			RefreshColorList();
		}

		public Color DefaultColor {
			get { return defaultColor; }
			set {
				if (defaultColor == value) return;

				defaultColor = value;
				RefreshKeepingSelection();
			}
		}

		public Color DefaultColorRepr {
			get { return defaultColorRepr; }
			set {
				if (defaultColorRepr == value) return;

				defaultColorRepr = value;
				RefreshKeepingSelection();
			}
		}

		/// <summary>
		/// Reads back the colour of the selected entry. With the Default entry selected this yields
		/// defaultColorRepr, not defaultColor. With nothing selected it is Color.Empty.
		/// </summary>
		public Color Color {
			get {
				if (comboBox.SelectedItem != null)
					return ((ColorInfo)comboBox.SelectedItem).Color;
				return Color.Empty;
			}
			// Example: assigning Color.Orange finds no entry, so Orange becomes customColor, the
			// list is rebuilt with a Custom entry last, and that entry is selected. Assigning
			// Color.Red just selects the existing palette entry.
			set {
				if (!Exists(value)) {
					customColor = value;
					RefreshColorList();
				}
				comboBox.SelectedItem = Find(value);
			}
		}

		protected virtual void RefreshColorList() {
			// Note: It prevents component firing events.
			// So, don't to fire events in this method if possible.
			comboBox.Items.Clear();

			// The Default entry goes first, and only when a default has been set.
			if (defaultColor != Color.Empty) {
				defaultColorInfo = new ColorInfo(Resources.Str_Default, defaultColorRepr);
				comboBox.Items.Add(defaultColorInfo);
			}
			
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Black, Color.Black));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_White, Color.White));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Green, Color.Green));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Olive, Color.Olive));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Navy, Color.Navy));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Purple, Color.Purple));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Silver, Color.Silver));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Gray, Color.Gray));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Red, Color.Red));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Yellow, Color.Yellow));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Blue, Color.Blue));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Magenta, Color.Magenta));
			comboBox.Items.Add(new ColorInfo(Resources.Str_Color_Cyan, Color.Cyan));

			if (customColor != Color.Empty)
				comboBox.Items.Add(new ColorInfo(Resources.Str_Custom, customColor));
		}

		/// <summary>
		/// True when the colour is the default value or matches any listed entry, so only new
		/// colours create a Custom entry.
		/// </summary>
		private bool Exists(Color color) {
			if (color == defaultColor) return true;
			foreach (ColorInfo info in comboBox.Items) {
				if (info.Color == color) return true;
			}
			return false;
		}

		/// <summary>
		/// If the default value also equals a palette colour, the Default entry wins because it is
		/// checked first.
		/// </summary>
		private ColorInfo Find(Color color) {
			if (color == defaultColor) return defaultColorInfo;
			foreach (ColorInfo info in comboBox.Items) {
				if (info.Color == color) return info;
			}
			return null;
		}

		/// <summary>
		/// Used when the default settings change. Remembering wasDefault matters when
		/// DefaultColorRepr changes: the old repr colour would not match the new Default entry, so
		/// a lookup by colour alone would lose the selection or move it elsewhere.
		/// </summary>
		private void RefreshKeepingSelection() {
			bool wasDefault = comboBox.SelectedItem != null && comboBox.SelectedItem == defaultColorInfo;
			Color selected = Color;
			RefreshColorList();
			// If the default was cleared, falls back to the remembered colour, which may now match
			// a palette entry, the Custom entry or nothing.
			if (wasDefault && defaultColor != Color.Empty)
				comboBox.SelectedItem = defaultColorInfo;
			else if (selected != Color.Empty)
				comboBox.SelectedItem = Find(selected);
		}
		
		#region comboBox Events

		/// <summary>
		/// Index -1 arrives when there is no item to draw, for example an empty selection.
		/// </summary>
		private void comboBox_DrawItem(object sender, DrawItemEventArgs e) {
			if (e.Index == -1) return;
			
			ColorInfo item = (ColorInfo)comboBox.Items[e.Index];
			
			// fill background
			SolidBrush brush = new SolidBrush(item.Color);
			
			// Paints the combo box's back colour first. DrawBackground then adds the highlight
			// when the item is selected.
			using (Brush bgBrush = new SolidBrush(comboBox.BackColor)) {
				e.Graphics.FillRectangle(bgBrush, e.Bounds);
			}
			e.DrawBackground();
			
			// draw border and color
			e.Graphics.DrawRectangle(Pens.Black, e.Bounds.Left + 2, e.Bounds.Top + 2, 19, 10);
			// The outline spans Left+2 to Left+21 (a width-19 rectangle covers 20 pixels). This
			// 18x9 fill covers Left+3 to Left+20, which lies just inside it.
			e.Graphics.FillRectangle(brush, e.Bounds.Left + 3, e.Bounds.Top + 3, 18, 9);
			
			// draw text
			e.Graphics.DrawString(item.LocalName, 
			                      Font, 
			                      ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ? Brushes.White : Brushes.Black, 
			                      25, e.Bounds.Top);
			brush.Dispose();
		}

		#endregion
		
		#region Dispose
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		private IContainer components;
		protected ComboBox comboBox;
		/// <summary>
		/// Dock Fill makes the inner combo box follow the control's size. OwnerDrawVariable sends
		/// painting through comboBox_DrawItem, and DropDownList limits the choice to listed
		/// entries.
		/// </summary>
		private void InitializeComponent() {
			this.comboBox = new ComboBox();
			this.SuspendLayout();
			
			// comboBox
			this.comboBox.Dock = DockStyle.Fill;
			this.comboBox.DrawMode = DrawMode.OwnerDrawVariable;
			this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox.FormattingEnabled = true;
			this.comboBox.Location = new System.Drawing.Point(0, 0);
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(0, 21);
			this.comboBox.TabIndex = 0;
			this.comboBox.DrawItem += new DrawItemEventHandler(this.comboBox_DrawItem);
			this.Controls.Add(this.comboBox);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Color ComboBox Item Class
		/// <summary>
		/// An immutable pair of name and colour stored as each item. It does not override Equals,
		/// so SelectedItem matches instances by reference.
		/// </summary>
		protected class ColorInfo {
			private readonly string localName;
			private readonly Color color;

			public ColorInfo(string localName, Color color) {
				this.localName = localName;
				this.color = color;
			}
			
			#region Properies
			
			public string LocalName {
				get { return localName; }
			}

			public Color Color {
				get { return color; }
			}
			#endregion
		}
		#endregion
	}
}
