using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
	/// <summary>
	/// Edits the bands of a step tariff scale on the StepScale chart.
	/// </summary>
	public partial class StepTariffScaleForm : Form
	{
		public StepTariffScaleForm(int tariffScaleId, List<StepTariffingItem> items)
		{
			InitializeComponent();
			stepScale.Initialize(tariffScaleId, items);
		}

		public List<StepTariffingItem> GetStepTariffingItems()
		{
			return stepScale.GetStepTariffingItems();
		}
	}
}
