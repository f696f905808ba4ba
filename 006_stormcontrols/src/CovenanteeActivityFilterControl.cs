/*
 * A bordered panel with start and end date pickers and apply and cancel buttons, laid out from
 * resources. It exposes the pickers and buttons as properties, so a host can read the chosen dates
 * and handle the buttons itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {

	public class CovenanteeActivityFilterControl : UserControl {
		public event EventHandler OkClick;
		public event EventHandler CancelClick;
		
		public DateTimePicker StartDatePicker {
			get { return _startDateTimePicker; }
		}

		public DateTimePicker EndDatePicker {
			get { return _endDateTimePicker; }
		}

		public Button AcceptButton {
			get { return _applyButton; }
		}

		public Button CancelButton {
			get { return _cancelButton; }
		}

		public CovenanteeActivityFilterControl(){
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing) {
			if	(disposing) {
				if	(components != null)
						components.Dispose();
			}
			base.Dispose(disposing);
			
		}
		
		#region Windows Form Designer generated code

		/// <summary>
		/// The buttons carry DialogResult OK and Cancel. When the panel sits in a form shown as a
		/// dialog, clicking one closes it with that result.
		/// </summary>
		void InitializeComponent(){
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CovenanteeActivityFilterControl));
			this.label1 = new Label();
			this.endDateLabel = new Label();
			this._cancelButton = new Button();
			this._applyButton = new Button();
			this.TitleLabel = new Label();
			this._startDateTimePicker = new DateTimePicker();
			this._endDateTimePicker = new DateTimePicker();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// endDateLabel
			// 
			resources.ApplyResources(this.endDateLabel, "endDateLabel");
			this.endDateLabel.Name = "endDateLabel";
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _applyButton
			// 
			this._applyButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._applyButton, "_applyButton");
			this._applyButton.Name = "_applyButton";
			this._applyButton.UseVisualStyleBackColor = true;
			// 
			// TitleLabel
			// 
			resources.ApplyResources(this.TitleLabel, "TitleLabel");
			this.TitleLabel.Name = "TitleLabel";
			// 
			// _startDateTimePicker
			// 
			resources.ApplyResources(this._startDateTimePicker, "_startDateTimePicker");
			this._startDateTimePicker.Name = "_startDateTimePicker";
			// 
			// _endDateTimePicker
			// 
			resources.ApplyResources(this._endDateTimePicker, "_endDateTimePicker");
			this._endDateTimePicker.Name = "_endDateTimePicker";
			
			// 
			// CovenanteeActivityFilterControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this._endDateTimePicker);
			this.Controls.Add(this._startDateTimePicker);
			this.Controls.Add(this.TitleLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.endDateLabel);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._applyButton);
			this.Name = "CovenanteeActivityFilterControl";
			this.ResumeLayout(false);
		}

		IContainer components;
		
		Label label1;
		Label endDateLabel;
		Button _cancelButton;
		Button _applyButton;
		Label TitleLabel;
		DateTimePicker _startDateTimePicker;
		DateTimePicker _endDateTimePicker;
		#endregion
	}
}
