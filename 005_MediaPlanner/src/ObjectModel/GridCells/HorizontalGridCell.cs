/*
 * Builds one cell of the horizontal planning grid for a single grid block. The cell shows the
 * block's occupation as text, a background color, a conflict border and a placement icon. The
 * constructor reads the selected media plan, current schedule and settings from the editor, checks
 * the block for conflicts, then calls SetCell, which picks the text and passes it to
 * UpdateCellView to build the view. The placement icon comes from GetPlacementMethods, which
 * collects the distinct placements of the block's phonograms, and GetGroupPlacementImage, which
 * matches that exact set to a resource. When no schedule is current, the key -1 is used and spots
 * of independent media plans are left out of the placement and bonus checks.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Views;

namespace MediaPlanner.ObjectModel.GridCells
{
	/// <summary>
	/// Class representation of cells in horizontal portion of a grid
	/// </summary>
	public class HorizontalGridCell : SourceGrid.Cells.Cell
	{
		/// <summary>
		/// The block shown by this cell. The code below copes with null, drawing the cell with
		/// empty text and the disabled color.
		/// </summary>
		private GridBlock gridBlock;
		private IAdvertisingScheduleEditor scheduleEditor;
		private MediaPlan mediaPlan;
		private Schedule currentSchedule;
		/// <summary>
		/// Conflicts found for the block when the cell is built. VerticalGridCell can add to this
		/// same object through GetGridBlockConflicts, and UpdateCellView reads it to decide the red
		/// border.
		/// </summary>
		private GridBlockConflicts blockConflicts;
		private MediaPlannerComponentSettings componentSettings;

		/// <summary>
		/// Default constructor of the horizontal cell
		/// </summary>
		/// <param name="editor">Grid editor</param>
		/// <param name="block">Grid block</param>
		public HorizontalGridCell(IAdvertisingScheduleEditor editor, GridBlock block)
		{
			this.scheduleEditor = editor;
			this.gridBlock = block;
			this.mediaPlan = this.scheduleEditor.GetSelectedMediaPlan();
			this.currentSchedule = this.scheduleEditor.GetCurrentSchedule();
			this.componentSettings = this.scheduleEditor.GetMediaPlannerControl().Settings;

			// Conflicts are checked before SetCell because UpdateCellView reads blockConflicts
			// when it builds the view.
			this.blockConflicts = new GridBlockConflicts(block);
			this.blockConflicts.CheckConflicts(this.scheduleEditor, false);

			this.SetCell();
		}

		/// <summary>
		/// Returns block conflicts
		/// </summary>
		public GridBlockConflicts GetGridBlockConflicts()
		{
			return this.blockConflicts;
		}

		/// <summary>
		/// Returns boolean indicator, whether block contains a phonogram
		/// </summary>
		/// <returns>True, if block contains phonogram, false otherwise</returns>
		public bool ContainsSpot()
		{
			// Reads the block from Tag, not from the field. Tag is set only once SetCell gets past
			// its grid-view check, so a cell built without a grid view reports no spot.
			GridBlock block = (GridBlock)this.Tag;
			if(block == null)
				return false;
			return block.Phonograms.Count != 0;
		}

		private void SetCell()
		{
			string cellText = string.Empty;

			var advertisingGridView = this.scheduleEditor.GetAdvertisingGridView();

			// Without a grid view nothing is set, not even Tag or the view, so the cell keeps its
			// default look and value.
			if(advertisingGridView == null)
				return;

			BlockDuration duration = advertisingGridView.GetPhonogramsDuration(gridBlock);
			if(this.gridBlock != null)
			{
				switch(advertisingGridView.BlockOccupationType)
				{
					// Identifiers mode joins, with commas, the plan identifiers of those
					// phonograms that have a nonzero Version and belong to the selected media
					// plan. With no plan selected or no phonograms, the text stays empty.
					case storm.controls.planningGrid.BlockOccupationType.Identifiers:
						if( this.mediaPlan != null &&
							this.gridBlock.Phonograms.Count > 0)
						{
							List<string> lst = new List<string>();
							foreach(var ph in this.gridBlock.Phonograms)
							{
								if( ph.Version != 0 &&
									ph.Value.MediaPlan == this.mediaPlan)
									lst.Add(ph.Value.PlanIdentifier);
							}
							cellText = string.Join(",", lst.ToArray());
						}
						break;

					// Duration modes show the block's occupied or free duration as a number. Free
					// can go below zero, which UpdateCellView treats as overflow.
					case storm.controls.planningGrid.BlockOccupationType.OccupationDuration:
						cellText = duration.occupation.ToString();
						break;
						
					case storm.controls.planningGrid.BlockOccupationType.FreeDuration:
						cellText = duration.free.ToString();
						break;
				}
			}

			// Tag carries the block so ContainsSpot and other readers of the cell can reach it.
			Tag = this.gridBlock;

			ToolTipText t = new ToolTipText();
			t.IsBalloon = false;
			AddController(t);
			ToolTipText = cellText;

			UpdateCellView(cellText, duration);

		}

		private void UpdateCellView(string cellText, BlockDuration duration)
		{
			MultiImages view = new MultiImages();

			var mpControl = this.scheduleEditor.GetMediaPlannerControl();

			if(mpControl == null)
				return;

			var advertisingGridView = this.scheduleEditor.GetAdvertisingGridView();

			if(advertisingGridView == null)
				return;

			view.BackColor = mpControl.Settings.DefaultEmptyCellColor;
			view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
			view.ElementText.AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.MiddleCenter, false);

			// Each later check overrides the earlier ones, so priority runs from disabled (null
			// block) over closed day, overflow, full and partial, down to white for an empty
			// block. Example: occupation 30 with free 0 gives the full color, and free -5 gives
			// the overflow color; either of these on a closed day gives the closed-day color.
			Color c = Color.White;
			if(duration.occupation != 0)
				c = mpControl.Settings.HGPartialCellColor;
			if(duration.free == 0)
				c = mpControl.Settings.HGFullCellColor;
			if(duration.free < 0)
				c = mpControl.Settings.HGOverflowCellColor;
			if(advertisingGridView.IsDayClosed(this.gridBlock))
				c = mpControl.Settings.ClosedDayCellColor;
			if(this.gridBlock == null)
				c = mpControl.Settings.DefaultDisabledCellColor;

			view.BackColor = c;

			if(this.blockConflicts.ConflictExists())
			{
				RectangleBorder border = new RectangleBorder(new BorderLine(Color.Red, 1f));
				view.Border = border;
			}

			// When a placement icon exists, it is anchored at the left edge and the text is moved
			// 5 px to the right of it.
			Bitmap img = GetGroupPlacementImage();
			if(img != null)
			{
				view.SubImages.Add(new DevAge.Drawing.VisualElements.Image(img));
				view.SubImages[view.SubImages.Count - 1].AnchorArea = new AnchorArea(0, Single.NaN, Single.NaN, Single.NaN,
					false, true);
				view.ElementText.AnchorArea = new AnchorArea(5, Single.NaN, Single.NaN, Single.NaN,
					false, true);
			}

			view.ElementText.Value = cellText;
			// A bold font marks a block that holds at least one bonus spot for the current
			// schedule.
			view.Font = new Font(System.Drawing.FontFamily.GenericSansSerif,
				8, IsElementBonused() ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);

			
			
			this.View = view;
			this.Value = cellText;
			
		}

		/// <summary>
		/// Maps the exact set of placements in the block to one group icon. ContaintMethods demands
		/// an exact match and the set holds no duplicates, so at most one branch can match and the
		/// order of the checks does not change the result. Unbound arrives here only on its own,
		/// because GetPlacementMethods drops it when other placements exist. A set that matches
		/// none of the listed combinations returns null.
		/// </summary>
		private Bitmap GetGroupPlacementImage()
		{
			List<TrailerPlacementMethod> methods = GetPlacementMethods();
			if(methods.Count == 0)
				return null;

			if(ContaintMethods(methods, TrailerPlacementMethod.Unbound))
				return Properties.Resources.GroupBlock_11;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock))
				return Properties.Resources.GroupBlock_21;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock, TrailerPlacementMethod.SecondInBlock))
				return Properties.Resources.GroupBlock_32;
			if(ContaintMethods(methods,
				TrailerPlacementMethod.FirstInBlock,
				TrailerPlacementMethod.SecondInBlock,
				TrailerPlacementMethod.ThirdInBlock))
				return Properties.Resources.GroupBlock_43;
			if(ContaintMethods(methods,
				TrailerPlacementMethod.FirstInBlock,
				TrailerPlacementMethod.SecondInBlock,
				TrailerPlacementMethod.ThirdInBlock,
				TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_54;
			if(ContaintMethods(methods, TrailerPlacementMethod.SecondInBlock))
				return Properties.Resources.GroupBlock_31;
			if(ContaintMethods(methods,
				TrailerPlacementMethod.SecondInBlock,
				TrailerPlacementMethod.ThirdInBlock))
				return Properties.Resources.GroupBlock_42;
			if(ContaintMethods(methods,
				TrailerPlacementMethod.SecondInBlock,
				TrailerPlacementMethod.ThirdInBlock,
				TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_53;
			if(ContaintMethods(methods, TrailerPlacementMethod.ThirdInBlock))
				return Properties.Resources.GroupBlock_41;
			if(ContaintMethods(methods, TrailerPlacementMethod.ThirdInBlock, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_52;
			if(ContaintMethods(methods, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_51;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock, TrailerPlacementMethod.ThirdInBlock, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_53_3;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_52_2;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock, TrailerPlacementMethod.SecondInBlock, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_53_4;
			if(ContaintMethods(methods, TrailerPlacementMethod.SecondInBlock, TrailerPlacementMethod.LastInBlock))
				return Properties.Resources.GroupBlock_52_3;
			if(ContaintMethods(methods, TrailerPlacementMethod.FirstInBlock, TrailerPlacementMethod.ThirdInBlock))
				return Properties.Resources.GroupBlock_42_2;
			
			return null;
		}

		/// <summary>
		/// Checks whether the list holds exactly the given placement methods
		/// </summary>
		private bool ContaintMethods(List<TrailerPlacementMethod> methods, params TrailerPlacementMethod[] tryCmp)
		{
			// A count check plus a containment check gives set equality, as long as methods holds
			// no duplicates. Example: {FirstInBlock, LastInBlock} matches (FirstInBlock,
			// LastInBlock) but not (FirstInBlock), which fails on count.
			if(methods.Count != tryCmp.Length)
				return false;
			for(int i = 0; i < tryCmp.Length; i++)
			{
				if(!methods.Contains(tryCmp[i]))
					return false;
			}

			return true;
		}

		private List<TrailerPlacementMethod> GetPlacementMethods()
		{
			List<TrailerPlacementMethod> methods = new List<TrailerPlacementMethod>();

			// -1 stands for no current schedule and is also the key used to read position
			// attributes in that case.
			int scheduleId = this.currentSchedule != null ? this.currentSchedule.Id : -1;

			if(this.gridBlock == null)
				return methods;

			for(int i = 0; i < this.gridBlock.Phonograms.Count; i++)
			{
				ReferenceSet<Phonogram>.ReferenceItem spotRef = this.gridBlock.Phonograms[i];
				if(spotRef == null)
					continue;
				if(
					scheduleId == -1 &&			//if this is collection of independent spots and
					spotRef.Value != null &&	//media plan exist,
					spotRef.Value.MediaPlan != null && 
					spotRef.Value.MediaPlan.PlanType == MediaPlanType.Independent) //then skip this adverisng
					continue;
				PositionAttribute att = spotRef[scheduleId];
				// Placements ordered below Unbound in the enum are ignored, and each placement is
				// added only once so the list stays a set.
				if(att.Placement >= TrailerPlacementMethod.Unbound && !methods.Contains(att.Placement))
					methods.Add(att.Placement);
			}

			// Unbound is dropped when the block also has bound placements. Example: {Unbound,
			// FirstInBlock} becomes {FirstInBlock} and maps to GroupBlock_21.
			if(methods.Count > 1 && methods.Contains(TrailerPlacementMethod.Unbound))
				methods.Remove(TrailerPlacementMethod.Unbound);
			
			return methods;
		}

		/// <summary>
		/// True when any phonogram in the block has Bonus set to true for the current schedule,
		/// under the same independent-plan skip as GetPlacementMethods. A null Bonus counts as
		/// false, and a non-null result from FindReference means a match was found.
		/// </summary>
		private bool IsElementBonused()
		{
			int scheduleId = this.currentSchedule != null ? this.currentSchedule.Id : -1;

			ReferenceSet<Phonogram>.ReferenceItem r = null;
			if(this.gridBlock == null)
				return false;

			r = this.gridBlock.Phonograms.FindReference(spot =>
				{
					if( scheduleId == -1 &&			//if this is collection of independent spots and
						spot.Value != null &&		//media plan exist,
						spot.Value.MediaPlan != null &&
						spot.Value.MediaPlan.PlanType == MediaPlanType.Independent) //then skip this adverisng
						return false;

					bool? bonus = spot[scheduleId].Bonus;
					if(!bonus.HasValue)
						return false;
					return bonus.Value;
				});

			return r != null;
		}
	}
}
