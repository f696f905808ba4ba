using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using storm.controls;
using Xunit;

namespace Tests.Storm
{
    public class StormControlsTests
    {
        class ColorBox : ColorComboBox
        {
            public ComboBox Box => comboBox;
            public string SelectedName => ((ColorInfo)comboBox.SelectedItem).LocalName;
        }

        [Fact]
        public void ColorComboBox_PicksNamedColourAndShowsDefault()
        {
            var box = new ColorBox();
            Assert.Equal(13, box.Box.Items.Count);
            box.Color = Color.Red;
            Assert.Equal(Color.Red, box.Color);
            Assert.Equal("Красный", box.SelectedName);

            // The Default entry comes first, drawn with DefaultColorRepr.
            box.DefaultColor = Color.Black;
            box.DefaultColorRepr = Color.Gray;
            box.Color = Color.Black;
            Assert.Equal("По умолчанию", box.SelectedName);
            Assert.Equal(Color.Gray, box.Color);
            Assert.Equal(0, box.Box.SelectedIndex);

            // An unlisted colour becomes the one Custom entry at the end.
            box.Color = Color.FromArgb(10, 20, 30);
            Assert.Equal("Другой", box.SelectedName);
            Assert.Equal(15, box.Box.Items.Count);
        }

        [Fact]
        public void ColoredCell_TakesColourFromNamedColumn()
        {
            using (var form = new Form { Width = 300, Height = 200 })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false, AllowUserToAddRows = false };
                grid.Columns.Add(new DataGridViewColoredColumn { Name = "Title", ColorColumnName = "Argb", Width = 120 });
                grid.Columns.Add("Argb", "Argb");
                grid.Rows.Add("Red", Color.Red.ToArgb());
                grid.Rows.Add("Blue", Color.Blue);
                form.Controls.Add(grid);
                form.Show();
                using (var bmp = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
                    for (int i = 0; i < 2; i++)
                    {
                        Rectangle r = grid.GetCellDisplayRectangle(0, i, false);
                        Color swatch = bmp.GetPixel(r.X + 10, r.Y + r.Height / 2);
                        Assert.Equal((i == 0 ? Color.Red : Color.Blue).ToArgb(), swatch.ToArgb());
                    }
                }
                Assert.Equal(Color.Blue.ToArgb(), ((DataGridViewColoredCell)grid.Rows[1].Cells[0]).Color.ToArgb());
            }
        }

        static DataGridViewEx FilterGrid(Form form, object source)
        {
            var grid = new DataGridViewEx { AutoGenerateColumns = false, AllowUserToAddRows = false };
            var col = new DataGridViewTextBoxColumn { Name = "name", DataPropertyName = "Name" };
            col.HeaderCell = new DataGridViewHeaderCellEx();
            grid.Columns.Add(col);
            form.Controls.Add(grid);
            grid.DataSource = source;
            return grid;
        }

        static int VisibleRows(DataGridView grid)
        {
            return grid.Rows.GetRowCount(DataGridViewElementStates.Visible);
        }

        static TreeNode Node(ComboPopupControl popup, string text)
        {
            foreach (TreeNode n in ((TreeView)popup.Control).Nodes)
                if (n.Text == text) return n;
            return null;
        }

        [Fact]
        public void ComboPopup_FillsValuesAndFiltersGrid()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            foreach (var v in new object[] { "A", "B", "A", DBNull.Value, "O'Neil" }) table.Rows.Add(v);
            using (var form = new Form())
            using (var popup = new ComboPopupControl())
            {
                var grid = FilterGrid(form, table);
                var cell = (DataGridViewHeaderCellEx)grid.Columns[0].HeaderCell;
                var values = new List<object> { "A", "B", "O'Neil" };
                var map = new Dictionary<object, string> { { "A", "a" }, { "B", "b" }, { "O'Neil", "o" } };
                popup.Update(grid, "Name", values, map, true, true);
                var tree = (TreeView)popup.Control;
                Assert.Equal(new[] { "(Все)", "(Пустые)", "a", "b", "o" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text, tree.Nodes[3].Text, tree.Nodes[4].Text });
                Assert.Same(tree.Nodes[0], tree.SelectedNode);

                tree.SelectedNode = Node(popup, "a");
                popup.Fill(grid, cell);
                Assert.Equal(2, VisibleRows(grid));
                Assert.True(grid.HasFilter("Name", "A"));

                // A pop-up opened again marks the column's current filter.
                popup.Clear();
                popup.Update(grid, "Name", values, map, true, false);
                Assert.Equal("a", tree.SelectedNode.Text);

                tree.SelectedNode = Node(popup, "o");
                popup.Fill(grid, cell);
                Assert.Equal(1, VisibleRows(grid));

                tree.SelectedNode = Node(popup, "(Пустые)");
                popup.Fill(grid, cell);
                Assert.Equal(1, VisibleRows(grid));
                Assert.True(grid.HasFilter("Name", null));

                tree.SelectedNode = tree.Nodes[0];
                popup.Fill(grid, cell);
                Assert.Equal(5, VisibleRows(grid));
                Assert.False(grid.HasFilter("Name", null));
            }
        }

        public class Item { public string Name { get; set; } }

        [Fact]
        public void DataGridViewEx_HidesRowsWhenSourceCannotFilter()
        {
            var list = new List<Item> { new Item { Name = "A" }, new Item { Name = "B" }, new Item { Name = "A" } };
            using (var form = new Form())
            {
                var grid = FilterGrid(form, new BindingSource { DataSource = list });
                grid.SetFilter("Name", "A");
                Assert.Equal(2, VisibleRows(grid));
                Assert.False(grid.Rows[1].Visible);
                grid.RemoveFilters("Name");
                Assert.Equal(3, VisibleRows(grid));
            }
        }

        [Fact]
        public void CovenanteeActivityFilter_LaysOutAndReturnsDates()
        {
            using (var form = new Form())
            {
                var filter = new CovenanteeActivityFilterControl();
                form.Controls.Add(filter);
                form.Show();
                Assert.Equal(new Size(240, 146), filter.Size);
                Assert.Equal(new Point(40, 32), filter.StartDatePicker.Location);
                Assert.Equal(new Point(40, 60), filter.EndDatePicker.Location);
                Assert.True(filter.StartDatePicker.TabIndex < filter.EndDatePicker.TabIndex);
                Assert.Equal("Применить", filter.AcceptButton.Text);
                Assert.Equal(DialogResult.Cancel, filter.CancelButton.DialogResult);

                filter.StartDatePicker.Value = new DateTime(2026, 3, 1);
                filter.EndDatePicker.Value = new DateTime(2026, 3, 31);
                Assert.Equal(new DateTime(2026, 3, 1), filter.StartDatePicker.Value.Date);
                Assert.Equal(new DateTime(2026, 3, 31), filter.EndDatePicker.Value.Date);
            }
        }
    }
}
