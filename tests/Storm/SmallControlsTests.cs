/*
 * Tests two small controls. One is a grid column that draws a picture chosen by another column's
 * value in the same row. The other is a group box whose check state enables or disables its child
 * controls. The drawing test paints the grid to a bitmap and samples pixels inside the cells.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using storm.controls;
using Xunit;

namespace Tests.Storm
{
    [Collection("WinForms")]
    public class SmallControlsTests
    {
        /// <summary>
        /// A 12×12 bitmap of one colour, so any pixel sampled inside the drawn image has that
        /// colour.
        /// </summary>
        static Bitmap Solid(Color c)
        {
            var b = new Bitmap(12, 12);
            using (var g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        [Fact]
        public void ImagedColumn_ShowsImageOfRowsId()
        {
            var table = new DataTable();
            table.Columns.Add("type", typeof(string));
            table.Columns.Add("mediaplanTypeId", typeof(int));
            table.Rows.Add("A", 1);
            table.Rows.Add("B", 2);
            using (var form = new Form { Width = 300, Height = 200 })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false };
                // The text comes from "type", and the row's "mediaplanTypeId" value picks the
                // image from ImagePairs.
                var col = new DataGridViewImagedColumn { DataPropertyName = "type", ImageIdDataSource = "mediaplanTypeId", Width = 100 };
                // Only ID 1 has an image, so row "B" (ID 2) should show none.
                col.ImagePairs = new List<ImageViewPair> { new ImageViewPair(1, Solid(Color.Red)) };
                grid.Columns.Add(col);
                form.Controls.Add(grid);
                grid.DataSource = table;
                form.Show();
                using (var bmp = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
                    Rectangle r0 = grid.GetCellDisplayRectangle(0, 0, false), r1 = grid.GetCellDisplayRectangle(0, 1, false);
                    // The test expects the image at the cell's left edge: 6 pixels in, at half the
                    // height, falls inside the 12-pixel picture.
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(r0.X + 6, r0.Y + r0.Height / 2).ToArgb());
                    Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(r1.X + 6, r1.Y + r1.Height / 2).ToArgb());
                }
            }
        }

        [Fact]
        public void CheckableGroupBox_EnablesItsControlsWhenChecked()
        {
            var box = new CheckableGroupBox { Text = "Интервал" };
            var text = new TextBox();
            box.Controls.Add(text);
            // A new box is unchecked, so a child control is disabled as soon as it is added.
            Assert.False(text.Enabled);
            box.Checked = true;
            Assert.True(text.Enabled);
            box.Checked = false;
            Assert.False(text.Enabled);
        }
    }
}
