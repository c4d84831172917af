/*
 * Fills four labels from ApplicationData, the device and the static version when the state builds
 * its UI, and goes to the menu state when the left button is pressed; the designer code only
 * places the labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The menu's About: the app's name and platform, its version (ApplicationData.getVersion),
	/// the device ID it logs in with and the server version the login reported. Back returns to
	/// the menu.
	/// </summary>
	public class AboutUI : FormState
	{
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblDeviceID;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblServerVersion;

		public AboutUI() {
			InitializeComponent();
		}

		protected override void createUI() {

			// Only the left button gets text, and btnLeftClicked below handles its press.
			setButtonText("Back", null);

			ApplicationData appData = app.getData();
			// The same name and platform the diagnostics report gives, e.g. "ecMobile [Windows Mobile]".
			lblName.Text = ApplicationData.APP_NAME + " [" + appData.getPlatformName() + "]";
			lblVersion.Text = ApplicationData.getVersion();
			lblDeviceID.Text = app.getDevice().getDeviceID();
			lblServerVersion.Text = EcUtil.valueOf(appData.ServerVersion);
		}

		protected override void btnLeftClicked() {
			app.transitionState(StateMachine.MENU_STATE);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is false on the finalizer path, where other managed objects must not be
			// touched.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblName = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblDeviceID = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblServerVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// lblName
			//
			this.lblName.Location = new System.Drawing.Point(10, 10);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(216, 20);
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(10, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 20);
			this.label2.Text = "Version: ";
			//
			// lblVersion
			//
			this.lblVersion.Location = new System.Drawing.Point(86, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(140, 20);
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(10, 70);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 20);
			this.label3.Text = "Device ID: ";
			//
			// lblDeviceID
			//
			this.lblDeviceID.Location = new System.Drawing.Point(86, 70);
			this.lblDeviceID.Name = "lblDeviceID";
			this.lblDeviceID.Size = new System.Drawing.Size(140, 20);
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(10, 100);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(70, 20);
			this.label4.Text = "Server: ";
			//
			// lblServerVersion
			//
			this.lblServerVersion.Location = new System.Drawing.Point(86, 100);
			this.lblServerVersion.Name = "lblServerVersion";
			this.lblServerVersion.Size = new System.Drawing.Size(140, 20);
			//
			// AboutUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblServerVersion);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblDeviceID);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblName);
			this.Menu = this.mainMenu1;
			this.Name = "AboutUI";
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
