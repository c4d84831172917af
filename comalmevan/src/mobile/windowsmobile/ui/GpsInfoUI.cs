/*
 * Shows the latest GPS fix as time, latitude, longitude, altitude, heading and speed. Each time
 * the form is made visible, showUI reads the last fix from the device's GPS and writes its values
 * into the value labels, then calls the base method. The left button returns to the menu state.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public class GpsInfoUI : FormState
	{
		private IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Each labelN is a fixed caption, and the lbl field declared after it is the value label
		/// on the same row that showUI fills.
		/// </summary>
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblTime;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblLatitude;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblLongitude;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblAltitude;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblSpeed;

		public GpsInfoUI() {
			InitializeComponent();
		}

		protected override void createUI() {
		
			// Only the left button gets text; the right is passed null.
			setButtonText("Back", null);
		}


		protected override void showUI(bool bSetVisible) {

			// Values are read only when the screen is shown; hiding goes straight to the base
			// call, and nothing in this class refreshes the labels while the screen stays open.
			if (bSetVisible) {

				// The cast requires the device's GPS object to be a GpsWindowsMobile; any other
				// type throws InvalidCastException.
				GpsWindowsMobile gps = (GpsWindowsMobile)app.getDevice().getGPS();
				GPSFix fix = gps.getLastFix();
			
				// With no fix yet the labels are not touched and keep whatever they held before.
				if (fix != null) {

					lblTime.Text = fix.TimeStampString;
					lblLatitude.Text = fix.getLatitude().ToString();
					lblLongitude.Text = fix.getLongitude().ToString();
					// Feet use 3.28 per metre, rounded: 100 m shows "100 m (328 ft)".
					lblAltitude.Text = fix.Altitude.ToString() + " m (" + (System.Math.Round(fix.Altitude * 3.28f)) + " ft)";
					lblHeading.Text = fix.TravelDirection.ToString();
					// Miles use 0.62 per km, rounded: 50 km/hr shows "50 km/hr (31 mph)".
					lblSpeed.Text = fix.Speed.ToString() + " km/hr (" + (System.Math.Round(fix.Speed * 0.62f)) + " mph)";
				}
			}

			// The base call comes after the labels are filled, so the screen appears with the new
			// values.
			base.showUI(bSetVisible);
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
			this.label2 = new System.Windows.Forms.Label();
			this.lblTime = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblLatitude = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblLongitude = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblAltitude = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.lblHeading = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.lblSpeed = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(10, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 20);
			this.label2.Text = "Time: ";
			//
			// lblTime
			//
			this.lblTime.Location = new System.Drawing.Point(86, 10);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(140, 20);
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(10, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 20);
			this.label3.Text = "Latitude: ";
			//
			// lblLatitude
			//
			this.lblLatitude.Location = new System.Drawing.Point(86, 40);
			this.lblLatitude.Name = "lblLatitude";
			this.lblLatitude.Size = new System.Drawing.Size(140, 20);
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(10, 70);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(70, 20);
			this.label4.Text = "Longitude: ";
			//
			// lblLongitude
			//
			this.lblLongitude.Location = new System.Drawing.Point(86, 70);
			this.lblLongitude.Name = "lblLongitude";
			this.lblLongitude.Size = new System.Drawing.Size(140, 20);
			//
			// label5
			//
			this.label5.Location = new System.Drawing.Point(10, 100);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(70, 20);
			this.label5.Text = "Altitude: ";
			//
			// lblAltitude
			//
			this.lblAltitude.Location = new System.Drawing.Point(86, 100);
			this.lblAltitude.Name = "lblAltitude";
			this.lblAltitude.Size = new System.Drawing.Size(140, 20);
			//
			// label6
			//
			this.label6.Location = new System.Drawing.Point(10, 130);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(70, 20);
			this.label6.Text = "Heading: ";
			//
			// lblHeading
			//
			this.lblHeading.Location = new System.Drawing.Point(86, 130);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(140, 20);
			//
			// label7
			//
			this.label7.Location = new System.Drawing.Point(10, 160);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(70, 20);
			this.label7.Text = "Speed: ";
			//
			// lblSpeed
			//
			this.lblSpeed.Location = new System.Drawing.Point(86, 160);
			this.lblSpeed.Name = "lblSpeed";
			this.lblSpeed.Size = new System.Drawing.Size(140, 20);
			//
			// GpsInfoUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblSpeed);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.lblAltitude);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblLongitude);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblLatitude);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.label2);
			this.Menu = this.mainMenu1;
			this.Name = "GpsInfoUI";
			this.Text = "GPS Status";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
