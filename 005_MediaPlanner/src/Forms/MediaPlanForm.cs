/*
 * Edits a single media plan in a WinForms dialog. The constructor binds the plan to two
 * tariffication objects, one with discounts and one without, and fills the name, comment, period,
 * payment, version and payer controls. It builds the planning grid's context menu from the
 * configured shortcuts plus fixed copy and paste items, then tries to lock the plan and falls back
 * to read-only if it cannot. Copy and paste convert on-screen cell positions through the grid's
 * row and column mappings before calling GridBlocksBuffer. ApplyNewStatus compares the plan's
 * status with the last applied one to create or delete grid version 1, then refreshes dependent
 * controls and the cost.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solrovan.Sys;
using storm.controls;
using storm.controls.planningGrid;
using System.Collections.Generic;
using System.Collections;
using MediaPlanner.Utilities;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using SourceGrid.Cells.Views;
using SortOrder = storm.controls.planningGrid.SortOrder;
using Schedule = MediaPlanner.ObjectModel.Schedule;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// MediaPlannerControl Designer Main form implementation.
	/// </summary>
	/// <example>
	/// This sample shows how to start MediaPlannerControl Designer Main form:
	/// <code>
	/// Catalogue myCatalogue;
	/// StationInfo myStation;
	/// string myConnectionString;
	/// string myMediaPlannerFile;
	/// IDataAccessor dataAccessor = new D23Accessor(myConnectionString);
	/// DataTable dtRights = dataAccessor.GetUserRightsDataTable();
	/// CatelogueManager catManager;
	/// catManager = new CatelogueManager(myCatalogue, dataAccessor, myStation);
	/// MediaPlannerControlSettings mySettings;
	/// mySettings = new MediaPlannerControlSettings(myMediaPlannerFile, dataAccessor);
	/// MediaPlannerControl instance = new MediaPlannerControl(dataAccessor, catManager, mySettings);
	/// MediaPlanner.Forms.MediaPlanForm mpForm = new MediaPlanner.Forms.MediaPlanForm(instance, instance.CreateNewMediaPlan(), false);
	/// mpForm.ShowDialog();
	/// instance.DataAccessor.CloseConnection();
	/// </code>
	/// </example>
	/// <seealso cref="System.Windows.Forms.Form"/>
	/// <seealso cref="MediaPlannerControl"/>
	/// <seealso cref="CatalogueManager"/>
	/// <seealso cref="IDataAccessor"/>
	/// <seealso cref="MediaPlannerControlSettings"/>
	public partial class MediaPlanForm :
		Form, IMediaPlanEditor, IEditForm
	{
		/// <summary>
		/// One progress button per media plan status; the field is readonly, so the dictionary
		/// itself is never replaced.
		/// </summary>
		private readonly Dictionary<MediaPlanStatus, IProgressButton> statusButtons=
			new Dictionary<MediaPlanStatus, IProgressButton>();

		/// <summary>
		/// Acts as a one-shot delay: it fires after the 50 ms interval set in the constructor, and
		/// the tick handler recalculates cost and then stops it.
		/// </summary>
		private readonly Timer costTimer=new Timer();
		/// <summary>
		/// Grid data model that SpotsCopy, SpotsPaste and the version calls in ApplyNewStatus work
		/// on; after a paste its End date is pushed into the end period picker.
		/// </summary>
		private MediaGridView mediaGridView;
		private DecrementTrailers decrementTrailes;

		/// <summary>
		/// Binding wrapper over mediaPlan.Phonograms that serves as the data source of
		/// trailersSource; CheckSpots passes a list copy of it to the content checker.
		/// </summary>
		private BindingSet<Phonogram> phonograms;

		/// <summary>
		/// Gets a <see cref="MediaPlan"/> object that is associated with
		/// this <see cref="MediaPlanForm"/> instance.
		/// </summary>
		/// <value><see cref="MediaPlan"/> object.</value>
		public MediaPlan MediaPlan
		{
			get
			{
				return mediaPlan;
			}
		}

		private MediaPlannerControl component;
		private MediaPlan mediaPlan;
		/// <summary>
		/// Status the plan had when the form opened; under the simplified state check, Approved and
		/// Reserved are recorded as ToAir instead.
		/// </summary>
		private readonly MediaPlanStatus initialStatus;
		/// <summary>
		/// Status last handled by ApplyNewStatus; comparing it with mediaPlan.Status shows whether
		/// the plan crossed the OnApproval boundary.
		/// </summary>
		private MediaPlanStatus currentStatus;

		/// <summary>
		/// Prices the plan with discounts applied, while pureTariffication prices the same plan
		/// without them.
		/// </summary>
		private readonly Tariffication tariffication;
		private readonly Tariffication pureTariffication;
		
		private string SettingsPath="MediaPlanMainForm";
		private bool TariffScaleValuesContains;

		private decimal? cost;

		private GridSettings gridSettings;
		private ArrangeLostPhonogramsForm phonogramArrangeForm;

		private ToolStripMenuItem CopySpots;
		private ToolStripMenuItem PasteWithAppend;
		private ToolStripMenuItem PasteWithRewrite;

		private LockEditor lockEditor;

		private ContentChecker CChecker;

		/// <summary>
		/// Set whenever the form is in view-only mode; SpotsPaste refuses to paste while it is
		/// true.
		/// </summary>
		private bool viewonlyFlag;
		private bool IsMediaPlanLoading;

		private CellLocation SelectionStart = CellLocation.Empty;

		private bool isFormClosed;

		public bool IsFormClosed {
			get { return isFormClosed; }
		}

		private Tariffication.UsedDiscountsList OldDiscountsList;
		private int OldBonusedSpotsCount;

		private System.Windows.Forms.ToolTip CommentTooltip=new ToolTip();
        /// <summary>
        /// Unique to this form instance and stamped on every shortcut copy stored in a context menu
        /// item's Tag.
        /// </summary>
        private Guid ShortcutId = Guid.NewGuid();

        #region Constructor
        /// <summary>
        /// Initializes a new instance of <see cref="MediaPlanForm"/> class.
        /// </summary>
        /// <param name="component"><see cref="MediaPlanner.MediaPlannerControl"/> object that is the component for this form.</param>
        /// <param name="mediaPlan">The <see cref="MediaPlan"/> object associated with this form.</param>
		/// <param name="viewonly">Determines that media plan can only be viewed or can be also edited</param>
		public MediaPlanForm(MediaPlannerControl component, MediaPlan mediaPlan, bool viewonly)
		{
			// Controls must exist before any line below touches them, so InitializeComponent runs
			// before the argument checks.
			InitializeComponent();
			trailersSource.CurrencyManager.MetaDataChanged+=new EventHandler(TrailersSource_MetaDataChanged);
			if (component==null)
                throw new ArgumentNullException("component");

			if (mediaPlan==null)
				throw new ArgumentNullException("mediaPlan");

			this.tariffication = new Tariffication(component);
			this.tariffication.MediaPlan = mediaPlan;
			this.tariffication.UseDiscounts = true;

			this.pureTariffication = new Tariffication(component);
			this.pureTariffication.UseDiscounts = false;
			this.pureTariffication.MediaPlan = mediaPlan;

			// A plan without a creator gets the current user as its creator.
			if (mediaPlan.UserCreator==null)
				mediaPlan.UserCreator=component.GetCurrentUser();

			this.FillLocalizeVersionTypes();


			this.mediaPlan = mediaPlan;
			this.component = component;
			this.component.Settings.Changed+=new EventHandler(Settings_Changed);
			RefreshGridColors();
			RefreshCovenantee();

			beginPeriodPicker.Value = this.mediaPlan.BeginDate;

            // A new plan's end date is its begin date plus the default period in days; for
            // example, a begin date of the 1st with a default of 30 gives an end date of the 31st.
            if (mediaPlan.IsNew())
            {
                this.mediaPlan.EndDate = beginPeriodPicker.Value.AddDays(this.component.Settings.MediaPlanDefaultPeriodView);
                endPeriodPicker.Value = this.mediaPlan.EndDate;
            }
            else
                endPeriodPicker.Value = this.mediaPlan.EndDate;

			phonograms=new BindingSet<Phonogram>(mediaPlan.Phonograms);
			planningGrid.TrailerIndex = -1;
			planningGrid.UpdateGridSize(component.Settings.HorizontalGridScaleValue);
			trailersSource.DataSource = phonograms;

			// A generated name is used only when auto-generation is on and the plan's Id is -1;
			// while auto-generation is on, the box stays disabled so the user cannot change the
			// name.
			mediaplanNameTextBox.Text = component.Settings.MediaplanNameAutoGenerate && mediaPlan.Id == -1 ? 
                component.DataAccessor.GetNextMediaplanName() : 
                mediaPlan.Name;
			mediaplanNameTextBox.Enabled = !component.Settings.MediaplanNameAutoGenerate;

			//Кнопка "Бонусный план" доступна пользователю с правом 10031 – «Плановик: открытие бонусных планов»
			bonusCheckBox.Enabled=component.CheckPermission(RIGHTS.RIGHT_MANAGER_OPEN_BONUS_MEDIAPLANS, true);

			commentEdit.Text = mediaPlan.Description;
			commentEdit.ReadOnly = true;
			CommentTooltip.SetToolTip(commentEdit, mediaPlan.Description);

			initialStatus=mediaPlan.Status;
			// Only the status recorded in initialStatus is replaced here; mediaPlan.Status keeps
			// its real value.
			if ( component.Settings.SimplifiedMediaPlanStateCheck ) 
			{
				// в случае принудительного использования упрощеннной проверки смены состояний
				// необходимо заменить смену состояний Утвержден -> В работу, Зарезервирован -> В работу
				if (initialStatus == MediaPlanStatus.Approved || initialStatus == MediaPlanStatus.Reserved)
				{
					initialStatus = MediaPlanStatus.ToAir;
				}
			}

			//Заполняем поле с формой оплаты
            this.FillLocalizePaymentWay();
			// Selects the first payment type whose Name equals the plan's payment name; if the
			// plan has no payment or nothing matches, the list keeps its default selection.
			for (int i=0; i<paymentWay.Items.Count; i++)
			{
				PaymentType currPT = (PaymentType)paymentWay.Items[i];
				if (mediaPlan.Payment != null && currPT.Name == mediaPlan.Payment.Name)
				{
					paymentWay.SelectedIndex = i;
					break;
				}
			}

			// currentStatus starts equal to mediaPlan.Status, so the ApplyNewStatus call below
			// enters neither version branch and only refreshes the controls and cost.
			currentStatus=mediaPlan.Status;
            //Добавляем выпадающий список статусов
            this.InitStatuses();

            //Добавляем Scroll bar в область планирования
            this.InitScrollBar();

            ApplyNewStatus();

			// Rebuilds the menu from the settings shortcuts: a SeparateMediaplan shortcut gets a
			// separator before it, and each item holds a copy of its shortcut tagged with this
			// form's ShortcutId.
			planningGrid.ContextMenu.Items.Clear();
			List<MpShortcut> Shortcuts=new List<MpShortcut>(this.component.Settings.ShortCuts.ToArray());
			foreach (MpShortcut sc in Shortcuts)
			{
				if (sc.ShortCutType == ShortCutType.SeparateMediaplan)
					this.planningGrid.ContextMenu.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem m=new ToolStripMenuItem(sc.Description);
				m.Name=sc.ShortCutType.ToString();
				m.ShortcutKeyDisplayString=sc.ShortCut;
				MpShortcut s=sc.CreateCopy();
				s.ShortCutObjectId=this.ShortcutId;
				m.Tag=s;
				m.Click+=new EventHandler(CallEvent);

				// Shortcut types 10 to 15 are grouped under a "Position" submenu that is created
				// the first time it is needed; for example, type 12 goes into the submenu, while
				// types 9 and 16 stay at the top level.
				if ((int)sc.ShortCutType < 10 || (int)sc.ShortCutType > 15) {
					this.planningGrid.ContextMenu.Items.Add(m);
				}
				else {
					const string Position="Position";
					ToolStripMenuItem posItem=planningGrid.ContextMenu.Items[Position] as ToolStripMenuItem;
					if (posItem == null) {
						posItem=new ToolStripMenuItem(Resources.Str_SpotPositioning);
						posItem.Name=Position;
						this.planningGrid.ContextMenu.Items.Add(posItem);
					}
					posItem.DropDownItems.Add(m);
				}
			}
			// ShortcutKeyDisplayString only shows the key text in the menu and does not bind any
			// keys.
			planningGrid.ContextMenu.Items.Add(new ToolStripSeparator());
			CopySpots=new ToolStripMenuItem(Resources.Str_Context_CopySpots);
			CopySpots.ShortcutKeyDisplayString="Ctrl + C, Ctrl + Insert";
			CopySpots.Click += new EventHandler(CopySpots_Click);
			this.planningGrid.ContextMenu.Items.Add(CopySpots);
			PasteWithAppend = new ToolStripMenuItem(Resources.Str_Context_PasteSpotsWithAppend);
			PasteWithAppend.Click += new EventHandler(PasteWithAppend_Click);
			PasteWithRewrite = new ToolStripMenuItem(Resources.Str_Context_PasteSpotsWithRewrite);
			PasteWithRewrite.ShortcutKeyDisplayString="Ctrl + V, Shift + Insert";
			PasteWithRewrite.Click += new EventHandler(PasteWithRewrite_Click);
			ToolStripMenuItem Paste=new ToolStripMenuItem(Resources.Str_Context_PasteSpots);
			Paste.Name="Paste";
			Paste.DropDownItems.AddRange(new ToolStripItem[] {PasteWithRewrite, PasteWithAppend});
			this.planningGrid.ContextMenu.Items.Add(Paste);


			// The lock key is the plan's name and Id joined by an underscore.
			this.lockEditor=new LockEditor(this.component, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			this.lockEditor.OnError += new EventHandler(lockEditor_OnError);

			// If the status is not a read-only status, only an existing plan is locked, and a
			// failed lock forces view-only mode. If the status is read-only, the form is always
			// view-only. In both cases the edit-mode button is enabled only while viewing.
			if (!this.component.Settings.MediaPlanReadOnlyStatuses[MediaPlan.Status])
			{
				//пытаемся выставить блокировку если режим просмотра не принудительный  и медиаплан не новый
				if ((!this.MediaPlan.IsNew()) && (!this.lockEditor.Lock()))
				{
					viewonly = true;
				}
				viewonlyFlag=viewonly;
				if (viewonly)
				{
					this.SetReadOnlyState(true);
				}
				this.SetEditModeButton.Enabled = viewonly;
			}
			else 
			{
				this.SetEditModeButton.Enabled=this.viewonlyFlag=true;
				this.SetReadOnlyState(true);
			}

            costTimer.Interval = 50;
			costTimer.Tick+=new EventHandler(costTimer_Tick);
			this.RegisterShortcutEvents(component);
			this.SetApplyButtonState(false);
			// The empty first entry stands for no position link colour.
			this.PositionLinkColorComboBox.AddColor("", Color.Empty);
			this.PositionLinkColorComboBox.AddColor(Properties.Resources.Str_FirstInBlockEx, this.component.Settings.FirstInBlockCellColor);
			this.PositionLinkColorComboBox.AddColor(Properties.Resources.Str_SecondInBlockEx, this.component.Settings.SecondInBlockCellColor);
			this.PositionLinkColorComboBox.AddColor(Properties.Resources.Str_ThirdInBlockEx, this.component.Settings.ThirdInBlockkCellColor);
			this.PositionLinkColorComboBox.AddColor(Properties.Resources.Str_LastInBlockEx, this.component.Settings.LastInBlockCellColor);
			this.PositionLinkColorComboBox.OnValueChanged+=new EventHandler(this.OnComboBoxColorSelectedValueChanged);
			FillPayersList();
			if (mediaPlan.Organization != null)
				payersList.SelectedItem = mediaPlan.Organization;
		}

		#endregion

        void TrailersSource_MetaDataChanged(object sender, EventArgs e)
        {
            CheckSpots();
        }

        /// <summary>
        /// The checker is created on first use and reused after that; each check works on a
        /// snapshot of the current phonograms.
        /// </summary>
        private void CheckSpots()
        {
            if (this.CChecker == null)
                this.CChecker = new ContentChecker(this.trailersGrid);

            this.CChecker.StartCheck(new List<Phonogram>(phonograms));
        }
        /// <summary>
        /// Заполняем список типов версий
        /// </summary>
        private void FillLocalizeVersionTypes()
        {
            // The item order matters: index 0 is the manager version and index 1 the traffic
            // manager version, and SpotsPaste and ApplyNewStatus rely on these indices.
            showVersions.Items.Add(Resources.Str_ManagerVersion);
            showVersions.Items.Add(Resources.Str_TrafficManagerVersion);
            showVersions.Items.Add(Resources.Str_BothVersion);
            showVersions.SelectedIndex = 0;
        }

        /// <summary>
        /// Заполняем список валют
        /// </summary>
        private void FillLocalizePaymentWay()
        {
            // Display and value members are set before DataSource; the constructor later casts
            // each item to PaymentType.
            this.paymentWay.DisplayMember = "Name";
            this.paymentWay.ValueMember = "Id";
            this.paymentWay.DataSource = component.DataAccessor.GetPaymentTypes();
        }

		/// <summary>
		/// Enables or disables every editing control together; the apply button is disabled in both
		/// modes.
		/// </summary>
		private void SetReadOnlyState(bool readOnly)
		{
			channelsComboBox.Enabled=!readOnly;
			schedulesComboBox.Enabled=!readOnly;
			mediaplanNameTextBox.Enabled=!readOnly;
			changeTariffScaleMenuItem.Enabled=!readOnly;
			discountsGrid.ReadOnly=readOnly;
			progressControl.Enabled=!readOnly;
			bonusCheckBox.Enabled=!readOnly;
			okButton.Enabled=!readOnly;
			applyButton.Enabled=false;

			trailersToolStrip.Enabled=!readOnly;
			trailersGrid.ReadOnly=readOnly;

			currencyCheckBox.Enabled=!readOnly;
			paymentWay.Enabled=!readOnly;
			payersList.Enabled=!readOnly;
			planningGrid.ReadOnly=readOnly;
			editCommentMediaPlanMenuItem.Enabled=!readOnly;
			arrangePhonogramsMenuItem.Enabled=!readOnly;
			this.verticalViewGrid.ReadOnlyState = readOnly;
		}

		/// <summary>
		/// If the lock fails after opening, the form switches to view-only, releases the lock and
		/// tells the user the plan is now read-only.
		/// </summary>
		private void lockEditor_OnError(object sender, EventArgs e)
		{
			this.viewonlyFlag = true;
			this.SetReadOnlyState(true);
			this.lockEditor.Unlock();
			MessageBox.Show(string.Format("{0}\n{1}", lockEditor.ErrorText, Resources.Str_MpOnlyForReading), Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void SpotsCopy()
		{
			// Does nothing when no cell is active, even if a selection exists.
			if (this.planningGrid.ActiveCell==CellLocation.Empty)
				return;

			List<CellLocationTwice> locations=new List<CellLocationTwice>();
			IEnumerable<CellLocation> selection=GetSelectionOrActiveCells();

			foreach (CellLocation loc in selection)
			{
				// Converts each on-screen position to model coordinates; note that the
				// CellLocation constructor takes the row first.
				int column=this.planningGrid.ColumnMapping[loc.Column];
				int row=this.planningGrid.RowMapping[loc.Row];
				locations.Add(new CellLocationTwice(loc, new CellLocation(row, column)));
			}
			// Orders cells by model column, then by row; for example, (1,5), (3,2) and (1,2) given
			// as (row,col) become (1,2), (3,2), (1,5).
			locations.Sort(delegate(CellLocationTwice cell1, CellLocationTwice cell2)
			{
				if (cell1.mappingLocation.Column != cell2.mappingLocation.Column)
				{
					return cell1.mappingLocation.Column.CompareTo(cell2.mappingLocation.Column);
				}
				return cell1.mappingLocation.Row.CompareTo(cell2.mappingLocation.Row);
			});
			GridBlocksBuffer.CopyCells(this.mediaGridView, locations);
		}

		/// <summary>
		/// Pastes at the active cell in model coordinates, then recounts spots and recalculates the
		/// cost.
		/// </summary>
		private void SpotsPaste(GridBlocksXmlFormat.AppendType appendType)
		{
			if (this.viewonlyFlag)
			{
				MessageBox.Show(Resources.Str_ViewMode);
				return;
			}
			// Pasting into version index 1 additionally requires the right to modify the
			// covenantee version.
			if ((showVersions.SelectedIndex==1) && !component.CheckPermission(RIGHTS.RIGHT_CONVENANTEE_MODIFYING, false))
				return;

			if (this.planningGrid.ActiveCell==CellLocation.Empty)
				return;

			int column=this.planningGrid.ColumnMapping[this.planningGrid.ActiveCell.Column];
			int row=this.planningGrid.RowMapping[this.planningGrid.ActiveCell.Row];
			CellLocation activeCell=new CellLocation(row, column);

			GridBlocksBuffer.PasteCells(this.mediaGridView, activeCell, appendType);
			// A paste can move the view's End date, so the end period picker follows it.
			if (this.endPeriodPicker.Value!=mediaGridView.End)
			{
				endPeriodPicker.Value=mediaGridView.End;
			}
			UpdateSpotsCount();
			UpdateCost();
		}

		private void PasteWithRewrite_Click(object sender, EventArgs e)
		{
			SpotsPaste(GridBlocksXmlFormat.AppendType.Rewrite);
		}

		private void PasteWithAppend_Click(object sender, EventArgs e)
		{
			SpotsPaste(GridBlocksXmlFormat.AppendType.Append);
		}

		private void CopySpots_Click(object sender, EventArgs e)
		{
			SpotsCopy();
		}

		private void costTimer_Tick(object sender, EventArgs e)
		{
			UpdateCost();
			this.costTimer.Stop();
		}

		/// <summary>
		/// Returns false only when the user cancels the version deletion; in that case
		/// currentStatus and the controls stay unchanged.
		/// </summary>
		private bool ApplyNewStatus()
		{
            // When a plan moves from below OnApproval to OnApproval or above, version 1 is
            // created. When it moves back below, version 1 is deleted after the user confirms.
            if (this.mediaPlan.Status >= MediaPlanStatus.OnApproval && this.currentStatus < MediaPlanStatus.OnApproval)
			{
				mediaGridView.MakeVersion(1);
				this.component.WriteLog(string.Format("@ Change mediaplan version @ Mediaplan={0}({1}), Version=1", mediaPlan.Id, mediaPlan.Name), Actions.MP_EditVersion);
			}
			else if (this.mediaPlan.Status < MediaPlanStatus.OnApproval && this.currentStatus >= MediaPlanStatus.OnApproval)
			{
				if (MessageBox.Show(Resources.Str_VersionDeleteWarning, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)!=DialogResult.OK)
					return false;
				mediaGridView.DeleteVersion(1);
				this.component.WriteLog(string.Format("@ Change mediaplan version @ Mediaplan={0}({1}), Version=0", mediaPlan.Id, mediaPlan.Name), Actions.MP_EditVersion2);
			}
			this.mediaplanNameTextBox.ReadOnly=(this.mediaPlan.Status==MediaPlanStatus.Closed || this.mediaPlan.Status==MediaPlanStatus.Blocked);

			// None and Agreed show version 0 and hide the version selection panel; every other
			// status shows version 1.
			this.showVersions.SelectedIndex =
				this.mediaPlan.Status==MediaPlanStatus.None || this.mediaPlan.Status==MediaPlanStatus.Agreed ? 0 : 1;
			this.changeTariffScaleMenuItem.Enabled=this.mediaPlan.Status==MediaPlanStatus.None;

			versionSelectionPanel.Visible = mediaPlan.Status != MediaPlanStatus.Agreed && !(mediaPlan.Status == MediaPlanStatus.None);
			this.SetAllowedStatuses();
			// Recorded before ApplyVersion and UpdateCost run, so the next call compares against
			// this status.
			currentStatus=mediaPlan.Status;
			ApplyVersion();
			UpdateCost();
			return true;
		}
    }
}
