// Stand-in for SourceGrid 4 (SourceGrid.Cells.Views), which no registry serves; written from MediaPlanner's
// calls: how a cell is drawn (back and fore colour, font, alignment, border, and images beside the text).
using System.Collections.Generic;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using ContentAlignment = DevAge.Drawing.ContentAlignment;
using Image = DevAge.Drawing.VisualElements.Image;

namespace SourceGrid.Cells.Views
{
    public abstract class View
    {
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = SystemColors.ControlText;
        /// <summary>Null: the grid's font.</summary>
        public Font Font { get; set; }
        public RectangleBorder Border { get; set; } = new RectangleBorder(null, new BorderLine(Color.LightGray, 1f), new BorderLine(Color.LightGray, 1f), null);
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

        /// <summary>Draws background, content and border of a cell showing the text.</summary>
        internal void Draw(GraphicsCache graphics, RectangleF area, string text, Font gridFont)
        {
            using (var brush = new SolidBrush(BackColor))
                graphics.Graphics.FillRectangle(brush, area);
            RectangleF content = Border == null ? area : Border.GetContentArea(area);
            content.Inflate(-2, 0);
            DrawContent(graphics, content, text, Font ?? gridFont);
            if (Border != null)
                Border.Draw(graphics.Graphics, area);
        }

        protected abstract void DrawContent(GraphicsCache graphics, RectangleF area, string text, Font font);
    }

    /// <summary>A cell showing its text.</summary>
    public class Cell : View
    {
        protected override void DrawContent(GraphicsCache graphics, RectangleF area, string text, Font font)
        {
            new Text { Value = text, Font = font, ForeColor = ForeColor, TextAlignment = TextAlignment }.Draw(graphics, area);
        }
    }

    /// <summary>A cell showing images beside its text, each placed by its AnchorArea.</summary>
    public class MultiImages : Cell
    {
        public Text ElementText { get; } = new Text();
        public List<Image> SubImages { get; } = new List<Image>();

        protected override void DrawContent(GraphicsCache graphics, RectangleF area, string text, Font font)
        {
            foreach (Image image in SubImages)
                image.Draw(graphics, area);
            ElementText.Value = text;
            ElementText.Font = font;
            ElementText.ForeColor = ForeColor;
            ElementText.TextAlignment = TextAlignment;
            ElementText.Draw(graphics, area);
        }
    }
}
