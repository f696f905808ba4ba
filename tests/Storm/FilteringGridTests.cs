/*
 * Checks the filtering grid controls on a real form. Each grid is bound through a BindingSource to
 * four plans and has a multiselect drop-down filter on its name column. Filters are set by value,
 * saved to bytes and applied to a second grid, combined with named external filters, and chosen
 * through the header popup. Results are measured as counts of visible rows. The WinForms
 * collection keeps these tests from running in parallel with each other.
 */
using System;
using System.Data;
using System.Windows.Forms;
using storm.controls;
using Xunit;

namespace Tests.Storm
{
    [Collection("WinForms")]
    public class FilteringGridTests
    {
        static DataTable Plans()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("statusId", typeof(short));
            table.Rows.Add("Alpha", (short)1);
            table.Rows.Add("Beta", (short)2);
            table.Rows.Add("Alpha", (short)3);
            table.Rows.Add("Gamma", (short)1);
            return table;
        }

        static DataGridViewEx Grid(Form form, out DataGridViewTextBoxColumnEx name)
        {
            // Columns are added by hand and the new-row line is turned off, so only data rows
            // appear in the counts.
            var grid = new DataGridViewEx { AutoGenerateColumns = false, AllowUserToAddRows = false };
            name = new DataGridViewTextBoxColumnEx { Name = "name", DataPropertyName = "Name", FilterType = FilterType.MultiselectionDropDownFilter };
            grid.Columns.Add(name);
            grid.Columns.Add(new DataGridViewTextBoxColumnEx { Name = "status", DataPropertyName = "statusId" });
            form.Controls.Add(grid);
            grid.DataSource = new BindingSource { DataSource = Plans() };
            return grid;
        }

        static int VisibleRows(DataGridView grid) => grid.Rows.GetRowCount(DataGridViewElementStates.Visible);

        [Fact]
        public void ColumnFilter_HidesRowsAndSavedBytesRestoreIt()
        {
            using (var form = new Form())
            {
                var grid = Grid(form, out var name);
                int used = 0;
                name.FilterUsed += (s, e) => used++;
                // Two of the four rows are named Alpha, so two stay visible and FilterUsed fires
                // once.
                grid.SetFilter("Name", "Alpha");
                Assert.Equal(2, VisibleRows(grid));
                Assert.True(name.IsFilter);
                Assert.Equal(1, used);

                byte[] saved = grid.GetBinaryFromFilter();
                name.ClearFilter();
                Assert.False(name.IsFilter);
                Assert.Equal(4, VisibleRows(grid));
                // With no filter set, the saved form is null rather than an empty array.
                Assert.Null(grid.GetBinaryFromFilter());

                var other = Grid(form, out var otherName);
                other.SetFilterFromBinary(saved);
                Assert.True(otherName.IsFilter);
                Assert.Equal(2, VisibleRows(other));
                // Unfiltered, Rows[1] is Beta, so finding Alpha there shows the filter narrows the
                // grid's rows themselves.
                Assert.Equal("Alpha", other.Rows[1].Cells[0].Value);

                // External status filters combine with the column filters.
                var status = new ExternalStatusFilter();
                status.AddExternalFilter("statusId", 1);
                // The status filter is kept under the key ext_filter and applies on top of the
                // name filter. Of the two Alpha rows, statusId 1 leaves one visible; after
                // switching to 3, the other one remains.
                other.UpdateExternalFilters("ext_filter", status);
                Assert.Equal(1, VisibleRows(other));
                status.AddExternalFilter("statusId", 3);
                status.RemoveExternalFilter("statusId", 1);
                other.UpdateExternalFilters("ext_filter", status);
                Assert.Equal(1, VisibleRows(other));
                Assert.Equal((short)3, other.Rows[0].Cells[1].Value);
            }
        }

        [Fact]
        public void HeaderPopup_ListsColumnValuesAndSelectRowMovesPosition()
        {
            using (var form = new Form())
            {
                var grid = Grid(form, out var name);
                form.Show();
                var popup = grid.ShowFilterPopup((DataGridViewHeaderCellEx)name.HeaderCell);
                var tree = (TreeView)popup.Control;
                // The tree holds four nodes for the three distinct names; node 2 reads Beta and
                // node 0 starts selected.
                Assert.Equal(4, tree.Nodes.Count);
                Assert.Equal("Beta", tree.Nodes[2].Text);
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                tree.SelectedNode = tree.Nodes[3];
                // Fill applies the tree's selection as the column filter; choosing node 3 leaves
                // one visible row.
                popup.Fill(grid, (DataGridViewHeaderCellEx)name.HeaderCell);
                Assert.Equal(1, VisibleRows(grid));
                name.ClearFilter();

                // SelectRow also moves the BindingSource position to the same index. Passing -1
                // clears both the selection and the current cell.
                grid.SelectRow(2);
                Assert.Equal(2, grid.GetFirstSelectedRowIndex());
                Assert.Equal(2, ((BindingSource)grid.DataSource).Position);
                grid.SelectRow(-1);
                Assert.Equal(-1, grid.GetFirstSelectedRowIndex());
                Assert.Null(grid.CurrentCell);
            }
        }
    }
}
