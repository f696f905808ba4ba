using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Design;

namespace MediaPlanner
{
    /// <summary>
    /// Компонент представляет из себя фильтр данных (IBindingListView) для DataGridView.
    /// Только DataGridView - дополнительные типы не поддерживаются, т.к. в основном
    /// класс создавался для 'ColumnPropertyDataGridView'
    /// </summary>
    public class DataGridViewFilter : Component
    {
        /// <summary>
        /// Грид для фильтрации
        /// </summary>
        private DataGridView grid;

        /// <summary>
        /// Исходный источник данных грида
        /// </summary>
        private object originalDS;

        /// <summary>
        /// Таблица ввода фильтра
        /// </summary>
        private DataTable filterTable;

        /// <summary>
        /// Источник данных грида
        /// </summary>
        private IBindingListView dataSource;

        /// <summary>
        /// Представление таблицы ввода фильтра
        /// </summary>
        private DataView newDS;

        /// <summary>
        /// Режим фильтрации
        /// </summary>
        public enum Mode : int
        {
            Normal = 0,
            FilterInput,
            Filtered
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DataGridViewFilter()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="container">Родительский компонент</param>
        public DataGridViewFilter(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Грид для применения фильтра
        /// </summary>
        public DataGridView Grid
        {
            get { return grid; }
            set { grid = value; }
        }

        /// <summary>
        /// Исходный фильтр
        /// </summary>
        private string originalFilter="";

        /// <summary>
        /// Имя свойства с основными данными
        /// </summary>
        private string originalDataMember;

        /// <summary>
        /// Флаг наличия примененного фильтра
        /// </summary>
        private bool filtered;

        /// <summary>
        /// Исходные колонки грида
        /// </summary>
        private DataGridViewColumn[] originalColumns;

        /// <summary>
        /// Исходное состояния возможности редактирования
        /// </summary>
        private bool originalReadOnly;

        /// <summary>
        /// Текущий режим фильтрации
        /// </summary>
        public Mode FilterMode
        {
            get
            {
                // filterTable exists only during input, so it is checked first.
                if (filterTable != null) return Mode.FilterInput;

                // After input, filtered is false if the conditions left the filter unchanged.
                if (!filtered) return Mode.Normal;
                
                return Mode.Filtered;
            }
        }

        /// <summary>
        /// Переключить состояние фильтра
        /// </summary>
        /// <remarks>
        /// нормальный режим -> ввод фильтра -> отображение примененного фильтра -> нормальный режим
        /// </remarks>
        public void NextMode()
        {
            // Each call moves one step: Normal to FilterInput, FilterInput to Filtered (or to
            // Normal if nothing was added), and Filtered to Normal.
            switch (FilterMode)
            {
                case Mode.Normal:
                    InputFilter();
                    return;
                case Mode.FilterInput:
                    AcceptFilter();
                    return;
                case Mode.Filtered:
                default:
                    RemoveFilter();
                    return;
            }
        }

        /// <summary>
        /// Исходный тип выбора ячеек
        /// </summary>
        private DataGridViewSelectionMode originalSelectionMode;

        /// <summary>
        /// Применяемый фильтр
        /// </summary>
        private string newFilter;

        /// <summary>
        /// Инициализировать компонент
        /// </summary>
        private void Initialize()
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid", "Grid property isn't initialized");
            }

            // An IListSource such as a DataTable is unwrapped to its list. The list must be an
            // IBindingListView for Filter and an ITypedList so the filter table columns can be
            // built.
            object newDS = grid.DataSource;

            if (newDS is IListSource)
            {
                newDS = ((IListSource)newDS).GetList();
            }

            if (!(newDS is IBindingListView) || !(newDS is ITypedList))
            {
                throw new ArgumentException("Grids's DataSource is not IBindingListView or ITypedList");
            }

            dataSource = newDS as IBindingListView;
        }

