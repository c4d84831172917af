namespace com.almevan.mobile.windowsmobile.ui
{
	partial class DatePickerWithLabelAbove
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.DateTimePicker _dateTimePicker;
		private System.Windows.Forms.Button _button;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._label = new System.Windows.Forms.Label();
			this._dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this._button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.BackColor = System.Drawing.Color.Transparent;
			this._label.Location = new System.Drawing.Point(0, 0);
			this._label.Name = "_label";
			this._label.Size = new System.Drawing.Size(220, 18);
			// 
			// _dateTimePicker
			// 
			this._dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this._dateTimePicker.Location = new System.Drawing.Point(0, 19);
			this._dateTimePicker.Name = "_dateTimePicker";
			this._dateTimePicker.Size = new System.Drawing.Size(220, 22);
			this._dateTimePicker.TabIndex = 1;
			this._dateTimePicker.Value = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			// 
			// _button
			// 
			this._button.Location = new System.Drawing.Point(0, 19);
			this._button.Name = "_button";
			this._button.Size = new System.Drawing.Size(220, 22);
			this._button.TabIndex = 4;
			this._button.Text = "  -- Set Date --";
			// 
			// DatePickerWithLabelAbove
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._button);
			this.Controls.Add(this._dateTimePicker);
			this.Controls.Add(this._label);
			this.Name = "DatePickerWithLabelAbove";
			this.Size = new System.Drawing.Size(220, 41);
			this.ResumeLayout(false);
		}
	}
}
