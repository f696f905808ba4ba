// Stand-in for DevAge.Drawing (the drawing library under SourceGrid 4), which no registry serves; written
// from MediaPlanner's calls: content alignment, cell borders, anchoring of the visual elements inside a
// cell, and the visual elements themselves (images, text, a solid background).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        TopLeft, TopCenter, TopRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        BottomLeft, BottomCenter, BottomRight
    }

    /// <summary>One line of a border: colour, width, dash style, and the space kept inside it.</summary>
    public class BorderLine
    {
        public BorderLine(Color color, float width) : this(color, width, DashStyle.Solid, 0f) { }

        public BorderLine(Color color, float width, DashStyle dashStyle, float padding)
        {
            Color = color;
            Width = width;
            DashStyle = dashStyle;
            Padding = padding;
        }

        public Color Color { get; }
        public float Width { get; }
        public DashStyle DashStyle { get; }
        public float Padding { get; }
    }

    /// <summary>The four lines drawn along the inside of a cell's rectangle.</summary>
    public class RectangleBorder
    {
        public RectangleBorder(BorderLine line) : this(line, line, line, line) { }

        internal RectangleBorder(BorderLine top, BorderLine right, BorderLine bottom, BorderLine left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        public BorderLine Top { get; }
        public BorderLine Right { get; }
        public BorderLine Bottom { get; }
        public BorderLine Left { get; }

        /// <summary>The area left inside the lines and their padding.</summary>
        internal RectangleF GetContentArea(RectangleF area)
        {
            float left = Extent(Left), top = Extent(Top);
            return new RectangleF(area.X + left, area.Y + top,
                Math.Max(0, area.Width - left - Extent(Right)), Math.Max(0, area.Height - top - Extent(Bottom)));
        }

        private static float Extent(BorderLine line)
        {
            return line == null ? 0 : Math.Max(line.Width, 1f) + line.Padding;
        }

        internal void Draw(Graphics graphics, RectangleF area)
        {
            float right = area.Right - 1, bottom = area.Bottom - 1;
            DrawLine(graphics, Top, area.Left, area.Top, right, area.Top);
            DrawLine(graphics, Bottom, area.Left, bottom, right, bottom);
            DrawLine(graphics, Left, area.Left, area.Top, area.Left, bottom);
            DrawLine(graphics, Right, right, area.Top, right, bottom);
        }

        private static void DrawLine(Graphics graphics, BorderLine line, float x1, float y1, float x2, float y2)
        {
            if (line == null || line.Width <= 0)
                return;
            using (var pen = new Pen(line.Color, line.Width >= 1 ? line.Width : 1f) { DashStyle = line.DashStyle })
                graphics.DrawLine(pen, x1, y1, x2, y2);
        }
    }

    /// <summary>
    /// Where an element sits in its cell: distances from the left, top, right and bottom edges (NaN: not
    /// anchored to that edge), and whether it is centred across or down when it is anchored to neither
    /// edge of that direction. The alignment form places the element by a content alignment, or
    /// stretches it over the whole area.
    /// </summary>
    public class AnchorArea
    {
        private readonly ContentAlignment? alignment;
        private readonly bool stretch;

        public AnchorArea(float left, float top, float right, float bottom, bool alignCenterX, bool alignCenterY)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            AlignCenterX = alignCenterX;
            AlignCenterY = alignCenterY;
        }

        public AnchorArea(ContentAlignment alignment, bool stretch)
            : this(float.NaN, float.NaN, float.NaN, float.NaN, false, false)
        {
            this.alignment = alignment;
            this.stretch = stretch;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
        public bool AlignCenterX { get; }
        public bool AlignCenterY { get; }

        /// <summary>The rectangle of an element of the given size inside the area.</summary>
        public RectangleF GetArea(RectangleF area, SizeF size)
        {
            if (alignment.HasValue)
                return stretch ? area : Align(area, size, alignment.Value);
            float x, width, y, height;
            Place(area.Left, area.Width, size.Width, Left, Right, AlignCenterX, out x, out width);
            Place(area.Top, area.Height, size.Height, Top, Bottom, AlignCenterY, out y, out height);
            return new RectangleF(x, y, width, height);
        }

        private static void Place(float start, float extent, float size, float near, float far, bool center, out float position, out float length)
        {
            bool hasNear = !float.IsNaN(near), hasFar = !float.IsNaN(far);
            if (hasNear && hasFar)
            {
                position = start + near;
                length = Math.Max(0, extent - near - far);
            }
            else if (hasNear)
            {
                position = start + near;
                length = Math.Min(size, Math.Max(0, extent - near));
            }
            else if (hasFar)
            {
                length = Math.Min(size, Math.Max(0, extent - far));
                position = start + extent - far - length;
            }
            else
            {
                length = Math.Min(size, extent);
                position = center ? start + (extent - length) / 2 : start;
            }
        }

        internal static RectangleF Align(RectangleF area, SizeF size, ContentAlignment alignment)
        {
            float width = Math.Min(size.Width, area.Width), height = Math.Min(size.Height, area.Height);
            int column = (int)alignment % 3, row = (int)alignment / 3;
            float x = area.Left + (area.Width - width) * column / 2;
            float y = area.Top + (area.Height - height) * row / 2;
            return new RectangleF(x, y, width, height);
        }
    }

    /// <summary>The graphics an element draws on.</summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
    }
}

