using System.Collections.Generic;
using System.Drawing;

namespace storm.controls {
	/// <summary>
	/// An image shown for an id in DataGridViewImagedColumn and DataGridViewImagedComboBox.
	/// </summary>
	public class ImageViewPair {
		private readonly int id;
		private readonly Image image;

		public ImageViewPair(int id, Image image) {
			this.id = id;
			this.image = image;
		}

		public int Id {
			get { return id; }
		}

		public Image Image {
			get { return image; }
		}

		/// <summary>
		/// The image of the pair whose id is the value (an int or enum); null when none is.
		/// </summary>
		internal static Image Find(IList<ImageViewPair> pairs, object value) {
			if (pairs == null || value == null || !(value is int || value is short || value is long || value is System.Enum))
				return null;
			int id = System.Convert.ToInt32(value);
			foreach (ImageViewPair p in pairs) {
				if (p.Id == id) return p.Image;
			}
			return null;
		}

		/// <summary>
		/// Paints the image at the left of the cell; returns the width it took.
		/// </summary>
		internal static int Paint(Graphics g, Rectangle cellBounds, Image image) {
			if (image == null) return 0;
			int h = System.Math.Min(image.Height, cellBounds.Height - 4);
			int w = image.Height == 0 ? 0 : image.Width * h / image.Height;
			g.DrawImage(image, cellBounds.X + 2, cellBounds.Y + (cellBounds.Height - h) / 2, w, h);
			return w + 4;
		}
	}
}
