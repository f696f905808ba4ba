using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;

using Wintellect.PowerCollections;
using storm.controls.planningGrid;

using System.Linq;

namespace MediaPlanner.Forms
{
	public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
	{		
		private void ChangeAtSelection()
		{
			if (mediaGridView == null || planningGrid.ActiveCell == CellLocation.Empty)
			{
				return;
			}

			Cursor = Cursors.WaitCursor;

			mediaGridView.BeginBatchModifications();

			List<Phonogram> findPhonograms = new List<Phonogram>();
			List<Point> cells = new List<Point>();

			if (planningGrid.Selection.HasSelection)
			{
				Dictionary<int, List<int>> d = new Dictionary<int, List<int>>();
				foreach (CellLocation cl in planningGrid.Selection.Cells)
				{
					if (!d.ContainsKey(cl.Column))
					{
						d.Add(cl.Column, new List<int>());
					}
					d[cl.Column].Add(cl.Row);
				}

				foreach (KeyValuePair<int, List<int>> kvp in d)
				{
					foreach (int row in kvp.Value)
					{
						cells.Add(new Point(planningGrid.ColumnMapping[kvp.Key], planningGrid.RowMapping[row]));
					}
				}
			}
			else if (planningGrid.ActiveCell != CellLocation.Empty)
			{
				cells.Add(new Point(planningGrid.ColumnMapping[planningGrid.ActiveCell.Column],
					planningGrid.RowMapping[planningGrid.ActiveCell.Row]));
			}

			foreach (Point pt in cells)
			{
				GridBlock block = mediaGridView.GetBlock(pt.X, pt.Y);
				foreach (Phonogram ph in mediaGridView.GetPhonograms(block, true))
				{
					if (ph.MediaPlan == mediaGridView.MediaPlan && !findPhonograms.Contains(ph))
					{
						findPhonograms.Add(ph);
					}
				}
			}

			Cursor = Cursors.Default;

			PhonogramReplacementForm f = new PhonogramReplacementForm(component);
			f.FindWhatTrailers = findPhonograms;
			f.ReplaceWithTrailers = new List<Phonogram>(phonograms);

			if (f.ShowDialog() == DialogResult.OK)
			{
				if (MessageBox.Show(Properties.Resources.Str_AreYouSureDoReplacement, Properties.Resources.Str_Confirmation,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					mediaGridView.EndBatchModifications();
					return;
				}

				Queue<Phonogram> replacePhonogramsQueue = new Queue<Phonogram>(f.ReplacePhonograms);
                
                Cursor = Cursors.WaitCursor;

				int version = showVersions.SelectedIndex == 0 ? 0 : 1;

                component.WriteLog(String.Format("@ Replace spots begin @ Mediaplan={0}({1})", mediaPlan.Id, mediaPlan.Name), Actions.ChangeSpot);
				foreach (Point pt in cells)
				{
					switch (f.ReplacementType)
					{
						case ReplacementType.OneToAll:

							mediaGridView.ChangeTrailers(pt.Y, pt.X, f.FindPhonogram, replacePhonogramsQueue, version);
							break;

						case ReplacementType.OneToOne:

							if (replacePhonogramsQueue.Count > 0)
							{
								Phonogram ph = replacePhonogramsQueue.First();
								if (mediaGridView.ChangeTrailers(pt.Y, pt.X, f.FindPhonogram, new Phonogram[] { ph }, version))
								{
									replacePhonogramsQueue.Dequeue();
									replacePhonogramsQueue.Enqueue(ph);
								}
							}
							break;
					}
				}
                component.WriteLog(String.Format("@ Replace spots end @ Mediaplan={0}({1})", mediaPlan.Id, mediaPlan.Name), Actions.ChangeSpot);

				Cursor = Cursors.Default;
			}

			mediaGridView.EndBatchModifications();
			verticalViewGrid.UpdateGrid(mediaGridView);
		}

		private void CheckInvalidBlocks()
		{
			int version = versionSelectionPanel.Visible ? 1 : 0;
			foreach (DateTime date in Utils.EachDay(mediaPlan.BeginDate, mediaPlan.EndDate))
			{
				using (GridBlockList gridBlockList = mediaGridView.MediaGrid[date])
					foreach (Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem> pair in gridBlockList.InvalidPhonograms)
					{
						if (pair.Second.Version == version && pair.Second.Value.MediaPlan == mediaPlan)
							component.CallbackTable.SendMessage(2,
								String.Format("Cannot find grid block for phonogram \"{2}\" beginning at {0} on channel {1} mediaplan {3}",
								pair.First, pair.Second.Value.MediaPlan.Network.Name, pair.Second.Value.Text, pair.Second.Value.MediaPlanName));
					}
			}
		}

		public bool SetSchedule(Network network, Schedule schedule)
		{
			if (network == null)
			{
				MessageBox.Show(Properties.Resources.Str_NetworkIsNull, Properties.Resources.Str_Error,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			if (schedule == null)
			{
				MessageBox.Show(Properties.Resources.Str_ScheduleIsNull, Properties.Resources.Str_Error,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

#if DEBUG
			Stopwatch stum = new Stopwatch();
			stum.Start();
#endif
			using (HourGlassCursor hourGlass = new HourGlassCursor())
			{
				mediaPlan.Network = network;
				mediaPlan.Schedule = schedule;

				if (mediaPlan.TariffScale == null || mediaPlan.TariffScale.Network != network)
				{
					List<TariffScale> lts = component.DataAccessor.GetTariffScales(network, false);
					lts.RemoveAll(x => x.IsActive == false);

					TariffScale defaultTariffScale = lts.Find(x => x.DefaultScale);
					if (defaultTariffScale == null && lts.Count > 0)
					{						
						ChangeTariffScale c = new ChangeTariffScale(lts, mediaPlan);
						if (System.Windows.Forms.DialogResult.OK == c.ShowDialog())
							defaultTariffScale = c.GetSelectedScale();
					}
					
					// если нет прайс-листов для выбранного канала то создаем дефолтный, если выбран прайслист для другого канала то создаем дефолтный
					if (defaultTariffScale == null)
					{											
						TariffScale ts = new TariffScale();
						ts.Name = Properties.Resources.Str_DefaultTariffScale;
						ts.Network = network;
						ts.EndDate = null;
						ts.Id = component.DataAccessor.AddTariffScale(ts);
						foreach (DiscountType discountType in component.DataAccessor.GetDiscountTypes())
						{
							DiscountValue dv = new DiscountValue();
							dv.ApplyMethod = discountType.ApplyMethod;
							dv.Name = discountType.LocalizeName;
							dv.Type = discountType;
							dv.TariffScale = ts;
							dv.Id = component.DataAccessor.AddDiscountValue(dv);
							ts.DiscountValues.Add(dv);
						}
						defaultTariffScale = ts;
					}
					SetTariffScale(defaultTariffScale);
				}
				else
				{
					SetTariffScale(mediaPlan.TariffScale);
				}
#if DEBUG				
				Trace.WriteLine("Tariffs = " + stum.ElapsedMilliseconds.ToString());
#endif
				SetMediaGrid(network);
#if DEBUG				
				Trace.WriteLine("SetMediaGrid = " + stum.ElapsedMilliseconds.ToString());
#endif
				InitScrollBar();
#if DEBUG				
				Trace.WriteLine("InitScrollBar = " + stum.ElapsedMilliseconds.ToString());
#endif
				if (!mediaPlan.IsNew())
				{
					CheckInvalidBlocks();
#if DEBUG					
					Trace.WriteLine("CheckInvalidBlocks = " + stum.ElapsedMilliseconds.ToString());
#endif
				}
			}

#if DEBUG
			Trace.WriteLine("SetSchedule = " + stum.ElapsedMilliseconds.ToString());
#endif
			return true;
		}

		private void SetMediaGrid(Network network)
		{
			if (mediaGridView != null)
			{
				mediaGridView.BlockContentChanged -= mediaGridView_BlockChanged;
				mediaGridView.Changed -= mediaGridView_Changed;
				mediaGridView.MetadataChanged -= mediaGridView_MetadataChanged;
				mediaGridView.CostChanged -= mediaGridView_CostChanged;
				mediaGridView.BeforeTrailerAdded -= mediaGridView_BeforeTrailerAdded;
				mediaGridView.Dispose();
				verticalViewGrid.ClearMediaGrid();
			}

			if (decrementTrailes != null)
				decrementTrailes.Dispose();

			MediaGrid mGrid = component.GetMediaGrid(network);
			mGrid.ClearBlocks();
			mediaGridView = new MediaGridView(mGrid, mediaPlan, this, beginPeriodPicker.Value, endPeriodPicker.Value, true);

			AdjustAddParameters();

			tariffication.MediaGridView = mediaGridView;
			tariffication.MediaPlan = mediaPlan;

			pureTariffication.MediaGridView = mediaGridView;
			pureTariffication.MediaPlan = mediaPlan;

			decrementTrailes = new DecrementTrailers(mediaGridView);

			UpdateMediaPlanPeriod();

			mediaGridView.MediaGridViewType = MediaGridView.MediaGridType.MediaplanGrid;
			mediaGridView.StatusFilterMode = MediaGridStatusFilterMode.Others;

			mediaGridView.ClearCheckedAttributes();

			if(component.Settings.CheckedAttributesConflicts!=null)
				mediaGridView.AddCheckedAttributesIds(component.Settings.CheckedAttributesConflicts);

			mediaGridView.ClosedDays = component.DataAccessor.GetClosedDays(network.Id);

			MediaGridFilterSet filterSet = new MediaGridFilterSet();
			filterSet[GridBlockType.Advertisement] = advertisingBlocksBtn.Checked;
			filterSet[GridBlockType.Music] = musicBlocksBtn.Checked;
			filterSet[GridBlockType.News] = newsBlocksBtn.Checked;
			filterSet[GridBlockType.Show] = showBlocksBtn.Checked;
			filterSet[GridBlockType.Undefined] = untypedBlocksBtn.Checked;
			filterSet.HideEmptyRows = onlyFilledRowsBtn.Checked;
			filterSet.HideEmptyColumns = onlyFilledColumnsBtn.Checked;
			mediaGridView.Filters.AddRange(filterSet);

			mediaGridView.BlockContentChanged += mediaGridView_BlockChanged;
			mediaGridView.MetadataChanged += mediaGridView_MetadataChanged;
			mediaGridView.Changed += mediaGridView_Changed;
			mediaGridView.CostChanged += mediaGridView_CostChanged;
			mediaGridView.BeforeTrailerAdded += mediaGridView_BeforeTrailerAdded;

			ChangeBlockOccupation();
			showVersions_SelectionChangeCommitted(this, EventArgs.Empty);

			planningGrid.MediaPlan = mediaGridView;
			verticalViewGrid.UpdateGrid(mediaGridView);
			SetVerticalGridCursorPosition(planningGrid.ActiveCell);

			OldBonusedSpotsCount = mediaGridView.GetSpotsCount(
				MediaGridView.SpotsCountFlags.Bonused);
		}

		int GetUnMapGridIndex(int mapIndex, List<int> mapping)
		{
			return mapping.IndexOf(mapIndex);
		}



		void OnVerticalGridCursorPositionChanged(int row, int column)
		{
			row = GetUnMapGridIndex(row, new List<int>(planningGrid.RowMapping));
			column = GetUnMapGridIndex(column, new List<int>(planningGrid.ColumnMapping));

			if (row == -1 || column == -1) return;

			planningGrid.ActiveCell = new CellLocation(row, column);
		}

		private void mediaGridView_BeforeTrailerAdded(object sender, EventArgs e)
		{
			if (showVersions.SelectedIndex == 1)
				component.CheckPermission(Solrovan.Sys.RIGHTS.MP_TURNOVER_EDIT, false);
		}

		void mediaGridView_CostChanged(object sender, EventArgs e)
		{
			tariffication.DiscardGrid();
			pureTariffication.DiscardGrid();
			costTimer.Stop();
			costTimer.Start();
		}

		void mediaGridView_Changed(object sender, EventArgs e)
		{
			SetApplyButtonState(mediaGridView.ContainsModifiedBlocks());
			trailersGrid.Invalidate();
			UpdateCost();
		}

		private void InitScrollBar()
		{
			if (mediaGridView != null && mediaGridView.RowsCount != 0)
			{
				int row = planningGrid.ActiveCell.Row;
			}
		}

		private void SetTariffScale(TariffScale tariffScale)
		{
			mediaPlan.TariffScale = tariffScale;
			TariffScaleValuesContains = component.DataAccessor.ContainsTariffValues(tariffScale);
			tariffication.SetupTariffScale(mediaPlan.TariffScale);
			OldDiscountsList = tariffication.GetUsedDiscounts(mediaPlan);
			discountsSource.DataSource = OldDiscountsList.Clone();

			mediaplanIdColumn.Visible = false;

			if (mediaPlan.TariffScale != null)
			{
				tariffScaleToolStripLabel.Text = String.Format(Properties.Resources.Str_UsedDiscounts +
						" (" + Properties.Resources.Str_TariffScaleAbbr + ": {0})", mediaPlan.TariffScale.Name);
			}
			else
			{
				tariffScaleToolStripLabel.Text = Properties.Resources.Str_UsedDiscounts;
			}

			okButton.Enabled = mediaPlan.TariffScale != null && !viewonlyFlag;
		}

		void mediaGridView_MetadataChanged(object sender, EventArgs e)
		{
			RefreshConflicts();
			InitScrollBar();
			planningGrid.RefreshData();
			planningGrid_ActiveCellChanged(this, e);
		}

		void mediaGridView_BlockChanged(object sender, MediaBlockEventArgs e)
		{
			try
			{
				int row = planningGrid.RowMapping[planningGrid.ActiveCell.Row];
				int column = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];

				if (e.Column == column && e.Row == row)
				{
					RefreshConflicts();
				}
			}
			catch
			{
			}
			DateTime date = mediaGridView.Begin.AddDays(e.Column);

			tariffication.DiscardDay(date);
			pureTariffication.DiscardDay(date);
			UpdateCost();

			verticalViewGrid.UpdateGrid(mediaGridView);
			SetVerticalGridCursorPosition(planningGrid.ActiveCell);
			SetApplyButtonState(mediaGridView.ContainsModifiedBlocks());
			trailersGrid.Invalidate();

		}

		private decimal GetOldCmnDiscount()
		{
			List<DiscountValue> discs = Tariffication.UsedDiscountToDiscountValue(OldDiscountsList);
			decimal oldCmnDiscount = (1 - Tariffication.GetCmnDiscountValue(discs)) * 100;
			return oldCmnDiscount;
		}

		private void UpdateCost()
		{
			if (mediaGridView == null || mediaPlan.TariffScale == null)
			{
				costTextBox.Text = "";
				this.cost = null;
				return;
			}

			if(!TariffScaleValuesContains)
				return;

			Tariffication.UsedDiscountsList list = (Tariffication.UsedDiscountsList)discountsSource.DataSource;
			tariffication.Discounts = list;
			pureTariffication.Discounts = list;

			tariffication.DiscardGrid();
			pureTariffication.DiscardGrid();

			decimal bonCost = tariffication.GetCost(true);
			decimal cost = tariffication.GetCost(false);
			decimal noDiscCost = pureTariffication.GetCost(false);

			if (currencyCheckBox.Checked)
			{
				cost = cost * mediaPlan.TariffScale.ExchangeRate;
				bonCost = bonCost * mediaPlan.TariffScale.ExchangeRate;
			}

			costTextBox.Text = cost.ToString("N2");
			this.cost = cost;
			bonusReleasesCostTextBox.Text = (bonCost - cost).ToString("N2");
			bonusReleasesCountTextBox.Text = tariffication.BonusCount.ToString();

			decimal withVatVal = cost * (1 + component.VatCoeff);
			withVatValueTextBox.Text = withVatVal.ToString("N2");
			withOutVatValueTextBox.Text = cost.ToString("N2");
			string totalCost = ((currencyCheckBox.Checked ?
				mediaPlan.TariffScale.ExchangeRate * pureTariffication.GetCost(false) :
				pureTariffication.GetCost(false))).ToString("N2");

			string phonCount = tariffication.GetCount(true).ToString();

			if (phonCount != totalPhonogramsTextBox.Text)
			{
				component.WriteLog(String.Format("@ Change spots count @ Mediaplan={0}({1}), SpotsCount={2}",
					mediaPlan.Id, mediaPlan.Name, phonCount), Actions.ChangeCount);
			}

			if (totalCostWithoutDiscoutsTextBox.Text != totalCost)
			{
				component.WriteLog(String.Format("@ Change total cost without discounts @ Mediaplan={0}({1}), Cost={2}",
					mediaPlan.Id, mediaPlan.Name, totalCost), Actions.ChangeTotalCost);
			}

			totalCostWithoutDiscoutsTextBox.Text = totalCost;
			totalPhonogramsTextBox.Text = phonCount;

			bool admin = component.CheckPermission(Solrovan.Sys.RIGHTS.MP_ADMIN, true);

			var discounts = Tariffication.UsedDiscountToDiscountValue(list);
			decimal cmnDiscount = (1 - Tariffication.GetCmnDiscountValue(discounts)) * 100;

			if (cmnDiscount > MediaPlan.TariffScale.MaxDiscountPercent)
			{
				warningProvider.SetIconPadding(tabControl1, -105);
				warningProvider.SetIconAlignment(tabControl1, ErrorIconAlignment.TopLeft);
				warningProvider.SetError(tabControl1, string.Format(Properties.Resources.Str_TotalDiscountOverflowWarning,
					Math.Round(cmnDiscount), mediaPlan.TariffScale.MaxDiscountPercent));
			}
			else
			{
				warningProvider.SetError(tabControl1, "");
			}

			foreach (DataGridViewRow row in discountsGrid.Rows)
			{
				UsedDiscount ud = (UsedDiscount)row.DataBoundItem;
				if (ud.Enabled && (ud.Value < ud.Discount.MinValue || ud.Value > ud.Discount.MaxValue))
				{
					if (!admin)
					{
						UsedDiscount old = OldDiscountsList.FirstOrDefault(x => x.Id == ud.Id && x.Value == ud.Value);
						if (old == null)
						{
							row.ErrorText = Properties.Resources.Str_DiscountValueInvalidRange;
						}
					}
				}
				else
				{
					row.ErrorText = "";
				}
			}

			if (!admin && cmnDiscount > mediaPlan.TariffScale.MaxDiscountPercent)
			{
				decimal oldCmnDiscount = GetOldCmnDiscount();

				if (oldCmnDiscount != cmnDiscount)
				{
					errorProvider.SetError(discountsToolStrip,
						string.Format(Properties.Resources.Str_TotalDiscountOverflow, mediaPlan.TariffScale.MaxDiscountPercent));
				}				
			}
			else
			{
				errorProvider.SetError(discountsToolStrip, "");
			}
		}

		private void trailersGrid_SelectionChanged(object sender, EventArgs e)
		{
			bool Selectedflag = trailersGrid.SelectedRows.Count > 0;

			changeTrailerToolStripButton.Enabled = Selectedflag;
			removeTrailerToolStripButton.Enabled = Selectedflag;
			playTrailerToolStripButton.Enabled = Selectedflag;
			changeSpotToolStripButton.Enabled = (mediaPlan.PlanType == MediaPlanType.Undefined ||
				mediaPlan.Schedule.Id == -1) ? false : Selectedflag;
			createSpotCopyToolStripButton.Enabled = Selectedflag;
			if (Selectedflag)
			{
				DataGridViewRow tag = trailersGrid.SelectedRows[0];
				Phonogram trailer = (Phonogram)tag.DataBoundItem;

				planningGrid.TrailerIndex = (int)trailer.PlanNumber;
				clockBouncePosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.ClockBound;
				firstPosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.FirstInBlock;
				secondPosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.SecondInBlock;
				thirdPosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.ThirdInBlock;
				lastPosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.LastInBlock;
				freePosMenuItem.Checked = trailer.PlacementMethod == TrailerPlacementMethod.Unbound;
				plannedDurationMenuItem.Checked = trailer.UsePlannedDuration;
				runtimeDurationMenuItem.Checked = !trailer.UsePlannedDuration;
			}
			else
			{
				planningGrid.TrailerIndex = -1;
			}

			UpdatePlayBtnState();
		}

		public Phonogram GetPhonogram(int number)
		{
			Phonogram ph = Algorithms.FindFirstWhere(phonograms, tph => { return tph.PlanNumber == number; });
			return ph;
		}

		private void AdjustAddParameters()
		{
			if (mediaGridView == null)
				return;

			mediaGridView.CurrentIsBonus = bonusCheckBox.Checked;
			mediaGridView.CurrentVersion = showVersions.SelectedIndex == 0 ? 0 : 1;
		}

		private void addTrailer(SpotShowType type)
		{
			short maxNumber = 0;
			short currNumber = 0;

			mediaPlan.ReloadPhonograms();

			foreach (Phonogram ph in phonograms)
			{
				if (ph.PlanNumber > currNumber)
				{
					currNumber = ph.PlanNumber;
				}
			}

			var startNumer = (short)(Math.Max(maxNumber, currNumber) + 1);

			if (type.SpotType == SpotType.CommonSpot || type.SpotType == SpotType.CustomSpot)
			{
				List<ExternalPhonogram> lph = component.DataAccessor.GetExternalPhonograms(this);

				foreach (var ph in lph)
				{
					var ph2 = new Phonogram(component);					
					var refItem = new ReferenceSet<IPhonogramItem>.ReferenceItem(ph, null, ph2.InnerPhonograms.GetNewNumber());
					ph2.InnerPhonograms.Add(refItem);
					ph2.PlanNumber = startNumer++;
					ph2.MediaPlan = mediaPlan;
					ph2.CovenanteeID = mediaPlan.Covenantee.Id;
					ph2.Type = type;
					component.DataAccessor.UpdatePhonogramAtrributes(ph2);
					AddPhonogram(ph2);
				}

				if (lph.Count>0)
					SetApplyButtonState(true);
			}
			else
			{
				Phonogram ph = PhonogramInput.Get(component, type.SpotType);

				if (ph != null)
				{
					ph.MediaPlan = mediaPlan;
					ph.CovenanteeID = mediaPlan.Covenantee.Id;
					ph.PlanNumber = (short)startNumer++;
					component.DataAccessor.UpdatePhonogramAtrributes(ph);
					AddPhonogram(ph);
					SetApplyButtonState(true);
				}
			}
		}

		private void changeTrailerToolStripButton_Click(object sender, EventArgs e)
		{
			if (trailersGrid.SelectedRows.Count == 0)
			{
				return;
			}

			Phonogram activePhonogram = (Phonogram)trailersGrid.SelectedRows[0].DataBoundItem;

			if(activePhonogram == null) {
				component.CallbackTable.SendMessage(2, "Spot not exists");
				return;
			}

			Phonogram phM= activePhonogram.AvailableLocalSpot == null ?
				activePhonogram : activePhonogram.AvailableLocalSpot;

			if(phM == null) {
				component.CallbackTable.SendMessage(2, "Multilocal spot not exists");
				return;
			}

			if (PhonogramInput.Edit(component, phM, this))
			{
				ChangeSpotProps(activePhonogram);
			}
		}

		private void ChangeSpotProps(Phonogram ph)
		{
			component.DataAccessor.UpdatePhonogramsDuration();
			component.DataAccessor.UpdatePhonogramAtrributes(ph);
			ph.MediaPlan.ReloadPhonograms();
			trailersSource.ResetBindings(false);
			planningGrid.RefreshData();
			mediaGridView.SetPeriod(beginPeriodPicker.Value, endPeriodPicker.Value, true);
			RefreshConflicts();
			UpdateCost();
			verticalViewGrid.UpdateGrid(mediaGridView);
			SetVerticalGridCursorPosition(planningGrid.ActiveCell);
		}
	}
}
