using System;
using System.Windows.Forms;
using MediaPlanner.Properties;

namespace MediaPlanner.StepTariffingGrid
{
	/// <summary>
	/// Edits one band of a step tariff: its duration range in seconds and its ratio. The range must
	/// lie within the given limits and be at least rangeOffset long.
	/// </summary>
	public partial class TariffingItemForm : Form
	{
		private readonly int minRange;
		private readonly int maxRange;
		private readonly int rangeOffset;

		public TariffingItemForm(int rangeOffset) : this(0, 32767, rangeOffset)
		{
		}

		public TariffingItemForm(int minRange, int maxRange, int rangeOffset)
		{
			InitializeComponent();
			this.minRange = minRange;
			this.maxRange = maxRange;
			this.rangeOffset = rangeOffset;
		}

		public short PeriodFrom
		{
			get { return (short)fromBox.Value; }
			set { fromBox.Value = value; }
		}

		public short PeriodTo
		{
			get { return (short)toBox.Value; }
			set { toBox.Value = value; }
		}

		public decimal Ratio
		{
			get { return ratioBox.Value; }
			set { ratioBox.Value = value; }
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (PeriodFrom < minRange || PeriodTo > maxRange || PeriodTo - PeriodFrom < rangeOffset)
			{
				MessageBox.Show(string.Format("{0} ({1} - {2}, ≥ {3})", Resources.Str_InvalidInputValue, minRange, maxRange, rangeOffset),
					Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
