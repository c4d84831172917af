/*
 * Runs the screen where a departure location code is entered, by typing or by barcode scan.
 * DepartLocationHandler does the checking. createUI wraps the text box and gives it to the
 * handler. Both a scan and the Enter button end in checkLocation, with the flag telling the two
 * paths apart. Back leaves for the check-send-data state.
 */
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Summary description for DepartLocationUI.
	/// </summary>
	public class DepartLocationUI: BarcodeState
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox LocationCode;
		private DepartLocationHandler dataHandler;

        public DepartLocationUI(): base()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
 
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.LocationCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 20);
            this.label1.Text = "Location";
            // 
            // LocationCode
            // 
            this.LocationCode.Location = new System.Drawing.Point(70, 12);
            this.LocationCode.Name = "LocationCode";
            this.LocationCode.Size = new System.Drawing.Size(155, 21);
            this.LocationCode.TabIndex = 1;
            // 
            // DepartLocationUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.LocationCode);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "DepartLocationUI";
            this.Text = "Depart Location";
            this.ResumeLayout(false);
		}

		#region "State Implementation"

        protected override void createDataHandler()
		{
			// The handler is made only once; createUI relies on it being set first.
			if (dataHandler == null)
			{
				dataHandler = new DepartLocationHandler(app);
			}
		}

		protected override void createUI()
		{
			setButtonText("Back", "Enter");

			int platform = app.getPlatform();
			// The handler reads and writes the code through this wrapper, not the raw TextBox.
			dataHandler.tfLocationCode = (ITextField) Factory.wrap(platform, typeof(ITextField), LocationCode);
			treatCarriageReturnAsScan(LocationCode);
			// Focus is put on the field so typing goes straight into it.
			LocationCode.Focus();
		}

		public override void onReadBarcode(string barcodeData)
		{
			// Scans that arrive while canAcceptBarcode returns false are dropped.
			if (canAcceptBarcode())
			{
				// The scanned text replaces whatever was typed before it is checked.
				dataHandler.tfLocationCode.setText(barcodeData);

				// true marks the check as coming from a scan; the Enter button passes false.
				dataHandler.checkLocation(true);
			}
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
		}

		protected override void btnRightClicked()
		{
			dataHandler.checkLocation(false);		
		}

		#endregion
	}
}
