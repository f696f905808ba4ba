/*
 * Lets the user edit a media planner control's settings: grid column visibility, the default
 * period, vertical grid width, cell colours and status text styles, which operations need
 * committing, and the double-click action. When the form loads, the settings are copied into the
 * controls. Colours and styles go into a scratch settings object that the list items bind to. The
 * two list selection handlers write the editor controls back into the previously selected item
 * before showing the next one. Apply validates the width, flushes the editors for the current
 * selections, copies everything back and persists it; Cancel writes nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MediaPlanner.Properties;

using storm.controls;
using storm.controls.planningGrid;

using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// Common settings dialog of the commercial schedule component.
	/// </summary>
	public class MediaplanSettings : Form
	{
		/// <summary>
		/// Control whose Settings object is read on load and written and saved on Apply.
		/// </summary>
		private MediaPlannerControl			CurrentComponent;
		/// <summary>
		/// Scratch copy holding only the eight colour and style values, created in LoadSettings.
		/// The display items bind to it, so edits leave the live settings untouched until
		/// SaveSettings copies them back.
		/// </summary>
		private MediaPlannerComponentSettings	tempSettings;

		/// <summary>
		/// Cell-colour item whose colour is currently shown in selectColorComboBox. It is null
		/// until the first selection change, which is why the handlers and SaveSettings check it
		/// before writing back.
		/// </summary>
		private DisplayItem					currentElementDisplayItem;
		/// <summary>
		/// Status item whose colour and font flags are currently shown in the status editors. It
		/// follows the same null-until-first-selection rule as currentElementDisplayItem.
		/// </summary>
		private DisplayItem					currentStatusDisplayItem;

		/// <summary>
		/// Only stores the component; the controls are filled in OnFormLoad, so the component must
		/// still be usable when the form is shown.
		/// </summary>
		public MediaplanSettings(MediaPlannerControl component)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			CurrentComponent = component;
		}

		private void OnFormLoad(object sender, System.EventArgs e)
		{
			// Runs after InitializeComponent has created and wired every control, so the selection
			// handlers fire while the lists are being filled.
			LoadSettings();
		}

		/// <summary>
		/// ApplyBtn has no DialogResult of its own, so an invalid width leaves the dialog open. A
		/// valid width saves the settings, logs the change, then sets DialogResult to OK, which
		/// closes a modal dialog.
		/// </summary>
		private void ApplyBtn_Click(object sender, System.EventArgs e)
		{
			int width;
			// TryParse accepts any Int32, including zero and negative values; only non-integer
			// text such as "abc" or an empty box reaches the warning.
			if (!int.TryParse(VerticalGridWidthTextEdit.Text, out width))
			{
				MessageBox.Show(MediaPlanner.Properties.Resources.Str_InvalidInputValue, MediaPlanner.Properties.Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			SaveSettings();
			CurrentComponent.WriteLog(@"@ Commercial schedule common settings was changed", MediaPlanner.Utilities.Actions.ChangeSettings);
			DialogResult = DialogResult.OK;
		}

		private void LoadSettings()
		{
			// Maps the stored value to a zero-based index: a stored 3 selects the third of the
			// seven period entries (index 2). A stored 0 gives -1, which means no selection.
			defaultPeriodList.SelectedIndex = CurrentComponent.Settings.MediaPlanDefaultPeriodView - 1;
			
			TimeColumnVisibleCheck.Checked = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TimeColumn).Visible;
			TypeColumnVisibleCheck.Checked = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TypeColumn).Visible;
			RuntimeColumnVisibleCheck.Checked = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.DurationColumn).Visible;
			FreeTimeColumnVisibleCheck.Checked = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.FreeTimeColumn).Visible;
			
			VerticalFreeTimeColumnCheck.Checked = CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.FreeTimeColumn).Visible;
			VerticalOccupationTimeColumnCheck.Checked = CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.OccupationTimeColumn).Visible;
			CascadeMediaplanSelectionCheck.Checked = CurrentComponent.Settings.CascadeMediaplanSelection;
			
			VerticalGridWidthTextEdit.Text = CurrentComponent.Settings.AdvertisingVerticalGridCellWidth.ToString();
			
			//цвета
			tempSettings = new MediaPlannerComponentSettings();
			tempSettings.HGPartialCellColor		= CurrentComponent.Settings.HGPartialCellColor;
			tempSettings.HGFullCellColor			= CurrentComponent.Settings.HGFullCellColor;
			tempSettings.HGOverflowCellColor		= CurrentComponent.Settings.HGOverflowCellColor;
			
			tempSettings.ApprovedMpStyle			= CurrentComponent.Settings.ApprovedMpStyle;
			tempSettings.ReservedMpStyle			= CurrentComponent.Settings.ReservedMpStyle;
			tempSettings.BlockedMpStyle			= CurrentComponent.Settings.BlockedMpStyle;
			tempSettings.OnAirMpStyle				= CurrentComponent.Settings.OnAirMpStyle;
			tempSettings.MpReadOnlyStyle			= CurrentComponent.Settings.MpReadOnlyStyle;
			
			StdDisplayItem partialDisplay = new StdDisplayItem();
			partialDisplay.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_HGPartialCellColor;
			// Binds the item's BackColor to the named property of tempSettings. The property is
			// given as a string, so it must match that property's name.
			partialDisplay.BindBackColor(tempSettings, "HGPartialCellColor");
			partialDisplay.DefaultBackColor = CurrentComponent.Settings.DefaultHGPartialCellColor;
			elementsListBox.Items.Add(partialDisplay);
			
			StdDisplayItem fullDisplay = new StdDisplayItem();
			fullDisplay.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_HGFullCellColor;
			fullDisplay.BindBackColor(tempSettings, "HGFullCellColor");
			fullDisplay.DefaultBackColor = CurrentComponent.Settings.DefaultHGFullCellColor;
			elementsListBox.Items.Add(fullDisplay);
			
			StdDisplayItem overflowDisplay = new StdDisplayItem();
			overflowDisplay.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_HGOverflowCellColor;
			overflowDisplay.BindBackColor(tempSettings, "HGOverflowCellColor");
			overflowDisplay.DefaultBackColor = CurrentComponent.Settings.DefaultHGOverflowCellColor;
			elementsListBox.Items.Add(overflowDisplay);
			
			elementsListBox.DisplayMember = "Name";
			// Selecting index 0 raises elementsListBox_SelectedIndexChanged. That makes the first
			// item current and shows its colour; nothing is written back because
			// currentElementDisplayItem is still null.
			elementsListBox.SelectedIndex = 0;
			
			TrailerDisplayItem onAir = new TrailerDisplayItem();
			onAir.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_OnAirMpForeColor;
			onAir.BindToProperty(tempSettings, "OnAirMpStyle");
			onAir.DefaultTrailerStyle = CurrentComponent.Settings.DefaultOnAirMpStyle;
			statusesListBox.Items.Add(onAir);

			TrailerDisplayItem approved = new TrailerDisplayItem();
			approved.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_ApprovedMpForeColor;
			approved.BindToProperty(tempSettings, "ApprovedMpStyle");
			approved.DefaultTrailerStyle = CurrentComponent.Settings.DefaultApprovedMpStyle;
			statusesListBox.Items.Add(approved);

			TrailerDisplayItem reserved = new TrailerDisplayItem();
			reserved.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_ReservedMpForeColor;
			reserved.BindToProperty(tempSettings, "ReservedMpStyle");
			reserved.DefaultTrailerStyle = CurrentComponent.Settings.DefaultReservedMpStyle;
			statusesListBox.Items.Add(reserved);

			TrailerDisplayItem blocked = new TrailerDisplayItem();
			blocked.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_BlockedMpForeColor;
			blocked.BindToProperty(tempSettings, "BlockedMpStyle");
			blocked.DefaultTrailerStyle = CurrentComponent.Settings.DefaultBlockedMpStyle;
			statusesListBox.Items.Add(blocked);

			TrailerDisplayItem mpreadonly = new TrailerDisplayItem();
			mpreadonly.Name = MediaPlanner.Properties.Resources.Str_DisplayItem_OnMpReadOnlyBackColor;
			mpreadonly.BindToProperty(tempSettings, "MpReadOnlyStyle");
			mpreadonly.DefaultTrailerStyle = CurrentComponent.Settings.DefaultMpReadOnlyStyle;
			statusesListBox.Items.Add(mpreadonly);

			statusesListBox.DisplayMember = "Name";
			// As with the cell colours, this selection raises
			// statusesElementsListBox_SelectedIndexChanged and loads the first status's colour and
			// font flags into the editors.
			statusesListBox.SelectedIndex = 0;
			
			// Load operations commiting settings
			
			foreach(CommitedOperation oper in CurrentComponent.Settings.CommitedOperationGroup) {
				// Items are added in the order CommitedOperationGroup enumerates them, each
				// checked according to OperationUsed. SaveSettings reads them back by position,
				// not by name.
				CommitedOperationsCheckedList.Items.Add(oper.GetOperationName(),oper.OperationUsed);
			}
			
			// Load mouse double click settings tab
			SetActiveAction(CurrentComponent.Settings.GetActiveDoubleClickAction());
			
		}

		private void SaveSettings()
		{

			// Converts the selected entry itself rather than its index. The entries' text must
			// therefore convert to an integer, and with no selection Convert.ToInt32(null) gives
			// 0.
			CurrentComponent.Settings.MediaPlanDefaultPeriodView = Convert.ToInt32(defaultPeriodList.SelectedItem);
			CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TimeColumn).Visible = TimeColumnVisibleCheck.Checked;
			CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TypeColumn).Visible = TypeColumnVisibleCheck.Checked;
			CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.DurationColumn).Visible = RuntimeColumnVisibleCheck.Checked;
			CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.FreeTimeColumn).Visible = FreeTimeColumnVisibleCheck.Checked;
			
			CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.FreeTimeColumn).Visible = VerticalFreeTimeColumnCheck.Checked;
			CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.OccupationTimeColumn).Visible = VerticalOccupationTimeColumnCheck.Checked;
			CurrentComponent.Settings.CascadeMediaplanSelection = CascadeMediaplanSelectionCheck.Checked;
			
			// The text box is not restricted to digits; ApplyBtn_Click has already checked that it
			// parses.
			CurrentComponent.Settings.AdvertisingVerticalGridCellWidth = Convert.ToInt32(VerticalGridWidthTextEdit.Text);
			
			//цвета
			if(currentElementDisplayItem != null) {
				currentElementDisplayItem.BackColor = selectColorComboBox.Color;
			}
			if(currentStatusDisplayItem != null) {
				currentStatusDisplayItem.ForeColor = selectStatusColorComboBox.Color;
				// An indeterminate checkbox becomes null, not false.
				currentStatusDisplayItem.Bold = CheckedStateToBool(boldCheckBox.CheckState);
				currentStatusDisplayItem.Italic = CheckedStateToBool(italicCheckBox.CheckState);
				currentStatusDisplayItem.Underline = CheckedStateToBool(underlineCheckBox.CheckState);
			}
			
			// Only these eight values are copied back; the other settings were written straight
			// from the controls above.
			CurrentComponent.Settings.HGPartialCellColor			= tempSettings.HGPartialCellColor;
			CurrentComponent.Settings.HGFullCellColor				= tempSettings.HGFullCellColor;
			CurrentComponent.Settings.HGOverflowCellColor			= tempSettings.HGOverflowCellColor;
			CurrentComponent.Settings.OnAirMpStyle					= tempSettings.OnAirMpStyle;
			CurrentComponent.Settings.ApprovedMpStyle				= tempSettings.ApprovedMpStyle;
			CurrentComponent.Settings.ReservedMpStyle				= tempSettings.ReservedMpStyle;
			CurrentComponent.Settings.BlockedMpStyle				= tempSettings.BlockedMpStyle;
			CurrentComponent.Settings.MpReadOnlyStyle				= tempSettings.MpReadOnlyStyle;
			
			// Save operation commiting settings
			
			foreach (CommitedOperation oper in CurrentComponent.Settings.CommitedOperationGroup) {
				// Finds each operation's checkbox by converting its CommitedOperations value to an
				// index. For example, an operation whose value converts to 2 reads the third item
				// added in LoadSettings, so enumeration order and these values must line up.
				oper.OperationUsed = CommitedOperationsCheckedList.GetItemChecked(Convert.ToInt32(oper.CommitedOperations));
			}
			
			// Save mouse double click settings
			
			CurrentComponent.Settings.SetActiveDoubleClickAction(GetCurrentAction());
			
			// Called last so that the persisted state includes every value assigned above.
			CurrentComponent.Settings.Save(CurrentComponent.DataAccessor, CurrentComponent.SettingsNode);
		}

		void ChangeColorBtn_Click(object sender, EventArgs e)
		{
			// Opens the dialog on the colour currently shown in the combo box.
			colorDialog.Color = selectColorComboBox.Color;
			if(colorDialog.ShowDialog() == DialogResult.OK) {
				DisplayItem display = (DisplayItem)elementsListBox.SelectedItem;
				// The chained assignment updates both the selected item and the combo box. This
				// relies on LoadSettings having selected an item.
				display.BackColor = selectColorComboBox.Color = colorDialog.Color;
			}
		}

		void elementsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the selection raises this event with no item; returning early keeps the
			// current item and its unsaved editor value.
			if(elementsListBox.SelectedItem == null) {
				return;
			}
			// Saves the combo box's colour into the item being left before switching. For example,
			// choosing red while Full is selected and then selecting Overflow stores red in
			// tempSettings.HGFullCellColor and then shows Overflow's colour.
			if(currentElementDisplayItem != null) {
				currentElementDisplayItem.BackColor = selectColorComboBox.Color;
			}
			currentElementDisplayItem = (DisplayItem)elementsListBox.SelectedItem;
			selectColorComboBox.Color = currentElementDisplayItem.BackColor;
		}

		/// <summary>
		/// Calls colorDialog to set statusColor
		/// </summary>
		void ChangeStatusColorBtn_Click(object sender, EventArgs e)
		{
			colorDialog.Color = selectStatusColorComboBox.Color;
			if(colorDialog.ShowDialog() == DialogResult.OK) {
				DisplayItem display = (DisplayItem)statusesListBox.SelectedItem;
				// Writes the chosen colour to both the selected status item and the status colour
				// combo box; the font flags are not touched here.
				display.ForeColor = selectStatusColorComboBox.Color = colorDialog.Color;
			}
		}

		/// <summary>
		/// Saves old and loads new item color
		/// </summary>
		void statusesElementsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(statusesListBox.SelectedItem == null) {
				return;
			}
			// Stores colour and all three font flags for the item being left, converting
			// indeterminate checkboxes to null, before the editors are reloaded for the new item.
			if(currentStatusDisplayItem != null) {
				currentStatusDisplayItem.ForeColor = selectStatusColorComboBox.Color;
				currentStatusDisplayItem.Bold = CheckedStateToBool(boldCheckBox.CheckState);
				currentStatusDisplayItem.Italic = CheckedStateToBool(italicCheckBox.CheckState);
				currentStatusDisplayItem.Underline = CheckedStateToBool(underlineCheckBox.CheckState);
			}
			currentStatusDisplayItem = (DisplayItem)statusesListBox.SelectedItem;
			selectStatusColorComboBox.Color = currentStatusDisplayItem.ForeColor;
			boldCheckBox.CheckState = BoolToCheckState(currentStatusDisplayItem.Bold);
			italicCheckBox.CheckState = BoolToCheckState(currentStatusDisplayItem.Italic);
			underlineCheckBox.CheckState = BoolToCheckState(currentStatusDisplayItem.Underline);
		}
		
		/// <summary>
		/// Resets all settings values to their defaults
		/// </summary>
		void ResetSettingsButton_Click(object sender, EventArgs e)
		{
			
			//Reset Trailer style statuses like Background and Font
			
			DisplayItem currentDisplayItem = (DisplayItem)statusesListBox.SelectedItem;
			// Resets every status item, but refreshes the editors only for the selected one. That
			// refresh matters: the next selection change or save writes the editors back, and
			// stale values would undo the reset.
			foreach(DisplayItem display in statusesListBox.Items) {
				display.ResetSettings();
				if(object.ReferenceEquals(display, currentDisplayItem)) {
					selectStatusColorComboBox.Color = display.ForeColor;
					boldCheckBox.CheckState = BoolToCheckState(display.Bold);
					italicCheckBox.CheckState = BoolToCheckState(display.Italic);
					underlineCheckBox.CheckState = BoolToCheckState(display.Underline);
				}
			}

			//Reset Mediaplan grid colors
			
			currentDisplayItem = (DisplayItem)elementsListBox.SelectedItem;
			// Same pattern for the cell colours: every item is reset, and the combo box is
			// reloaded from the selected item so the reset survives the next write-back.
			foreach(DisplayItem display in elementsListBox.Items) {
				display.ResetSettings();
				if(object.ReferenceEquals(display, currentDisplayItem)) {
					selectColorComboBox.Color = display.BackColor;
				}
			}
			
			//Reset Horizontal grid options
			
			TimeColumnVisibleCheck.Checked		= true;
			TypeColumnVisibleCheck.Checked		= true;
			RuntimeColumnVisibleCheck.Checked		= true;
			FreeTimeColumnVisibleCheck.Checked	= false;
			
			// Selects the last of the period entries, index 6 with the seven designer items.
			defaultPeriodList.SelectedIndex = defaultPeriodList.Items.Count - 1;
			
			//Reset Vertical grid options
			
			VerticalGridWidthTextEdit.Text = "200";
			
			VerticalFreeTimeColumnCheck.Checked = true;
			VerticalOccupationTimeColumnCheck.Checked = false;
			
			CascadeMediaplanSelectionCheck.Checked = false;
			
			//Reset Operation commit settings options
			
			for(int commit=0; commit < CommitedOperationsCheckedList.Items.Count; commit++) {
				CommitedOperationsCheckedList.SetItemChecked(commit,true);
			}
			
			//Reset Mouse double click settings options
			
			PlaySpotCheckBox.Checked = false;
			SpotSettingsCheckBox.Checked = false;
			EditMediaplanSpotCheckBox.Checked = false;
			AddNewSpotSettingsCheckBox.Checked = true;
			
		}

		/// <summary>
		/// Converts CheckState to bool? value
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		private bool? CheckedStateToBool(CheckState state)
		{
			// Checked maps to true and Unchecked to false; any other state, in practice
			// Indeterminate, falls through to null.
			switch(state) {
				case CheckState.Checked:
					return true;
				case CheckState.Unchecked:
					return false;
			}
			return null;
		}

		/// <summary>
		/// Converts bool? value to CheckState
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private CheckState BoolToCheckState(bool? value)
		{
			// A null value shows as Indeterminate, so a style flag with no value keeps that state
			// through a load and save.
			if(!(value.HasValue)) {
				return CheckState.Indeterminate;
			}
			else if(value.Value == false) {
				return CheckState.Unchecked;
			}
			else if(value.Value == true) {
				return CheckState.Checked;
			}
			return CheckState.Indeterminate;
		}

		/// <summary>
		/// Sets the active mouse action to the corresponding radio button
		/// </summary>
		/// <param name="action">Active doubleclick action</param>
		private void SetActiveAction(DoubleClickActions action)
		{
			// An action not listed, such as NoneAction, changes nothing, leaving whichever button
			// was already checked (AddNewSpotSettingsCheckBox after InitializeComponent).
			switch (action){
				case DoubleClickActions.SpotPlayAction:
					PlaySpotCheckBox.Checked = true;
					break;
				case DoubleClickActions.SpotPropertyAction:
					SpotSettingsCheckBox.Checked = true;
					break;
				case DoubleClickActions.OpenMediaplanAction:
					EditMediaplanSpotCheckBox.Checked = true;
					break;
				case DoubleClickActions.AddSpotAction:
					AddNewSpotSettingsCheckBox.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Gets the active mouse action from controls
		/// </summary>
		/// <returns>Active doubleclick action</returns>
		private DoubleClickActions GetCurrentAction()
		{
			// Buttons are tested in a fixed order and the first checked one wins. NoneAction is
			// returned only when none is checked.
			if(PlaySpotCheckBox.Checked) {
				return DoubleClickActions.SpotPlayAction;
			}
			else if(SpotSettingsCheckBox.Checked) {
				return DoubleClickActions.SpotPropertyAction;
			}
			else if(EditMediaplanSpotCheckBox.Checked) {
				return DoubleClickActions.OpenMediaplanAction;
			}
			else if(AddNewSpotSettingsCheckBox.Checked) {
				return DoubleClickActions.AddSpotAction;
			}
			return DoubleClickActions.NoneAction;
		}
		
		/// <summary>
		/// Disposes the form elements.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only when disposing managed state and when it
			// exists.
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl SettingsTabControl;
		private System.Windows.Forms.TabPage VerticalGridTab;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button ApplyBtn;
		private System.Windows.Forms.TabPage HorizontalGridTab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox FreeTimeColumnVisibleCheck;
		private System.Windows.Forms.CheckBox RuntimeColumnVisibleCheck;
		private System.Windows.Forms.CheckBox TypeColumnVisibleCheck;
		private System.Windows.Forms.CheckBox TimeColumnVisibleCheck;
		/// <summary>
		/// A DropDownList limited to the seven resource entries, so SelectedItem is always one of
		/// them or null.
		/// </summary>
		private System.Windows.Forms.ComboBox defaultPeriodList;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Plain text box for the vertical grid cell width, checked only when Apply is pressed.
		/// </summary>
		private System.Windows.Forms.TextBox VerticalGridWidthTextEdit;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListBox elementsListBox;
		private System.Windows.Forms.Label elementsLabel;
		private System.Windows.Forms.Label foreColorLabel;
		private System.Windows.Forms.Button ChangeColorBtn;
		private storm.controls.ColorComboBox selectColorComboBox;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.TabPage MediaplanStatusTab;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button ChangeStatusColorBtn;
		private storm.controls.ColorComboBox selectStatusColorComboBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ListBox statusesListBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox VerticalOccupationTimeColumnCheck;
		private System.Windows.Forms.CheckBox VerticalFreeTimeColumnCheck;
		private System.Windows.Forms.Button ResetSettingsButton;
		private System.Windows.Forms.GroupBox fontGroupBox;
		private System.Windows.Forms.CheckBox underlineCheckBox;
		private System.Windows.Forms.CheckBox italicCheckBox;
		private System.Windows.Forms.CheckBox boldCheckBox;
		private System.Windows.Forms.TabPage OperationCommitSettingsTab;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// CheckOnClick is on, so a single click toggles an operation.
		/// </summary>
		private System.Windows.Forms.CheckedListBox CommitedOperationsCheckedList;
		private System.Windows.Forms.TabPage MouseDoubleClickSettingsTab;
		private System.Windows.Forms.GroupBox groupBox5;
		/// <summary>
		/// These four are RadioButtons despite their names. They share groupBox5, so checking one
		/// clears the others, which SetActiveAction and GetCurrentAction rely on.
		/// </summary>
		private System.Windows.Forms.RadioButton EditMediaplanSpotCheckBox;
		private System.Windows.Forms.RadioButton AddNewSpotSettingsCheckBox;
		private System.Windows.Forms.RadioButton SpotSettingsCheckBox;
		private System.Windows.Forms.RadioButton PlaySpotCheckBox;
		private System.Windows.Forms.CheckBox CascadeMediaplanSelectionCheck;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaplanSettings));
			this.SettingsTabControl = new System.Windows.Forms.TabControl();
			this.MediaplanStatusTab = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.fontGroupBox = new System.Windows.Forms.GroupBox();
			this.underlineCheckBox = new System.Windows.Forms.CheckBox();
			this.italicCheckBox = new System.Windows.Forms.CheckBox();
			this.boldCheckBox = new System.Windows.Forms.CheckBox();
			this.ChangeStatusColorBtn = new System.Windows.Forms.Button();
			this.selectStatusColorComboBox = new storm.controls.ColorComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.statusesListBox = new System.Windows.Forms.ListBox();
			this.label5 = new System.Windows.Forms.Label();
			this.HorizontalGridTab = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ChangeColorBtn = new System.Windows.Forms.Button();
			this.selectColorComboBox = new storm.controls.ColorComboBox();
			this.foreColorLabel = new System.Windows.Forms.Label();
			this.elementsListBox = new System.Windows.Forms.ListBox();
			this.elementsLabel = new System.Windows.Forms.Label();
			this.defaultPeriodList = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.FreeTimeColumnVisibleCheck = new System.Windows.Forms.CheckBox();
			this.RuntimeColumnVisibleCheck = new System.Windows.Forms.CheckBox();
			this.TypeColumnVisibleCheck = new System.Windows.Forms.CheckBox();
			this.TimeColumnVisibleCheck = new System.Windows.Forms.CheckBox();
			this.VerticalGridTab = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.VerticalOccupationTimeColumnCheck = new System.Windows.Forms.CheckBox();
			this.VerticalFreeTimeColumnCheck = new System.Windows.Forms.CheckBox();
			this.VerticalGridWidthTextEdit = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.OperationCommitSettingsTab = new System.Windows.Forms.TabPage();
			this.label6 = new System.Windows.Forms.Label();
			this.CommitedOperationsCheckedList = new System.Windows.Forms.CheckedListBox();
			this.MouseDoubleClickSettingsTab = new System.Windows.Forms.TabPage();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.EditMediaplanSpotCheckBox = new System.Windows.Forms.RadioButton();
			this.AddNewSpotSettingsCheckBox = new System.Windows.Forms.RadioButton();
			this.SpotSettingsCheckBox = new System.Windows.Forms.RadioButton();
			this.PlaySpotCheckBox = new System.Windows.Forms.RadioButton();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.ApplyBtn = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.ResetSettingsButton = new System.Windows.Forms.Button();
			this.CascadeMediaplanSelectionCheck = new System.Windows.Forms.CheckBox();
			this.SettingsTabControl.SuspendLayout();
			this.MediaplanStatusTab.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.fontGroupBox.SuspendLayout();
			this.HorizontalGridTab.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.VerticalGridTab.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.OperationCommitSettingsTab.SuspendLayout();
			this.MouseDoubleClickSettingsTab.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.SuspendLayout();
			// 
			// SettingsTabControl
			// 
			this.SettingsTabControl.Controls.Add(this.MediaplanStatusTab);
			this.SettingsTabControl.Controls.Add(this.HorizontalGridTab);
			this.SettingsTabControl.Controls.Add(this.VerticalGridTab);
			this.SettingsTabControl.Controls.Add(this.OperationCommitSettingsTab);
			this.SettingsTabControl.Controls.Add(this.MouseDoubleClickSettingsTab);
			resources.ApplyResources(this.SettingsTabControl, "SettingsTabControl");
			this.SettingsTabControl.Name = "SettingsTabControl";
			this.SettingsTabControl.SelectedIndex = 0;
			// 
			// MediaplanStatusTab
			// 
			this.MediaplanStatusTab.Controls.Add(this.groupBox3);
			resources.ApplyResources(this.MediaplanStatusTab, "MediaplanStatusTab");
			this.MediaplanStatusTab.Name = "MediaplanStatusTab";
			this.MediaplanStatusTab.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.fontGroupBox);
			this.groupBox3.Controls.Add(this.ChangeStatusColorBtn);
			this.groupBox3.Controls.Add(this.selectStatusColorComboBox);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.statusesListBox);
			this.groupBox3.Controls.Add(this.label5);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// fontGroupBox
			// 
			resources.ApplyResources(this.fontGroupBox, "fontGroupBox");
			this.fontGroupBox.Controls.Add(this.underlineCheckBox);
			this.fontGroupBox.Controls.Add(this.italicCheckBox);
			this.fontGroupBox.Controls.Add(this.boldCheckBox);
			this.fontGroupBox.Name = "fontGroupBox";
			this.fontGroupBox.TabStop = false;
			// 
			// underlineCheckBox
			// 
			resources.ApplyResources(this.underlineCheckBox, "underlineCheckBox");
			this.underlineCheckBox.Name = "underlineCheckBox";
			this.underlineCheckBox.UseVisualStyleBackColor = true;
			// 
			// italicCheckBox
			// 
			resources.ApplyResources(this.italicCheckBox, "italicCheckBox");
			this.italicCheckBox.Name = "italicCheckBox";
			this.italicCheckBox.UseVisualStyleBackColor = true;
			// 
			// boldCheckBox
			// 
			resources.ApplyResources(this.boldCheckBox, "boldCheckBox");
			this.boldCheckBox.Name = "boldCheckBox";
			this.boldCheckBox.UseVisualStyleBackColor = true;
			// 
			// ChangeStatusColorBtn
			// 
			resources.ApplyResources(this.ChangeStatusColorBtn, "ChangeStatusColorBtn");
			this.ChangeStatusColorBtn.Name = "ChangeStatusColorBtn";
			this.ChangeStatusColorBtn.UseVisualStyleBackColor = true;
			this.ChangeStatusColorBtn.Click += new System.EventHandler(this.ChangeStatusColorBtn_Click);
			// 
			// selectStatusColorComboBox
			// 
			this.selectStatusColorComboBox.Color = System.Drawing.Color.Empty;
			this.selectStatusColorComboBox.DefaultColor = System.Drawing.Color.Empty;
			this.selectStatusColorComboBox.DefaultColorRepr = System.Drawing.Color.Empty;
			resources.ApplyResources(this.selectStatusColorComboBox, "selectStatusColorComboBox");
			((System.Windows.Forms.Control)this.selectStatusColorComboBox).Name = "selectStatusColorComboBox";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// statusesListBox
			// 
			resources.ApplyResources(this.statusesListBox, "statusesListBox");
			this.statusesListBox.FormattingEnabled = true;
			this.statusesListBox.Name = "statusesListBox";
			this.statusesListBox.SelectedIndexChanged += new System.EventHandler(this.statusesElementsListBox_SelectedIndexChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// HorizontalGridTab
			// 
			this.HorizontalGridTab.Controls.Add(this.groupBox2);
			this.HorizontalGridTab.Controls.Add(this.defaultPeriodList);
			this.HorizontalGridTab.Controls.Add(this.label3);
			this.HorizontalGridTab.Controls.Add(this.label2);
			this.HorizontalGridTab.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.HorizontalGridTab, "HorizontalGridTab");
			this.HorizontalGridTab.Name = "HorizontalGridTab";
			this.HorizontalGridTab.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.ChangeColorBtn);
			this.groupBox2.Controls.Add(this.selectColorComboBox);
			this.groupBox2.Controls.Add(this.foreColorLabel);
			this.groupBox2.Controls.Add(this.elementsListBox);
			this.groupBox2.Controls.Add(this.elementsLabel);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// ChangeColorBtn
			// 
			resources.ApplyResources(this.ChangeColorBtn, "ChangeColorBtn");
			this.ChangeColorBtn.Name = "ChangeColorBtn";
			this.ChangeColorBtn.UseVisualStyleBackColor = true;
			this.ChangeColorBtn.Click += new System.EventHandler(this.ChangeColorBtn_Click);
			// 
			// selectColorComboBox
			// 
			this.selectColorComboBox.Color = System.Drawing.Color.Empty;
			this.selectColorComboBox.DefaultColor = System.Drawing.Color.Empty;
			this.selectColorComboBox.DefaultColorRepr = System.Drawing.Color.Empty;
			resources.ApplyResources(this.selectColorComboBox, "selectColorComboBox");
			((System.Windows.Forms.Control)this.selectColorComboBox).Name = "selectColorComboBox";
			// 
			// foreColorLabel
			// 
			resources.ApplyResources(this.foreColorLabel, "foreColorLabel");
			this.foreColorLabel.Name = "foreColorLabel";
			// 
			// elementsListBox
			// 
			resources.ApplyResources(this.elementsListBox, "elementsListBox");
			this.elementsListBox.FormattingEnabled = true;
			this.elementsListBox.Name = "elementsListBox";
			this.elementsListBox.SelectedIndexChanged += new System.EventHandler(this.elementsListBox_SelectedIndexChanged);
			// 
			// elementsLabel
			// 
			resources.ApplyResources(this.elementsLabel, "elementsLabel");
			this.elementsLabel.Name = "elementsLabel";
			// 
			// defaultPeriodList
			// 
			this.defaultPeriodList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.defaultPeriodList.FormattingEnabled = true;
			this.defaultPeriodList.Items.AddRange(new object[] {
									resources.GetString("defaultPeriodList.Items"),
									resources.GetString("defaultPeriodList.Items1"),
									resources.GetString("defaultPeriodList.Items2"),
									resources.GetString("defaultPeriodList.Items3"),
									resources.GetString("defaultPeriodList.Items4"),
									resources.GetString("defaultPeriodList.Items5"),
									resources.GetString("defaultPeriodList.Items6")});
			resources.ApplyResources(this.defaultPeriodList, "defaultPeriodList");
			this.defaultPeriodList.Name = "defaultPeriodList";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.FreeTimeColumnVisibleCheck);
			this.groupBox1.Controls.Add(this.RuntimeColumnVisibleCheck);
			this.groupBox1.Controls.Add(this.TypeColumnVisibleCheck);
			this.groupBox1.Controls.Add(this.TimeColumnVisibleCheck);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// FreeTimeColumnVisibleCheck
			// 
			resources.ApplyResources(this.FreeTimeColumnVisibleCheck, "FreeTimeColumnVisibleCheck");
			this.FreeTimeColumnVisibleCheck.Name = "FreeTimeColumnVisibleCheck";
			this.FreeTimeColumnVisibleCheck.UseVisualStyleBackColor = true;
			// 
			// RuntimeColumnVisibleCheck
			// 
			resources.ApplyResources(this.RuntimeColumnVisibleCheck, "RuntimeColumnVisibleCheck");
			this.RuntimeColumnVisibleCheck.Name = "RuntimeColumnVisibleCheck";
			this.RuntimeColumnVisibleCheck.UseVisualStyleBackColor = true;
			// 
			// TypeColumnVisibleCheck
			// 
			resources.ApplyResources(this.TypeColumnVisibleCheck, "TypeColumnVisibleCheck");
			this.TypeColumnVisibleCheck.Name = "TypeColumnVisibleCheck";
			this.TypeColumnVisibleCheck.UseVisualStyleBackColor = true;
			// 
			// TimeColumnVisibleCheck
			// 
			resources.ApplyResources(this.TimeColumnVisibleCheck, "TimeColumnVisibleCheck");
			this.TimeColumnVisibleCheck.Name = "TimeColumnVisibleCheck";
			this.TimeColumnVisibleCheck.UseVisualStyleBackColor = true;
			// 
			// VerticalGridTab
			// 
			this.VerticalGridTab.Controls.Add(this.CascadeMediaplanSelectionCheck);
			this.VerticalGridTab.Controls.Add(this.groupBox4);
			this.VerticalGridTab.Controls.Add(this.VerticalGridWidthTextEdit);
			this.VerticalGridTab.Controls.Add(this.label1);
			resources.ApplyResources(this.VerticalGridTab, "VerticalGridTab");
			this.VerticalGridTab.Name = "VerticalGridTab";
			this.VerticalGridTab.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.VerticalOccupationTimeColumnCheck);
			this.groupBox4.Controls.Add(this.VerticalFreeTimeColumnCheck);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// VerticalOccupationTimeColumnCheck
			// 
			resources.ApplyResources(this.VerticalOccupationTimeColumnCheck, "VerticalOccupationTimeColumnCheck");
			this.VerticalOccupationTimeColumnCheck.Name = "VerticalOccupationTimeColumnCheck";
			this.VerticalOccupationTimeColumnCheck.UseVisualStyleBackColor = true;
			// 
			// VerticalFreeTimeColumnCheck
			// 
			resources.ApplyResources(this.VerticalFreeTimeColumnCheck, "VerticalFreeTimeColumnCheck");
			this.VerticalFreeTimeColumnCheck.Name = "VerticalFreeTimeColumnCheck";
			this.VerticalFreeTimeColumnCheck.UseVisualStyleBackColor = true;
			// 
			// VerticalGridWidthTextEdit
			// 
			resources.ApplyResources(this.VerticalGridWidthTextEdit, "VerticalGridWidthTextEdit");
			this.VerticalGridWidthTextEdit.Name = "VerticalGridWidthTextEdit";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// OperationCommitSettingsTab
			// 
			this.OperationCommitSettingsTab.Controls.Add(this.label6);
			this.OperationCommitSettingsTab.Controls.Add(this.CommitedOperationsCheckedList);
			resources.ApplyResources(this.OperationCommitSettingsTab, "OperationCommitSettingsTab");
			this.OperationCommitSettingsTab.Name = "OperationCommitSettingsTab";
			this.OperationCommitSettingsTab.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// CommitedOperationsCheckedList
			// 
			this.CommitedOperationsCheckedList.CheckOnClick = true;
			this.CommitedOperationsCheckedList.FormattingEnabled = true;
			resources.ApplyResources(this.CommitedOperationsCheckedList, "CommitedOperationsCheckedList");
			this.CommitedOperationsCheckedList.Name = "CommitedOperationsCheckedList";
			// 
			// MouseDoubleClickSettingsTab
			// 
			this.MouseDoubleClickSettingsTab.Controls.Add(this.groupBox5);
			resources.ApplyResources(this.MouseDoubleClickSettingsTab, "MouseDoubleClickSettingsTab");
			this.MouseDoubleClickSettingsTab.Name = "MouseDoubleClickSettingsTab";
			this.MouseDoubleClickSettingsTab.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.EditMediaplanSpotCheckBox);
			this.groupBox5.Controls.Add(this.AddNewSpotSettingsCheckBox);
			this.groupBox5.Controls.Add(this.SpotSettingsCheckBox);
			this.groupBox5.Controls.Add(this.PlaySpotCheckBox);
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// EditMediaplanSpotCheckBox
			// 
			resources.ApplyResources(this.EditMediaplanSpotCheckBox, "EditMediaplanSpotCheckBox");
			this.EditMediaplanSpotCheckBox.Name = "EditMediaplanSpotCheckBox";
			this.EditMediaplanSpotCheckBox.TabStop = true;
			this.EditMediaplanSpotCheckBox.UseVisualStyleBackColor = true;
			// 
			// AddNewSpotSettingsCheckBox
			// 
			resources.ApplyResources(this.AddNewSpotSettingsCheckBox, "AddNewSpotSettingsCheckBox");
			this.AddNewSpotSettingsCheckBox.Checked = true;
			this.AddNewSpotSettingsCheckBox.Name = "AddNewSpotSettingsCheckBox";
			this.AddNewSpotSettingsCheckBox.TabStop = true;
			this.AddNewSpotSettingsCheckBox.UseVisualStyleBackColor = true;
			// 
			// SpotSettingsCheckBox
			// 
			resources.ApplyResources(this.SpotSettingsCheckBox, "SpotSettingsCheckBox");
			this.SpotSettingsCheckBox.Name = "SpotSettingsCheckBox";
			this.SpotSettingsCheckBox.TabStop = true;
			this.SpotSettingsCheckBox.UseVisualStyleBackColor = true;
			// 
			// PlaySpotCheckBox
			// 
			resources.ApplyResources(this.PlaySpotCheckBox, "PlaySpotCheckBox");
			this.PlaySpotCheckBox.Name = "PlaySpotCheckBox";
			this.PlaySpotCheckBox.TabStop = true;
			this.PlaySpotCheckBox.UseVisualStyleBackColor = true;
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CancelBtn, "CancelBtn");
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.UseVisualStyleBackColor = true;
			// 
			// ApplyBtn
			// 
			resources.ApplyResources(this.ApplyBtn, "ApplyBtn");
			this.ApplyBtn.Name = "ApplyBtn";
			this.ApplyBtn.UseVisualStyleBackColor = true;
			this.ApplyBtn.Click += new System.EventHandler(this.ApplyBtn_Click);
			// 
			// colorDialog
			// 
			this.colorDialog.AnyColor = true;
			this.colorDialog.FullOpen = true;
			this.colorDialog.ShowHelp = true;
			this.colorDialog.SolidColorOnly = true;
			// 
			// ResetSettingsButton
			// 
			resources.ApplyResources(this.ResetSettingsButton, "ResetSettingsButton");
			this.ResetSettingsButton.Name = "ResetSettingsButton";
			this.ResetSettingsButton.UseVisualStyleBackColor = true;
			this.ResetSettingsButton.Click += new System.EventHandler(this.ResetSettingsButton_Click);
			// 
			// CascadeMediaplanSelectionCheck
			// 
			resources.ApplyResources(this.CascadeMediaplanSelectionCheck, "CascadeMediaplanSelectionCheck");
			this.CascadeMediaplanSelectionCheck.Name = "CascadeMediaplanSelectionCheck";
			this.CascadeMediaplanSelectionCheck.UseVisualStyleBackColor = true;
			// 
			// MediaplanSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ResetSettingsButton);
			this.Controls.Add(this.ApplyBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.SettingsTabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MediaplanSettings";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.SettingsTabControl.ResumeLayout(false);
			this.MediaplanStatusTab.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.fontGroupBox.ResumeLayout(false);
			this.fontGroupBox.PerformLayout();
			this.HorizontalGridTab.ResumeLayout(false);
			this.HorizontalGridTab.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.VerticalGridTab.ResumeLayout(false);
			this.VerticalGridTab.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.OperationCommitSettingsTab.ResumeLayout(false);
			this.OperationCommitSettingsTab.PerformLayout();
			this.MouseDoubleClickSettingsTab.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
