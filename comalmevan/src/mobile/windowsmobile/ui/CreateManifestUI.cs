using System;
using System.Windows.Forms;

using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The manifest list's "--New--" entry: shows whom the new manifest is for and creates it
	/// through HttpUI mode 7 ("Creating Manifest").
	///
	/// State input (from ManifestListHandler.selectManifest) and state output (what HttpHandler's
	/// mode 7 reads) are the same Object[] { Integer manifestsFor, String driverOrRoute }, as
	/// GetManifestsForUI leaves for mode 6: manifestsFor is an ApplicationData.MANIFESTS_FOR_*
	/// value (0 driver ID, 1 driver code, 2 route name) and driverOrRoute the ID, code or route.
	/// Any other input means the driver's own manifests (0, DriverID). Back leaves the same array
	/// for the manifest list, so it lists the same driver or route again.
	/// </summary>
	public class CreateManifestUI : FormState
	{
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblFor;

		public CreateManifestUI() : base()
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
			this.label1 = new System.Windows.Forms.Label();
			this.lblFor = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(220, 20);
			this.label1.Text = "Create a new manifest for:";
			// 
			// lblFor
			// 
			this.lblFor.Location = new System.Drawing.Point(10, 33);
			this.lblFor.Name = "lblFor";
			this.lblFor.Size = new System.Drawing.Size(220, 20);
			// 
			// CreateManifestUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblFor);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "CreateManifestUI";
			this.Text = "Create Manifest";
			this.ResumeLayout(false);
		}

		#region Form related methods
		protected override void createUI()
		{
			setButtonText("Back", "Create");
		}

		public override void enterState(object stateInput)
		{
			ApplicationData data = app.getData();

			// Read as ManifestListHandler.loadStateInput reads the same array.
			int manifestsFor = ApplicationData.MANIFESTS_FOR_DRIVER_ID;
			String driverOrRoute = data.DriverID;
			if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				Object[] input = (Object[])stateInput;
				if (EcUtil.arrayLength(input) > 1
					&& EcUtil.isInstanceOf(Types.Integer_t, input[0])
					&& EcUtil.isInstanceOf(Types.String_t, input[1]))
				{
					manifestsFor = ((Integer)input[0]).intValue();
					driverOrRoute = (String)input[1];
				}
			}

			// The driver ID means nothing to the driver, so the code stands for it.
			if (manifestsFor == ApplicationData.MANIFESTS_FOR_ROUTE_NAME)
			{
				lblFor.Text = "Route " + driverOrRoute;
			}
			else if (manifestsFor == ApplicationData.MANIFESTS_FOR_DRIVER_CODE)
			{
				lblFor.Text = "Driver " + driverOrRoute;
			}
			else
			{
				lblFor.Text = "Driver " + data.DriverCode;
			}

			stateOutput = new Object[] { new Integer(manifestsFor), driverOrRoute };

			base.enterState(stateInput);
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.LIST_MANIFESTS_STATE);
		}

		protected override void btnRightClicked()
		{
			// HttpHandler sends the output as "createmanifest|UserGUID|For|enc(Value)" and then
			// gets the new manifest's stops.
			app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.CREATE_MANIFEST_STATE));
		}
		#endregion
	}
}
