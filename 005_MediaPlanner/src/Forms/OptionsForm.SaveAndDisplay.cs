/*
 * The options dialog edits a working copy, tempSettings, and copies everything into settings only
 * when OK is pressed. Change handlers, the colour list, the mouse-click recorder and the conflict
 * grid write into that working copy or into their own bound objects as the user edits.
 * okButton_Click then runs in a fixed order: permission check, flush pending editors, rebuild the
 * conflict lists, validate, write report templates through the data accessor, copy control values
 * into settings, save, and log. The fields currentDisplayItem, curReportTemplate,
 * currentMouseActionItem and savedClick hold the item each tab is editing, so an item's edits must
 * be flushed before the selection moves.
 */
using System;
using System.Collections.Generic;
using D3API.Common.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Solrovan.Sys;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using MediaPlanner.Utilities;
using storm.controls;
using storm.controls.planningGrid;
using Wintellect.PowerCollections;

namespace MediaPlanner.Forms
{
	public partial class OptionsForm : Form
	{
		private void okButton_Click(object sender, EventArgs e)
		{
            // Without the right the handler returns at once, so the dialog stays open and nothing
            // is written.
            if (!component.CheckPermission(RIGHTS.D3SS_CHCOMADMIN, true))
            {
                return;
            }

			// These three flushes run before validation, so the open template text, the selected
			// colour item and the spot types are written back to their objects even when
			// validation later fails.
			SaveTemplates();
			SaveDisplayItem(currentDisplayItem);
			SaveSpotTypesList();

			List<int> attrs = new List<int>();
			foreach (PhonogramAttributeInfo attr in attributesList)
			{
				if (attr.CheckConflicts)
				{
					attrs.Add(attr.Id);
				}
			}

			tempSettings.CheckedAttributesConflicts = new ImmutableList<int>(attrs);

			List<ConflictValue> values = new List<ConflictValue>();
			// The cast expects the grid's source to be the List<NamedConflictValue> that
			// LoadPossibleConflicts assigns.
			List<NamedConflictValue> namedValues = (List<NamedConflictValue>)dataGridPossibleConflicts.DataSource;
			foreach (NamedConflictValue value in namedValues)
			{
				values.Add(new ConflictValue(value.Conflict, value.Checked));
			}

			tempSettings.ClosedDayPossibleConflicts = new ImmutableList<ConflictValue>(values);

            var Shortcuts = (List<MpShortcut>)ShortcutsDataGrid.DataSource;
		    // The edited grid rows are matched to the current settings shortcuts by type, and only
		    // the code is carried over, so types missing from the settings are ignored.
		    var oldShortcuts = new List<MpShortcut>(settings.ShortCuts.ToArray());

		    foreach (MpShortcut newShortCut in Shortcuts)
            {
                // A new shortcut built from the edited row's type supplies the ShortcutByType
                // predicate that Find uses.
                var shortCut = oldShortcuts.Find((new MpShortcut(newShortCut.ShortCutType)).ShortcutByType);
                if (shortCut != null)
                    shortCut.ShortCutCode = newShortCut.ShortCutCode;
            }

			// Validation comes after the in-memory updates above but before any data-accessor call
			// or settings assignment, so a failure writes nothing to storage.
			if (!ValidateForm())
			{
				return;
			}

		    foreach (var reportTemplate in reportTemplates)
		    {
                // A new template is added once for each of its report applications, a deleted one
                // is removed, and every other status, unchanged ones included, is sent as an
                // update.
                if (reportTemplate.TemplateStatus == ReportTemplate.ReportTemplateStatus.NEW_TEMPLATE)
                {
                    foreach (ReportApplication application in reportTemplate.ReportApplications)
                    {
                        component.DataAccessor.AddReportTemplate(reportTemplate, application);
                    }
                    
                } else if (reportTemplate.TemplateStatus == ReportTemplate.ReportTemplateStatus.DELETED_TEMPLATE)
                {
                    component.DataAccessor.DeleteReportTemplate(reportTemplate);
                }
                else
                {
                    component.DataAccessor.UpdateReportTemplate(reportTemplate);
                }
		    }
            
            settings.MediaPlanDefaultPeriodView = tempSettings.MediaPlanDefaultPeriodView;

			// These status maps are read straight from the checkboxes here, although the
			// CheckedChanged handlers also mirror the same values into tempSettings.
			settings.MediaPlanStatuses[MediaPlanStatus.AGREED] = agreedCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.APPROVED] = ApprovedCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.BLOCKED] = BlockedCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.CLOSED] = ClosedCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.NONE] = NoneCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.RESERVED] = ReservedCheckBox.Checked;
			settings.MediaPlanStatuses[MediaPlanStatus.ON_AIR] = OnAirCheckBox.Checked;

			settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.APPROVED] = ApprovedForReadingCheckBox.Checked;
			settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.BLOCKED] = BlockedForReadingCheckBox.Checked;
			settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.RESERVED] = ReservedForReadingCheckBox.Checked;
			settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.ON_AIR] = OnAirForReadingCheckBox.Checked;

			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.NONE] = NoneForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.AGREED] = AgreedForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.APPROVED] = ApprovedForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.RESERVED] = ReservedForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.ON_AIR] = OnAirForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.BLOCKED] = BlockedForBalanceCheckBox.Checked;
			settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.CLOSED] = ClosedForBalanceCheckBox.Checked;

			settings.CurrencyName = currencyNameTextBox.Text;
			// The selected index is cast straight to the enum, so the list's item order must match
			// the enum values.
			settings.SeveralSpotsInBlock = (SeveralSpotsInBlockState)severalSpotsInBlockList.SelectedIndex;
			// Index 0 gives false and any other index gives true.
			settings.PhLabelsExists = Convert.ToBoolean(emptyPhLabelsList.SelectedIndex);
			settings.UseStaticSpotsInBlockCheck = useStaticSpotsInBlock.Checked;
            settings.VoiceRepeatCheck.Enabled = voiceRepeatCheckBox.Checked;
            settings.SimplifiedMediaPlanStateCheck = simplifiedStateControlСheckBox.Checked;
            settings.DisableEqualsMediaPlanNameCheck = disableEqualsMpNameСheckBox.Checked;
            settings.OneClientConflictCheck = oneClientConflictCheck.Checked;
            settings.DisallowAddSpotToOverflowBlock = disallowAddSpotToOverflowBlockCheck.Checked;

			// The text is multiplied by 1000, so an entry of 30 is stored as 30000; ValidateForm
			// has checked that it parses.
			settings.DefaultPhonogramDuration = int.Parse(defaultPhonogramDuration.Text) * 1000;
			// ValidateForm also requires this value and the next to be above zero.
			settings.DefaultDirectInclusionDuration = int.Parse(defaultDirectInclusionDurationTextBox.Text) * 1000;
			settings.DefaultInnerPhonogramDuration = int.Parse(defaultDurationInnerPhonogramTextBox.Text) * 1000;
			// Stored as entered, with no scaling; ValidateForm has already checked that it parses.
			settings.DefaultPeridDelayForBill = int.Parse(defaultPeridDelayForBillTextBox.Text);

			// Colours and styles come from tempSettings rather than from controls, because the
			// colour and style editors write into the working copy.
			settings.FullCellColor = tempSettings.FullCellColor;
			settings.FullCellOutlineColor = tempSettings.FullCellOutlineColor;
			settings.PartialCellColor = tempSettings.PartialCellColor;
			settings.WeekendCellColor = tempSettings.WeekendCellColor;
			settings.ClosedDayCellColor = tempSettings.ClosedDayCellColor;
			settings.EmptyCellColor = tempSettings.EmptyCellColor;
			settings.DisabledCellColor = tempSettings.DisabledCellColor;
			settings.ConflictColor = tempSettings.ConflictColor;
			settings.ConflictVerticalSectionColor = tempSettings.ConflictVerticalSectionColor;
			settings.ConflictVerticalSectionBackColor = tempSettings.ConflictVerticalSectionBackColor;
			settings.CommaColor = tempSettings.CommaColor;
			settings.ManagerVersionColor = tempSettings.ManagerVersionColor;
			settings.TrafficManagerVersionColor = tempSettings.TrafficManagerVersionColor;
			settings.FirstInBlockCellColor = tempSettings.FirstInBlockCellColor;
			settings.SecondInBlockCellColor = tempSettings.SecondInBlockCellColor;
			settings.ThirdInBlockkCellColor = tempSettings.ThirdInBlockkCellColor;
			settings.LastInBlockCellColor = tempSettings.LastInBlockCellColor;
			settings.ReleasedTrailerStyle = tempSettings.ReleasedTrailerStyle;
			settings.NotReleasedTrailerStyle = tempSettings.NotReleasedTrailerStyle;
			settings.BonusReleaseStyle = tempSettings.BonusReleaseStyle;
			settings.SetPhonogramReleasedClick = tempSettings.SetPhonogramReleasedClick;
			settings.SetPhonogramNotReleasedClick = tempSettings.SetPhonogramNotReleasedClick;
			settings.MediaPlanSpotsInTimeStateStyle = tempSettings.MediaPlanSpotsInTimeStateStyle;
			settings.CheckedAttributesConflicts = tempSettings.CheckedAttributesConflicts;
			settings.ClosedDayPossibleConflicts = tempSettings.ClosedDayPossibleConflicts;

			settings.LogbookEnableCheck = EnableLogWriter.Checked;
			
            settings.LogbookPath = CacheBookPath.Text;

			settings.VatEnabled = vatEnableCheckBox.Checked;
			try
			{
				// Convert.ToSingle parses with the current culture's number format. On failure the
				// earlier assignments have already been made, but settings.Save is not reached and
				// the dialog stays open.
				settings.VatValue = Convert.ToSingle(vatValueTextBox.Text.Trim());
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Region presets are replaced only when the dialog works in global scope or on common
			// options.
			if ((Scope == OptionsScope.GLOBAL) ||
				(CurrentOption == OptionType.Common))
			{
				settings.RegionItems = new ImmutableList<RegionItem>(PresetsList);
			}

			// Each binding pairs one integer setting with its enabling group box and value text
			// box; ValidateForm has already required every box to hold a non-negative integer.
			foreach (Setting<int> setting in settingsBindings.Keys)
			{
				KeyValuePair<CheckableGroupBox, TextBox> pair = (KeyValuePair<CheckableGroupBox, TextBox>)settingsBindings[setting];
				SaveSettingGroupBox(setting, pair.Key, pair.Value);
			}

			settings.AlphaIdentifierCheck = Convert.ToBoolean(SpotsViewStyleList.SelectedIndex);
			settings.HorizontalGridScaleValue = (float)HorizontalGridScale.Value;
			settings.MediaplanNameAutoGenerate = AutoNameGenerateCheckBox.Checked;
			settings.BillNameAutoGenerate = BillAutoNameGenerateCheckBox.Checked;
			settings.OccupationTimeExtendedInfo = ExtInfoForOccupationTimeCheckBox.Checked;
			settings.StaticSpotsInBlock = new ImmutableList<StaticBlock>((List<StaticBlock>)this.SheduleServiceDataGrid.DataSource);
			settings.ReportCatalog = ReportCatalogTextBox.Text;
			settings.AutoOpenReport = openReportCheckBox.Checked;
            // The three checks are independent, so the last checked button wins, and if none is
            // checked ReportSaveType keeps its previous value.
            if (createNewReportRadioButton.Checked)
                settings.ReportSaveType = ReportSaveType.CreateNewReport;
            if (overrideReportRadioButton.Checked)
                settings.ReportSaveType = ReportSaveType.OverrideReport;
            if (askReportRadioButton.Checked)
                settings.ReportSaveType = ReportSaveType.SendQuestionReport;

			// The settings are saved before the payment ways and the log entry, and DialogResult
			// is set last, which closes the modal dialog.
			settings.Save(component.DataAccessor, component.SettingsNode);
			SavePaymentWays();
            
            StringBuilder strLog = new StringBuilder();
            if (CurrentOption == OptionType.Local)
                strLog.Append("@ Local options was changed ");
            else
                strLog.Append("@ Common options was changed ");
            component.WriteLog(strLog.ToString(), Actions.ADAPTER_SETTINGS_CHANGED);

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Checks only the fields whose later parsing would throw: currency name, default phonogram
		/// duration, bill delay, the grouped integer settings, and the two positive durations. On the first
		/// failure it marks that control, shows its tab and returns false.
		/// </summary>
		private bool ValidateForm()
		{
			// Only an empty string is rejected; a name made only of spaces passes.
			if (string.IsNullOrEmpty(currencyNameTextBox.Text))
			{
				SetErrorProvider(currencyNameTextBox,
					-20,
					Resources.Str_EmptyInputValue);
				optionsTabControl.SelectTab(generalOptionsTabPage);
				return false;
			}

			int result;
			if (int.TryParse(defaultPhonogramDuration.Text, out result) == false)
			{
				SetErrorProvider(defaultPhonogramDuration,
					-20,
					Resources.Str_InvalidInputValue);
				optionsTabControl.SelectTab(generalOptionsTabPage);
				return false;
			}

			if (int.TryParse(defaultPeridDelayForBillTextBox.Text, out result) == false)
			{
				SetErrorProvider(defaultPeridDelayForBillTextBox,
					-20,
					Resources.Str_InvalidInputValue);
				optionsTabControl.SelectTab(generalOptionsTabPage);
				return false;
			}

			// Each stored Pair is cast to a KeyValuePair to reach the text box, the same shape
			// okButton_Click reads through the indexer.
			foreach(Pair<CheckableGroupBox,TextBox> keyValuePair in settingsBindings.Values)
			{
				KeyValuePair<CheckableGroupBox,TextBox> pair = (KeyValuePair<CheckableGroupBox,TextBox>)keyValuePair;
				// Non-numeric text and negative numbers fail: "-5" and "abc" are rejected, while
				// "0" passes.
				if (!IsUnsignedIntNumber(pair.Value.Text))
				{
					SetErrorProvider(pair.Value,
						-20,
						Resources.Str_InvalidInputValue);
					optionsTabControl.SelectTab(attrConflictPage);
					return false;
				}
			}

		    try
		    {
		        // A parse failure and a value of zero or less both end in the same catch, so "0",
		        // "-3" and "abc" all mark this box.
		        if (int.Parse(defaultDirectInclusionDurationTextBox.Text) <= 0) throw new Exception();
		    }
		    catch
		    {
		        SetErrorProvider(defaultDirectInclusionDurationTextBox,
		                         -20,
		                         Resources.Str_InvalidInputValue);
		        optionsTabControl.SelectTab(generalOptionsTabPage);
		        return false;
		    }

		    try
		    {
		        if (int.Parse(defaultDurationInnerPhonogramTextBox.Text) <= 0) throw new Exception();
		    }
		    catch
		    {
		        SetErrorProvider(defaultDurationInnerPhonogramTextBox,
		                         -20,
		                         Resources.Str_InvalidInputValue);
		        optionsTabControl.SelectTab(generalOptionsTabPage);
		        return false;
		    }

		    return true;
		}

		private void SetErrorProvider(Control control, int padding, string message)
		{
			// Every caller passes -20 as the padding, which draws the icon closer to the control
			// than the default placement.
			errorProvider.SetError(control, message);
			errorProvider.SetIconPadding(control, padding);
		}

		private TextBox GetCurrentTemplateBox()
		{
			// The box is chosen by the selected tab, and the result is null when neither template
			// tab is selected.
			if (reportTemplateTabControl.SelectedTab == xmlTemplateTabPage)
			{
				return xmlTemplateTextBox;
			}
			if (reportTemplateTabControl.SelectedTab == xsltTemplateTabPage)
			{
				return xsltTemplateTextBox;
			}
			return null;
		}

		private OpenFileDialog GetCurrentTemplateOpenFileDialog()
		{
			// The shared dialog's filter follows the selected tab; if neither tab is selected, the
			// filter from the last call stays in place.
			if (reportTemplateTabControl.SelectedTab == xmlTemplateTabPage)
			{
				openFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
			}
			else if (reportTemplateTabControl.SelectedTab == xsltTemplateTabPage)
			{
				openFileDialog.Filter = "XSL files (*.xsl)|*.xsl|XSLT files (*.xslt)|*.xslt|All files (*.*)|*.*";
			}
			return openFileDialog;
		}

		private void FillTemplates()
		{
			// With no current cell the selection is cleared, so a later SaveTemplates writes
			// nothing.
			if (reportTemplatesGrid.CurrentCell != null)
			{
				DataGridViewRow curRow = reportTemplatesGrid.Rows[reportTemplatesGrid.CurrentCell.RowIndex];
                // The grid row's bound item is the ReportTemplate itself, so later edits act on
                // the object in reportTemplates.
                ReportTemplate template = (ReportTemplate)curRow.DataBoundItem;
			    
                if (template != null)
                {
                    ReportApplication application = template.ActiveApplication;
                    xmlTemplateTextBox.Text = application.XmlTemplate;
                    xsltTemplateTextBox.Text = application.XsltTemplate;
                }


				// curReportTemplate is replaced here, so any unsaved text in the two boxes must be
				// written back by SaveTemplates before this runs, or it is lost.
				curReportTemplate = template;
			}
			else
			{
				curReportTemplate = null;
			}
		}

		private void SaveTemplates()
		{
			// Writes the two text boxes back into the active application of the template that
			// FillTemplates last showed; nothing happens when there is no template or no active
			// application.
			if (curReportTemplate != null && curReportTemplate.ActiveApplication != null )
			{
                ReportApplication application = curReportTemplate.ActiveApplication;

                application.XmlTemplate = xmlTemplateTextBox.Text;
                application.XsltTemplate = xsltTemplateTextBox.Text;
			}
		}

		private static void FillSettingGroupBox(Setting<int> setting, CheckableGroupBox groupBox, TextBox textBox)
		{
			// FillSettingGroupBox and SaveSettingGroupBox are inverses: the checkbox maps to
			// Enabled and the text maps to Value.
			groupBox.Checked = setting.Enabled;
			textBox.Text = setting.Value.ToString();
		}

		private static void SaveSettingGroupBox(Setting<int> setting, CheckableGroupBox groupBox, TextBox textBox)
		{
			setting.Enabled = groupBox.Checked;
			// int.Parse throws on bad text, so this is called only after ValidateForm has passed.
			setting.Value = int.Parse(textBox.Text);
		}

		private static bool IsUnsignedIntNumber(string value)
		{
			int result;
			// Both parsing and a non-negative value are required: "12" gives true, and "-1" or
			// "1.5" give false.
			return int.TryParse(value, out result) && (result >= 0);
		}

		#region Вкладка "Цвета"

		private void elementsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A cleared selection is ignored, and the previous item stays current without being
			// saved.
			if (elementsListBox.SelectedItem == null)
			{
				return;
			}
			// The item being left is saved before the switch, so its edits survive; on the first
			// selection there is nothing to save.
			if (currentDisplayItem != null)
			{
				SaveDisplayItem(currentDisplayItem);
			}
			currentDisplayItem = (DisplayItem)elementsListBox.SelectedItem;

			foreColorLabel.Enabled = currentDisplayItem.HasForeColor;
			customForeColorButton.Enabled = currentDisplayItem.HasForeColor;
			foreColorComboBox.Enabled = currentDisplayItem.HasForeColor;
			// The default colour and its label are set before Color, so the combo box has the
			// item's default available when its current colour is shown.
			foreColorComboBox.DefaultColor = currentDisplayItem.DefaultForeColorBase;
			foreColorComboBox.DefaultColorRepr = currentDisplayItem.DefaultForeColorRepr;
			foreColorComboBox.Color = currentDisplayItem.ForeColor;

			backColorLabel.Enabled = currentDisplayItem.HasBackColor;
			customBackColorButton.Enabled = currentDisplayItem.HasBackColor;
			backColorComboBox.Enabled = currentDisplayItem.HasBackColor;
			backColorComboBox.DefaultColor = currentDisplayItem.DefaultBackColorBase;
			backColorComboBox.DefaultColorRepr = currentDisplayItem.DefaultBackColorRepr;
			backColorComboBox.Color = currentDisplayItem.BackColor;

            fontGroupBox.Enabled = currentDisplayItem.HasFont;
            // The font checkboxes are loaded only for items that have a font; otherwise they keep
            // the previous item's states.
            if (fontGroupBox.Enabled)
            {
                boldCheckBox.CheckState = BoolToCheckState(currentDisplayItem.Bold);
                italicCheckBox.CheckState = BoolToCheckState(currentDisplayItem.Italic);
                underlineCheckBox.CheckState = BoolToCheckState(currentDisplayItem.Underline);
            }
		}

		private void SaveDisplayItem(DisplayItem displayItem)
		{
			// Both colours are always written, but the font flags are written only when the item
			// has a font.
			displayItem.BackColor = backColorComboBox.Color;
			displayItem.ForeColor = foreColorComboBox.Color;
			if (displayItem.HasFont)
			{
				displayItem.Bold = CheckedStateToBool(boldCheckBox.CheckState);
				displayItem.Italic = CheckedStateToBool(italicCheckBox.CheckState);
				displayItem.Underline = CheckedStateToBool(underlineCheckBox.CheckState);
			}
		}

		private bool? CheckedStateToBool(CheckState state)
		{
			// Indeterminate, and any other state, maps to null, which means the item leaves that
			// font style unset; BoolToCheckState reverses the mapping.
			switch (state)
			{
				case CheckState.Checked:
					return true;
				case CheckState.Unchecked:
					return false;
				default:
					return null;
			}
		}

		private CheckState BoolToCheckState(bool? value)
		{
			if (!value.HasValue)
			{
				return CheckState.Indeterminate;
			}
			if (value.Value)
			{
				return CheckState.Checked;
			}
			return CheckState.Unchecked;
		}

		private void customForeColorButton_Click(object sender, EventArgs e)
		{
			// The dialog opens on the current colour, and cancelling leaves the combo box
			// unchanged.
			colorDialog.Color = foreColorComboBox.Color;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				foreColorComboBox.Color = colorDialog.Color;
			}
		}

		private void customBackColorButton_Click(object sender, EventArgs e)
		{
			colorDialog.Color = backColorComboBox.Color;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				backColorComboBox.Color = colorDialog.Color;
			}
		}

		private void useDefaultsButton_Click(object sender, EventArgs e)
		{
			ResetColorSettingsToDefault();
		}

		private void ResetColorSettingsToDefault()
		{
			// Every item returns to its defaults, but only the selected item's colour combo boxes
			// are refreshed to show them.
			object selected = elementsListBox.SelectedItem;
			foreach (DisplayItem item in elementsListBox.Items)
			{
				item.ResetSettings();
				if (object.ReferenceEquals(item, selected))
				{
					backColorComboBox.Color = item.BackColor;
					foreColorComboBox.Color = item.ForeColor;
				}
			}
		}
		#endregion

	    private void agreedCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            // Each status checkbox mirrors its value into the working copy as soon as it changes.
            tempSettings.MediaPlanStatuses[MediaPlanStatus.AGREED] = agreedCheckBox.Checked;
	    }

	    private void ApprovedCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.APPROVED] = ApprovedCheckBox.Checked;
	    }

	    private void BlockedCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.BLOCKED] = BlockedCheckBox.Checked;
	    }

	    private void ClosedCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.CLOSED] = ClosedCheckBox.Checked;
	    }

	    private void NoneCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.NONE] = NoneCheckBox.Checked;
	    }

	    private void ReservedCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.RESERVED] = ReservedCheckBox.Checked;
	    }

	    private void OnAirCheckBox_CheckedChanged(object sender, EventArgs e)
	    {
            tempSettings.MediaPlanStatuses[MediaPlanStatus.ON_AIR] = OnAirCheckBox.Checked;
	    }

		#region Вкладка "Действия мыши"

		private void removeMouseClickButton_Click(object sender, EventArgs e)
		{
			if (currentMouseActionItem == null ||
				mouseClicksListBox.SelectedIndex == -1)
			{
				return;
			}
			// The same index is removed from the model and from the list box; both are filled and
			// appended together, so their orders match.
			int index = mouseClicksListBox.SelectedIndex;
			currentMouseActionItem.Clicks.RemoveAt(index);
			mouseClicksListBox.Items.RemoveAt(index);
		}

		private void mouseActionsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A missing selection sets the current item to null, which the click handlers check
			// before recording anything.
			currentMouseActionItem = (mouseActionsListBox.SelectedIndex != -1) ?
				(MouseActionItem)mouseActionsListBox.Items[mouseActionsListBox.SelectedIndex] :
				null;

			mouseClicksListBox.Items.Clear();
			if (currentMouseActionItem != null)
			{
				foreach (MouseActionItemDetail detail in currentMouseActionItem.Clicks)
				{
					mouseClicksListBox.Items.Add(detail);
				}
			}
			// After clearing and refilling, the list has no selection, so the remove button
			// becomes disabled.
			removeMouseClickButton.Enabled = mouseClicksListBox.SelectedIndex != -1;
		}

		private void mouseClicksListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			removeMouseClickButton.Enabled = mouseClicksListBox.SelectedIndex != -1;
		}

		private void doubleClickTimer_Tick(object sender, EventArgs e)
		{
			// The system double-click time has passed with no second click, so the stored single
			// click is recorded now.
			doubleClickTimer.Stop();
			MouseActionItemDetail click = savedClick;
			savedClick = null;
			// The Contains check, which relies on MouseActionItemDetail's equality, keeps each
			// combination of button, modifiers and click kind in the list only once.
			if (!currentMouseActionItem.Clicks.Contains(click))
			{
				currentMouseActionItem.Clicks.Add(click);
				mouseClicksListBox.Items.Add(click);
			}
		}

		private void clickSensorLabel_MouseClick(object sender, MouseEventArgs e)
		{
			if (currentMouseActionItem == null)
			{
				return;
			}
			MouseActionItemDetail click =
				new MouseActionItemDetail(false, ModifierKeys, e.Button);
			// When double clicks are allowed, a single click is only held back in savedClick for
			// the system double-click time; if a double click arrives, the MouseDoubleClick
			// handler stops the timer, so the single click is never added.
			if (currentMouseActionItem.AllowDoubleClick)
			{
				doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
				doubleClickTimer.Start();
				savedClick = click;
			}
			else
			{
				if (!currentMouseActionItem.Clicks.Contains(click))
				{
					currentMouseActionItem.Clicks.Add(click);
					mouseClicksListBox.Items.Add(click);
				}
			}
		}

		private void clickSensorLabel_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (currentMouseActionItem == null)
			{
				return;
			}
			// Stopping the timer drops the single click held by clickSensorLabel_MouseClick, and
			// only the double-click variant is recorded.
			doubleClickTimer.Stop();
			MouseActionItemDetail click =
				new MouseActionItemDetail(true, ModifierKeys, e.Button);
			if (!currentMouseActionItem.Clicks.Contains(click))
			{
				currentMouseActionItem.Clicks.Add(click);
				mouseClicksListBox.Items.Add(click);
			}
		}
		#endregion

		private void LoadPossibleConflicts()
		{
			// When the working copy has no conflict list, the grid keeps its current source.
			if (tempSettings.ClosedDayPossibleConflicts == null)
			{
				return;
			}

			ConflictValue[] values = tempSettings.ClosedDayPossibleConflicts.ToArray();
			List<NamedConflictValue> namedValues = new List<NamedConflictValue>();

			foreach (ConflictValue value in values)
			{
				// Each stored value is wrapped with the same conflict and checked flag, so
				// okButton_Click can unwrap the grid rows into ConflictValue objects again.
				namedValues.Add(new NamedConflictValue(value.Conflict,
				                                       value.Checked));
			}

			dataGridPossibleConflicts.DataSource =
				new List<NamedConflictValue>(namedValues);
		}

		private void SetLogPathBtn_Click(object sender, EventArgs e)
		{
			// The browser opens at the current path; cancelling leaves the text unchanged.
			FolderBrowser.SelectedPath = CacheBookPath.Text;

			if (DialogResult.OK != FolderBrowser.ShowDialog())
				return;

			// A selected folder that no longer exists is reported, and the old path is kept.
			if (!Directory.Exists(FolderBrowser.SelectedPath))
			{
                MessageBox.Show(string.Format(Resources.Str_PathIsNotExist, FolderBrowser.SelectedPath),
					Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			CacheBookPath.Text = FolderBrowser.SelectedPath;
		}

        private void KeyboardEdit_OnKeyDown(object sender, KeyEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            if (dgv == null) return;
            var row =  dgv.CurrentRow;
            if (row == null) return;
            var shortcut = (MpShortcut)row.DataBoundItem;
            if (shortcut == null) return;

            // The whole KeyData, including modifier flags, is stored, so Ctrl+S is saved as
            // Keys.Control | Keys.S. InvalidateRow then repaints the row to show the new code.
            shortcut.ShortCutCode = (int) e.KeyData;
            dgv.InvalidateRow(row.Index);
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            var selectedItem = NetworksList.SelectedItem;

            // With no network selected the presets are left as they are; otherwise they are
            // refilled for the chosen network.
            if (selectedItem == null) return;

            var item = (Network) selectedItem;
            FillPresets(item);
        }
    }
}