        /// <summary>
        /// Перейти в режим ввода фильтра
        /// </summary>
        private void InputFilter()
        {
            // While inProgress is true, RefreshFilter does nothing.
            inProgress = true;

            Initialize();

            originalDS = grid.DataSource;
            originalDataMember = grid.DataMember;

            originalColumns = new DataGridViewColumn[grid.Columns.Count];

            foreach (DataGridViewColumn col in grid.Columns)
            {
                DataGridViewColumn newCol = (DataGridViewColumn)col.Clone();

                // Clones are stored by DisplayIndex. FormGridData and the combo columns below
                // index by the same display position.
                originalColumns[col.DisplayIndex] = newCol;
            }

            // The saved filter is what RemoveFilter restores and the baseline for the filtered
            // flag.
            originalFilter = dataSource.Filter;
            originalReadOnly = grid.ReadOnly;
            originalSelectionMode = grid.SelectionMode;

            // Distinct values must be read before the grid is rebound to the filter table.
            List<SortedDictionary<string, bool>> list = FormGridData();

            //optimization
            ((ISupportInitialize)grid).BeginInit();
            grid.SuspendLayout();

            SetupFilterTable();

            newDS = filterTable.DefaultView; 

            // With no adds or deletes, the filter table keeps exactly the one row that
            // AcceptFilter reads as Rows[0].
            newDS.AllowDelete = false;
            newDS.AllowNew = false;

            grid.DataSource = newDS;
            grid.DataMember = null;
            grid.ReadOnly = false;
            grid.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;

            grid.Columns.Clear();

            // These handlers are attached only during input and are removed in AcceptFilter.
            grid.CurrentCellDirtyStateChanged += new EventHandler(CurrentCellDirtyStateChanged);
            grid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(EditingControlShowing);
            grid.CellValidating += new DataGridViewCellValidatingEventHandler(CellValidating);

            DataGridViewComboBoxColumn[] arr = new DataGridViewComboBoxColumn[originalColumns.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                DataGridViewComboBoxColumn c = new DataGridViewComboBoxColumn();
                arr[i] = c;

                DataGridViewColumn origCol = originalColumns[i];

                // Filter table columns are named after the item property names, so
                // DataPropertyName binds each combo column to its own column.
                c.DataPropertyName = origCol.DataPropertyName;
                c.HeaderText = origCol.HeaderText;
                c.Width = origCol.Width;
                c.Visible = origCol.Visible;
                c.AutoSizeMode = origCol.AutoSizeMode;

                c.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
                c.DefaultCellStyle.BackColor = SystemColors.Info;

                // The empty first item lets the user clear a column's condition.
                c.Items.Add(""); // для очистки фильтра

                // SortedDictionary keys give distinct values in sorted order.
                foreach (string item in list[i].Keys)
                {
                    c.Items.Add(item);
                }
            }
            
            grid.Columns.AddRange(arr); 

            grid.ResumeLayout(true);
            ((ISupportInitialize)grid).EndInit();
        }

        /// <summary>
        /// Создать таблицу ввода фильтра
        /// </summary>
        private void SetupFilterTable()
        {
            string tableName = ((ITypedList)dataSource).GetListName(null);
            PropertyDescriptorCollection pdc = ((ITypedList)dataSource).GetItemProperties(null);

            filterTable = new DataTable(tableName);
 
            foreach (PropertyDescriptor pd in pdc)
            {
                // All columns are strings, because conditions are compared as text.
                filterTable.Columns.Add(pd.Name, typeof(string));
            }

            DataRow row = filterTable.NewRow();
            filterTable.Rows.Add(row);
        }

        /// <summary>
        /// Сформировать данные для вывода в обертку
        /// </summary>
        private List<SortedDictionary<string, bool>> FormGridData()
        {
            List<SortedDictionary<string, bool>> list = new List<SortedDictionary<string, bool>>();

            foreach (DataGridViewColumn col in originalColumns)
            {
                SortedDictionary<string, bool> values = new SortedDictionary<string, bool>();

                // A hidden column gets no values, so its list holds only the empty item.
                if (col.Visible)
                {
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        // Value is used, so the list text matches what the filter expression
                        // compares against the typed column.
                        string value = Convert.ToString(row.Cells[col.Name].Value);

                        values[value] = true;
                    }
                }

                list.Add(values);
            }

            return list;
        }

