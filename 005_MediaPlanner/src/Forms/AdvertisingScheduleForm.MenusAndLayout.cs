/*
 * Builds the schedule window's two grid context menus, records which menu entries each
 * availability state allows, rebuilds the whole form for a chosen date, and restores or stores the
 * window layout in the component's settings node. Both menu builders turn
 * CurrentComponent.Settings.ShortCuts into menu items, skipping an exclusion list that grows when
 * the block-management permission check fails. Each item carries a copy of its shortcut bound to
 * ShortcutId, and a fixed set of copy, paste and mediaplan items tagged with AdditionalMenuItems
 * values is added after it. RebuildFormAndUpdateData reloads mediaplans and spots, replaces the
 * grid view, then builds the horizontal grid before the vertical one, because the vertical grid's
 * size comes from the horizontal column for the current date. LoadLayout and SaveLayout read and
 * write the same settings keys, so a key renamed in one must be renamed in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;
using Sys = Solrovan.Sys;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Окно расписания рекламных блоков
    /// </summary>
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        /// <summary>
        /// Строит контекстное меню горизонтальной таблицы
        /// </summary>
        private void FillHorizontaGridContextMenu()
        {
            // Shortcut types that never become items in the horizontal menu; the order of the
            // resulting menu follows Settings.ShortCuts, not this list.
            var keys = new List<ShortCutType>(
                new[]
                    {
                        ShortCutType.HorizontalGridAddBlock,
                        ShortCutType.HorizontalGridBlockUndefined,
                        ShortCutType.HorizontalGridBlockNews,
                        ShortCutType.HorizontalGridBlockMusic,
                        ShortCutType.HorizontalGridBlockShow,
                        ShortCutType.None
                    });

            // When the permission check returns false, the advertisement-block and block-delete
            // commands are also excluded, so users without that right do not see them at all.
            if (!CurrentComponent.CheckPermission(Sys.RIGHTS.SCHEDULE_MANAGES_ADVERTISMENT_BLOCKS, true))
            {
                // Adding to keys here only hides the two commands; nothing else in this method
                // depends on the permission.
                keys.Add(ShortCutType.HorizontalGridBlockAdvertisement);
                keys.Add(ShortCutType.HorizontalGridBlockDelete);
            }

            // The menu is rebuilt from scratch on every call, so all items from a previous build,
            // including the Position submenu and the paste items, are dropped first.
            HorizontalGridContextMenu.Items.Clear();

            var menuItems = new List<MpShortcut>(CurrentComponent.Settings.ShortCuts.ToArray());

            // Items go into the menu in the order the settings list holds them, each one unless
            // its type is in keys.
            foreach(var menuItem in menuItems)
            {
                // если ключ не указан в списке, то, то добавляем в контекстное меню
                if(keys.Contains(menuItem.ShortCutType) == false)
                {
                    // если флаг - элемент - 'разделитель'
                    if(menuItem.ShortCutType == ShortCutType.Separator)
                    {
                        // A Separator entry adds a ToolStripSeparator here, and the code below
                        // still builds a menu item for that same entry.
                        HorizontalGridContextMenu.Items.Add(new ToolStripSeparator());
                    }

                    // The item's Name is the enum name of its shortcut type, which lets later code
                    // find it through the Items string indexer. ShortcutKeyDisplayString only
                    // shows the key text and does not bind the key itself.
                    var newMenuItem = new ToolStripMenuItem(menuItem.Description)
                                        {
                                            Name = menuItem.ShortCutType.ToString(),
                                            ShortcutKeyDisplayString = menuItem.ShortCut
                                        };

                    // т.к. контекстное меню используется только однажды при создании расписания, то в качестве ShortCutTargetID сойдет любой идентификатор,
                    // за коротким клочем которого будет следить MpShortcutManager. Пример - StatusForm:_ShortcutID
                    var shc = menuItem.CreateCopy();
                    {
                        // The copy, not the shared settings shortcut, gets ShortCutObjectId, so
                        // the entry in CurrentComponent.Settings.ShortCuts keeps its own target
                        // id.
                        shc.ShortCutObjectId = ShortcutId;
                    }
                    // CallEvent receives the item as sender and can read the bound shortcut copy
                    // back from Tag.
                    newMenuItem.Tag = shc;
                    // Horizontal grid items route to CallEvent, while the vertical menu uses
                    // VerticalGridCallEvent for the same shortcut list.
                    newMenuItem.Click += CallEvent;

                    // если это команда позиционирования ролика, то добавляем в соответствующий сабменю
                    if(menuItem.ShortCutType >= ShortCutType.HPos1 && menuItem.ShortCutType <= ShortCutType.HBlock)
                    {
                        // The range check depends on the enum declaration order: every
                        // ShortCutType whose value lies between HPos1 and HBlock, both included,
                        // counts as a positioning command. The lookup goes by Name and yields null
                        // until the submenu exists.
                        var positionCap = HorizontalGridContextMenu.Items["Position"] as ToolStripMenuItem;
                                             
                        // The first positioning command creates the submenu, so the submenu sits
                        // where that first command falls in the settings order; later positioning
                        // commands only add to its dropdown.
                        if(positionCap == null)
                        {
                            // создаем сабменю "Позиционирование ролика"
                            positionCap = new ToolStripMenuItem(Resources.Str_SpotPositioning) { Name = "Position", Tag = AdditionalMenuItems.PositionCap };
                            // Name "Position" is the key the lookup above uses, and the
                            // PositionCap tag is how the availability lists in
                            // FillAvailableMenuItemsState refer to this submenu.
                            HorizontalGridContextMenu.Items.Add(positionCap);
                        }

                        // Positioning commands appear only inside the submenu, never at the top
                        // level of the menu.
                        positionCap.DropDownItems.Add(newMenuItem);
                    }
                    else
                    {
                        // иначе просто добавляем в меню
                        HorizontalGridContextMenu.Items.Add(newMenuItem);
                    }
                }
            }

            // Fixed items follow every settings-driven entry, after one separator.
            HorizontalGridContextMenu.Items.Add(new ToolStripSeparator());

            // The item is kept in the CopyHGSpots field so it stays reachable after the menu is
            // built; the displayed keys are text only.
            CopyHGSpots = new ToolStripMenuItem(Resources.Str_Context_CopySpots) { ShortcutKeyDisplayString = "Ctrl + C, Ctrl + Insert" };
            CopyHGSpots.Click += CopySpots_Click;
            CopyHGSpots.Tag = AdditionalMenuItems.CopySpots;
            HorizontalGridContextMenu.Items.Add(CopyHGSpots);

            // The append variant has no key text and no Tag; only its parent Paste item is tagged
            // PasteSpot.
            PasteWithAppend = new ToolStripMenuItem(Resources.Str_Context_PasteSpotsWithAppend);
            PasteWithAppend.Click += PasteWithAppend_Click;

            // The rewrite variant is the one labelled with the paste keys.
            PasteWithRewrite = new ToolStripMenuItem(Resources.Str_Context_PasteSpotsWithRewrite) { ShortcutKeyDisplayString = "Ctrl + V, Shift + Insert" };
            PasteWithRewrite.Click += PasteWithRewrite_Click;

            // The collection initializer adds both paste variants to the submenu's DropDownItems,
            // rewrite first, so they are reachable only through this Paste item.
            var pasteSpots = new ToolStripMenuItem(Resources.Str_Context_PasteSpots)
                             {
                                 Name = "Paste",
                                 Tag = AdditionalMenuItems.PasteSpot,
                                 DropDownItems = 
                                 {
                                     PasteWithRewrite, 
                                     PasteWithAppend 
                                 }
                             };
            // Paste is the last item of the horizontal menu.
            HorizontalGridContextMenu.Items.Add(pasteSpots);
        }

        /// <summary>
        /// Строит контекстное меню вертикальной таблицы
        /// </summary>
        private void FillVerticalGridContextMenu()
        {
            // Same exclusions as the horizontal menu, plus SpotProperties, SpotOpenMediaplan and
            // SpotSelectMediaplan, so those commands come only from the dedicated items added
            // after the loop.
            var keys = new List<ShortCutType>(
                new[]
                    {
                        ShortCutType.HorizontalGridAddBlock,
                        ShortCutType.HorizontalGridBlockUndefined,
                        ShortCutType.HorizontalGridBlockNews,
                        ShortCutType.HorizontalGridBlockMusic,
                        ShortCutType.HorizontalGridBlockShow,
                        ShortCutType.None,
                        ShortCutType.SpotProperties,
                        ShortCutType.SpotOpenMediaplan,
                        ShortCutType.SpotSelectMediaplan,
                    });

            // Same permission rule as the horizontal menu: a false result hides the
            // advertisement-block and block-delete commands.
            if (!CurrentComponent.CheckPermission(Sys.RIGHTS.SCHEDULE_MANAGES_ADVERTISMENT_BLOCKS, true)) 
            {
                keys.Add(ShortCutType.HorizontalGridBlockAdvertisement);
                keys.Add(ShortCutType.HorizontalGridBlockDelete);
            }

            // Rebuilt from scratch on every call, like the horizontal menu.
            VerticalGridContextMenu.Items.Clear();

            // The loop below matches the horizontal builder step for step; only the target menu
            // and the click handler differ.
            var menuItems = new List<MpShortcut>(CurrentComponent.Settings.ShortCuts.ToArray());
            foreach(var menuItem in menuItems)
            {
                // если ключ не указан в списке, то, то добавляем в контекстное меню
                if(keys.Contains(menuItem.ShortCutType) == false)
                {
                    // если флаг - элемент - 'разделитель'
                    if(menuItem.ShortCutType == ShortCutType.Separator)
                    {
                        // As in the horizontal menu, a Separator entry adds a ToolStripSeparator
                        // and still gets a menu item built below.
                        VerticalGridContextMenu.Items.Add(new ToolStripSeparator());
                    }

                    var newMenuItem = new ToolStripMenuItem(menuItem.Description)
                                        {
                                            Name = menuItem.ShortCutType.ToString(),
                                            ShortcutKeyDisplayString = menuItem.ShortCut
                                        };

                    // т.к. контекстное меню используется только однажды при создании расписания, то в качестве ShortCutTargetID сойдет любой идентификатор,
                    // за коротким клочем которого будет следить MpShortcutManager. Пример - StatusForm:_ShortcutID
                    var shc = menuItem.CreateCopy();
                    {
                        // Binds the copy to this form's ShortcutId and leaves the settings entry
                        // unchanged.
                        shc.ShortCutObjectId = ShortcutId;
                    }
                    newMenuItem.Tag = shc;
                    // Vertical grid items route to VerticalGridCallEvent rather than CallEvent.
                    newMenuItem.Click += VerticalGridCallEvent;

                    // если это команда позиционирования ролика, то добавляем в соответствующий сабменю
                    if (menuItem.ShortCutType >= ShortCutType.HPos1 && menuItem.ShortCutType <= ShortCutType.HBlock)
                    {
                        // The Position submenu is looked up per menu, so each grid's context menu
                        // holds its own submenu instance.
                        var positionCap = VerticalGridContextMenu.Items["Position"] as ToolStripMenuItem;

                        if (positionCap == null)
                        {
                            // создаем сабменю "Позиционирование ролика"
                            positionCap = new ToolStripMenuItem(Resources.Str_SpotPositioning) { Name = "Position", Tag = AdditionalMenuItems.PositionCap };
                            VerticalGridContextMenu.Items.Add(positionCap);
                        }

                        positionCap.DropDownItems.Add(newMenuItem);
                    }
                    else
                    {
                        // иначе просто добавляем в меню
                        VerticalGridContextMenu.Items.Add(newMenuItem);
                    }
                }
            }

            // The dedicated mediaplan items and the copy and paste items come after the
            // settings-driven entries.
            VerticalGridContextMenu.Items.Add(new ToolStripSeparator());

            // Stored in a field and tagged SpotProperties, which is how the availability lists
            // name it, since it carries no MpShortcut.
            SpotProperty = new ToolStripMenuItem(Resources.Str_SpotProperties)
                           {
                               ShortcutKeyDisplayString = "Ctrl + Shift + P",
                               Tag = AdditionalMenuItems.SpotProperties
                           };
            SpotProperty.Click += SpotProperty_Click;
            VerticalGridContextMenu.Items.Add(SpotProperty);

            // Tagged OpenMediaplan to match the availability lists in FillAvailableMenuItemsState.
            OpenMediaplanItem = new ToolStripMenuItem(Resources.Str_OpenMediaplan)
                                {
                                    ShortcutKeyDisplayString = "Ctrl + Shift + O",
                                    Tag = AdditionalMenuItems.OpenMediaplan
                                };
            OpenMediaplanItem.Click += OpenMediaplanItem_Click;
            VerticalGridContextMenu.Items.Add(OpenMediaplanItem);

            // Tagged SelectMediaplan; the Read, Write and MultWrite lists all include this tag.
            SelectMediaplanItem = new ToolStripMenuItem(Resources.Str_SelectMediaplan)
                                    {
                                        ShortcutKeyDisplayString = "Ctrl + Shift + S",
                                        Tag = AdditionalMenuItems.SelectMediaplan
                                    };
            SelectMediaplanItem.Click += SelectMediaplan_Click;
            VerticalGridContextMenu.Items.Add(SelectMediaplanItem);

            VerticalGridContextMenu.Items.Add(new ToolStripSeparator());

            // Separate field and handler from the horizontal copy item, with the same CopySpots
            // tag, so one availability entry covers both menus.
            CopyVGSpots = new ToolStripMenuItem(Resources.Str_Context_CopySpots) { ShortcutKeyDisplayString = "Ctrl + C, Ctrl + Insert" };
            CopyVGSpots.Click += CopyVGSpots_Click;
            CopyVGSpots.Tag = AdditionalMenuItems.CopySpots;
            VerticalGridContextMenu.Items.Add(CopyVGSpots);

            // The vertical menu has a single paste item with no append or rewrite choice; it
            // carries the PasteSpot tag.
            PasteVGSpots = new ToolStripMenuItem(Resources.Str_Context_PasteSpots) { ShortcutKeyDisplayString = "Ctrl + V, Shift + Insert" };
            PasteVGSpots.Click += PasteVGSpots_Click;
            PasteVGSpots.Tag = AdditionalMenuItems.PasteSpot;
            VerticalGridContextMenu.Items.Add(PasteVGSpots);

        }

        /// <summary>
        /// Заполняет словарь доступных меню в соответствии с текущими правами
        /// </summary>
        private void FillAvailableMenuItemsState()
        {
            // Each state maps to a list that mixes boxed ShortCutType and AdditionalMenuItems
            // values, so a lookup must use a value of the right enum type: a boxed value of one
            // enum never equals a boxed value of the other. Addition allows Escape, the properties
            // and open commands, and paste.
            var items = new object[]
                            {
                                ShortCutType.Escape,
                                ShortCutType.SpotProperties,
                                ShortCutType.SpotOpenMediaplan,
                                AdditionalMenuItems.PasteSpot
                            };
            // Only the Addition state lists AdditionalMenuItems.PasteSpot; none of the other three
            // states allows paste.
            menuItemsAvailable[MenuItemsAvailableState.Addition] = new List<object>(items);

            // Read allows copying and viewing properties or opening the mediaplan, but no editing,
            // moving, deleting or positioning.
            items = new object[]
                        {
                            ShortCutType.SpotCopy,
                            ShortCutType.SpotProperties,
                            ShortCutType.SpotOpenMediaplan,
                            AdditionalMenuItems.OpenMediaplan,
                            AdditionalMenuItems.SelectMediaplan,
                            AdditionalMenuItems.SpotProperties
                        };
            // Read holds ShortCutType.SpotCopy but not AdditionalMenuItems.CopySpots, so the copy
            // command and the fixed copy item are governed separately.
            menuItemsAvailable[MenuItemsAvailableState.Read] = new List<object>(items);
            
            // Write is the fullest state: edit, select mediaplan, delete, move, block commands,
            // all positioning commands HPos1 to HBlock with their PositionCap submenu, and the
            // fixed copy and mediaplan items.
            items = new object[]
                        {
                            ShortCutType.SpotEdit,
                            ShortCutType.SpotSelectMediaplan,
                            ShortCutType.SpotCopy,
                            ShortCutType.Separator,
                            ShortCutType.SpotDelete,
                            ShortCutType.SpotMove,
                            ShortCutType.HorizontalGridBlockAdvertisement,
                            ShortCutType.HorizontalGridBlockDelete,
                            ShortCutType.HPos1,
                            ShortCutType.HPos2,
                            ShortCutType.HPos3,
                            ShortCutType.HPos4,
                            ShortCutType.HPos5,
                            ShortCutType.HBlock,
                            ShortCutType.SpotProperties,
                            ShortCutType.SpotOpenMediaplan,
                            AdditionalMenuItems.CopySpots,
                            AdditionalMenuItems.OpenMediaplan,
                            AdditionalMenuItems.SelectMediaplan,
                            AdditionalMenuItems.SpotProperties,
                            AdditionalMenuItems.PositionCap
                        };
            // Assigning through the indexer replaces whatever list the state held before.
            menuItemsAvailable[MenuItemsAvailableState.Write] = new List<object>(items);

            // MultWrite is Write without SpotEdit, SpotSelectMediaplan and
            // AdditionalMenuItems.CopySpots; everything else in Write is kept.
            items = new object[]
                        {
                            ShortCutType.SpotCopy,
                            ShortCutType.Separator,
                            ShortCutType.SpotDelete,
                            ShortCutType.SpotMove,
                            ShortCutType.HorizontalGridBlockAdvertisement,
                            ShortCutType.HorizontalGridBlockDelete,
                            ShortCutType.HPos1,
                            ShortCutType.HPos2,
                            ShortCutType.HPos3,
                            ShortCutType.HPos4,
                            ShortCutType.HPos5,
                            ShortCutType.HBlock,
                            ShortCutType.SpotProperties,
                            ShortCutType.SpotOpenMediaplan,
                            AdditionalMenuItems.OpenMediaplan,
                            AdditionalMenuItems.SelectMediaplan,
                            AdditionalMenuItems.SpotProperties,
                            AdditionalMenuItems.PositionCap
                        };
            // The four states set here are Addition, Read, Write and MultWrite.
            menuItemsAvailable[MenuItemsAvailableState.MultWrite] = new List<object>(items);
        }

        /// <summary>
        /// Перестраивает форму в соответствие с выбранной датой и рекламной сетки
        /// </summary>
        /// <param name="currentDate"></param>
        private void RebuildFormAndUpdateData(DateTime currentDate)
        {
            // Если нет рекламной сетки или расписания, то ничего не делаем
            if (AdvertisingNetwork == null || AdvertisingSchedule == null)
            {
                // Returning here leaves every control, flag and the old grid view exactly as they
                // were.
                return;
            }

            // Vertical grid toolbar buttons are disabled at the start of the rebuild and are not
            // re-enabled in this method.
            EnableVerticalGridToolStripButtons(false);

            // Сбрасываем признак наличия изменений
            IndicateChanges(false);

            // Raised for the span of the rebuild and lowered only as the last step of this method.
            RebuildProcessData = true;

            // Shows the network and schedule names as they are when the rebuild starts.
            NetworkNameTextbox.Text = AdvertisingNetwork.Name;
            ScheduleNameTextbox.Text = AdvertisingSchedule.Name;

            //получаем кол-во дней, которые будем грузить
            int days = DaysCount;

            // Устанавливаем дату конца расписания
            AdvertisingDateEnd = AdvertisingDateBegin + TimeSpan.FromDays(days);

            // Mediaplans are unlocked before the list is reloaded and locked again only if
            // CheckMediaplansOnloaded reports a loaded one.
            UnlockMediaplans();

            // Загружаем и отображаем список медиапланов в гриде
            LoadMediaplansGrid();
            
            // если какой-то медиаплан загружен, то блокируем список
            if (CheckMediaplansOnloaded())
            {
                LockMediaplans();
            }

            // Clearing the selection follows the lock step; the spot load on the next line then
            // depends on what GetSelectedMediaPlan returns.
            AdvertisingMediaplansGrid.ClearSelection();
  
            // т.к. во время построения МП синхронизируются, то необходимо загрузить споты выбранного мп заново
            LoadMediaplanSpots(GetSelectedMediaPlan(), OnlySelectedMediaplanSpots);

            // строим сетку на основе расписания и вывешенных блоков
            var grid = new MediaGrid(CurrentComponent, AdvertisingNetwork) { Schedule = AdvertisingSchedule };
            // The new MediaGrid starts from an empty block set before the grid view is built on
            // it.
            grid.ClearBlocks();

            //если сетка построена, отписываемся от ивентов
            if (advertisingGridView != null)
            {
                // The old view is unsubscribed before it is replaced, so its BlockChanged no
                // longer reaches this form.
                advertisingGridView.BlockChanged -= OnGridViewBlockChanged;
            }

            // The view covers AdvertisingDateBegin up to the AdvertisingDateEnd computed above;
            // the trailing 1 is passed as it stands.
            advertisingGridView = new AdvertisingGridView(this, grid, AdvertisingDateBegin, AdvertisingDateEnd, 1);
            advertisingGridView.BlockChanged += OnGridViewBlockChanged;

            // Closed days are fetched for the current network on each rebuild.
            advertisingGridView.ClosedDays = CurrentComponent.DataAccessor.GetClosedDays(AdvertisingNetwork.Id);

            // The new view needs the status filters again; they are reapplied from the four
            // toolbar buttons' current states.
            UpdateMediaPlansGridFilter(MediaPlanStatus.Reserved, armourMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Approved, approveMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.ToAir, airMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Blocked, blockedMpBtnFilter.Checked);

            //выставляем проверяемые атрибуты
            advertisingGridView.ClearCheckedAttributes();
            // The attribute list is cleared first, so with no configured attributes the view
            // checks none.
            if(CurrentComponent.Settings.CheckedAttributesConflicts != null)
            {
                advertisingGridView.AddCheckedAttributesIds(CurrentComponent.Settings.CheckedAttributesConflicts);
            }

            //задаем состояние блоков в вертикальном грид-вью 
            SetCurrentOccupationStateToGridView();

            //строим сетку горизонтальную 
            CreateHorizontalGrid(AdvertisingDateBegin, days);
            //расчитываем максимальное количество спотов
            int maxSpotsOnBlock = advertisingGridView.GetMaxSpotsCountInColumn(GetGridBlockIndexByDate(currentDate));
            //строим сетку вертикальную
            CreateVerticalGrid(maxSpotsOnBlock);

            // The horizontal grid must exist first: the column index for currentDate comes from
            // it, and the largest spot count in that column sets the vertical grid's size before
            // LoadGrid fills both.
            LoadGrid(currentDate, days, maxSpotsOnBlock);

            //видимость ячеек расчитывается во вспомогательном грид-вью, но там можно пересчитать вермя блоков, если
            // аттрибуты еще не прогружены.
            //идем альтернативным путем. перестраиваем сетку 
            VisibleCellsByFilters();

            // Selection is restored only after VisibleCellsByFilters has applied the filters to
            // the loaded grids.
            SetGridSelection();

            // The three grids are invalidated so they repaint with the rebuilt data.
            AdvertisingMediaplansGrid.Invalidate();

            HorizontalGrid.Invalidate();
            VerticalGrid.Invalidate();

            // The conflict check starts only once the grids are filled and repainted.
            StartVerticalGridChecker();

            // Not reached if any step above throws, in which case RebuildProcessData stays true.
            RebuildProcessData = false;
        }

        /// <summary>
        /// Создает задачу на проверку конфликтов в грид блоках, если это необходимо
        /// </summary>
        private void StartVerticalGridChecker()
        {
            // Previous conflicts are cleared on every call, even when no new check is started.
            verticalGridChecker.ResetConflicts();
            
            // если нужно вывести конфликты, то запускаем задачу
            if (GridBlockConflicts.IsConflictVisible(CurrentComponent.Settings.VisibleConflicts, Conflicts.ConflictsTimeOperdrive))
            {
                // The check runs only when the settings make the time-overdrive conflict visible.
                verticalGridChecker.StartCheck();
            }
        }

        /// <summary>
        /// Устанавливает признак наличия изменений в расписании
        /// </summary>
        /// <param name="value"></param>
        private void IndicateChanges(bool value)
        {
            // ContainsChanges and the Apply button are always set together, so Apply is enabled
            // exactly when changes are flagged.
            ContainsChanges = value;
            ApplyBtn.Enabled = value;
        }

        /// <summary>
        /// Загружает настройки формы
        /// </summary>
        private void LoadLayout()
        {
            // Shared keys take the form "<SettingsPath>\<name>"; window-related keys add the
            // logged-in user's id as a middle segment, so each user keeps their own size, splitter
            // and column layout.
            string parametersFoldeName = SettingsPath;
            var settingsNode = CurrentComponent.SettingsNode;
            // An early return keeps the designer defaults and also skips adding the conflicts
            // column and loading the grid filter state below.
            if (settingsNode == null) return;

            // Formatting an enum inserts its name, so this key ends in "Advertisement". SaveLayout
            // writes 1 or 0 under it, and Convert.ToBoolean reads a numeric nonzero as true.
            object val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Advertisement));
            if (val != null)
            {
                // A missing key leaves each block-type button in its designer state.
                advertisingBlocksBtn.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Music));
            if (val != null)
            {
                musicBlocksBtn.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.News));
            if (val != null)
            {
                newsBlocksBtn.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Show));
            if (val != null)
            {
                showBlocksBtn.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Undefined));
            if (val != null)
            {
                untypedBlocksBtn.Checked = Convert.ToBoolean(val);
            }


            // Unlike the block buttons, a missing status key sets an explicit default: ToAir shows
            // by default, Reserved, Approved and Blocked do not.
            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Reserved));
            armourMpBtnFilter.Checked = (val != null) ? Convert.ToBoolean(val) : false;

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Approved));
            approveMpBtnFilter.Checked = (val != null) ? Convert.ToBoolean(val) : false;

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.ToAir));
            // With no saved ToAir value, the ToAir filter is turned on.
            airMpBtnFilter.Checked = (val != null) ? Convert.ToBoolean(val) : true;

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Blocked));
            blockedMpBtnFilter.Checked = (val != null) ? Convert.ToBoolean(val) : false;

            // Filters are applied right after the buttons are set, so the mediaplan grid matches
            // the restored states.
            UpdateMediaPlansGridFilter(MediaPlanStatus.Reserved, armourMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Approved, approveMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.ToAir, airMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Blocked, blockedMpBtnFilter.Checked);

            // A missing key leaves the button as it is.
            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, "onlyFilledRows"));
            if (val != null)
            {
                onlyFilledRowsBtn.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, "showOnlyConflicts"));
            if (val != null)
            {
                showConflictButton.Checked = Convert.ToBoolean(val);
            }

            // выставляем настройку фильтрации спотов выбранного медиаплана
            val = settingsNode.GetValue("{0}\\{1}".FormatWith(parametersFoldeName, "showOnlySelectedMediaplanSpots"));
            if (val != null)
            {
                // The chained assignment sets both the filter button and the
                // OnlySelectedMediaplanSpots property to the same stored value.
                OnlySelectedMediaplanSpots = filterSpotsButton.Checked = Convert.ToBoolean(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, "StatusFiltersToolStripMenuItem"));
            if (val != null)
            {
                // The filter panels are shown or hidden only when a value was stored; otherwise
                // their visibility stays untouched.
                StatusFiltersToolStripMenuItem.Checked = Convert.ToBoolean(val);
                ShowStatusFilters(StatusFiltersToolStripMenuItem.Checked);
            }
            val = settingsNode.GetValue(string.Format(@"{0}\{1}", parametersFoldeName, "BlockFiltersToolStripMenuItem"));
            if (val != null)
            {
                BlockFiltersToolStripMenuItem.Checked = Convert.ToBoolean(val);
                ShowBlockFilters(BlockFiltersToolStripMenuItem.Checked);
            }


            // Per-user key: "<SettingsPath>\<user id>\WindowState".
            val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowState"));
            if(val != null)
            {
                // The stored number is the enum value SaveLayout wrote with Convert.ToInt32, cast
                // back to FormWindowState.
                WindowState = (FormWindowState)Convert.ToInt32(val);
            }

            // A zero default marks a dimension that was never saved.
            int width = 0;
            int height = 0;
            val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}\{3}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowSize", "Width"));
            if (val != null)
            {
                width = Convert.ToInt32(val);
            }

            val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}\{3}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowSize", "Height"));
            if (val != null)
            {
                height = Convert.ToInt32(val);
            }

            // The size is applied only when both dimensions were found and are positive; a saved
            // width of 800 with no height leaves the size alone.
            if (width > 0 && height > 0)
            {
                Size = new Size(width, height);
            }

            // All three splitters share one try, so a failure on the main splitter also skips the
            // left and right ones.
            try
            {
                val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "MainSplitContainerLayout"));
                if (val != null)
                {
                    MainContainer.SplitterDistance = Convert.ToInt32(val);
                }

                val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "LeftSplitContainerLayout"));
                if (val != null)
                {
                    LeftSplitContainer.SplitterDistance = Convert.ToInt32(val);
                }

                val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "RightSplitContainerLayout"));
                if (val != null)
                {
                    RightSplitContainer.SplitterDistance = Convert.ToInt32(val);
                }
            }
            catch
            {
                //не сохраняем и никак не меняем позицию сплиттеров(((
            }
            
            // 600 is the conflicts column width used when no width is stored or reading it fails.
            int conflictWidth = 600;
            try
            {
                val = settingsNode.GetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "ConflictColumnWidth"));
                if (val != null)
                {
                    conflictWidth = Convert.ToInt32(val);
                }
            }
            catch
            {
            }

            // The column is created here, which is the one SaveLayout later reads as Columns[0].
            ConflictsList.Columns.Add(MediaPlanner.Properties.Resources.Str_ConflictsList, conflictWidth);

            // After restoring the grid's filter state, the column-filter handler is run once by
            // hand with EventArgs.Empty, so it acts as though the user had just changed a filter.
            CurrentComponent.LoadFilterState(AdvertisingMediaplansGrid);
            OnMediaplanListColumnFilterUsed(AdvertisingMediaplansGrid, EventArgs.Empty);
            // The external filter is registered under the key "ext_filter" with
            // MediaplanGridFilter.
            AdvertisingMediaplansGrid.UpdateExternalFilters("ext_filter", MediaplanGridFilter);
        }

        /// <summary>
        /// Сохраняет настройки формы
        /// </summary>
        private void SaveLayout()
        {
            // The same key layout as LoadLayout; a key renamed here must be renamed there too.
            string parametersFoldeName = SettingsPath;
            var settingsNode = CurrentComponent.SettingsNode;
            // With no settings node nothing is saved.
            if (settingsNode == null) return;

            // Each boolean is stored as 1 or 0, which LoadLayout turns back with
            // Convert.ToBoolean.
            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Advertisement),
                                  Convert.ToInt32(advertisingBlocksBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Music),
                                  Convert.ToInt32(musicBlocksBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.News),
                                  Convert.ToInt32(newsBlocksBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Show),
                                  Convert.ToInt32(showBlocksBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, GridBlockType.Undefined),
                                  Convert.ToInt32(untypedBlocksBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Reserved),
                                  Convert.ToInt32(armourMpBtnFilter.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Approved),
                                  Convert.ToInt32(approveMpBtnFilter.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.ToAir),
                                  Convert.ToInt32(airMpBtnFilter.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, MediaPlanStatus.Blocked),
                                  Convert.ToInt32(blockedMpBtnFilter.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, "onlyFilledRows"),
                                  Convert.ToInt32(onlyFilledRowsBtn.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, "showOnlyConflicts"),
                                  Convert.ToInt32(showConflictButton.Checked));

            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, "StatusFiltersToolStripMenuItem"),
                                  Convert.ToInt32(StatusFiltersToolStripMenuItem.Checked));
            settingsNode.SetValue(string.Format(@"{0}\{1}", parametersFoldeName, "BlockFiltersToolStripMenuItem"),
                                  Convert.ToInt32(BlockFiltersToolStripMenuItem.Checked));

            // сохраняем настройку фильтрации спотов выбранного медиаплана
            settingsNode.SetValue("{0}\\{1}".FormatWith(parametersFoldeName, "showOnlySelectedMediaplanSpots"),
                                  Convert.ToInt32(filterSpotsButton.Checked));
            // Splitter distances, window state, size and column width go under the user-id
            // segment; the filters above are shared keys.
            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "MainSplitContainerLayout"),
                                  MainContainer.SplitterDistance);

            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "LeftSplitContainerLayout"),
                                  LeftSplitContainer.SplitterDistance);

            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "RightSplitContainerLayout"),
                                  RightSplitContainer.SplitterDistance);

            // The state is stored as its integer value; LoadLayout restores it before applying the
            // size.
            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowState"),
                                  Convert.ToInt32(WindowState));

            // Size is stored as the form has it now, in whatever window state it is in.
            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}\{3}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowSize", "Width"), Size.Width);
            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}\{3}", parametersFoldeName, CurrentComponent.LogginUserId, "WindowSize", "Height"), Size.Height);

            // Columns[0] exists only after LoadLayout has added the conflicts column.
            settingsNode.SetValue(string.Format(@"{0}\{1}\{2}", parametersFoldeName, CurrentComponent.LogginUserId, "ConflictColumnWidth"),
                                  ConflictsList.Columns[0].Width);
            // The grid's filter state is saved last, through CurrentComponent, which matches
            // LoadFilterState in LoadLayout.
            CurrentComponent.SaveFilterState(AdvertisingMediaplansGrid);
        }
    }
}
