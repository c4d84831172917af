using System;
using System.Windows.Forms;

using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The menu's Close Manifest: a warning that asks to confirm, with the end mileage to close
	/// with. Close stores the mileage and the out-of-service time (now) in ApplicationData's
	/// ManifestEndMileage and ManifestOutServiceDateTime (saved with the app state) and closes
	/// through HttpUI mode 8 ("Closing Manifest"), whose HttpHandler reads them from there:
	/// closemanifest|UserGUID|ManifestID|ManifestOutServiceDateTime|enc(ManifestEndMileage).
	/// The time is EcUtil.getDateTimeStr(now, true), as arrive times are kept. No state output.
	/// Back returns to the menu with nothing changed.
	/// </summary>
	public class CloseManifestUI : FormState
	{
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private System.Windows.Forms.Label lblWarning;
		private System.Windows.Forms.Label lblMileage;
		private System.Windows.Forms.TextBox tfMileage;

		public CloseManifestUI() : base()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblWarning = new System.Windows.Forms.Label();
			this.lblMileage = new System.Windows.Forms.Label();
			this.tfMileage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblWarning
			// 
			this.lblWarning.Location = new System.Drawing.Point(10, 10);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size(220, 40);
			// 
			// lblMileage
			// 
			this.lblMileage.Location = new System.Drawing.Point(10, 60);
			this.lblMileage.Name = "lblMileage";
			this.lblMileage.Size = new System.Drawing.Size(90, 20);
			this.lblMileage.Text = "End Mileage";
			// 
			// tfMileage
			// 
			this.tfMileage.Location = new System.Drawing.Point(106, 60);
			this.tfMileage.Name = "tfMileage";
			this.tfMileage.Size = new System.Drawing.Size(124, 21);
			this.tfMileage.TabIndex = 1;
			// 
			// CloseManifestUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tfMileage);
			this.Controls.Add(this.lblMileage);
			this.Controls.Add(this.lblWarning);
			this.Menu = this.mainMenu1;
			this.Name = "CloseManifestUI";
			this.Text = "Close Manifest";
			this.ResumeLayout(false);
		}

		#region Form related methods
		protected override void createUI()
		{
			ApplicationData data = app.getData();

			setButtonText("Back", "Close");

			lblWarning.Text = "Close manifest " + data.ManifestID + "?";
			showInputPanelOnFocus(tfMileage);
			tfMileage.Focus();
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.MENU_STATE);
		}

		protected override void btnRightClicked()
		{
			ApplicationData data = app.getData();

			data.ManifestEndMileage = tfMileage.Text.Trim();
			data.ManifestOutServiceDateTime = EcUtil.getDateTimeStr(new Date(), true);
			data.saveAppState();

			app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.CLOSE_MANIFEST_STATE));
		}
		#endregion
	}
}