        /// <summary>
        /// Отображать выпадающий список при выборе ячейки грида
        /// </summary>
        /// <param name="sender">Ячейка</param>
        /// <param name="e">Аргументы события</param>
        private void EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridViewComboBoxEditingControl combo = e.Control as DataGridViewComboBoxEditingControl;
            // The editing control is reused, so its style is set only once. DropDown allows
            // typing, completed from the list items.
            if (combo != null && combo.DropDownStyle != ComboBoxStyle.DropDown)
            {
                combo.DropDownStyle = ComboBoxStyle.DropDown;
                combo.AutoCompleteMode = AutoCompleteMode.Append;
                combo.AutoCompleteSource = AutoCompleteSource.ListItems;
            }
        }

        /// <summary>
        /// Проверить значение ячейки грида
        /// </summary>
        /// <param name="sender">Ячейка</param>
        /// <param name="e">Аргументы события</param>
        private void CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridViewComboBoxCell cell = grid.CurrentCell as DataGridViewComboBoxCell;
            string value = Convert.ToString(e.FormattedValue);
            
            // Empty text clears the condition. Any other text must match a list item exactly, or
            // the cell can't be left.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (cell.Items.Contains(value))
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Переопределить значение при выборе значения из списка, а не ручном вводе
        /// </summary>
        /// <param name="sender">Ячейка</param>
        /// <param name="e">Аргументы события</param>
        private void CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxCell cell = grid.CurrentCell as DataGridViewComboBoxCell;
            string value = cell.EditedFormattedValue.ToString();
            DataGridViewComboBoxEditingControl combo = grid.EditingControl as DataGridViewComboBoxEditingControl;

            if (grid.IsCurrentCellDirty)
            {
                // Committing at once puts a value picked from the list into the cell immediately.
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            if (cell != null && combo != null)
            {
                // FindString matches a prefix without regard to case. Typed "ab" becomes the full
                // item "abc", so the equality condition matches rows.
                int i = combo.FindString(value);

                if (i >= 0)
                {
                    cell.Value = combo.Items[i].ToString(); // дополнить ввод для корректности сравнения
                }
            }
        }

        /// <summary>
        /// Выполнить фильтрацию
        /// </summary>
        /// <remarks>
        /// после фильтрации применный фильтр возвращается к исходному состоянию
        /// кол-во отсеченных записей оказалось очень большим, поэтому было решено
        /// отображать только подходящую инфу
        /// это не идеологично, т.к. пользователь не видит которые записи
        /// он не выбрал, а удалил из каталога записей
        /// </remarks>
        private void AcceptFilter()
        {
            // Binding is suspended while the grid is switched back to the original source.
            grid.BindingContext[dataSource].SuspendBinding();

            // A new delegate still removes the handler, because delegates compare by target and
            // method.
            grid.CurrentCellDirtyStateChanged -= new EventHandler(CurrentCellDirtyStateChanged);
            grid.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(EditingControlShowing);
            grid.CellValidating -= new DataGridViewCellValidatingEventHandler(CellValidating);

            DataTable table = filterTable;

            //optimization
            ((ISupportInitialize)grid).BeginInit();
            grid.SuspendLayout();

            grid.Columns.Clear();
            // The stored clones are restored in display order.
            grid.Columns.AddRange(originalColumns);
            grid.SelectionMode = originalSelectionMode;

            // New conditions are appended to the current filter with AND. For example, "A = '1'"
            // plus B set to x gives "A = '1' AND B = 'x'".
            StringBuilder sb = new StringBuilder(dataSource.Filter ?? "");

            DataRow row = table.Rows[0];
            foreach (DataColumn col in table.Columns)
            {
                string value = Convert.ToString(row[col]);
                if (!string.IsNullOrEmpty(value))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }

                    sb.Append(col.ColumnName);
                    sb.Append(" = '");
                    // Single quotes are doubled for DataView expressions, so O'Neil becomes
                    // 'O''Neil'.
                    sb.Append(value.Replace("'", "''"));
                    sb.Append("'");
                }
            }

            newFilter = sb.ToString();
            filtered = newFilter != (originalFilter ?? "");

            dataSource.Filter = newFilter;

            // Clearing filterTable moves FilterMode out of FilterInput.
            filterTable = null;
            inProgress = false;

            grid.DataSource = originalDS;
            grid.DataMember = originalDataMember;
            grid.ReadOnly = originalReadOnly;

            grid.ResumeLayout(true);
            ((ISupportInitialize)grid).EndInit(); 

            originalDS = null;
            filterTable = null;

            grid.BindingContext[dataSource].ResumeBinding();

            inProgress = false;
        }

        /// <summary>
        /// Удалить фильтр
        /// </summary>
        private void RemoveFilter()
        {
            // Restores the filter captured when input began. Any condition set on dataSource after
            // that is dropped.
            dataSource.Filter = originalFilter;
            filtered = false;
            newFilter = originalFilter;
        }
        
        /// <summary>
        /// Обновить фильтр
        /// </summary>
        public void RefreshFilter()
        {
            if (inProgress) return;

            // The grid may have a new data source, so it is fetched again before newFilter is
            // reapplied.
            Initialize();

            inProgress = true;

            dataSource.Filter = newFilter;

            inProgress = false;
        }

        /// <summary>
        /// Флаг выполнения действия
        /// </summary>
        private bool inProgress;

        /// <summary>
        /// Состояния фильтра
        /// </summary>
        public bool IsInProgress
        {
            get { return inProgress; }
        }
    }
}
