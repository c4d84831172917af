using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The menu's Arrive Location: a location code, scanned or typed, is matched to a stop by
	/// ArriveLocationHandler, which moves on to the stop (or its late reason or form) on a match
	/// and shows "Location Code '...' not found" otherwise.
	/// </summary>
	public class ArriveLocationUI: BarcodeState
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox LocationCode;
		private ArriveLocationHandler dataHandler;

		public ArriveLocationUI(): base()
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
			// ArriveLocationUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.LocationCode);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "ArriveLocationUI";
			this.Text = "Arrive Location";
			this.ResumeLayout(false);
		}

		#region "State Implementation"

		protected override void createDataHandler()
		{
			if (dataHandler == null)
			{
				dataHandler = new ArriveLocationHandler(app);
			}
		}

		protected override void createUI()
		{
			setButtonText("Back", "Enter");

			int platform = app.getPlatform();
			// The handler reads the code through this wrapper and clears it after a failed match.
			dataHandler.tfLocationCode = (ITextField) Factory.wrap(platform, typeof(ITextField), LocationCode);
			treatCarriageReturnAsScan(LocationCode);
			LocationCode.Focus();
		}

		public override void onReadBarcode(string barcodeData)
		{
			if (canAcceptBarcode())
			{
				dataHandler.tfLocationCode.setText(barcodeData);

				// True records the arrival source as "Scan", the Enter button's false as "Man".
				dataHandler.matchLocation(true);
			}
		}

		protected override void btnLeftClicked()
		{
			// Nothing has changed until a code matches (a match leaves this screen), so Back
			// returns straight to the menu it came from.
			app.transitionState(StateMachine.MENU_STATE);
		}

		protected override void btnRightClicked()
		{
			dataHandler.matchLocation(false);
		}

		#endregion
	}
}
