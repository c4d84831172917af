/*
 * Runs the screen for collecting a cash-on-delivery payment, with the CodHandler holding the data
 * and logic. createDataHandler builds the handler once. createUI then wraps the three input
 * controls through Factory.wrap, hands them to the handler and calls its initUI. Once that is
 * done, the form's own events and buttons forward to handler methods. showUI fills in the COD
 * amount each time the form becomes visible, and the right button submits through processCod.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile;
using com.almevan.mobile.ui;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Summary description for CodUI.
	/// </summary>
	public class CodUI: FormState
	{	
		/// <summary>
		/// Created lazily in createDataHandler; createUI, showUI and enterState all dereference it,
		/// so it must exist before any of them runs.
		/// </summary>
		private CodHandler dataHandler;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblCodAmount;
		private System.Windows.Forms.ComboBox CodCollected;
		private System.Windows.Forms.Label lblAmountReceived;
		private System.Windows.Forms.TextBox AmountReceived;
		private System.Windows.Forms.Label lblPaymentType;
		private System.Windows.Forms.ComboBox PaymentType;

		public CodUI() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region "State Implementation"

		public override void enterState(object stateInput)
		{
			// The handler gets the input before base.enterState runs, so anything the base
			// triggers sees the handler already updated.
			dataHandler.enterState(stateInput);
			base.enterState(stateInput);
		}

		protected override void createDataHandler()
		{
			// The null check keeps one handler for the form's lifetime even if this is called
			// again.
			if (dataHandler == null)
			{
				dataHandler = new CodHandler(app);
			}
		}

		protected override void createUI()
		{
			int platform = app.getPlatform();
			// The wrapped controls must be assigned before initUI, which works through these
			// fields.
			dataHandler.cbCodCollected = (IChoiceBox) Factory.wrap(platform, typeof(IChoiceBox), CodCollected);
			dataHandler.tfAmountReceived = (ITextField) Factory.wrap(platform, typeof(ITextField), AmountReceived);
			dataHandler.cbPaymentType = (IChoiceBox) Factory.wrap(platform, typeof(IChoiceBox), PaymentType);
			dataHandler.initUI();
			((TextFieldWrapper) dataHandler.tfAmountReceived).setInputCurrency();

			// This is read after initUI, so the enabled state the handler leaves decides which
			// branch runs.
			if (AmountReceived.Enabled)
			{
				// With zero or one choice the combo is left as initUI set it and no event handlers
				// are attached.
				if (CodCollected.Items.Count > 1)
				{
					CodCollected.Enabled = false;
					PaymentType.SelectedIndexChanged +=
						new EventHandler((Object sender, EventArgs e) =>
							{
								dataHandler.cbPaymentTypeSelectionChanged();
							});
					AmountReceived.KeyUp +=
						new KeyEventHandler((Object sender, KeyEventArgs e) =>
						{
							// Runs on every key release, so the collected choice tracks the amount
							// as it is typed.
							dataHandler.cbCodCollectedSetSelection();
						});
				}
			}
			else
			{
				lblAmountReceived.Visible = false;
			}

			setButtonText(null, "Enter");
		}

		protected override void showUI(bool bSetVisible)
		{
			if (bSetVisible)
			{
				// The amount is appended as its string form, e.g. a value of 25 shows "COD: $25".
				lblCodAmount.Text = "COD: $" + dataHandler.codAmount;
				// The label is shown only when the payment type combo is usable.
				lblPaymentType.Visible = PaymentType.Enabled;
			}
			base.showUI(bSetVisible);
		}

		protected override void btnLeftClicked()
		{
			// do nothing
		}

		protected override void btnRightClicked()
		{
			dataHandler.processCod();			
		}

		#endregion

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
 
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblCodAmount = new System.Windows.Forms.Label();
            this.CodCollected = new System.Windows.Forms.ComboBox();
            this.lblAmountReceived = new System.Windows.Forms.Label();
            this.AmountReceived = new System.Windows.Forms.TextBox();
            this.lblPaymentType = new System.Windows.Forms.Label();
            this.PaymentType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblCodAmount
            // 
            this.lblCodAmount.Location = new System.Drawing.Point(25, 50);
            this.lblCodAmount.Name = "lblCodAmount";
            this.lblCodAmount.Size = new System.Drawing.Size(100, 20);
            this.lblCodAmount.Text = "COD: $";
            // 
            // CodCollected
            // 
            this.CodCollected.Location = new System.Drawing.Point(25, 70);
            this.CodCollected.Name = "CodCollected";
            this.CodCollected.Size = new System.Drawing.Size(195, 22);
            this.CodCollected.TabIndex = 1;
            // 
            // lblAmountReceived
            // 
            this.lblAmountReceived.Location = new System.Drawing.Point(25, 110);
            this.lblAmountReceived.Name = "lblAmountReceived";
            this.lblAmountReceived.Size = new System.Drawing.Size(128, 20);
            this.lblAmountReceived.Text = "Amount Received:";
            // 
            // AmountReceived
            // 
            this.AmountReceived.Location = new System.Drawing.Point(25, 130);
            this.AmountReceived.Name = "AmountReceived";
            this.AmountReceived.Size = new System.Drawing.Size(195, 21);
            this.AmountReceived.TabIndex = 4;
            // 
            // lblPaymentType
            // 
            this.lblPaymentType.Location = new System.Drawing.Point(25, 170);
            this.lblPaymentType.Name = "lblPaymentType";
            this.lblPaymentType.Size = new System.Drawing.Size(100, 20);
            this.lblPaymentType.Text = "Payment Type:";
            // 
            // PaymentType
            // 
            this.PaymentType.Location = new System.Drawing.Point(25, 190);
            this.PaymentType.Name = "PaymentType";
            this.PaymentType.Size = new System.Drawing.Size(195, 22);
            this.PaymentType.TabIndex = 6;
			// 
            // CodUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.PaymentType);
            this.Controls.Add(this.lblPaymentType);
            this.Controls.Add(this.AmountReceived);
            this.Controls.Add(this.lblAmountReceived);
            this.Controls.Add(this.CodCollected);
            this.Controls.Add(this.lblCodAmount);
            this.Menu = this.mainMenu1;
            this.Name = "CodUI";
            this.Text = "Collect COD";
            this.ResumeLayout(false);
		}
		#endregion
	}
}
