/*
 * Two serializable column descriptors, one for horizontal and one for vertical grid column types,
 * each pairing its column type with a visibility flag and a sort order.
 */
using System;
using storm.controls;

namespace MediaPlanner.ObjectModel
{
	[Serializable]
	public class AdvertisingHorizontalGridColumn : IAdvertisingGridColumn
	{
		private HorizontalGridColumn gridColumnType;
		/// <summary>
		/// Columns are visible unless a constructor argument or the setter says otherwise.
		/// </summary>
		private bool visible = true;
		/// <summary>
		/// Neither constructor sets the sort order, so it starts at 0.
		/// </summary>
		private int sortOrder;

		public AdvertisingHorizontalGridColumn()
		{
		}

		public AdvertisingHorizontalGridColumn( HorizontalGridColumn colType, bool visible )
		{
			this.gridColumnType	= colType;
			this.visible		= visible;
		}

		public bool Visible
		{
			get { return this.visible; }	
			set { this.visible = value; }
		}

		public HorizontalGridColumn GridColumnType
		{
			get { return gridColumnType;}
			set { gridColumnType = value;}
		}

		/// <summary>
		/// Read-only numeric value of the horizontal column enum.
		/// </summary>
		public int GridColumnTypeInt
		{
			get { return (int)gridColumnType; }
		}

		public int SortOrder {
			get { return this.sortOrder; }
			set { this.sortOrder = value; }
		}
	}

	[Serializable]
	public class AdvertisingVerticalGridColumn : IAdvertisingGridColumn
	{
		private VerticalGridColumn gridColumnType;
		/// <summary>
		/// Visible by default here as well.
		/// </summary>
		private bool visible = true;
		private int sortOrder;

		public AdvertisingVerticalGridColumn()
		{
		}

		public AdvertisingVerticalGridColumn( VerticalGridColumn colType, bool visible )
		{
			gridColumnType = colType;
			this.visible = visible;
		}

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		public VerticalGridColumn GridColumnType
		{
			get { return gridColumnType; }
			set { gridColumnType = value; }
		}

		public int GridColumnTypeInt
		{
			// Read-only numeric value of the vertical column enum.
			get { return (int)gridColumnType; }
		}

		public int SortOrder {
			get { return this.sortOrder; }
			set { this.sortOrder = value; }
		}
	}
}
