/*
 * Modal form with a message label, one text box and OK/Cancel buttons whose DialogResult ends
 * ShowDialog. While open it listens to the device barcode reader, enabling it on Load only if it
 * was off and undoing both on Closing, and each scan overwrites the text box. Setting message
 * grows the label to an estimated line count and shifts the other controls down, and an optional
 * Enter-key hook feeds typed text through the same scan path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui {
	public class EcEditDialog : Form, com.almevan.mobile.ui.IBarcodeListener {
		#region Variables
		/// Required designer variable.
		private System.ComponentModel.Container components = null;
		private MainMenu mainMenu1;
		private Label lblMessage;
		private TextBox editBox;
		private Button btnOK;
		private Button btnCancel;
		/// <summary>
		/// Reader state seen on Load, so Closing disables the reader only if this dialog turned it
		/// on.
		/// </summary>
		private bool bAlreadyEnabled;
		#endregion

		#region Methods
		// Overridden
		#region protected override void Dispose( bool disposing )
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblMessage = new System.Windows.Forms.Label();
			this.editBox = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(20, 10);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(200, 20);
			// 
			// editBox
			// 
			this.editBox.Location = new System.Drawing.Point(20, 40);
			this.editBox.Name = "editBox";
			this.editBox.Size = new System.Drawing.Size(200, 21);
			this.editBox.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(20, 81);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 35);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(148, 81);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 35);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// EcEditDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.editBox);
			this.Controls.Add(this.lblMessage);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "EcEditDialog";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		// Getters and Setters
		#region public string editedValue
		public string editedValue
		{
			get
			{
				// Read directly from the text box; EcAlertDialog takes it after an OK result.
				return editBox.Text;
			}
			set
			{
				editBox.Text = value;
			}
		}
		#endregion
		#region public string message
		public string message
		{
			get
			{
				return lblMessage.Text;
			}
			set
			{
				lblMessage.Text = value;
				// Width is estimated as font size times character count, e.g. size 9 with 50
				// characters gives 450, which over a 200-wide label is 2 lines plus a remainder,
				// so 3.
				double textWidth = lblMessage.Font.Size * lblMessage.Text.Length;
				int lines = (int)(textWidth / lblMessage.Bounds.Width);
				if ((textWidth % lblMessage.Bounds.Width) > 0)
				{
					lines++;
				}
				if (lines > 1)
				{
					// make label deeper
					Rectangle labelBounds = lblMessage.Bounds;
					lblMessage.Bounds = new Rectangle(labelBounds.X, labelBounds.Y, labelBounds.Width, lines * labelBounds.Height);
					
					// The first line already fits, so with 3 lines on a 20-high label the label
					// becomes 60 high and the other controls move down 40.
					lines--;
					int incrementY = (lines * labelBounds.Height);
					
					// move everything else downward
					Rectangle moveBounds = editBox.Bounds;
					editBox.Bounds = new Rectangle(moveBounds.X, moveBounds.Y + incrementY, moveBounds.Width, moveBounds.Height);

					moveBounds = btnOK.Bounds;
					btnOK.Bounds = new Rectangle(moveBounds.X, moveBounds.Y + incrementY, moveBounds.Width, moveBounds.Height);

					moveBounds = btnCancel.Bounds;
					btnCancel.Bounds = new Rectangle(moveBounds.X, moveBounds.Y + incrementY, moveBounds.Width, moveBounds.Height);
				}
			}
		}
		#endregion
		#region  public EcEditDialog()
		public EcEditDialog()
		{
			InitializeComponent();
			Load += new EventHandler(delegate(Object sender, System.EventArgs e)
																								  {
																									  IDevice device = EcMobileWindowsMobile.app.getDevice();
																									  if (device.hasBarcodeReader())
																									  {
																										  IBarcodeReader barcodeReader = device.getBarcodeReader();
																										  if (barcodeReader != null)
																										  {
																											  bAlreadyEnabled = barcodeReader.isEnabled();
																											  if (!bAlreadyEnabled)
																											  {
																												  barcodeReader.enable();
																											  }
																											  // Registering this form routes every scan to
																											  // onReadBarcode while the dialog is open.
																											  barcodeReader.addBarcodeListener(this);
																										  }
																									  }
																								  });
			Closing += new CancelEventHandler(delegate(Object sender, CancelEventArgs e)
																									 {
																										 IDevice device = EcMobileWindowsMobile.app.getDevice();
																										 if (device.hasBarcodeReader())
																										 {
																											 IBarcodeReader barcodeReader = device.getBarcodeReader();
																											 if (barcodeReader != null)
																											 {
																												 barcodeReader.removeBarcodeListener(this);
																												 if (!bAlreadyEnabled)
																												 {
																													 barcodeReader.disable();
																												 }
																											 }
																										 }
																									 });
			// These results make the buttons close the form and are what ShowDialog returns.
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.DialogResult = DialogResult.Cancel;
			treatCarriageReturnAsScan(editBox);
		}
		#endregion
		#region public EcEditDialog(string title, string message)
		public EcEditDialog(string title, string message) : this()
		{
			this.Text = title;
			// Set through the property after the controls exist, so the resize logic runs.
			this.message = message;
		}
		#endregion
		
		#region IBarcodeListener Members

		public virtual void onReadBarcode(string barcodeData)
		{
			// A scan replaces any typed text rather than appending, and does not close the dialog.
			editedValue = barcodeData;
		}

		#endregion
		#region protected void treatCarriageReturnAsScan(TextBox textBox)
		/// <summary>
		/// Checked parameter PktCfgHardDirectSendUsingCRasScan.   If that parameter is
		/// set to 1, we trigger a scan (via triggerScanOnCR)when the user hits the keyboard's
		/// CR key, because on older pocketPC models, there's no scan trigger and we can't
		/// automatically send-on-scan as a workaround. 
		/// </summary>
		/// <param name="textBox">Text Field for monitoring CR</param>
		protected void treatCarriageReturnAsScan(TextBox textBox)
		{
			if (com.almevan.mobile.data.ParameterSet.getInt(com.almevan.mobile.data.ParameterSet.Key) == 1)
			{
				IDevice device = EcMobileWindowsMobile.app.getDevice();
				// Symbol devices are left out; on others, Enter in the text box is handled as a
				// scan.
				if (!(device is SymbolDevice))
				{
					textBox.KeyUp += new KeyEventHandler(triggerScanOnCR);
				}
			}
		}
		#endregion

		#region private void triggerScanOnCR(Object sender, KeyEventArgs e)
		private void triggerScanOnCR(Object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				// The trimmed text is fed back as a scan, so surrounding spaces are dropped and an
				// all-blank entry is ignored.
				string value = ((TextBox) sender).Text.Trim();
				if (value.Length > 0)
				{
					onReadBarcode(value);
				}
			}
		}
		#endregion
	}
}
