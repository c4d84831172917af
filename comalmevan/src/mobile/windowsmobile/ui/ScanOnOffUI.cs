/*
 * A barcode-driven screen for scanning pieces on or off at the selected stop, with the scanning
 * logic kept in a ScanOnOffHandler. createDataHandler reads the scan and prompt modes from an
 * int[] state config and creates the handler once. createUI wraps the text field and the two combo
 * boxes, hands them to the handler, then loads its lists. Scans come from the reader or the Enter
 * button and both reach processScanOnOff, with true and false respectively. Leaving the state
 * clears the handler's piece-reference hashes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public class ScanOnOffUI : BarcodeState
	{

		private IContainer components;

		private MainMenu mainMenu1;
		private Label label1;
		private TextBox PieceReference;

		private Label lblLastNScanned;
		private ComboBox LastNScanned;
		private Label lblMissingPieces;
		private ComboBox MissingPieces;
 
		/// <summary>
		/// Created once and reused on later entries; only its ui reference is refreshed each time.
		/// </summary>
		private ScanOnOffHandler dataHandler;

		private int scanMode;
		private int promptMode;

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.PieceReference = new System.Windows.Forms.TextBox();
			this.lblLastNScanned = new System.Windows.Forms.Label();
			this.LastNScanned = new System.Windows.Forms.ComboBox();
			this.lblMissingPieces = new System.Windows.Forms.Label();
			this.MissingPieces = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 135);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 22);
			this.label1.Text = "Piece Ref";
			//
			// PieceReference
			//
			this.PieceReference.Location = new System.Drawing.Point(86, 135);
			this.PieceReference.Name = "PieceReference";
			this.PieceReference.Size = new System.Drawing.Size(151, 21);
			this.PieceReference.TabIndex = 1;
			//
			// lblLastNScanned
			//
			this.lblLastNScanned.Location = new System.Drawing.Point(3, 204);
			this.lblLastNScanned.Name = "lblLastNScanned";
			this.lblLastNScanned.Size = new System.Drawing.Size(77, 22);
			this.lblLastNScanned.Text = "Last Scanned";
			//
			// LastNScanned
			//
			this.LastNScanned.Location = new System.Drawing.Point(86, 204);
			this.LastNScanned.Name = "LastNScanned";
			this.LastNScanned.Size = new System.Drawing.Size(151, 22);
			this.LastNScanned.TabIndex = 4;
			//
			// lblMissingPieces
			//
			this.lblMissingPieces.Location = new System.Drawing.Point(3, 232);
			this.lblMissingPieces.Name = "lblMissingPieces";
			this.lblMissingPieces.Size = new System.Drawing.Size(77, 22);
			this.lblMissingPieces.Text = "Missing ";
			//
			// MissingPieces
			//
			this.MissingPieces.Location = new System.Drawing.Point(86, 232);
			this.MissingPieces.Name = "MissingPieces";
			this.MissingPieces.Size = new System.Drawing.Size(151, 22);
			this.MissingPieces.TabIndex = 6;
			//
			// ScanOnOffUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.MissingPieces);
			this.Controls.Add(this.lblMissingPieces);
			this.Controls.Add(this.LastNScanned);
			this.Controls.Add(this.lblLastNScanned);
			this.Controls.Add(this.PieceReference);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "ScanOnOffUI";
			this.Text = "ScanOnOffUI";
			this.ResumeLayout(false);

		}
		#endregion

		public ScanOnOffUI() {
			InitializeComponent();
		}

		public override void enterState(Object stateInput) {

			// The handler loads the input before base.enterState runs.
			dataHandler.loadStateInput(stateInput);
			base.enterState(stateInput);
		}

		public override Object exitState() {
			dataHandler.clearPieceReferenceHashes();
			return base.exitState();
		}

		protected override void createDataHandler() {

			if (stateConfig == null) {
				throw new IllegalArgumentException("stateConfig is null");
			}
			if (!(stateConfig is int[])) {
				throw new IllegalArgumentException("stateConfig is not an int[]");
			}
			int[] configIntArray = (int[])stateConfig;
			// Elements past the second are ignored; for example, {1, 0, 5} gives scanMode 1 and
			// promptMode 0.
			if (EcUtil.arrayLength(configIntArray) < 2) {
				throw new IllegalArgumentException("stateConfig is not an int[2]");
			}
			scanMode   = configIntArray[0];
			promptMode = configIntArray[1];

			// An existing handler keeps the modes it was built with; only the fields here take the
			// new values.
			if (dataHandler == null) {
				dataHandler = new ScanOnOffHandler(app, this, scanMode, promptMode);
			}
			dataHandler.ui = this;
		}
		
		protected override void createUI() {
			
			setButtonText("Done", "Enter");
			
			ApplicationData appData = app.getData();
			StopItem stopItem = appData.getSelectedStop();
			// With no selected stop the screen jumps to the menu and leaves the handler's controls
			// unassigned.
			if (stopItem == null) {
				app.transitionState(StateMachine.MENU_STATE);
				return;
			}
			int platform = app.getPlatform();
			this.Text = stopItem.getAddress();

			dataHandler.tfPieceReference = (ITextField) Factory.wrap(platform,typeof(ITextField),PieceReference);
			treatCarriageReturnAsScan(PieceReference);
			
			dataHandler.cbScanned        = (IChoiceBox) Factory.wrap(platform,typeof(IChoiceBox),LastNScanned);
			dataHandler.cbMissingPieces  = (IChoiceBox) Factory.wrap(platform,typeof(IChoiceBox),MissingPieces);

			dataHandler.loadScanned();
			dataHandler.loadMissingPieces();
			// The last-scanned box is enabled only when loading put at least one entry in it.
			dataHandler.cbScanned.setEnabled(dataHandler.cbScanned.size() > 0);
		}

		public override void onReadBarcode(String barcodeData) {
			// Reads that canAcceptBarcode rejects are dropped without touching the field.
			if (canAcceptBarcode()) {
				dataHandler.tfPieceReference.setText(barcodeData);
				dataHandler.processScanOnOff(true);
			}
		}

		protected override void btnLeftClicked() {
			dataHandler.checkAllPiecesScanned();
		}

		protected override void btnRightClicked() {
			dataHandler.processScanOnOff(false);
		}
	}
}
