using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The stop menu's Add Stops: the driver types or scans the order number of each job whose
	/// stops are to be added to the manifest. Each one is appended to appData.addStops, which the
	/// next update sends as "|addstops|" and then clears. addStops holds the MobileEncoded order
	/// numbers joined by "!": enc(OrderNumber)!enc(OrderNumber)... The list shows the order
	/// numbers still waiting to go. The screen stays open for the next one; Back leaves through
	/// state 4, as the ad hoc screens do, so what was added is sent.
	/// </summary>
	public class AddStopsUI : BarcodeState
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tfOrderNumber;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox lbAddStops;

		public AddStopsUI() : base()
		{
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
			this.tfOrderNumber = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lbAddStops = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 20);
			this.label1.Text = "Order";
			// 
			// tfOrderNumber
			// 
			this.tfOrderNumber.Location = new System.Drawing.Point(70, 12);
			this.tfOrderNumber.Name = "tfOrderNumber";
			this.tfOrderNumber.Size = new System.Drawing.Size(155, 21);
			this.tfOrderNumber.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(217, 20);
			this.label2.Text = "To send";
			// 
			// lbAddStops
			// 
			this.lbAddStops.Location = new System.Drawing.Point(8, 64);
			this.lbAddStops.Name = "lbAddStops";
			this.lbAddStops.Size = new System.Drawing.Size(217, 160);
			this.lbAddStops.TabIndex = 2;
			// 
			// AddStopsUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lbAddStops);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tfOrderNumber);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "AddStopsUI";
			this.Text = "Add Stops";
			this.ResumeLayout(false);
		}

		#region "State Implementation"

		protected override void createUI()
		{
			setButtonText("Back", "Add");
			// Enter in the box adds the order number, as a scan does.
			treatCarriageReturnAsScan(tfOrderNumber);
		}

		protected override void showUI(bool bSetVisible)
		{
			lbAddStops.Items.Clear();
			if (bSetVisible)
			{
				String[] aS = EcUtil.sSplit(app.getData().addStops, "!");
				for (int i = 0; i < aS.Length; i++)
				{
					lbAddStops.Items.Add(EcUtil.MobileDecode(aS[i]));
				}
			}
			base.showUI(bSetVisible);
			if (bSetVisible)
			{
				tfOrderNumber.Focus();
			}
		}

		/// <summary>
		/// Appends the order number in the box to appData.addStops and saves it at once, so it
		/// survives a restart until the update sends it.
		/// </summary>
		protected virtual void addOrderNumber()
		{
			String orderNumber = tfOrderNumber.Text.Trim();
			if (orderNumber.Length == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please enter the order number");
			}
			else
			{
				ApplicationData appData = app.getData();
				appData.addStops += ((appData.addStops.Length > 0) ? "!" : "") + EcUtil.MobileEncode(orderNumber, true);
				appData.saveMiscData();
				lbAddStops.Items.Add(orderNumber);
				tfOrderNumber.Text = "";
			}
			tfOrderNumber.Focus();
		}

		public override void onReadBarcode(string barcodeData)
		{
			if (canAcceptBarcode())
			{
				tfOrderNumber.Text = barcodeData;
				addOrderNumber();
			}
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
		}

		protected override void btnRightClicked()
		{
			addOrderNumber();
		}

		#endregion
	}
}