namespace DevAge.Drawing.VisualElements
{
    /// <summary>A piece of a cell's drawing, placed by its AnchorArea.</summary>
    public abstract class VisualElementBase
    {
        public AnchorArea AnchorArea { get; set; }

        /// <summary>Draws the element inside the area, placed by AnchorArea when one is set.</summary>
        public void Draw(GraphicsCache graphics, RectangleF area)
        {
            RectangleF place = AnchorArea == null ? area : AnchorArea.GetArea(area, Measure(graphics, area.Size));
            if (place.Width > 0 && place.Height > 0)
                OnDraw(graphics, place);
        }

        /// <summary>The size the element wants; by default all that is offered.</summary>
        protected virtual SizeF Measure(GraphicsCache graphics, SizeF available)
        {
            return available;
        }

        protected abstract void OnDraw(GraphicsCache graphics, RectangleF area);
    }

    public class Image : VisualElementBase
    {
        public Image(System.Drawing.Image value)
        {
            Value = value;
        }

        public System.Drawing.Image Value { get; set; }

        protected override SizeF Measure(GraphicsCache graphics, SizeF available)
        {
            return Value == null ? SizeF.Empty : Value.Size;
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            if (Value != null)
                graphics.Graphics.DrawImage(Value, area.X, area.Y, Math.Min(area.Width, Value.Width), Math.Min(area.Height, Value.Height));
        }
    }

    public class Text : VisualElementBase
    {
        public object Value { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = SystemColors.ControlText;
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

        private string Content { get { return Value == null ? string.Empty : Value.ToString(); } }

        protected override SizeF Measure(GraphicsCache graphics, SizeF available)
        {
            return TextRenderer.MeasureText(graphics.Graphics, Content, Font, Size.Empty, TextFormatFlags.NoPrefix);
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;
            int column = (int)TextAlignment % 3, row = (int)TextAlignment / 3;
            flags |= column == 0 ? TextFormatFlags.Left : column == 1 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            flags |= row == 0 ? TextFormatFlags.Top : row == 1 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(graphics.Graphics, Content, Font, Rectangle.Round(area), ForeColor, flags);
        }
    }

    public class BackgroundSolid : VisualElementBase
    {
        public Color BackColor { get; set; } = Color.White;

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            using (var brush = new SolidBrush(BackColor))
                graphics.Graphics.FillRectangle(brush, area);
        }
    }
}
