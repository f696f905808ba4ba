/*
 * Draws step-tariff items as bars on a duration chart and lets the user reshape them: dragging a
 * bar's right edge changes where it ends, and a context menu adds, edits or removes steps. Every
 * bar wraps one StepTariffingItem and is kept in RectList, ordered by MinDuration. Each step is
 * meant to start where the previous one ends, and 32767 serves as the open upper end. Each edit
 * changes the items first. ItemToBar then recomputes the affected rectangles, UpdateBarCtrlItems
 * recolours the list, and Invalidate repaints it. The menu handlers finish with CheckStepsSize,
 * which re-chains the boundaries and enforces the minimum step width RangeOffset.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.StepTariffingGrid {
	public class StepScale : Control {
		#region SCALES
		/// <summary>
		/// Fixed pixel scales. X ticks are 25 px apart, one duration unit is 5 px, and Y ticks are
		/// 50 px apart, so each X tick spans 5 units.
		/// </summary>
		class Scales {
			private Scales() { }
			static public int GetStepX() {
				return 25;
			}

			static public int GetScaleX() {
				return 5;
			}

			static public int GetStepY() {
				return 50;
			}
		}
		#endregion

		#region BARS_GENERATION
		/// <summary>
		/// Draws the axes, the X title and the tick labels, and supplies the pixel margin that bars
		/// are positioned against.
		/// </summary>
		class CoordinateSystem {
			private Pen LinePen;
			private Font TextFont;
			private Font ChartTitleFont;
			private Brush TextBrush;
			/// <summary>
			/// Margin of 40 px on the left and right and 60 px on the top and bottom, as used by
			/// Draw and ItemToBar.
			/// </summary>
			private Point CoordOffset;
			public CoordinateSystem() {
				LinePen = new Pen(Color.Brown, 2);
				CoordOffset = new Point(40, 60);
				TextFont = new Font("Times New Roman", 7);
				ChartTitleFont = new Font("Times New Roman", 10, FontStyle.Bold);
				TextBrush = new SolidBrush(Color.Black);
			}

			public Point Offset {
				get { return CoordOffset; }
			}

			public void Draw(Graphics graph, Size ctrlSize) {
				graph.DrawLine(LinePen, CoordOffset.X, CoordOffset.Y - 20, CoordOffset.X, ctrlSize.Height - CoordOffset.Y);
				graph.DrawLine(LinePen, CoordOffset.X, ctrlSize.Height - CoordOffset.Y, ctrlSize.Width - CoordOffset.X,
					ctrlSize.Height - CoordOffset.Y);

				// Centres the X title horizontally and places it 24 px above the bottom edge (60 /
				// 2.5).
				SizeF FSizeF = graph.MeasureString(MediaPlanner.Properties.Resources.Str_CoordXSeconds, ChartTitleFont);
				graph.DrawString(MediaPlanner.Properties.Resources.Str_CoordXSeconds, ChartTitleFont, TextBrush, ctrlSize.Width / 2 - FSizeF.Width / 2,
					ctrlSize.Height - CoordOffset.Y / 2.5f);

				int StepX = Scales.GetStepX();
				int CurrX = CoordOffset.X + StepX;
				while (CurrX < ctrlSize.Width - CoordOffset.X) {
					graph.DrawLine(LinePen, CurrX, ctrlSize.Height - CoordOffset.Y - 2, CurrX, ctrlSize.Height - CoordOffset.Y + 2);
					// The k-th tick sits k*25 px right of the origin and is labelled k*5, which
					// matches 5 px per duration unit; the third tick reads 15.
					int animo_value = (CurrX - CoordOffset.X) / (int)StepX * (int)Scales.GetScaleX();
					graph.DrawString(
						animo_value.ToString(),
						TextFont,
						TextBrush,
						CurrX - (int)Scales.GetScaleX(),
						ctrlSize.Height - CoordOffset.Y + 10
					);
					CurrX += StepX;
				}

				int StepY = Scales.GetStepY();
				int seconds = (int)StepY;
				int CurrY = ctrlSize.Height - CoordOffset.Y - StepY;
				while (CurrY > CoordOffset.Y) {
					graph.DrawLine(LinePen, CoordOffset.X - 2, CurrY, CoordOffset.X + 2, CurrY);
					// The integer quotient seconds/StepY counts the ticks and is then halved, so
					// the labels read 0.5, 1, 1.5, and so on. This matches bar heights of
					// Ratio*100 px, where 50 px equals ratio 0.5.
					graph.DrawString(
						((double)(((int)seconds / (int)StepY) / 2d)).ToString(),
						TextFont,
						TextBrush,
						CoordOffset.X - 20,
						CurrY - 5
					);
					seconds += StepY;
					CurrY -= StepY;
				}
			}
		}

		/// <summary>
		/// One drawable step: its rectangle, its own pen and brush, and the tariff item whose
		/// durations and ratio define the rectangle.
		/// </summary>
		class BarCtrl {
			Pen CurrentPen;
			Brush CurrentBrush;
			Rectangle CurrentRect;
			StepTariffingItem TariffItem;

			public BarCtrl() { }
			/// <summary>
			/// Leaves the rectangle empty until ItemToBar is called.
			/// </summary>
			public BarCtrl(StepTariffingItem tariffing_item) {
				TariffingItem = tariffing_item;
			}
			public BarCtrl(int x, int y, int width, int height, Color color) {
				SetBar(x, y, width, height, color);
			}

			public Rectangle Rect {
				get { return CurrentRect; }
			}
			public Pen CtrlPen {
				get { return CurrentPen; }
			}
			public Brush CtrlBrush {
				get { return CurrentBrush; }
			}
			public StepTariffingItem TariffingItem {
				get { return TariffItem; }
				set { TariffItem = value; }
			}

			public void SetBar(int x, int y, int width, int height, Color color) {
				CurrentRect = new Rectangle(x, y, width, height);
				SetColor(color);
			}
			/// <summary>
			/// Disposes the previous brush and pen before replacing them, because colours are
			/// reassigned on every recolour pass.
			/// </summary>
			public void SetColor(Color color) {
				if (CurrentBrush != null)
					CurrentBrush.Dispose();

				if (CurrentPen != null)
					CurrentPen.Dispose();

				CurrentBrush = new SolidBrush(color);
				CurrentPen = new Pen(CurrentBrush);
			}
			/// <summary>
			/// Maps the item to pixels: x = Min*5 + offset.X, width = (Max-Min)*5, height =
			/// Ratio*100. For Min 10, Max 20 and Ratio 0.8, this gives x 90, width 50 and height
			/// 80.
			/// </summary>
			public void ItemToBar(Point offset, Size ctrlSize) {
				StepTariffingItem item = TariffItem;

				decimal x = item.MinDuration * Scales.GetScaleX() + offset.X;
				decimal width = (item.MaxDuration - item.MinDuration) * Scales.GetScaleX();
				decimal height = item.Ratio * 100;
				// Y depends on the current control height, so it goes stale after a resize; every
				// consumer of Rect recomputes Y instead of trusting it.
				int y = ctrlSize.Height - offset.Y - (int)height;

				CurrentRect.X = (int)Math.Round(x);
				CurrentRect.Y = (int)y;
				CurrentRect.Width = (int)Math.Round(width);
				CurrentRect.Height = (int)Math.Round(height);
			}
		}

		/// <summary>
		/// Stamped onto items created through AddBlock.
		/// </summary>
		int TariffScaleId = 0;
		/// <summary>
		/// Bars in ascending duration order; neighbours by index are neighbours on the axis.
		/// </summary>
		List<BarCtrl> RectList = new List<BarCtrl>();
		/// <summary>
		/// Minimum step width in duration units; it is also passed to the item dialog as a limit.
		/// </summary>
		int RangeOffset = 5;
		#endregion

		#region DRAWING
		/// <summary>
		/// Bar picked by a right-click or double-click; the Edit and Remove menu actions act on it.
		/// </summary>
		private BarCtrl SelectedBar = null;
		/// <summary>
		/// Last mouse position seen by OnMouseMove; drag deltas, hit tests and menu placement all
		/// read it.
		/// </summary>
		private Point MousePos = new Point(0, 0);
		CoordinateSystem CoordSystem = new CoordinateSystem();

		/// <summary>
		/// The three styles make the control paint itself fully in OnPaint with double buffering,
		/// so repeated Invalidate calls during drags do not flicker.
		/// </summary>
		public StepScale() {
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			Resize += new EventHandler(StepScale_Resize);
		}

		/// <summary>
		/// Replaces all bars with ones built from the given list, which is sorted in place by
		/// MinDuration first so that list order matches axis order.
		/// </summary>
		public void Initialize(int tariffScaleId, List<StepTariffingItem> StepTariffingList) {
			TariffScaleId = tariffScaleId;
			RectList.Clear();

			StepTariffingList.Sort(new StepTariffingItemComparer(StepTariffingItemComparer.SortType.byMinDuration));

			bool od_do_litle = false;
			BarCtrl NewBar;
			foreach (StepTariffingItem item in StepTariffingList) {
				NewBar = CreateNewBar(item);
				// Alternates green alpha 85 and 45 starting from 85, the same pattern that
				// UpdateBarCtrlItems reapplies after edits.
				NewBar.SetColor(od_do_litle ? Color.FromArgb(45, System.Drawing.Color.Green) : Color.FromArgb(85, System.Drawing.Color.Green));
				RectList.Add(NewBar);
				od_do_litle = !od_do_litle;
			}
		}

		/// <summary>
		/// Returns the items held by the bars in bar order, including any edits made through the
		/// control.
		/// </summary>
		public List<StepTariffingItem> GetStepTariffingItems() {
			List<StepTariffingItem> result = new List<StepTariffingItem>();
			foreach (BarCtrl item in RectList) {
				result.Add(item.TariffingItem);
			}
			return result;
		}

		/// <summary>
		/// Builds a bar for the item and sizes it for the current control size.
		/// </summary>
		private BarCtrl CreateNewBar(StepTariffingItem item) {
			BarCtrl new_item = new BarCtrl(item);
			new_item.ItemToBar(CoordSystem.Offset, this.Size);
			return new_item;
		}

		private void RedrawView() {
			Invalidate();
		}

		/// <summary>
		/// Draws the axes, then each bar as an outline plus fill, then updates the cursor for the
		/// current mouse position.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe) {
			Graphics graph = pe.Graphics;
			CoordSystem.Draw(graph, this.Size);

			Rectangle rect;
			int max_width;
			foreach (BarCtrl item in RectList) {
				rect = item.Rect;
				// Recomputes Y from the present height so that bars stay on the X axis after a
				// resize.
				rect.Y = (int)(this.Size.Height - CoordSystem.Offset.Y - rect.Height);
				// Clips bars to the right axis end; a width of zero or less also stretches the bar
				// to that end. This keeps the 32767 step from drawing off screen.
				max_width = (int)(this.Size.Width - rect.X - CoordSystem.Offset.X);
				if ((rect.Width <= 0) || (rect.Width > max_width))
					rect.Width = max_width;

				graph.DrawRectangle(item.CtrlPen, rect);
				// The selected bar gets a red and yellow-green hatch instead of its own brush.
				Brush brush = (SelectedBar != null && SelectedBar == item) ? 
					new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal, Color.FromArgb(25, System.Drawing.Color.Red), Color.YellowGreen) :
					item.CtrlBrush;

				graph.FillRectangle(brush, rect);
			}

			Cursor.Current = GetCursor();
			base.OnPaint(pe);
		}

		/// <summary>
		/// Shows the split cursor when the mouse is over any bar's right-edge band.
		/// </summary>
		private Cursor GetCursor() {
			foreach (BarCtrl item in RectList) {
				Rectangle rect = item.Rect;
				rect.Y = (int)(this.Size.Height - CoordSystem.Offset.Y - rect.Height);
				if (rect.Width <= 0)
					rect.Width = this.Size.Width - rect.X - CoordSystem.Offset.X;

				Rectangle SplitterArea = GetSplitterArea(rect);
				if (SplitterArea.Contains(MousePos))
					return Cursors.VSplit;
			}
			return Cursors.Default;
		}

		/// <summary>
		/// A 6 px band centred on the rectangle's right edge, spanning its full height.
		/// </summary>
		private Rectangle GetSplitterArea(Rectangle rect) {
			return new Rectangle(rect.X + rect.Width - 3, rect.Y, 6, rect.Height);
		}

		/// <summary>
		/// Returns the first bar containing the mouse, or null. A bar with no width is treated as
		/// reaching the control's full width.
		/// </summary>
		private BarCtrl GetSelectedBar() {
			foreach (BarCtrl item in RectList) {
				Rectangle rect = item.Rect;
				rect.Y = (int)(this.Size.Height - CoordSystem.Offset.Y - rect.Height);
				if (rect.Width <= 0)
					rect.Width = this.Size.Width;
				if (rect.Contains(MousePos))
					return item;
			}
			return null;
		}

		/// <summary>
		/// Moves the right edge of the bar whose splitter band holds the mouse by delta pixels, and
		/// moves the next bar's start with it.
		/// </summary>
		private void ChangeHRectanglesSize(int delta) {
			for (int i = 0; i != RectList.Count; i++) {
				BarCtrl item = RectList[i];
				BarCtrl next_item = (i < RectList.Count - 1) ? RectList[i + 1] : null;

				if (item.Rect.Width > 0) {
					Rectangle rect = item.Rect;
					rect.Y = (int)(this.Size.Height - CoordSystem.Offset.Y - rect.Height);
					Rectangle SplitterArea = GetSplitterArea(rect);
					if (SplitterArea.Contains(MousePos)) {
						// Pixels become duration units at 5 px per unit; a 10 px drag adds 2.
						item.TariffingItem.MaxDuration += ((decimal)delta) / Scales.GetScaleX();

						// Shrinking stops at Min + RangeOffset, which Convert.ToInt16 rounds to a
						// whole number.
						if (item.TariffingItem.MinDuration + RangeOffset > item.TariffingItem.MaxDuration) {
							item.TariffingItem.MaxDuration = Convert.ToInt16(item.TariffingItem.MinDuration + RangeOffset);
							item.ItemToBar(CoordSystem.Offset, this.Size);
							if (next_item != null) {
								next_item.TariffingItem.MinDuration = item.TariffingItem.MaxDuration;
								next_item.ItemToBar(CoordSystem.Offset, this.Size);
							}
							return;
						} else if ((next_item != null) &&
							item.TariffingItem.MaxDuration + RangeOffset > next_item.TariffingItem.MaxDuration && next_item.TariffingItem.MaxDuration > 0 &&
							next_item.TariffingItem.MaxDuration < 32767) {
							// Growing stops RangeOffset short of the next bar's end, unless that
							// end is the open 32767 bound or is not positive.
							item.TariffingItem.MaxDuration = Convert.ToInt16(next_item.TariffingItem.MaxDuration - RangeOffset);
							next_item.TariffingItem.MinDuration = item.TariffingItem.MaxDuration;
							item.ItemToBar(CoordSystem.Offset, this.Size);
							next_item.ItemToBar(CoordSystem.Offset, this.Size);
							return;
						}

						// Unclamped case: the bar is resized and the next bar's start follows the
						// new end, so no gap or overlap appears.
						item.ItemToBar(CoordSystem.Offset, this.Size);
						if (next_item != null) {
							next_item.TariffingItem.MinDuration = item.TariffingItem.MaxDuration;
							next_item.ItemToBar(CoordSystem.Offset, this.Size);
						}
					}
				}
			}
		}

		/// <summary>
		/// After the selected bar changes, snaps its neighbours' adjacent edges to it, then
		/// reapplies the alternating colours to every bar.
		/// </summary>
		private void UpdateBarCtrlItems(List<BarCtrl> items) {
			bool od_do_litle = false;
			for (int i = 0; i != items.Count; i++) {
				BarCtrl item = items[i];
				if (item != null) {
					if (item == SelectedBar) {
						BarCtrl prev_item = (i > 0) ? items[i - 1] : null;
						BarCtrl next_item = (i < items.Count - 1) ? items[i + 1] : null;

						if (prev_item != null) {
							prev_item.TariffingItem.MaxDuration = item.TariffingItem.MinDuration;
							prev_item.ItemToBar(CoordSystem.Offset, this.Size);
						}

						if (next_item != null) {
							next_item.TariffingItem.MinDuration = item.TariffingItem.MaxDuration;
							next_item.ItemToBar(CoordSystem.Offset, this.Size);
						}
					}
					item.SetColor(od_do_litle ? Color.FromArgb(45, System.Drawing.Color.Green) : Color.FromArgb(85, System.Drawing.Color.Green));
					od_do_litle = !od_do_litle;
				}
			}
		}

		/// <summary>
		/// The delta is taken from the previous MousePos before it is overwritten, and the splitter
		/// hit test in ChangeHRectanglesSize also uses that previous position.
		/// </summary>
		protected void OnMouseMove(object sender, MouseEventArgs e) {
			Cursor.Current = GetCursor();
			if (e.Button == MouseButtons.Left) {
				ChangeHRectanglesSize(e.X - MousePos.X);
				RedrawView();
			}
			MousePos.X = e.X;
			MousePos.Y = e.Y;
		}

		/// <summary>
		/// A right-click selects the bar under the mouse (or clears the selection) and opens the
		/// menu at the last mouse position. Edit and Remove are enabled only when a bar was hit.
		/// </summary>
		protected void OnMouseClick(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				SelectedBar = GetSelectedBar();
				if (SelectedBar != null)
					RedrawView();

				ScaleContextMenu.Show(this, MousePos);

				ToolStripItem t = ScaleContextMenu.Items["Edit"];
				ToolStripItem r = ScaleContextMenu.Items["Remove"];
				if (t != null) t.Enabled = SelectedBar != null;
				if (r != null) r.Enabled = SelectedBar != null;
			}
		}

		/// <summary>
		/// A left double-click selects the bar under the mouse, or clears the selection if none is
		/// hit.
		/// </summary>
		protected void OnMouseDoubleClick(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				SelectedBar = GetSelectedBar();
				if (SelectedBar != null)
					RedrawView();
			}
		}

		#endregion

		#region STEP_TARIFF_ITEMS_OPERATIONS
		/// <summary>
		/// Returns the bar before (isMinRange) or after the given one, or null at either end or
		/// when the bar is not in the list.
		/// </summary>
		private BarCtrl GetRangeItemBySelected(BarCtrl selectedBar, bool isMinRange) {
			for (int i = 0; i != RectList.Count; i++) {
				BarCtrl item = RectList[i];
				if (item != null && selectedBar == item) {
					if (isMinRange) {
						if (i <= 0)
							return null;

						return RectList[i - 1];
					}

					if (i >= RectList.Count - 1)
						return null;

					return RectList[i + 1];
				}
			}
			return null;
		}

		/// <summary>
		/// Counts existing steps whose end falls strictly inside the item's range; two or more
		/// means it spans at least one whole step. With steps ending at 10, 20 and 32767, the range
		/// 5 to 25 contains 10 and 20, so it counts 2.
		/// </summary>
		private bool IsSeveralAreaCross(StepTariffingItem item) {
			int CrossedAreaCount = 0;

			foreach (BarCtrl ctrl_item in RectList) {
				if (ctrl_item != null) {
					StepTariffingItem s1 = ctrl_item.TariffingItem;
					if (s1 == null)
						continue;

					if (item.MinDuration < s1.MaxDuration && item.MaxDuration > s1.MaxDuration)
						CrossedAreaCount++;
				}
			}

			return CrossedAreaCount >= 2;
		}

		/// <summary>
		/// Fits a new bar into RectList by trimming, splitting or retyping the bars it touches, and
		/// returns after the first matching case. A range covering more than one boundary is
		/// ignored, as is any case not matched below.
		/// </summary>
		private void RecursiveBarsChange(BarCtrl newBar) {
			if (newBar == null)
				return;

			StepTariffingItem NewItem = newBar.TariffingItem;
			if (NewItem == null)
				return;

			if (IsSeveralAreaCross(NewItem))
				return;

			// With no bars yet, gaps before and after the new range are filled with ratio-1 steps
			// up to 0 and 32767.
			if (RectList.Count == 0) {
				List<BarCtrl> NewItemList = new List<BarCtrl>();
				if (NewItem.MinDuration > 0) {
					StepTariffingItem MinBarTariffing = NewItem.CreateCopy();
					MinBarTariffing.Ratio = 1;
					MinBarTariffing.MinDuration = 0;
					MinBarTariffing.MaxDuration = NewItem.MinDuration;
					BarCtrl MinBar = CreateNewBar(MinBarTariffing);
					NewItemList.Add(MinBar);
				}
				NewItemList.Add(newBar);
				if (NewItem.MaxDuration > 0 && NewItem.MaxDuration < 32767) {
					StepTariffingItem MaxBarTariffing = NewItem.CreateCopy();
					MaxBarTariffing.Ratio = 1;
					MaxBarTariffing.MinDuration = NewItem.MaxDuration;
					MaxBarTariffing.MaxDuration = 32767;
					BarCtrl MaxBar = CreateNewBar(MaxBarTariffing);
					NewItemList.Add(MaxBar);
				}

				RectList.InsertRange(0, NewItemList);
				return;
			}

			// A range covering 0 to 32767 replaces every step.
			if (NewItem.MinDuration == 0 && NewItem.MaxDuration == 32767) {
				RectList.Clear();
				RectList.Add(newBar);
				return;
			}

			for (int i = 0; i != RectList.Count; i++) {
				BarCtrl item = RectList[i];
				if (item != null) {
					StepTariffingItem Current = item.TariffingItem;
					if (Current == null)
						continue;

					// Strictly inside: the current step splits in two around the new one. For a
					// step from 0 to 100 and a new range from 20 to 40, the result is 0–20, 20–40
					// and 40–100.
					if (NewItem.MinDuration > Current.MinDuration && NewItem.MaxDuration < Current.MaxDuration) {
						// The copy is taken before Current is cut short, so it keeps the old end
						// and the old ratio.
						StepTariffingItem secondItem = Current.CreateCopy();
						secondItem.MinDuration = NewItem.MaxDuration;
						BarCtrl SecondBar = CreateNewBar(secondItem);

						Current.MaxDuration = NewItem.MinDuration;
						List<BarCtrl> NewItemList = new List<BarCtrl>();
						NewItemList.Add(newBar);
						NewItemList.Add(SecondBar);
						RectList.InsertRange(i + 1, NewItemList);

						item.ItemToBar(CoordSystem.Offset, this.Size);
						return;
					} else if (NewItem.MinDuration == Current.MinDuration && NewItem.MaxDuration < Current.MaxDuration) {
						// Same start: the current step now begins at the new end, and the new bar
						// goes before it.
						Current.MinDuration = NewItem.MaxDuration;
						item.ItemToBar(CoordSystem.Offset, this.Size);
						RectList.Insert(i, newBar);
						return;
					} else if (NewItem.MinDuration > Current.MinDuration && NewItem.MaxDuration == Current.MaxDuration) {
						// Same end: the current step now ends at the new start, and the new bar
						// goes after it.
						Current.MaxDuration = NewItem.MinDuration;
						item.ItemToBar(CoordSystem.Offset, this.Size);
						RectList.Insert(i + 1, newBar);
						return;
					} else if (NewItem.MinDuration == Current.MinDuration && NewItem.MaxDuration == Current.MaxDuration) {
						// Exact match: only the ratio is taken over, and newBar itself is not
						// inserted.
						Current.Ratio = NewItem.Ratio;
						item.ItemToBar(CoordSystem.Offset, this.Size);
						return;
					}

					BarCtrl NextItem = (i < RectList.Count - 1) ? RectList[i + 1] : null;
					// Last, open-ended step: it is cut at the new start, the new bar follows, and
					// a copy reopens the range up to 32767 when needed.
					if (NewItem.MinDuration > Current.MinDuration && Current.MaxDuration == 32767 && NextItem == null) {
						Current.MaxDuration = NewItem.MinDuration;
						item.ItemToBar(CoordSystem.Offset, this.Size);
						List<BarCtrl> NewItemList = new List<BarCtrl>();
						NewItemList.Add(newBar);
						if (NewItem.MaxDuration < 32767) {
							StepTariffingItem MaxBarTariffing = Current.CreateCopy();
							MaxBarTariffing.MinDuration = NewItem.MaxDuration;
							MaxBarTariffing.MaxDuration = 32767;
							BarCtrl MaxBar = CreateNewBar(MaxBarTariffing);
							NewItemList.Add(MaxBar);
						}

						RectList.InsertRange(i + 1, NewItemList);
						return;
					} else {
						if (NextItem != null) {
							StepTariffingItem NextTariffing = NextItem.TariffingItem;
							if (NextTariffing != null) {
								if (NewItem.MinDuration == Current.MinDuration
									&& NewItem.MaxDuration > Current.MaxDuration
									&& NextTariffing.MaxDuration > NewItem.MaxDuration
									) {
									// Same start and ending inside the next step: the current step
									// absorbs the new range and ratio, and the next step starts
									// later. newBar is not inserted.
									Current.MaxDuration = NewItem.MaxDuration;
									NextTariffing.MinDuration = NewItem.MaxDuration;
									Current.Ratio = NewItem.Ratio;
									item.ItemToBar(CoordSystem.Offset, this.Size);
									NextItem.ItemToBar(CoordSystem.Offset, this.Size);
									return;
								} else if (NewItem.MinDuration > Current.MinDuration
									&& NewItem.MinDuration < Current.MaxDuration
									&& NextTariffing.MaxDuration == NewItem.MaxDuration
									) {
									// Starting inside the current step and ending with the next
									// one: the next step takes the new start and ratio.
									Current.MaxDuration = NewItem.MinDuration;
									NextTariffing.MinDuration = NewItem.MinDuration;
									NextTariffing.Ratio = NewItem.Ratio;
									item.ItemToBar(CoordSystem.Offset, this.Size);
									NextItem.ItemToBar(CoordSystem.Offset, this.Size);
									return;
								} else if (NewItem.MinDuration < Current.MaxDuration
									&& NewItem.MaxDuration > Current.MaxDuration
									&& NextTariffing.MaxDuration > NewItem.MaxDuration
									) {
									// Crossing the boundary into the next step: both neighbours
									// are trimmed to the new range and the new bar goes between
									// them.
									Current.MaxDuration = NewItem.MinDuration;
									NextTariffing.MinDuration = NewItem.MaxDuration;
									RectList.Insert(i + 1, newBar);
									item.ItemToBar(CoordSystem.Offset, this.Size);
									NextItem.ItemToBar(CoordSystem.Offset, this.Size);
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks for a range and ratio, with defaults of 0 to 32767 and ratio 0, and merges the
		/// result into the bars. Does nothing if the dialog is cancelled.
		/// </summary>
		private void AddBlock() {
			TariffingItemForm ItemForm = new TariffingItemForm(RangeOffset);
			ItemForm.PeriodFrom = 0;
			ItemForm.PeriodTo = 32767;
			ItemForm.Ratio = 0;

			if (DialogResult.OK != ItemForm.ShowDialog())
				return;

			StepTariffingItem NewItem = new StepTariffingItem();
			NewItem.MinDuration = ItemForm.PeriodFrom;
			NewItem.MaxDuration = ItemForm.PeriodTo;
			NewItem.Ratio = ItemForm.Ratio;
			NewItem.TariffScaleId = TariffScaleId;
			BarCtrl NewBar = CreateNewBar(NewItem);

			RecursiveBarsChange(NewBar);
			UpdateBarCtrlItems(RectList);
			RedrawView();
		}

		/// <summary>
		/// Re-chains the steps from 0 so that each starts at the previous end, widens any step
		/// narrower than RangeOffset, and warns if any was widened. For ends 10, 12 and 40, the
		/// second step becomes 10–15 and the third starts at 15.
		/// </summary>
		private void CheckStepsSize() {
			bool IsUpdated = false;
			decimal TargetItemFrom = 0;
			for (int i = 0; i != RectList.Count; i++) {
				BarCtrl item = RectList[i];
				if (item != null) {
					if (item.TariffingItem.MinDuration != TargetItemFrom)
						item.TariffingItem.MinDuration = TargetItemFrom;

					decimal delta = item.TariffingItem.MaxDuration - item.TariffingItem.MinDuration;
					if (delta < RangeOffset) {
						IsUpdated = true;
						item.TariffingItem.MaxDuration += (RangeOffset - delta);
					}

					TargetItemFrom = item.TariffingItem.MaxDuration;
					item.ItemToBar(CoordSystem.Offset, this.Size);
				}
			}
			UpdateBarCtrlItems(RectList);
			RedrawView();
			if (IsUpdated) {
				MessageBox.Show(MediaPlanner.Properties.Resources.Str_StepScaleMinBlockFound, MediaPlanner.Properties.Resources.Str_Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Edits the selected step within limits set by its neighbours, so each neighbour keeps at
		/// least RangeOffset units. It returns true only when the change is applied.
		/// </summary>
		private bool EditBlock(BarCtrl selectedBar) {
			if (selectedBar == null)
				return false;

			BarCtrl MinRangeItem = GetRangeItemBySelected(selectedBar, true);
			BarCtrl MaxRangeItem = GetRangeItemBySelected(selectedBar, false);

			int minSelectableRange = (MinRangeItem != null) ? Convert.ToInt32(MinRangeItem.TariffingItem.MinDuration + RangeOffset) : 0;
			int maxSelectableRange = (MaxRangeItem != null) ? Convert.ToInt32(MaxRangeItem.TariffingItem.MaxDuration - RangeOffset) : 32767;
			TariffingItemForm ItemForm = new TariffingItemForm(minSelectableRange, maxSelectableRange, RangeOffset);

			ItemForm.PeriodFrom = Convert.ToInt16(selectedBar.TariffingItem.MinDuration);
			ItemForm.PeriodTo = Convert.ToInt16(selectedBar.TariffingItem.MaxDuration);
			ItemForm.Ratio = selectedBar.TariffingItem.Ratio;
			if (DialogResult.OK != ItemForm.ShowDialog())
				return false;

			// Pulls entries past the limits back. With neighbours 0–10 and 20–40, the limits are 5
			// and 35, so a request for 3 to 50 becomes 5 to 35.
			if (minSelectableRange > 0 && minSelectableRange >= ItemForm.PeriodFrom)
				ItemForm.PeriodFrom = Convert.ToInt16(MinRangeItem.TariffingItem.MinDuration + RangeOffset);

			if (maxSelectableRange > 0 && maxSelectableRange < 32767 && maxSelectableRange <= ItemForm.PeriodTo)
				ItemForm.PeriodTo = Convert.ToInt16(MaxRangeItem.TariffingItem.MaxDuration - RangeOffset);

			selectedBar.TariffingItem.MinDuration = ItemForm.PeriodFrom;
			selectedBar.TariffingItem.MaxDuration = ItemForm.PeriodTo;
			selectedBar.TariffingItem.Ratio = ItemForm.Ratio;

			if (MinRangeItem != null) {
				MinRangeItem.TariffingItem.MaxDuration = ItemForm.PeriodFrom;
				MinRangeItem.ItemToBar(CoordSystem.Offset, this.Size);
			}
			if (MaxRangeItem != null) {
				MaxRangeItem.TariffingItem.MinDuration = ItemForm.PeriodTo;
				MaxRangeItem.ItemToBar(CoordSystem.Offset, this.Size);
			}

			selectedBar.ItemToBar(CoordSystem.Offset, this.Size);

			UpdateBarCtrlItems(RectList);
			return true;
		}

		/// <summary>
		/// Removes the step and gives its range to a neighbour: the next step starts at 0, the
		/// previous step reaches 32767, or the previous step extends to where the next one starts.
		/// </summary>
		private void RemoveBlock(BarCtrl selectedBar) {
			if (selectedBar == null)
				return;

			for (int i = 0; i != RectList.Count; i++) {
				BarCtrl item = RectList[i];
				if (item != null && item == selectedBar) {
					BarCtrl prev_item = (i > 0) ? RectList[i - 1] : null;
					BarCtrl next_item = (i < RectList.Count - 1) ? RectList[i + 1] : null;

					if (prev_item == null && next_item != null) {
						next_item.TariffingItem.MinDuration = 0;
						next_item.ItemToBar(CoordSystem.Offset, this.Size);
					} else if (prev_item != null && next_item == null) {
						prev_item.TariffingItem.MaxDuration = 32767;
						prev_item.ItemToBar(CoordSystem.Offset, this.Size);
					} else if (prev_item != null && next_item != null) {
						prev_item.TariffingItem.MaxDuration = next_item.TariffingItem.MinDuration;
						prev_item.ItemToBar(CoordSystem.Offset, this.Size);
						next_item.ItemToBar(CoordSystem.Offset, this.Size);
					}

					RectList.RemoveAt(i);
					selectedBar = null;
					break;
				}
			}
			UpdateBarCtrlItems(RectList);
			RedrawView();
		}

		/// <summary>
		/// The menu actions run CheckStepsSize afterwards so that boundaries and minimum widths
		/// hold whatever the action did.
		/// </summary>
		protected void Add_Click(object sender, System.EventArgs e) {
			AddBlock();
			CheckStepsSize();
		}

		protected void Remove_Click(object sender, System.EventArgs e) {
			RemoveBlock(SelectedBar);
			CheckStepsSize();
		}

		protected void Edit_Click(object sender, System.EventArgs e) {
			EditBlock(SelectedBar);
			CheckStepsSize();
		}

		/// <summary>
		/// Repainting is enough after a resize, because painting and hit tests recompute Y from the
		/// current height.
		/// </summary>
		protected void StepScale_Resize(object sender, EventArgs e) {
			RedrawView();
		}
		#endregion

		#region INITIALIZING
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip ScaleContextMenu;
		private System.Windows.Forms.ToolStripMenuItem Add;
		private System.Windows.Forms.ToolStripMenuItem Edit;
		private System.Windows.Forms.ToolStripMenuItem Remove;

		/// <summary>
		/// The components container owns the context menu, so disposing it releases the menu.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the context menu, whose items are named Add, Edit and Remove (OnMouseClick looks
		/// items up by these names), and wires the menu and mouse handlers.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.ScaleContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.Add = new System.Windows.Forms.ToolStripMenuItem();
			this.Remove = new System.Windows.Forms.ToolStripMenuItem();
			this.Edit = new System.Windows.Forms.ToolStripMenuItem();
			this.ScaleContextMenu.SuspendLayout();
			this.SuspendLayout();
			this.ScaleContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Add,
            this.Edit,
            this.Remove});
			this.ScaleContextMenu.Name = "ContextMenu";
			this.ScaleContextMenu.Size = new System.Drawing.Size(125, 70);
			this.Add.Name = "Add";
			this.Add.Size = new System.Drawing.Size(124, 22);
			this.Add.Text = "Add";
			this.Add.Click += new System.EventHandler(this.Add_Click);
			this.Remove.Name = "Remove";
			this.Remove.Size = new System.Drawing.Size(124, 22);
			this.Remove.Text = "Remove";
			this.Remove.Click += new System.EventHandler(this.Remove_Click);
			this.Edit.Name = "Edit";
			this.Edit.Size = new System.Drawing.Size(124, 22);
			this.Edit.Text = "Edit";
			this.Edit.Click += new System.EventHandler(this.Edit_Click);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
			this.ScaleContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
