using System;
using System.Drawing;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public class AddPieceUI : BarcodeState
	{
		private AddPieceHandler dataHandler = null;
		
		private int scanMode;
		private int promptMode;
		
		// Whether the SIP was open when the enter button was last pressed
		private bool bInputPanelShown;
		
		/// <summary> Required designer variable.</summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor

		public AddPieceUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		#region Events

		public override void enterState(System.Object stateInput)
		{
			// Load the input into the handler before the base enterState, which may build the UI
			// from the handler's data.
			dataHandler.loadStateInput(stateInput);
			base.enterState(stateInput);
		}

		public override Object exitState()
		{
			// Clears the handler's piece reference hashes on leaving, so entries from this stop do
			// not carry over to the next visit.
			dataHandler.clearPieceReferenceHashes();
			return base.exitState();
		}
		
		#endregion

		#region UI Handling
		
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblJobStopPU;
		private System.Windows.Forms.ComboBox JobStopPU;
		private System.Windows.Forms.Label lblJobStopDL;
		private System.Windows.Forms.ComboBox JobStopDL;
		private System.Windows.Forms.Label lblPieceType;
		private System.Windows.Forms.ComboBox PieceType;
		private System.Windows.Forms.Label lblPackageType;
		private System.Windows.Forms.ComboBox PackageType;
		private System.Windows.Forms.Label lblContainer;
		private System.Windows.Forms.ComboBox Container;
		private System.Windows.Forms.Label lblPieceRef;
		private System.Windows.Forms.TextBox PieceReference;
		private System.Windows.Forms.Label lblCreateEvent;
		private System.Windows.Forms.ComboBox EventType;
		private System.Windows.Forms.Label lblLastNScanned;
		private System.Windows.Forms.ComboBox LastNScanned;
		private System.Windows.Forms.TextBox PieceQuantity;
		private System.Windows.Forms.Label lblPieceAlias;
		private System.Windows.Forms.TextBox PieceAlias;

		protected override void createDataHandler()
		{
			if (stateConfig == null)
			{
				throw new IllegalArgumentException("stateConfig is null");
			}
			// stateConfig must be an int[] of at least two values: [0] is the scan mode (1 pickup,
			// 0 deliver), [1] the prompt mode; extra values are ignored.
			if (!(stateConfig is int[]))
			{
				throw new IllegalArgumentException("stateConfig is not an int[]");
			}
			int[] args = (int[]) stateConfig;
			if (args.Length < 2)
			{
				throw new IllegalArgumentException("stateConfig is not an int[2]");
			}
			scanMode = args[0];
			promptMode = args[1];
			// The handler is created once and reused if this runs again; only its ui
			// back-reference is refreshed.
			if (dataHandler == null)
			{
				dataHandler = new AddPieceHandler(app, this, scanMode, promptMode);
			}
			dataHandler.ui = this;
		}
		
		protected override void createUI()
		{
			int platformId = app.getPlatform();
			
			#region UI and DataHandler wiring
			
			dataHandler.tfPieceReference = (ITextField) Factory.wrap(platformId, typeof(ITextField), PieceReference);
			dataHandler.tfPieceQuantity = (ITextField) Factory.wrap(platformId, typeof(ITextField), PieceQuantity);
			dataHandler.tfPieceAlias = (ITextField) Factory.wrap(platformId, typeof(ITextField), PieceAlias);
			dataHandler.cbJobStopPU = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), JobStopPU);
			dataHandler.cbJobStopDL = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), JobStopDL);
			dataHandler.cbPieceType = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), PieceType);
			dataHandler.cbPackageType = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), PackageType);
			dataHandler.cbEventType = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), EventType);
			dataHandler.cbContainer = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), Container);
			dataHandler.cbScanned = (IChoiceBox) Factory.wrap(platformId, typeof(IChoiceBox), LastNScanned);
			ComboBoxWithLabelAbove missingPiecesBox = new ComboBoxWithLabelAbove("Missing Pieces: ");
			dataHandler.cbMissingPieces = missingPiecesBox;
			
			#endregion
			
			// scanMode 1 is pickup, 0 is deliver
			this.Text = (scanMode == ScanOnOffHandler.MODE_SCAN_ON ? "Pickup" : "Deliver") + " Pieces";
			// Prompt mode 6 creates pieces; it also skips the missing pieces box further down.
			if (promptMode == ScanOnOffHandler.PROMPT_MODE_CREATE)
			{
				this.Text = "Create Pieces";
			}

			// Change button 1 Cancel if this was brought up when we finish the list of pieces
			// for the stop
			String cancelText = "Done";
			String enterText = "Enter";
			// Mode 0 (opened from stop detail) shows Back/Add, mode 1 shows Done/Add, and all
			// others Done/Enter.
			switch (promptMode)
			{
				case ScanOnOffHandler.PROMPT_MODE_MATCH:
					cancelText = "Back";
					enterText = "Add";
					break;
				case ScanOnOffHandler.PROMPT_MODE_ADD:
					enterText = "Add";
					break;
			}
			setButtonText(cancelText, enterText);
			
			//
			// Handle pickup before delivery, since validation of pickup is required for delivery
			// and delivery is what finally triggers auto-scanning, and any auto-done state must still have
			// the pickups configured properly so that it can write out its state records
			//
			
			// Create the job stop lookup for the pickup options
			dataHandler.loadJobStopPUAndDL();
	        
			// A single stop is shown but locked, since there is nothing to choose; an empty list
			// hides the row.
			JobStopPU.Enabled = JobStopPU.Items.Count > 1;
			JobStopPU.Visible = JobStopPU.Items.Count > 0;
			lblJobStopPU.Visible = JobStopPU.Items.Count > 0;

			if (scanMode == ScanOnOffHandler.MODE_SCAN_ON)
			{
				JobStopPU.SelectedIndexChanged += delegate(System.Object sender, System.EventArgs e)
					{
						// Clearing the previous reference when the pickup stop changes means the
						// next scan is not compared with one made for another stop.
						dataHandler.previousPieceReference = "";
					};
			}

			// Delivery options
			int size = JobStopDL.Items.Count;
			JobStopDL.Enabled = size > 1;
			JobStopDL.Visible = size > 0;
			lblJobStopDL.Visible = size > 0;

			JobStopDL.SelectedIndexChanged += delegate(System.Object sender, System.EventArgs e)
				{
					// Changing the delivery stop turns off auto-add; for pickups the matching
					// pickup stop is then reselected.
					dataHandler.bAutoAdd = false;
					// If pickup, select appropriate pickup stop
					if (scanMode == ScanOnOffHandler.MODE_SCAN_ON)
					{
						dataHandler.setSelectedPU();
					}
				};
			
			// Create the piece type lookup
			dataHandler.loadPieceType();

			// Same rule as the stop lists: editable with two or more entries, hidden when empty.
			PieceType.Enabled = PieceType.Items.Count > 1;
			PieceType.Visible = PieceType.Items.Count > 0;
			lblPieceType.Visible = PieceType.Items.Count > 0;
			// If there is a default value, then default it to it
			if (PieceType.Items.Count > 0 && PieceType.SelectedIndex < 0)
			{
				PieceType.SelectedIndex = 0;
			}

			// Package Type
			dataHandler.loadPackageType();
			
			PackageType.Enabled = PackageType.Items.Count > 1;
			PackageType.Visible = PackageType.Items.Count > 0;
			lblPackageType.Visible = PackageType.Items.Count > 0;

			// If there is a default value, then default it to it
			if (PackageType.Items.Count > 0 && PackageType.SelectedIndex < 0)
			{
				PackageType.SelectedIndex = 0;
			}
			
			// Container
			dataHandler.loadContainer();
			bool showContainer = dataHandler.showContainer();
			Container.Enabled = showContainer;
			Container.Visible = showContainer;
			lblContainer.Visible = showContainer;
			
			// Change text box color to if waybill/container no longer match
			Color defaultContainerBG = Container.BackColor;
			Container.SelectedIndexChanged += delegate(Object sender, EventArgs e)
				{
					if (dataHandler.showContainer())
					{
						String container = dataHandler.cbContainer.getSelectedString();
						// --New-- is an action entry rather than a container, so it starts
						// container creation instead of being kept as the selection.
						if ("--New--".Equals(container))
						{
							dataHandler.newContainerSelected(null);
						}
						else
						{
							// The index is remembered only for real container choices; choosing
							// --New-- leaves the last real selection stored.
							dataHandler.previousContainerIndex = Container.SelectedIndex;
							// If no container, just set the background back to default
							if ("--None--".Equals(container))
							{
								Container.BackColor = defaultContainerBG;
							}
							else
							{
								// Set the background to Red to indicate it doesn't match the container
								Container.BackColor = System.Drawing.Color.LightCoral;
							}
						}
						PieceReference.Focus();
					}
				};

			// Piece alias only displayed for create or scan
			if (scanMode == ScanOnOffHandler.MODE_SCAN_ON && ParameterSet.getInt(ParameterSet.DisplayPieceAliasPickup) <= 0
				|| scanMode == ScanOnOffHandler.MODE_SCAN_OFF && ParameterSet.getInt(ParameterSet.DisplayPieceAliasDelivery) <= 0)
			{
				PieceAlias.Enabled = false;
				PieceAlias.Visible = false;
				lblPieceAlias.Visible = false;
			}

			treatCarriageReturnAsScan(PieceReference);

			PieceReference.GotFocus += delegate(System.Object sender, System.EventArgs e)
				{
					// Only show the SIP again if the user had it open
					if (inputPanel != null && bInputPanelShown)
					{
						inputPanel.Enabled = true;
					}
				};

			PieceReference.LostFocus += delegate(System.Object sender, System.EventArgs e)
				{
					// We don't show the SIP on this screen automatically, but once they have
					// selected it, we hide it again as soon as they leave the field
					if (inputPanel != null)
					{
						inputPanel.Enabled = false;
					}
				};

			// Quantity
			if (dataHandler.getPieceQuantityConfig() > 0)
			{
				((TextFieldWrapper) dataHandler.tfPieceQuantity).setInputNonNegativeInteger();

				PieceQuantity.GotFocus += delegate(System.Object sender, System.EventArgs e)
					{
						// Only show the SIP again if the user had it open
						if (inputPanel != null && bInputPanelShown)
						{
							inputPanel.Enabled = true;
						}
					};
				PieceQuantity.LostFocus += delegate(System.Object sender, System.EventArgs e)
					{
						// We don't show the SIP on this screen automatically, but once they have
						// selected it, we hide it again as soon as they leave the field
						if (inputPanel != null)
						{
							inputPanel.Enabled = false;
						}
					};
				
			}
			else
			{
				PieceQuantity.Enabled = false;
				PieceQuantity.Visible = false;
				
				// The layout all works out with quantity hidden, except the width of the peice reference text box
				PieceReference.Size = new Size(Container.Size.Width, PieceReference.Size.Height);
				
				// If we are using straight barcodes, remove the extra qty stuff that's only there if we've
				// got piecerefs
				lblPieceRef.Text = "Piece Ref";
			}

			// Create Event
			if (dataHandler.allowCreateEvent())
			{
				dataHandler.loadEventTypes(true);
			}
			else
			{
				EventType.Enabled = false;
				EventType.Visible = false;
				lblCreateEvent.Visible = false;
			}
			
			// Last N scanned
			dataHandler.loadScanned();
			// The recent scans list is disabled while it is empty.
			dataHandler.cbScanned.setEnabled(dataHandler.cbScanned.size() > 0);
			
			if (promptMode != ScanOnOffHandler.PROMPT_MODE_CREATE)
			{
				// Missing pieces
				missingPiecesBox.useButton = true;
				missingPiecesBox.button.Text = "Detail";
				missingPiecesBox.button.Click += delegate(System.Object sender, System.EventArgs e)
					{
						// Output is {selected missing piece, 15, current field values}; the 15 and
						// the values let the detail state return here with the entries intact.
						this.stateOutput = new Object[] {dataHandler.cbMissingPieces.getSelectedObject(), new Integer(StateMachine.ADD_PIECE_STATE), dataHandler.getUIValues()};
						// The same stateConfig is passed, so coming back rebuilds this screen with
						// the same scan and prompt modes.
						app.transitionState(StateMachine.PIECE_DETAIL_STATE, stateConfig);	// Back down on the same stack
					};
				dataHandler.loadMissingPieces();

				missingPiecesBox.setVisible(true);
				Controls.Add(missingPiecesBox);
				// Placed under the recent scans list, 6 pixels below it and spanning from its
				// label to its right edge.
				missingPiecesBox.Bounds = new System.Drawing.Rectangle(lblLastNScanned.Location.X,
					LastNScanned.Location.Y + LastNScanned.Bounds.Height + 6,
					LastNScanned.Bounds.Right - lblLastNScanned.Location.X,
					missingPiecesBox.Bounds.Height);
			}

			// Set the focus to the most appropriate control - In this case, if you have a multipack/mrq job
			// you want to highlight the job stop combo box, otherwise you just start scanning pieces
			if (JobStopDL.Enabled)
			{
				JobStopDL.Focus();
			}
			else
			{
				PieceReference.Focus();
			}
		}

		public override void onReadBarcode(System.String barcodeData)
		{
			if (canAcceptBarcode())
			{
				if (dataHandler.bBarcodeScanIsNewContainer)
				{
					dataHandler.addNewContainer(barcodeData, true);
				}
				else
				{
					// Setting the text and processing it happen under one lock on the reference
					// field, so another scan cannot replace the text before enter handling reads
					// it.
					lock (dataHandler.tfPieceReference)
					{
						dataHandler.tfPieceReference.setText(barcodeData);
						enterButtonPressed(true);
					}
				}
			}
			// Cleared after every scan, accepted or not, so the new-container mode applies to one
			// barcode read only.
			dataHandler.bBarcodeScanIsNewContainer = false;
		}
		
		private void enterButtonPressed(bool bFromBarcodeScanner)
		{
			if (!((EcMobileWindowsMobile)app).isDisplayingDialog())
			{
				// The dialog check keeps a scan or Enter press from adding a piece while a modal
				// dialog is up; the handler is not called at all in that case.
				dataHandler.enterButtonPressed(bFromBarcodeScanner);
			}
		}
		
		protected override void btnRightClicked()
		{
			// Records whether the SIP was open when Enter was pressed, so the GotFocus handlers
			// reopen it only for a user who had opened it.
			bInputPanelShown = inputPanel != null ? inputPanel.Enabled : false;
			enterButtonPressed(dataHandler.bFromBarcodeScanner);
		}

		protected override void btnLeftClicked()
		{
			// If called from the stop detail screen, clicking this button is the equivalent of Done
			if (promptMode == ScanOnOffHandler.PROMPT_MODE_MATCH)
			{
				int[] scanConfig = new int[] {scanMode, promptMode};
				app.transitionState(StateMachine.SCAN_MATCH_STATE, scanConfig);
			}
			else
			{
				dataHandler.checkAllPiecesScanned();
			}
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
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblJobStopPU = new System.Windows.Forms.Label();
			this.JobStopPU = new System.Windows.Forms.ComboBox();
			this.lblJobStopDL = new System.Windows.Forms.Label();
			this.JobStopDL = new System.Windows.Forms.ComboBox();
			this.lblPieceType = new System.Windows.Forms.Label();
			this.PieceType = new System.Windows.Forms.ComboBox();
			this.lblPackageType = new System.Windows.Forms.Label();
			this.PackageType = new System.Windows.Forms.ComboBox();
			this.lblContainer = new System.Windows.Forms.Label();
			this.Container = new System.Windows.Forms.ComboBox();
			this.lblPieceRef = new System.Windows.Forms.Label();
			this.PieceReference = new System.Windows.Forms.TextBox();
			this.lblCreateEvent = new System.Windows.Forms.Label();
			this.EventType = new System.Windows.Forms.ComboBox();
			this.lblLastNScanned = new System.Windows.Forms.Label();
			this.LastNScanned = new System.Windows.Forms.ComboBox();
			this.PieceQuantity = new System.Windows.Forms.TextBox();
			this.lblPieceAlias = new System.Windows.Forms.Label();
			this.PieceAlias = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblJobStopPU
			// 
			this.lblJobStopPU.Location = new System.Drawing.Point(3, 9);
			this.lblJobStopPU.Name = "lblJobStopPU";
			this.lblJobStopPU.Size = new System.Drawing.Size(40, 22);
			this.lblJobStopPU.Text = "Pickup";
			// 
			// JobStopPU
			// 
			this.JobStopPU.Location = new System.Drawing.Point(86, 9);
			this.JobStopPU.Name = "JobStopPU";
			this.JobStopPU.Size = new System.Drawing.Size(137, 22);
			this.JobStopPU.TabIndex = 1;
			// 
			// lblJobStopDL
			// 
			this.lblJobStopDL.Location = new System.Drawing.Point(3, 36);
			this.lblJobStopDL.Name = "lblJobStopDL";
			this.lblJobStopDL.Size = new System.Drawing.Size(64, 22);
			this.lblJobStopDL.Text = "Delivery";
			// 
			// JobStopDL
			// 
			this.JobStopDL.Location = new System.Drawing.Point(86, 36);
			this.JobStopDL.Name = "JobStopDL";
			this.JobStopDL.Size = new System.Drawing.Size(137, 22);
			this.JobStopDL.TabIndex = 3;
			// 
			// lblPieceType
			// 
			this.lblPieceType.Location = new System.Drawing.Point(3, 64);
			this.lblPieceType.Name = "lblPieceType";
			this.lblPieceType.Size = new System.Drawing.Size(64, 22);
			this.lblPieceType.Text = "PieceType";
			// 
			// PieceType
			// 
			this.PieceType.Location = new System.Drawing.Point(86, 64);
			this.PieceType.Name = "PieceType";
			this.PieceType.Size = new System.Drawing.Size(137, 22);
			this.PieceType.TabIndex = 5;
			// 
			// lblPackageType
			// 
			this.lblPackageType.Location = new System.Drawing.Point(3, 92);
			this.lblPackageType.Name = "lblPackageType";
			this.lblPackageType.Size = new System.Drawing.Size(80, 22);
			this.lblPackageType.Text = "PackageType";
			// 
			// PackageType
			// 
			this.PackageType.Location = new System.Drawing.Point(86, 92);
			this.PackageType.Name = "PackageType";
			this.PackageType.Size = new System.Drawing.Size(137, 22);
			this.PackageType.TabIndex = 7;
			// 
			// lblContainer
			// 
			this.lblContainer.Location = new System.Drawing.Point(3, 120);
			this.lblContainer.Name = "lblContainer";
			this.lblContainer.Size = new System.Drawing.Size(77, 22);
			this.lblContainer.Text = "Container";
			// 
			// Container
			// 
			this.Container.Location = new System.Drawing.Point(86, 120);
			this.Container.Name = "Container";
			this.Container.Size = new System.Drawing.Size(137, 22);
			this.Container.TabIndex = 9;
			// 
			// lblPieceRef
			// 
			this.lblPieceRef.Location = new System.Drawing.Point(3, 176);
			this.lblPieceRef.Name = "lblPieceRef";
			this.lblPieceRef.Size = new System.Drawing.Size(80, 22);
			this.lblPieceRef.Text = "PieceRef, Qty";
			// 
			// PieceReference
			// 
			this.PieceReference.Location = new System.Drawing.Point(86, 176);
			this.PieceReference.Name = "PieceReference";
			this.PieceReference.Size = new System.Drawing.Size(106, 21);
			this.PieceReference.TabIndex = 11;
			// 
			// lblCreateEvent
			// 
			this.lblCreateEvent.Location = new System.Drawing.Point(3, 204);
			this.lblCreateEvent.Name = "lblCreateEvent";
			this.lblCreateEvent.Size = new System.Drawing.Size(77, 22);
			this.lblCreateEvent.Text = "Create Event";
			// 
			// EventType
			// 
			this.EventType.Location = new System.Drawing.Point(86, 204);
			this.EventType.Name = "EventType";
			this.EventType.Size = new System.Drawing.Size(137, 22);
			this.EventType.TabIndex = 13;
			// 
			// lblLastNScanned
			// 
			this.lblLastNScanned.Location = new System.Drawing.Point(3, 232);
			this.lblLastNScanned.Name = "lblLastNScanned";
			this.lblLastNScanned.Size = new System.Drawing.Size(77, 22);
			this.lblLastNScanned.Text = "Last Scanned";
			// 
			// LastNScanned
			// 
			this.LastNScanned.Location = new System.Drawing.Point(86, 232);
			this.LastNScanned.Name = "LastNScanned";
			this.LastNScanned.Size = new System.Drawing.Size(137, 22);
			this.LastNScanned.TabIndex = 15;
			// 
			// PieceQuantity
			// 
			this.PieceQuantity.Location = new System.Drawing.Point(196, 176);
			this.PieceQuantity.Name = "PieceQuantity";
			this.PieceQuantity.Size = new System.Drawing.Size(27, 21);
			this.PieceQuantity.TabIndex = 12;
			// 
			// lblPieceAlias
			// 
			this.lblPieceAlias.Location = new System.Drawing.Point(3, 148);
			this.lblPieceAlias.Name = "lblPieceAlias";
			this.lblPieceAlias.Size = new System.Drawing.Size(77, 22);
			this.lblPieceAlias.Text = "Piece Alias";
			// 
			// PieceAlias
			// 
			this.PieceAlias.Location = new System.Drawing.Point(86, 148);
			this.PieceAlias.Name = "PieceAlias";
			this.PieceAlias.Size = new System.Drawing.Size(137, 21);
			this.PieceAlias.TabIndex = 25;
			// 
			// AddPieceUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.PieceAlias);
			this.Controls.Add(this.lblPieceAlias);
			this.Controls.Add(this.PieceQuantity);
			this.Controls.Add(this.LastNScanned);
			this.Controls.Add(this.lblLastNScanned);
			this.Controls.Add(this.EventType);
			this.Controls.Add(this.lblCreateEvent);
			this.Controls.Add(this.PieceReference);
			this.Controls.Add(this.lblPieceRef);
			this.Controls.Add(this.Container);
			this.Controls.Add(this.lblContainer);
			this.Controls.Add(this.PackageType);
			this.Controls.Add(this.lblPackageType);
			this.Controls.Add(this.PieceType);
			this.Controls.Add(this.lblPieceType);
			this.Controls.Add(this.JobStopDL);
			this.Controls.Add(this.lblJobStopDL);
			this.Controls.Add(this.JobStopPU);
			this.Controls.Add(this.lblJobStopPU);
			this.Menu = this.mainMenu1;
			this.Name = "AddPieceUI";
			this.Text = "AddPieceUI";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
