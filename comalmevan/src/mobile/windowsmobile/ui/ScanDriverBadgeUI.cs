/*
 * Asks the driver to scan their badge and passes everything else to a ScanDriverBadgeHandler that
 * is created once. On entering the state the base entry runs first and then the handler's
 * enterState. Scanned barcodes go to the handler only while canAcceptBarcode allows it. Back and
 * Override are handled by the handler, not by the form.
 */
#define TRACE // for debug printing

using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Forms;
using System.ComponentModel;

using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui {
	/// <summary>
	/// Summary description for ScanDriverBadgeUI.
	/// </summary>
	public class ScanDriverBadgeUI : BarcodeState {

        // handler fields
        private ScanDriverBadgeHandler dataHandler;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private Label label1;

		public ScanDriverBadgeUI() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        protected override void createDataHandler() {
            if (dataHandler == null) {
                dataHandler = new ScanDriverBadgeHandler(app);
            }
        }

        protected override void createUI() {
            setButtonText("Back", "Override");
        }

        /// <summary>
        /// The base entry runs first so the form's own state is ready before the handler's entry
        /// logic runs.
        /// </summary>
        public override void enterState(Object stateInput) {
            base.enterState(stateInput);
            dataHandler.enterState();
        }

        public override void onReadBarcode(String barcodeData) {
            // A scan that arrives while barcodes are not accepted is dropped rather than queued.
            if (canAcceptBarcode()) {
                dataHandler.onReadBarcode(barcodeData);
            }
        }

        /// <summary>
        /// Back is left to the handler rather than moving to a fixed state as the piece list does.
        /// </summary>
        protected override void btnLeftClicked() {
            dataHandler.onBackPressed();
        }

        protected override void btnRightClicked() {
            dataHandler.showOverrideDialog();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(20, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(203, 34);
            this.label1.Text = "Please scan the barcode on your badge to continue";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ScanDriverBadgeUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "ScanDriverBadgeUI";
            this.Text = "Scan your badge";
            this.ResumeLayout(false);

        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
