/*
 * Builds one cell of the vertical grid for a single phonogram reference. The cell shows the spot's
 * text and duration with status-based colors and fonts, conflict highlighting and a row of small
 * icons. The constructor stores the reference and current schedule and calls SetCell, which sets
 * Value and Tag and then calls UpdateCellView to build the view. Conflicts come from the
 * horizontal cell in the same row through GetGridBlockConflicts, which may also attach a
 * mixed-plan-number conflict to that cell's shared conflict set. Icons on the left push the text
 * right, icons on the right narrow it, and the text is cut with an ellipsis to fit the configured
 * cell width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Views;

namespace MediaPlanner.ObjectModel.GridCells
{
	/// <summary>
	/// Class representation of a vertical grid cell
	/// </summary>
	public class VerticalGridCell : SourceGrid.Cells.Cell
	{
		/// <summary>
		/// Row of this cell, used to find the matching horizontal cell whose block conflicts apply
		/// to this spot.
		/// </summary>
		private readonly int row;
		private readonly int column;
		private readonly ReferenceSet<Phonogram>.ReferenceItem spotRef;
		private readonly IAdvertisingScheduleEditor scheduleEditor;
		private Schedule currentSchedule;

		/// <summary>
		/// Default contructor of the vertical grid cell
		/// </summary>
		/// <param name="editor">Grid editor</param>
		/// <param name="phRef">Phonogram referencey</param>
		/// <param name="row">Cell row</param>
		/// <param name="column">Cell column</param>
		public VerticalGridCell(IAdvertisingScheduleEditor editor, ReferenceSet<Phonogram>.ReferenceItem phRef, int row, int column)
		{
			// A null reference yields an empty cell: only Tag is set, to CellState.Empty, while
			// the editor and schedule stay null. UpdateCellView and GetGridBlockConflicts then
			// return early.
			if(phRef == null)
			{
				this.Tag = CellState.Empty;
				return;
			}

			this.row = row;
			this.column = column;
			this.scheduleEditor = editor;
			this.spotRef = phRef;
			this.currentSchedule = this.scheduleEditor.GetCurrentSchedule();
			this.SetCell();
		}
		public ReferenceSet<Phonogram>.ReferenceItem Spot
		{
			get { return spotRef; }
		}
		/// <summary>
		/// Returns block conflicts
		/// </summary>
		public GridBlockConflicts GetGridBlockConflicts()
		{
			// Returns null when the cell is empty, when no horizontal cell exists for the row, or
			// when that cell is not a HorizontalGridCell.
			if(this.scheduleEditor == null)
				return null;

			ICell c = this.scheduleEditor.GetHorizontalCell(this.row);
			if(c == null)
				return null;

			if(!(c is HorizontalGridCell))
				return null;

			//Grid block conflicts
			HorizontalGridCell hc = (HorizontalGridCell)c;

			// When the content checker reports a conflict for this spot's DDB_ID, a
			// MixedMediaPlanNumbers conflict keyed by the spot's hash code is attached to the
			// horizontal cell's conflict set. The call therefore changes that shared state as well
			// as reading it, and every conflict lookup in this class uses the same
			// Value.GetHashCode() key.
			AdvertisingGridContentChecker contentChecker = this.scheduleEditor.GetContentChecker();
			if(this.spotRef != null && contentChecker.ConflictExists(this.spotRef.Value.DDB_ID))
			{
				GridBlockConflicts gbc = hc.GetGridBlockConflicts();
				gbc.AttachConflict(new ConflictBlock(this.spotRef.Value.GetHashCode(), Conflicts.MixedMediaPlanNumbers));
			}

			return hc.GetGridBlockConflicts();
		}

		private void SetCell()
		{
			string cellText = this.spotRef != null ? this.spotRef.Value.Text : string.Empty;

			this.Value = cellText;
			this.Tag = this.spotRef;
			this.UpdateCellView();
		}

		/// <summary>
		/// Draws a 13×13 swatch filled with the given color inside a one-pixel grey frame. Icons
		/// are placed 15 px apart, which leaves a 2 px gap after it.
		/// </summary>
		private Image CreateImage(Color color)
		{
			Bitmap img = new Bitmap(13, 13);

			int height = 13;
			int width = 13;
			
			for(int y = 0; y < height; ++y)
				for(int x = 0; x < width; ++x)
				{
					if(x == 0 || x == width -1 || y == 0 || y == height - 1)
					{
						img.SetPixel(x, y, Color.FromArgb(192, 192, 192));
						continue;
					}

					img.SetPixel(x, y, color);
					
				}

			return img;
		}

		/// <summary>
		/// Paints a one-pixel white frame onto the given bitmap in place and returns that same
		/// bitmap. It treats the image as square, using Height for both axes.
		/// </summary>
		private Bitmap CreateImageWithRect(Bitmap img)
		{
			for(int i = 0; i < img.Height; i++)
			{
				Color c = Color.FromArgb(255, 255, 255);
				img.SetPixel(i, 0, c);
				img.SetPixel(0, i, c);
				img.SetPixel(i, img.Height - 1, c);
				img.SetPixel(img.Height - 1, i, c);
			}

			return img;
		}

		/// <summary>
		/// Updates vertical grid cell view
		/// </summary>
		public void UpdateCellView()
		{
			if(this.spotRef == null)
				return;

			MultiImages view = new MultiImages();
			view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;

			// -1 is the key used when no schedule is current, the same as in HorizontalGridCell.
			int currentScheduleId = this.currentSchedule != null ? this.currentSchedule.Id : -1;

			PositionAttribute p = (PositionAttribute)this.spotRef[currentScheduleId];
			bool? bonus = p.Bonus;

			var mpControl = this.scheduleEditor.GetMediaPlannerControl();

			if(mpControl == null)
				return;

			Font font = null;

			// The status checks run in sequence, so at most one status matches and sets the fore
			// color and font. If none matches, font stays null and a default 8 pt sans-serif font
			// is built below.
			if(this.spotRef.Value.MediaPlan.Status == MediaPlanStatus.ToAir)
			{
				view.ForeColor = mpControl.Settings.OnAirMpStyle.Color;
				font = mpControl.Settings.OnAirMpStyle.GetRealFont();
			}
			if(this.spotRef.Value.MediaPlan.Status == MediaPlanStatus.Approved)
			{
				view.ForeColor = mpControl.Settings.ApprovedMpStyle.Color;
				font = mpControl.Settings.ApprovedMpStyle.GetRealFont();
			}
			if(this.spotRef.Value.MediaPlan.Status == MediaPlanStatus.Reserved)
			{
				view.ForeColor = mpControl.Settings.ReservedMpStyle.Color;
				font = mpControl.Settings.ReservedMpStyle.GetRealFont();
			}
			if(this.spotRef.Value.MediaPlan.Status == MediaPlanStatus.Blocked)
			{
				view.ForeColor = mpControl.Settings.BlockedMpStyle.Color;
				font = mpControl.Settings.BlockedMpStyle.GetRealFont();
			}
			// Bonus spots get bold, either in the default font or as a bold copy of the status
			// font.
			if(font == null)
			{
				font = new Font(
				System.Drawing.FontFamily.GenericSansSerif,
				8,
				bonus.HasValue && bonus.Value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
			}
			else
			{
				if(bonus.HasValue && bonus.Value)
					font = new Font(font, FontStyle.Bold);
			}
			Color conflictColor = Color.FromArgb(180, 26, 26);
			GridBlockConflicts gridConflictInfo = GetGridBlockConflicts();
			// Out-of-bounds time and mixed plan numbers only redden the text. Week-count and
			// break-interval-type conflicts invert the cell to white on red. Any conflict in the
			// block adds a red border.
			if(gridConflictInfo != null)
			{
				if(gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.TimeIntervalOutOfBlockBounds))
					view.ForeColor = conflictColor;
				if(gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.MixedMediaPlanNumbers))
					view.ForeColor = conflictColor;
				
				if(gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.WeeksNumberLessThanConfigured) ||
					gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.WeeksNumberMoreThanConfigured) ||
					gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.AdvertisingBreakIntervalType))
				{
					view.ForeColor = Color.White;
					view.BackColor = conflictColor;
				}

				if(gridConflictInfo.ConflictExists())
				{
					RectangleBorder border = new RectangleBorder(new BorderLine(conflictColor, 1f));
					view.Border = border;
				}
			}

			AdvertisingGridContentChecker contentChecker = this.scheduleEditor.GetContentChecker();

			// A content-checker conflict for the spot also inverts the cell to white on red.
			if(mpControl != null && contentChecker.ConflictExists(this.spotRef.Value.DDB_ID))
			{
				view.ForeColor = Color.White;
				view.BackColor = conflictColor;
			}


			// A locked media plan overrides the font and back color with the read-only style,
			// which replaces any red back color set above.
			if(this.scheduleEditor.IsObjectLocked(this.spotRef.Value.MediaPlan.Id))
			{
				font = mpControl.Settings.MpReadOnlyStyle.GetRealFont();
				view.BackColor = mpControl.Settings.MpReadOnlyStyle.Color;
			}

			// Taken after the lock check, so it is true only when the final back color is still
			// the conflict red. In that case the right-hand conflict icons get a white frame.
			bool needBorder = view.BackColor == conflictColor;

			// shift is the left offset for the next icon and for the text, and each icon adds 15
			// px. The order is payment color swatch, the A icon for multi-local plans, the B icon
			// for bonus spots, then one placement icon.
			int shift = 0;
			MediaPlan plan = this.spotRef.Value.MediaPlan;
			if(plan != null)
			{
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(this.CreateImage(plan.Payment.Color)));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
					false, true);
				shift += 15;
			}
			if(plan != null)
			{
				if(plan.PlanType == MediaPlanType.MultiLocal)
				{
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.A));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
				}
			}

			if (bonus.HasValue && bonus.Value)
			{
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.B));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
					false, true);
				shift += 15;
			}

			// Placements outside these five cases add no icon and no shift.
			switch(p.Placement)
			{
				case TrailerPlacementMethod.Unbound:
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.GroupSpot_11));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
					break;
				case TrailerPlacementMethod.FirstInBlock:
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.GroupSpot_21));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
					break;
				case TrailerPlacementMethod.SecondInBlock:
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.GroupSpot_22));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
					break;
				case TrailerPlacementMethod.ThirdInBlock:
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.GroupSpot_23));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
					break;
				case TrailerPlacementMethod.LastInBlock:
					view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(Properties.Resources.GroupSpot_24));
					view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
						false, true);
					shift += 15;
					break;
			}

			// blockConfWidth is the offset from the right edge for the next conflict icon, growing
			// by 15 px per icon. The order is break too long, break too short, then spot repeated.
			int blockConfWidth = 0;
			if (gridConflictInfo != null && gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.BreakDurationExceeded))
			{
				Bitmap img = GridBlockConflictIcon.GetIcon(Conflicts.BreakDurationExceeded);
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(needBorder ? CreateImageWithRect(img) : img));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea(Single.NaN, Single.NaN, (float)blockConfWidth, Single.NaN,
					false, true);
				blockConfWidth += 15;
			}
			if (gridConflictInfo != null && gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.BreakDurationTooSmall))
			{
				Bitmap img = GridBlockConflictIcon.GetIcon(Conflicts.BreakDurationTooSmall);
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(needBorder ? CreateImageWithRect(img) : img));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea(Single.NaN, Single.NaN, (float)blockConfWidth, Single.NaN,
					false, true);
				blockConfWidth += 15;
			}
			if (gridConflictInfo != null && gridConflictInfo.ConflictExists(this.spotRef.Value.GetHashCode(), Conflicts.SpotRepeatedInBreak))
			{
				Bitmap img = GridBlockConflictIcon.GetIcon(Conflicts.SpotRepeatedInBreak);
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(needBorder ? CreateImageWithRect(img) : img));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea(Single.NaN, Single.NaN, (float)blockConfWidth, Single.NaN,
					false, true);
				blockConfWidth += 15;
			}

			int Width = mpControl.Settings.AdvertisingVerticalGridCellWidth;
			
			string text = "";
			if(this.spotRef != null)
				text = String.Format("{0} ({1}{2})", this.spotRef.Value.Text, this.spotRef.Value.Duration,
					Properties.Resources.Str_SecondsIdentifier);

			Size s = TextRenderer.MeasureText(text, font);

			// Width left for the text between the left and right icons. Example: a cell width of
			// 200, three left icons (shift 45) and one conflict icon (15) leave 140 px. If the
			// full text is wider, the spot text is cut to fit 140 px minus the width of the "...
			// (duration)" postfix, and the postfix is appended.
			int textSize = Width - shift - blockConfWidth;
			
			if(s.Width > textSize)
			{
				string postfix = String.Format("... ({0}{1})", this.spotRef.Value.Duration,
					Properties.Resources.Str_SecondsIdentifier);

				Size size = TextRenderer.MeasureText(postfix, font);
				text = GetTextForWidth(font, this.spotRef.Value.Text, textSize - size.Width);
				text += postfix;
			}

			view.ElementText.AnchorArea = new AnchorArea((float)shift, Single.NaN, Single.NaN, Single.NaN,
					false, true);
			view.Font = font;

			// Cells with the conflict back color get a thin white border, which replaces any red
			// border set above.
			if(view.BackColor == conflictColor)
			{
				view.Border = new RectangleBorder(new BorderLine(Color.White, 0.5f));
			}

			this.View = view;
			this.View.Font = font;
			this.Value = text;
		}

		/// <summary>
		/// Returns the longest prefix of text whose measured width fits within maxWidth, trying
		/// prefixes from the full length down one character at a time, so the cost grows with text
		/// length. If nothing fits, for example with a negative maxWidth, String.Empty is returned.
		/// </summary>
		private string GetTextForWidth(Font font, string text, int maxWidth)
		{
			for(int i = text.Length; i >= 0; i--)
			{
				string s = text.Substring(0, i);
				Size size = TextRenderer.MeasureText(s, font);
				if(size.Width <= maxWidth)
					return s;
			}
			return String.Empty;
		}
	}

	/// <summary>
	/// Background element that fills the drawing area with the brush passed to the constructor,
	/// skipping areas less than 1 px wide or high.
	/// </summary>
	public class LinearBackground : DevAge.Drawing.VisualElements.BackgroundSolid
	{
		private Brush currentBrush;
		public LinearBackground(Brush brush)
		{
			this.currentBrush = brush;
		}

		protected override void OnDraw(DevAge.Drawing.GraphicsCache graphics, System.Drawing.RectangleF area)
		{
			if(area.Width < 1 || area.Height < 1)
				return;

			graphics.Graphics.FillRectangle(this.currentBrush, area);
		}

	}
}
