/*
 * Drives the signature capture screen for the current stop. It also offers tabs listing orders,
 * completed pieces, missing pieces and exceptions, plus an optional Info tab. createUI builds the
 * signature pad, the list columns and the tab guard once. showUI refills every list from
 * dataHandler and PieceListHandler each time the form is made visible. Both soft keys and Decline
 * copy the state input into the state output and hand it, with the pad, to dataHandler. exitState
 * shuts the pad down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using com.almevan.compatibility.java;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;

namespace com.almevan.mobile.windowsmobile.ui {
	public class SignatureCaptureUI : FormState, ITabController {
		/// <summary>
		/// Created once in createDataHandler; its signatureData carries a signature from enterState
		/// to showUI, where it is reloaded into the pad.
		/// </summary>
		SignatureCaptureHandler dataHandler;
		
		SignaturePad signaturePad;
		/// <summary>
		/// Filled in showUI from the first three entries of a String[] state input that has at
		/// least three elements.
		/// </summary>
		String editedWeight, editedPiecesDL, editedPiecesPU;
		/// <summary>
		/// Exists only when the SigCaptureTabInfo parameter is above zero; showUI touches it only
		/// under the same test.
		/// </summary>
		TabPage tabInfo;
		
		public SignatureCaptureUI()
		{
			InitializeComponent();
		}
		
		public override void enterState(Object stateInput) 
		{
			// A signature is restored only from an object[] of seven or more entries, taken from
			// index 6; other inputs leave signatureData as it was.
			if(stateInput != null && stateInput is object[]) {
				object[] inputs = (object[])stateInput;
				if(inputs.Length > 6) {
					dataHandler.signatureData = (String)inputs[6];
				}
			}
			base.enterState(stateInput);
		}
		
		public override object exitState()
		{
			// The pad is built in createUI, so it can be null if the UI was never created.
			if (signaturePad != null)
				signaturePad.deinit();

			return base.exitState();
		}

		protected override void createDataHandler()
		{
			// Guarding against a second call keeps the same handler, and the signatureData it
			// holds, when the state is re-entered.
			if(dataHandler == null) {
				dataHandler = new SignatureCaptureHandler(app);
			}
		}

		protected override void createUI()
		{
			setButtonText("Back", "Enter");

			signaturePad = new SignaturePad();
			signaturePad.Location = new System.Drawing.Point(0, Header.Bottom);

			// The pad keeps a 240:79 ratio scaled to screen width, e.g. a 480-pixel screen gives
			// scale 2.0 and height 158; off-device it is fixed at 240x79.
			int width = isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240;
			float scale = width / 240.0f;
			int height = (int) (scale * 79);
			signaturePad.Size = new Size(width, height);
			tabPage1.Controls.Add(signaturePad);

			btnClear.Click += delegate(Object sender, EventArgs args) {
				dataHandler.clearSignaturePad(signaturePad);
			};
			btnDecline.Click += delegate(Object sender, EventArgs args) {
				// Declining passes the state input through unchanged as the output, as the soft
				// keys do.
				stateOutput = stateInput;
				dataHandler.declineToSign(stateConfig, stateOutput, this, signaturePad);
			};

			Orders.View = View.List;
			Orders.FullRowSelect = true;
			
			// One twentieth of the screen width, e.g. 12 pixels on a 240-wide screen, so an 8-unit
			// Reference column is 96 pixels. Widths of -1 and -2 are the list view's autosize
			// values: -1 fits the column contents and -2 fits the header.
			int colWidth = Screen.PrimaryScreen.Bounds.Width / 20;
			
			CompletedPieces.View = View.Details;
			CompletedPieces.FullRowSelect = true;
			
			CompletedPieces.Columns.Add("Reference", isMobileDevice() ? colWidth*8 : 100, HorizontalAlignment.Left);
			CompletedPieces.Columns.Add("Qnty", isMobileDevice() ? -2 : 10, HorizontalAlignment.Left);
			CompletedPieces.Columns.Add("Container", isMobileDevice() ? colWidth*8 : 100, HorizontalAlignment.Left);
			CompletedPieces.Columns.Add("Action", isMobileDevice() ? -2 : 20, HorizontalAlignment.Left);

			MissingPieces.View = View.Details;
			MissingPieces.FullRowSelect = true;

			MissingPieces.Columns.Add("Reference", isMobileDevice() ? colWidth*10 : 100, HorizontalAlignment.Left);
			MissingPieces.Columns.Add("Qnty", isMobileDevice() ? -2 : 10, HorizontalAlignment.Left);
			MissingPieces.Columns.Add("Type", isMobileDevice() ? -1 : 50, HorizontalAlignment.Left);
			MissingPieces.Columns.Add("Action", isMobileDevice() ? -2 : 20, HorizontalAlignment.Left);
			
			Exceptions.View = View.Details;
			Exceptions.FullRowSelect = true;

			Exceptions.Columns.Add("Reference", isMobileDevice() ? -1 : 100, HorizontalAlignment.Left);
			Exceptions.Columns.Add("New Piece", isMobileDevice() ? -1 : 50, HorizontalAlignment.Left);
			Exceptions.Columns.Add("Event", isMobileDevice() ? -1 : 20, HorizontalAlignment.Left);

			// When on, an Info tab is appended after the five designer tabs; showUI fills it
			// according to bits of the same parameter.
			if(ParameterSet.getInt(ParameterSet.SigCaptureTabInfo) > 0) {
				tabInfo = new TabPage();
				tabControl1.Controls.Add(tabInfo);

				tabInfo.Location = new System.Drawing.Point(0, 0);
				tabInfo.Name = "tabInfo";
				tabInfo.Size = new System.Drawing.Size(240, 242);
				tabInfo.Text = "Info";
			}

			tabControl1.SelectedIndexChanged += delegate(object sender, EventArgs e) {
				// While the pen is down, any attempt to leave the Signature tab snaps selection
				// back to it.
				if(tabControl1.SelectedIndex != 0 && signaturePad != null && signaturePad.isPenDown()) {
					tabControl1.SelectedIndex = 0;
				}
			};
		}

		protected override void showUI(bool bSetVisible)
		{
			if(bSetVisible) {
				ApplicationData appData = app.getData();
				StopItem stop = (StopItem) appData.vStops.elementAt(appData.iStopIndex);
				Text = stop.getName();

				String deviceHeaderText = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.SigCaptureHeader));
				// The configured header replaces the default text only when the decoded parameter
				// is not null.
				Header.Text = deviceHeaderText == null ? "Received by:" : deviceHeaderText;
				if(stateInput != null && stateInput is String[]) {
					String[] inputs = (String[])stateInput;
					if(inputs.Length > 2) {
						editedWeight = inputs[0];
						editedPiecesDL = inputs[1];
						editedPiecesPU = inputs[2];
					}
				}
				
				// The placeholder signature value is never drawn into the pad.
				if(signaturePad != null && dataHandler.signatureData != SignatureCaptureHandler.FAKE_SIGNATURE_GRAPHIC) {
					signaturePad.loadSignature(dataHandler.signatureData);
				}
				
				String deviceFooterText = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.SigCaptureFooter));
				Footer.Text = deviceFooterText == null ? "" : deviceFooterText;

				Vector vecItems;

				// Populate the Orders tab
				Vector vecOrders = dataHandler.getOrders();
				// Every list is cleared first so rows from an earlier showing do not repeat.
				Orders.Items.Clear();
				CompletedPieces.Items.Clear();
				MissingPieces.Items.Clear();
				Exceptions.Items.Clear();
				for(int iItem = 0; iItem < vecOrders.size(); iItem++) {
					ListViewItem listItem = new ListViewItem((String)vecOrders.elementAt(iItem));
					Orders.Items.Add(listItem);
				}

				// Populate the Completed tab
				PieceListHandler pieceListHandler;
				pieceListHandler = new PieceListHandler(app, PieceListHandler.FILTER_COMPLETED);
				// Each grouped entry holds a Vector of piece entries in objData; its own toString
				// text is used as the Container column for every piece inside it.
				vecItems = pieceListHandler.getPieceList(true);

				int iSortIndex;
				Object objItem;
				EcListItem item;
				String itemSortStatus;
				Vector vecSubitems;
				for(iSortIndex = 0; iSortIndex < vecItems.size(); iSortIndex++) {
					objItem = vecItems.elementAt(iSortIndex);
					if(objItem is EcListItem) {
						item = (EcListItem) objItem;
						if(item.objData is Vector) {
							// Piece is grouped. Process container pieces.
							itemSortStatus = item.toString();

							// A container holding two pieces therefore yields two rows that share
							// the same container text.
							vecSubitems = (Vector) item.objData;
							for(int i = 0; i < vecSubitems.size(); i++) {
								objItem = vecSubitems.elementAt(i);
								if(objItem is EcListItem) {
									item = (EcListItem) objItem;
									ListViewItem listItem = new ListViewItem(item.text[0]);
									listItem.SubItems.Add(item.text[1]);
									listItem.SubItems.Add(itemSortStatus);
									listItem.SubItems.Add(item.text[3]);
									CompletedPieces.Items.Add(listItem);
								}
							}
						} else if(item.objData is PieceItem){
							// Piece is not grouped. Process individual piece.
							ListViewItem listItem = new ListViewItem(item.text[0]);
							listItem.SubItems.Add(item.text[1]);
							// Ungrouped pieces get an empty Container cell so text[3] still lands
							// under Action.
							listItem.SubItems.Add("");
							listItem.SubItems.Add(item.text[3]);
							CompletedPieces.Items.Add(listItem);
						}
					}
				}
				
				// Populate the Missing tab
				pieceListHandler = new PieceListHandler(app, PieceListHandler.FILTER_NOT_COMPLETED);
				vecItems = pieceListHandler.getPieceList();
				for(int i = 0; i < vecItems.size(); i++) {
					Object missingObj = vecItems.elementAt(i);
					if(missingObj is EcListItem) {
						EcListItem missingItem = (EcListItem) missingObj;
						ListViewItem listItem = new ListViewItem(missingItem.text[0]);
						// Copies at most one cell per column, e.g. six text entries against four
						// columns adds text[1] to text[3] only.
						for(int column = 1, columns = System.Math.Min(missingItem.text.Length, MissingPieces.Columns.Count);
						    column < columns; column++) {
							listItem.SubItems.Add(missingItem.text[column]);
						}
						MissingPieces.Items.Add(listItem);
					}
				}
				
				// Populate the Exceptions tab
				Vector vecExceptions = dataHandler.getExceptions(null);
				for(int i = 0; i < vecExceptions.size(); i++) {
					// Each exception is cast without a check; entries with no text are skipped and
					// missing second or third values become empty cells.
					item = (EcListItem) vecExceptions.elementAt(i);
					if(item.text.Length > 0) {
						ListViewItem listItem = new ListViewItem();
						listItem.Text = item.text[0];
						listItem.SubItems.Add(item.text.Length > 1 ? item.text[1] : "");
						listItem.SubItems.Add(item.text.Length > 2 ? item.text[2] : "");
						Exceptions.Items.Add(listItem);
					}
				}

				int serviceTypesOption = ParameterSet.getInt(ParameterSet.SigCaptureTabInfo);
				if(serviceTypesOption > 0) {
					int labelBaseX = 10, labelBaseY = 10, sectionSpacingVertical = 10;
					// Rebuilt from scratch on each showing; labelBaseY moves down by each box's
					// height plus spacing so the boxes stack.
					tabInfo.Controls.Clear();

					// Position 1 of the parameter selects the service types box and position 2 the
					// per-order notes.
					if(EcUtil.isBitSetAtPosition(1, serviceTypesOption)) {
						// Show service types
						Vector vecTypes = dataHandler.getServiceTypes();
						String strTypes = "";
						for(int i = 0; i < vecTypes.size(); i++) {
							if(strTypes.Length > 0) strTypes += ", ";
							strTypes += (String)vecTypes.elementAt(i);
						}
						// The label is pluralised when more than one type is listed.
						TextBoxWithLabelAbove tboxTypes = new TextBoxWithLabelAbove("Service Type" + (vecTypes.size() > 1 ? "s" : "") + ":");
						tboxTypes.textBox.ReadOnly = true;
						tboxTypes.textBox.Text = strTypes;
						tboxTypes.Location = new Point(labelBaseX, labelBaseY);
						tabInfo.Controls.Add(tboxTypes);
						labelBaseY += tboxTypes.Bounds.Height + sectionSpacingVertical;
					}
					if(EcUtil.isBitSetAtPosition(2, serviceTypesOption)) {
						// Show order notes
						Vector vecOrders2 = dataHandler.getOrders();
						for(int i = 0; i < vecOrders2.size(); i++) {
							String strOrderNum = (String)vecOrders2.elementAt(i);
							String strOrderNotes = dataHandler.getOrderNotes(strOrderNum);
							if(!EcUtil.isNullEmpty(strOrderNotes)) {
								// The order number is named in the label only when the stop has
								// several orders; orders with empty notes get no box.
								String strNotesLabel = "Order " + (vecOrders2.size() > 1 ? strOrderNum + " " : "") + "Notes:";
								TextBoxWithLabelAbove tboxNotes = new TextBoxWithLabelAbove(strNotesLabel);
								tboxNotes.textBox.ReadOnly = true;
								tboxNotes.textBox.Text = strOrderNotes;
								tboxNotes.Location = new Point(labelBaseX, labelBaseY);
								tabInfo.Controls.Add(tboxNotes);
								labelBaseY += tboxNotes.Bounds.Height + sectionSpacingVertical;
							}
						}
					}

					// Lets the stacked boxes scroll when they run past the page.
					tabInfo.AutoScroll = true;
				}
			}

			base.showUI(bSetVisible);
		}

		public void selectTab(int tabIndex)
		{
			// Out-of-range indices are ignored; the count includes the Info tab when it was added.
			if(0 <= tabIndex && tabIndex < tabControl1.TabPages.Count) {
				tabControl1.SelectedIndex = tabIndex;
			}
		}

		protected override void btnLeftClicked()
		{
			stateOutput = stateInput;
			// Both soft keys behave identically, handing the pad's encoded signature and the
			// passed-through input to the handler.
			dataHandler.transition(stateConfig, stateOutput, signaturePad.getEncodedSignatureData(), this);
		}
		protected override void btnRightClicked()
		{
			stateOutput = stateInput;
			dataHandler.transition(stateConfig, stateOutput, signaturePad.getEncodedSignatureData(), this);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// Releases components held by the designer container before the base form
					// disposes.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label Header;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.TextBox Footer;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ListView Orders;
		private System.Windows.Forms.ListView CompletedPieces;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.ListView MissingPieces;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.ListView Exceptions;
		private System.Windows.Forms.Button btnDecline;

		/// <summary>
		/// Builds the five fixed tabs and their controls at a 240-pixel layout, with layout
		/// suspended until all are added.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.btnDecline = new System.Windows.Forms.Button();
			this.Footer = new System.Windows.Forms.TextBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.Header = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.Orders = new System.Windows.Forms.ListView();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.CompletedPieces = new System.Windows.Forms.ListView();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.MissingPieces = new System.Windows.Forms.ListView();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.Exceptions = new System.Windows.Forms.ListView();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(240, 265);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.btnDecline);
			this.tabPage1.Controls.Add(this.Footer);
			this.tabPage1.Controls.Add(this.btnClear);
			this.tabPage1.Controls.Add(this.Header);
			this.tabPage1.Location = new System.Drawing.Point(0, 0);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(240, 242);
			this.tabPage1.Text = "Signature";
			// 
			// btnDecline
			// 
			this.btnDecline.Location = new System.Drawing.Point(150, 110);
			this.btnDecline.Name = "btnDecline";
			this.btnDecline.Size = new System.Drawing.Size(60, 24);
			this.btnDecline.TabIndex = 7;
			this.btnDecline.Text = "Decline";
			// 
			// Footer
			// 
			this.Footer.Location = new System.Drawing.Point(10, 146);
			this.Footer.Multiline = true;
			this.Footer.Name = "Footer";
			this.Footer.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.Footer.Size = new System.Drawing.Size(217, 94);
			this.Footer.TabIndex = 5;
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(30, 110);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(60, 24);
			this.btnClear.TabIndex = 1;
			this.btnClear.Text = "Clear";
			// 
			// Header
			// 
			this.Header.Location = new System.Drawing.Point(10, 0);
			this.Header.Name = "Header";
			this.Header.Size = new System.Drawing.Size(217, 20);
			this.Header.Text = "Received by:";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.Orders);
			this.tabPage2.Location = new System.Drawing.Point(0, 0);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(240, 242);
			this.tabPage2.Text = "Orders";
			// 
			// Orders
			// 
			this.Orders.Location = new System.Drawing.Point(7, 7);
			this.Orders.Name = "Orders";
			this.Orders.Size = new System.Drawing.Size(226, 232);
			this.Orders.TabIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.CompletedPieces);
			this.tabPage3.Location = new System.Drawing.Point(0, 0);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(240, 242);
			this.tabPage3.Text = "Completed";
			// 
			// CompletedPieces
			// 
			this.CompletedPieces.Location = new System.Drawing.Point(7, 7);
			this.CompletedPieces.Name = "CompletedPieces";
			this.CompletedPieces.Size = new System.Drawing.Size(226, 232);
			this.CompletedPieces.TabIndex = 0;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.MissingPieces);
			this.tabPage4.Location = new System.Drawing.Point(0, 0);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(240, 242);
			this.tabPage4.Text = "Missing";
			// 
			// MissingPieces
			// 
			this.MissingPieces.Location = new System.Drawing.Point(7, 7);
			this.MissingPieces.Name = "MissingPieces";
			this.MissingPieces.Size = new System.Drawing.Size(226, 232);
			this.MissingPieces.TabIndex = 0;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.Exceptions);
			this.tabPage5.Location = new System.Drawing.Point(0, 0);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(240, 242);
			this.tabPage5.Text = "Exceptions";
			// 
			// Exceptions
			// 
			this.Exceptions.Location = new System.Drawing.Point(7, 7);
			this.Exceptions.Name = "Exceptions";
			this.Exceptions.Size = new System.Drawing.Size(226, 232);
			this.Exceptions.TabIndex = 0;
			// 
			// SignatureCaptureUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl1);
			this.Menu = this.mainMenu1;
			this.Name = "SignatureCaptureUI";
			this.Text = "Signature";
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
