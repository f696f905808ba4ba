/*
 * Fills every tab of the options dialog when the dialog loads. Plain values, statuses and the
 * three checkable limit groups are read from settings. Colours, trailer styles and mouse actions
 * are bound by property name to tempSettings, a copy that is freshly loaded from storage. Report
 * templates, attributes, shortcuts, static blocks and spot show types are placed in lists or
 * copies that the grids edit. The report template handlers store the boxes' contents each time the
 * current row changes or something is pasted. SaveSpotTypesList writes the edited spot show types
 * back to the data accessor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using storm.controls;
using Wintellect.PowerCollections;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Loading of the options: OptionsForm_Load fills every tab from the settings (the reverse of
    /// okButton_Click), plus the template, paste and spot-type handlers the designer part wires.
    /// </summary>
    public partial class OptionsForm
    {
        /// <summary>Common options are global; local ones belong to this workplace.</summary>
        private enum OptionsScope { GLOBAL, LOCAL }

        private OptionsScope Scope
        {
            // The Common option maps to GLOBAL; every other option is treated as LOCAL.
            get { return CurrentOption == OptionType.Common ? OptionsScope.GLOBAL : OptionsScope.LOCAL; }
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            // tempSettings is read again from the data accessor on every load, so edits from an
            // earlier, cancelled session do not carry over.
            tempSettings = MediaPlannerComponentSettings.Load(component.DataAccessor, component.SettingsNode);

            currencyNameTextBox.Text = settings.CurrencyName;
            // The index is capped at the last item; for example, a stored value of 5 with three
            // items selects index 2. With an empty list the result is -1, which means no
            // selection.
            severalSpotsInBlockList.SelectedIndex = Math.Min((int)settings.SeveralSpotsInBlock, severalSpotsInBlockList.Items.Count - 1);
            // Captions are added only when the list is empty, so loading the form again does not
            // duplicate them.
            if (emptyPhLabelsList.Items.Count == 0) emptyPhLabelsList.Items.AddRange(new object[] { "Нет", "Да" });
            emptyPhLabelsList.SelectedIndex = Math.Min(settings.PhLabelsExists ? 1 : 0, emptyPhLabelsList.Items.Count - 1);
            useStaticSpotsInBlock.Checked = settings.UseStaticSpotsInBlockCheck;
            voiceRepeatCheckBox.Checked = settings.VoiceRepeatCheck.Enabled;
            simplifiedStateControlСheckBox.Checked = settings.SimplifiedMediaPlanStateCheck;
            disableEqualsMpNameСheckBox.Checked = settings.DisableEqualsMediaPlanNameCheck;
            oneClientConflictCheck.Checked = settings.OneClientConflictCheck;
            disallowAddSpotToOverflowBlockCheck.Checked = settings.DisallowAddSpotToOverflowBlock;
            // Each stored duration is shown divided by 1000; for example, 30000 shows as 30.
            defaultPhonogramDuration.Text = (settings.DefaultPhonogramDuration / 1000).ToString();
            defaultDirectInclusionDurationTextBox.Text = (settings.DefaultDirectInclusionDuration / 1000).ToString();
            defaultDurationInnerPhonogramTextBox.Text = (settings.DefaultInnerPhonogramDuration / 1000).ToString();
            defaultPeridDelayForBillTextBox.Text = settings.DefaultPeridDelayForBill.ToString();
            vatEnableCheckBox.Checked = settings.VatEnabled;
            vatValueTextBox.Text = settings.VatValue.ToString();
            // The VAT value box is editable only while VAT is enabled.
            vatValueTextBox.Enabled = settings.VatEnabled;
            EnableLogWriter.Checked = settings.LogbookEnableCheck;
            CacheBookPath.Text = settings.LogbookPath;
            SpotsViewStyleList.SelectedIndex = Math.Min(settings.AlphaIdentifierCheck ? 1 : 0, SpotsViewStyleList.Items.Count - 1);
            // NumericUpDown throws when Value is outside Minimum..Maximum, so the stored scale is
            // clamped first; for example, 15 with a maximum of 10 becomes 10.
            HorizontalGridScale.Value = Math.Max(HorizontalGridScale.Minimum, Math.Min(HorizontalGridScale.Maximum, (decimal)settings.HorizontalGridScaleValue));
            AutoNameGenerateCheckBox.Checked = settings.MediaplanNameAutoGenerate;
            BillAutoNameGenerateCheckBox.Checked = settings.BillNameAutoGenerate;
            ExtInfoForOccupationTimeCheckBox.Checked = settings.OccupationTimeExtendedInfo;
            ReportCatalogTextBox.Text = settings.ReportCatalog;
            openReportCheckBox.Checked = settings.AutoOpenReport;
            // Exactly one radio button ends up checked only if ReportSaveType holds one of these
            // three values.
            createNewReportRadioButton.Checked = settings.ReportSaveType == ReportSaveType.CreateNewReport;
            overrideReportRadioButton.Checked = settings.ReportSaveType == ReportSaveType.OverrideReport;
            askReportRadioButton.Checked = settings.ReportSaveType == ReportSaveType.SendQuestionReport;

            LoadStatuses();

            // Each limit check is bound to its group box and text box, so the same pairs can be
            // walked again when the values are saved.
            settingsBindings.Add(settings.LengthOverflowCheck, new Pair<CheckableGroupBox, TextBox>(lengthControlOverflowCheckableGroupBox, lengthControlOverflowTextBox));
            settingsBindings.Add(settings.NotEmptyBlockOverflowLenghtCheck, new Pair<CheckableGroupBox, TextBox>(notEmptyBlockOverflowCheckableGroupBox, notEmptyBlockOverflowLenghtTextBox));
            settingsBindings.Add(settings.VoiceRepeatCheck, new Pair<CheckableGroupBox, TextBox>(nonrepeatableIntervalCheckableGroupBox, nonrepeatableIntervalTextBox));
            foreach (var binding in settingsBindings)
                FillSettingGroupBox(binding.Key, binding.Value.First, binding.Value.Second);

            reportTemplates = new BindingList<ReportTemplate>(component.DataAccessor.GetReportTemplates());
            reportTemplatesGrid.DataSource = reportTemplates;
            // FillTemplates runs after the grid gets its data source, so the template boxes show
            // the current row.
            FillTemplates();

            LoadDisplayItems();
            mouseActionsListBox.Items.Clear();
            AddMouseAction("Отметить выход в эфир", "SetPhonogramReleasedClick");
            AddMouseAction("Отметить невыход в эфир", "SetPhonogramNotReleasedClick");

            // A missing list of conflict-checked attribute ids counts as empty, so every attribute
            // then starts with CheckConflicts off.
            var checkedAttributes = new List<int>(settings.CheckedAttributesConflicts != null ? settings.CheckedAttributesConflicts.ToArray() : new int[0]);
            attributesList.Clear();
            foreach (PhonogramAttribute attribute in component.DataAccessor.GetAttributes())
                attributesList.Add(new PhonogramAttributeInfo(attribute) { CheckConflicts = checkedAttributes.Contains(attribute.Id) });
            LoadPossibleConflicts();

            var shortcuts = new List<MpShortcut>();
            // The grid is bound to the objects CreateCopy returns rather than to those in
            // settings.ShortCuts.
            foreach (MpShortcut shortcut in settings.ShortCuts.ToArray()) shortcuts.Add(shortcut.CreateCopy());
            ShortcutsDataGrid.DataSource = shortcuts;

            Networks = component.DataAccessor.GetNetworks();
            PresetsList = settings.RegionItems != null ? new List<RegionItem>(settings.RegionItems.ToArray()) : new List<RegionItem>();
            var staticBlocks = new List<StaticBlock>();
            var storedBlocks = new List<StaticBlock>(settings.StaticSpotsInBlock != null ? settings.StaticSpotsInBlock.ToArray() : new StaticBlock[0]);
            // Every network gets one row: a network with a stored block reuses it, and one without
            // gets a new block. Blocks stored for networks that are no longer returned are dropped
            // from the grid.
            foreach (Network network in Networks)
            {
                StaticBlock block = storedBlocks.Find(b => b.NetworkId == network.Id) ?? new StaticBlock(network);
                // The name always comes from the current network, so a renamed network shows its
                // new name.
                block.NetworkName = network.Name;
                staticBlocks.Add(block);
            }
            SheduleServiceDataGrid.DataSource = staticBlocks;
            NetworksList.DataSource = new List<Network>(Networks);

            LoadPaymentWaysList();
            // A copy of the component's list is passed, so adding or removing rows leaves
            // component.SpotShowTypes alone until SaveSpotTypesList replaces it.
            UpdateSpotTypesList(new List<SpotShowType>(component.SpotShowTypes ?? new List<SpotShowType>()));
        }

        /// <summary>
        /// Each check box reads one status from one of three maps: statuses in use, read-only
        /// statuses and statuses counted in the balance. Only four statuses are offered in the
        /// read-only map.
        /// </summary>
        private void LoadStatuses()
        {
            agreedCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.AGREED];
            ApprovedCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.APPROVED];
            BlockedCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.BLOCKED];
            ClosedCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.CLOSED];
            NoneCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.NONE];
            ReservedCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.RESERVED];
            OnAirCheckBox.Checked = settings.MediaPlanStatuses[MediaPlanStatus.ON_AIR];
            ApprovedForReadingCheckBox.Checked = settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.APPROVED];
            BlockedForReadingCheckBox.Checked = settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.BLOCKED];
            ReservedForReadingCheckBox.Checked = settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.RESERVED];
            OnAirForReadingCheckBox.Checked = settings.MediaPlanReadOnlyStatuses[MediaPlanStatus.ON_AIR];
            NoneForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.NONE];
            AgreedForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.AGREED];
            ApprovedForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.APPROVED];
            ReservedForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.RESERVED];
            OnAirForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.ON_AIR];
            BlockedForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.BLOCKED];
            ClosedForBalanceCheckBox.Checked = settings.MediaPlanCalculateBalanceStatuses[MediaPlanStatus.CLOSED];
        }

        /// <summary>
        /// The colour tab edits the copies in tempSettings that okButton_Click writes back.
        /// </summary>
        private void LoadDisplayItems()
        {
            elementsListBox.Items.Clear();
            // Column 0 is the name of a tempSettings property and column 1 is the caption in the
            // list; the name is passed as a string, so it must match the property name exactly.
            string[,] colours =
            {
                { "FullCellColor", "Заполненный блок" }, { "FullCellOutlineColor", "Рамка заполненного блока" },
                { "PartialCellColor", "Частично заполненный блок" }, { "WeekendCellColor", "Выходной день" },
                { "ClosedDayCellColor", "Закрытый день" }, { "EmptyCellColor", "Пустой блок" },
                { "DisabledCellColor", "Недоступный блок" }, { "ConflictColor", "Конфликт" },
                { "ConflictVerticalSectionColor", "Конфликт в вертикальной сетке" }, { "ConflictVerticalSectionBackColor", "Фон конфликта в вертикальной сетке" },
                { "CommaColor", "Разделитель роликов" }, { "ManagerVersionColor", "Версия менеджера" },
                { "TrafficManagerVersionColor", "Версия трафик-менеджера" }, { "FirstInBlockCellColor", "Первый в блоке" },
                { "SecondInBlockCellColor", "Второй в блоке" }, { "ThirdInBlockkCellColor", "Третий в блоке" },
                { "LastInBlockCellColor", "Последний в блоке" }
            };
            for (int i = 0; i < colours.GetLength(0); i++)
            {
                var item = new StdDisplayItem { Name = colours[i, 1] };
                item.BindBackColor(tempSettings, colours[i, 0]);
                elementsListBox.Items.Add(item);
            }
            string[,] styles =
            {
                { "ReleasedTrailerStyle", "Вышедший ролик" }, { "NotReleasedTrailerStyle", "Невышедший ролик" },
                { "BonusReleaseStyle", "Бонусный ролик" }, { "MediaPlanSpotsInTimeStateStyle", "Ролик в сроке" }
            };
            // Style items are added after the colours, so the list holds every colour first and
            // then every style.
            for (int i = 0; i < styles.GetLength(0); i++)
            {
                var item = new TrailerDisplayItem { Name = styles[i, 1] };
                item.BindToProperty(tempSettings, styles[i, 0]);
                elementsListBox.Items.Add(item);
            }
            // OK saves the item on screen, so one is always selected.
            elementsListBox.SelectedIndex = 0;
        }

        private void AddMouseAction(string name, string property)
        {
            var item = new MouseClickActionItem(name);
            // The action is bound by property name to tempSettings, like the colour items.
            item.BindToProperty(tempSettings, property);
            mouseActionsListBox.Items.Add(item);
        }

        #region Шаблоны отчетов
        private void reportTemplatesGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // Saving comes before filling, so whatever the template boxes hold is stored before
            // they are refilled for the newly current row.
            SaveTemplates();
            FillTemplates();
        }

        /// <summary>
        /// A change of the active application shows that application's templates.
        /// </summary>
        private void reportTemplatesGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the header row, which is ignored.
            if (e.RowIndex >= 0) FillTemplates();
        }

        private void reportTemplatesGrid_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            SaveTemplates();
        }

        private void pasteFileButton_Click(object sender, EventArgs e)
        {
            TextBox box = GetCurrentTemplateBox();
            if (box == null) return;
            OpenFileDialog dialog = GetCurrentTemplateOpenFileDialog();
            // Cancelling the file dialog leaves the box unchanged.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            // The whole file replaces the box's text and is stored at once, without waiting for a
            // row change.
            box.Text = File.ReadAllText(dialog.FileName);
            SaveTemplates();
        }

        private void pasteClipboardButton_Click(object sender, EventArgs e)
        {
            TextBox box = GetCurrentTemplateBox();
            // Nothing happens when no template box is current or the clipboard holds no text, so a
            // box is never overwritten with nothing.
            if (box == null || !Clipboard.ContainsText()) return;
            box.Text = Clipboard.GetText();
            SaveTemplates();
        }
        #endregion

        #region Типы показа роликов
        private void UpdateSpotTypesList(List<SpotShowType> spotShowTypes)
        {
            SpotShowTypesList = spotShowTypes;
            // List.Sort uses the default comparer, so SpotShowType must be comparable or the sort
            // throws.
            SpotShowTypesList.Sort();
            // Clearing the data source first makes the grid rebind to the new BindingList.
            SpotTypesDataGridView.DataSource = null;
            SpotTypesDataGridView.DataSource = new BindingList<SpotShowType>(SpotShowTypesList);
        }

        /// <summary>
        /// Stores the edited spot show types: new ones are added, changed ones updated and the
        /// removed ones deleted; the component then uses the edited list.
        /// </summary>
        private void SaveSpotTypesList()
        {
            // The stored types are read before any new type is added, so a newly added type can
            // never match the delete loop.
            var stored = component.DataAccessor.GetSpotShowTypes();
            foreach (SpotShowType type in SpotShowTypesList)
            {
                if (type.IsNew()) type.Id = component.DataAccessor.AddSpotType(type);
                else component.DataAccessor.UpdateSpotType(type);
            }
            // A stored type whose id is missing from the edited list is deleted; for example,
            // stored ids {1,2,3} and edited ids {1,3,new} add the new type, update 1 and 3, and
            // delete 2.
            foreach (SpotShowType type in stored)
                if (!SpotShowTypesList.Exists(t => t.Id == type.Id)) component.DataAccessor.DeleteSpotType(type);
            component.SpotShowTypes = new List<SpotShowType>(SpotShowTypesList);
        }
        #endregion
    }
}
