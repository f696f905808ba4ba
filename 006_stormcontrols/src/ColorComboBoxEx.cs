using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace storm.controls {
	/// <summary>
	/// An enhanced color combo box more convenient to use.
	/// </summary>
	public class ColorComboBoxEx : ColorComboBox
	{
		/// <summary>
		/// This is a public delegate field, not an event, so assigning it with = replaces any
		/// earlier handler.
		/// </summary>
		public EventHandler OnValueChanged;


		public ColorComboBoxEx()
		{    
			// This calls this class's own InitializeComponent, which only creates the components
			// container. The combo box comes from the base class.
			InitializeComponent();
			this.comboBox.SelectedValueChanged += new System.EventHandler(this.OnSelectedValueChanged);
		}


		public int SelectedIndex
		{
			get { return comboBox.SelectedIndex; }
			set { comboBox.SelectedIndex = value; }
		}


		public void AddColor(string description, Color color)
		{
			comboBox.Items.Add(new ColorInfo(description, color));
		}


		/// <summary>
		/// The base constructor calls this override, so the list starts empty and holds only what
		/// AddColor adds. Setting an unlisted Color stores it but lists nothing, and the selection
		/// becomes null.
		/// </summary>
		protected override void RefreshColorList()
		{
			// Note: It prevents component firing events.
			// So, don't to fire events in this method if possible.
			comboBox.Items.Clear();  
		}  


		protected void OnSelectedValueChanged(object sender, EventArgs e)
		{  
			if( OnValueChanged == null)
				return;

			OnValueChanged(sender,e);
		}


		#region Dispose
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		private IContainer components;
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
