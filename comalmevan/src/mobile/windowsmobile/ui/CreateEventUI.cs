/*
 * Builds and runs the Create Event screen: createUI stacks labelled controls down the form with a
 * running y cursor and hands every control to a CreateEventHandler, which loads the lists and
 * drives the step, simple and normal layouts. Which controls are added, and where, depends on
 * whether a stop is selected, on step or simple mode, and on several ParameterSet values.
 * enterState passes the state input to the handler, and deinitState releases the handler before
 * the base state. The left, right and photo buttons call the handler first and then refresh the
 * photos and button captions from the handler's own button wrappers.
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
	/// <summary>
	/// Summary description for CreateEventUI.
	/// </summary>
	public class CreateEventUI : BarcodeAndPhotoState
	{
		/// <summary>
		/// Receives every control built in createUI, including ones never added to the form, so the
		/// handler can fill and toggle them in any mode.
		/// </summary>
		private CreateEventHandler dataHandler;
		private System.Windows.Forms.Button btnPhoto;
		private ComboBoxWithLabelAbove vwlCreatedEvents;
		private ComboBoxWithLabelAbove vwlMissingRefs;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Only getFirstPhotoY uses this, to place the first photo below the lowest control.
		/// </summary>
		private int padY = 10; //pixel padding above and below photo icon

		public CreateEventUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		} //..ctor public CreateEventUI()

		public override void enterState(object stateInput)
		{
			// The base state is entered before the handler reads the input as references.
			base.enterState(stateInput);
			
			dataHandler.processValidReferences(stateInput);
		}//..void enterState

		protected override void createDataHandler()
		{
			// The null check keeps one handler for the life of the form, so repeated calls do not
			// drop its state.
			if (dataHandler == null)
			{
				dataHandler = new CreateEventHandler(app);
			}
		}

		public override void deinitState()
		{
			dataHandler.deinit();

			base.deinitState();
		}

		protected override void createUI()
		{
			// Each control that is added moves y down by its height plus yPad, so the next control
			// starts below it.
			int x = 10, y = 10;
			int yPad = 10;

			ApplicationData data = app.getData();
			bool fStopSelected = data.isStopSelected();
			bool inStepMode = dataHandler.inStepMode();
			bool inSimpleMode = dataHandler.inSimpleMode();

			//------------------------
			//Top Section
			//------------------------

			this.Text = "Create Event";

			// In simple mode the left button reads Back instead of Done.
			setButtonText(inSimpleMode ? "Back" : "Done", "Enter");

			ComboBoxWithLabel vwlLocations = new ComboBoxWithLabel("Location");
			dataHandler.cbLocation = vwlLocations;
			vwlLocations.Location = new Point(x, y);
			// The location combo is always created and given to the handler, but it is only put on
			// the form in normal mode.
			if (!inStepMode && !inSimpleMode)
			{
				this.Controls.Add(vwlLocations);
				y += vwlLocations.Bounds.Height + yPad;
			}

			ComboBoxWithLabel vwlEvents = new ComboBoxWithLabel("Event");
			dataHandler.cbEventType = vwlEvents;
			// A new event type selection is handed to the handler, which may reload the lists that
			// depend on it.
			vwlEvents.comboBox.SelectedIndexChanged += delegate(Object sender, EventArgs e)  {  
				dataHandler.eventTypeChanged(); 
			};
			vwlEvents.Location = new Point(x, y);
			this.Controls.Add(vwlEvents);
			// In step mode y does not move on here, so Event and Reason share a row. For example,
			// with a stop selected, Event and Reason both sit at y 10, Note sits below them, and y
			// then resets to 10 for the next page.
			if (!inStepMode)
			{
				y += vwlEvents.Bounds.Height + yPad;
			}
	
			ComboBoxWithLabel vwlReasons = new ComboBoxWithLabel("Reason");
			dataHandler.cbEventReason = vwlReasons;
			vwlReasons.Location = new Point(x, y);
			if (fStopSelected && !inSimpleMode)
			{
				this.Controls.Add(vwlReasons);
				if (inStepMode)
				{
					y += vwlReasons.Bounds.Height + yPad;
				}
			}
			if (inStepMode)
			{
				// In step mode a reason change toggles the Note field, and the input panel is
				// enabled only while Note is visible.
				vwlReasons.comboBox.SelectedIndexChanged += delegate(Object sender, EventArgs e)  {  
					dataHandler.toggleNoteStepMode();
					if (this.inputPanel != null)
					{
						this.inputPanel.Enabled = dataHandler.tfNote.isVisible();
					}
				};
			}

			TextBoxWithLabel vwtfNote = new TextBoxWithLabel("Note");
			dataHandler.tfNote = vwtfNote;
			vwtfNote.Location = new Point(x, y);
			this.Controls.Add(vwtfNote);
			if (inStepMode)
			{
				// Resetting to 10 makes the lower step-mode controls start again at the top of the
				// form.
				y = 10;
			}
			else
			{
				y += vwtfNote.Bounds.Height + yPad;
			}
	
			//a inputPanel doesn't show up when a textbox is fwd on a PocketPC screen
			showInputPanelOnFocus(vwtfNote.textBox);

			// The Container combo appears only outside simple mode and when the container
			// parameter is above zero.
			if (!inSimpleMode && ParameterSet.getInt(ParameterSet.CreateEventSetContainerRef) > 0)
			{
				ComboBoxWithLabel vwlContainer = new ComboBoxWithLabel("Container");
				dataHandler.cbContainer = vwlContainer;
				dataHandler.loadContainer();
				// The combo's own colour is kept so that choosing --None-- can restore it.
				Color defaultContainerBG = vwlContainer.comboBox.BackColor;
				vwlContainer.comboBox.SelectedIndexChanged += 
					delegate(Object sender, EventArgs e) 
					{ 
						if (dataHandler.showContainer())
						{
							String sContainerValue = dataHandler.cbContainer.getSelectedString();
							// --New-- goes to the handler without saving the index, so the
							// remembered index still points at the last real choice.
							if ("--New--".equals(sContainerValue))
							{
								dataHandler.newContainerSelected(null);
							}
							else
							{
								//remember this index, so if we highlight a bad container number we can go back to the previous
								dataHandler.previousContainerIndex = vwlContainer.cbWrapper.getSelectedIndex();
								
								if ("--None--".equals(sContainerValue))
								{
									vwlContainer.comboBox.BackColor = defaultContainerBG;
								}
								else
								{
									// Any real container choice is shaded light coral, and
									// --None-- returns the default colour.
									vwlContainer.comboBox.BackColor = Color.LightCoral;
								}
							}
						}
					};
				vwlContainer.Location = new Point(x, y);
				this.Controls.Add(vwlContainer);
				y += vwlContainer.Bounds.Height + yPad;
			}

			//------------------------
			//Bottom Section
			//------------------------

			ComboBoxWithLabel vwlPieces = new ComboBoxWithLabel("Piece");
			dataHandler.cbPiece = vwlPieces;

			vwlPieces.Location = new Point(x, y);
			if (fStopSelected && !inSimpleMode)
			{
				this.Controls.Add(vwlPieces);
				// In step mode y becomes 10, so Piece and Job share the top row. Otherwise y moves
				// down by the Piece height plus yPad.
				y = (inStepMode ? 10 : (y += vwlPieces.Bounds.Height + yPad));
			}

			ComboBoxWithLabel vwlOrders = new ComboBoxWithLabel("Job");
			dataHandler.cbOrderNumber = vwlOrders;
			vwlOrders.Location = new Point(x, y);
			if (fStopSelected && !inSimpleMode)
			{
				this.Controls.Add(vwlOrders);
				y += (inStepMode ? 0 : (vwlOrders.Bounds.Height + yPad));
			}

			TextBoxWithLabel vwtfReference = new TextBoxWithLabel("Reference");
			dataHandler.tfReference = vwtfReference;
			// The reference label gets its own wrapper so the handler can change its caption apart
			// from the text box.
			dataHandler.lblReference = new LabelWrapper(vwtfReference.label);
			vwtfReference.Location = new Point(x, y);
			if (!inSimpleMode)
			{
				this.Controls.Add(vwtfReference);
				y += vwtfReference.Bounds.Height + yPad;
				//a keystroke of 13 would close the app if we don't handle it so that we don't get an exception
				treatCarriageReturnAsScan(vwtfReference.textBox);
				showInputPanelOnFocus(vwtfReference.textBox);
			}

			IDevice device = app.getDevice();

			if (device is WindowsMobileDevice && device.hasCamera())
			{
				btnPhoto = new Button();
				btnPhoto.Name = "btnPhoto";
				btnPhoto.Text = "Photo";
				// The PocketPC screen width is used only on a device; otherwise the layout assumes
				// 240.
				int width = this.isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240;
				// Sizes are set for a 240-wide screen and scaled; on a 480-wide screen scale is 2,
				// giving a 100x48 button centred at 240.
				float scale = (float)width / (float)240;	//the win mob emulator is 320x240, so convert all constants that are based on that using this scale
				// The button is 50 by 24 scaled units, centred horizontally with its top yPad
				// below y. At width 240 it spans x 95 to 145.
				btnPhoto.Bounds = new Rectangle(
					width / 2 - (int)(scale * 25), y + yPad, 
					(int)(scale * 50), (int)(scale * 24));
				btnPhoto.Click += delegate(Object sender, EventArgs e) {
					WindowsMobileDevice wmDevice = (WindowsMobileDevice)device;
					// The photo file is named from the current time in milliseconds. It is shown
					// only if the handler accepts the URI, but showUI(true) runs either way to
					// refresh the screen.
					Uri photoURI = wmDevice.capturePhoto("event" + EcUtil.valueOf(EcUtil.currentTimeMillis()) + ".jpg");
					if (dataHandler.addPhoto(photoURI))
					{
						addPhotoToUI(photoURI);
					}
					showUI(true);
				};
				dataHandler.btnPhoto = new ButtonWrapper(btnPhoto);

				this.Controls.Add(btnPhoto);

				// Two paddings are left below the photo button; getFirstPhotoY uses the same gap
				// in step mode.
				y += btnPhoto.Bounds.Height + yPad * 2;
			}

			//"normal" controller buttons
			dataHandler.btnBack = new ButtonWrapper(btnLeft);
			dataHandler.btnEnter = new ButtonWrapper(btnRight);
		
			//
			//Steppable UI
			//
			vwlCreatedEvents = new ComboBoxWithLabelAbove("Created Events");
			dataHandler.cbCreatedEvents = vwlCreatedEvents;
			
			//Delete Button
			if (inStepMode)
			{
				// The Remove button exists only in step mode. After a removal it stays enabled
				// only at step 0 while created events remain.
				vwlCreatedEvents.useButton = true;
				vwlCreatedEvents.button.Text = "Remove";
				vwlCreatedEvents.button.Click += delegate(Object sender, EventArgs e) {
					if (dataHandler.inStepMode())
					{
						dataHandler.removeSelectedEvent();
					}
					vwlCreatedEvents.button.Enabled = dataHandler.getStep() == 0 && dataHandler.cbCreatedEvents.size() > 0;
				};
			}

			vwlCreatedEvents.Location = new Point(x, y);
			this.Controls.Add(vwlCreatedEvents);
			// No yPad is added here, so anything that follows sits directly below the list.
			y += vwlCreatedEvents.Bounds.Height;
		
			//
			//Only pickup
			//
			if(ParameterSet.getInt(ParameterSet.CreateEventValidate) == 2 && !data.isStopSelected())
			{
				vwlMissingRefs = new ComboBoxWithLabelAbove("Missing Refs");
				dataHandler.cbMissingRefs = vwlMissingRefs;

				vwlMissingRefs.Location = new Point(x, y);
				if (!inStepMode)
				{
					this.Controls.Add(vwlMissingRefs);
					y += vwlMissingRefs.Bounds.Height + yPad;
				}
			}

			// Loading runs only after every control has been assigned to the handler. Pieces and
			// orders are loaded only when a stop is selected.
			dataHandler.loadLocations();
			dataHandler.loadEventTypes(ParameterSet.getInt(ParameterSet.CreateEventTypeDefault) < 0, false);
			dataHandler.loadCreatedEvents();
			dataHandler.loadEventReasons();
			vwlCreatedEvents.button.Enabled = inStepMode && dataHandler.cbCreatedEvents.size() > 0;
			if (app.getData().isStopSelected())
			{
				dataHandler.loadPiecesAndOrders();
			}
		}//..void createUI

		/// <summary>
		/// doesn't set any visible/enable UI - that's handled by updateUI()
		/// </summary>
		protected override void showUI(bool bSetVisible)
		{
			if (bSetVisible)
			{
				// The handler sets up its controls before the photos are rebuilt and the captions
				// are copied from its button wrappers.
				dataHandler.initializeUI();
				resetPhotosInUI();
				setButtonText(dataHandler.btnBack.getText(), dataHandler.btnEnter.getText());
			}

			base.showUI(bSetVisible);
		}//..void showUI

		public override int getFirstPhotoY()
		{
			// The default is below the Created Events list, for example a list bottom of 200 gives
			// 210. In step mode photos go below the photo button, and in pickup validation mode
			// below Missing Refs.
			int y = vwlCreatedEvents.Bounds.Bottom + padY;
			if (dataHandler.inStepMode())
			{
				y = this.btnPhoto.Bounds.Bottom + 2 * padY;
			}
			else if (ParameterSet.getInt(ParameterSet.CreateEventValidate) == 2
				&& !app.getData().isStopSelected())
			{
				y = vwlMissingRefs.Bounds.Bottom + padY;
			}

			return y;
		}

		public override void removePhoto(Uri photoURI)
		{
			dataHandler.removePhoto(photoURI, true);
		}

		private void resetPhotosInUI()
		{
			removeAllPhotosFromUI();
			// In step mode photos are shown only on the last step; otherwise they are always
			// shown.
			if (!dataHandler.inStepMode() || dataHandler.getStep() == CreateEventHandler.LAST_STEP)
			{ 
				addPhotosToUI(dataHandler.photoURIs, true);
			}
		}

		public override void onReadBarcode(string barcodeData)
		{
			if (canAcceptBarcode())
			{
				dataHandler.onReadBarcode(barcodeData);
			}

			// The new-container flag is cleared after every scan, whether or not the scan was
			// accepted.
			dataHandler.bBarcodeScanIsNewContainer = false;
		} //..void onReadBarcode

		protected override void btnLeftClicked()
		{
			// The screen refreshes only when the handler returns false and step mode is active.
			// The input panel is enabled if either text field is visible.
			bool stayOutOfDoneMode = dataHandler.btnBackPressed();

			//in events, even though btnBackPressed => 'Space' in Done mode, we don't want to keep out of done mode
			if (!stayOutOfDoneMode && dataHandler.inStepMode())
			{
				resetPhotosInUI();
				setButtonText(dataHandler.btnBack.getText(), dataHandler.btnEnter.getText());
				if (this.inputPanel != null)
				{
					this.inputPanel.Enabled = dataHandler.tfNote.isVisible() || dataHandler.tfReference.isVisible();
				}
			}
		} //..void btnLeftClicked

		protected override void btnRightClicked()
		{
			// After Enter the photos are always rebuilt, but the captions and input panel change
			// only in step mode.
			dataHandler.btnEnterPressed();
			resetPhotosInUI();

			if (dataHandler.inStepMode())
			{
				setButtonText(dataHandler.btnBack.getText(), dataHandler.btnEnter.getText());
				if (this.inputPanel != null)
				{
					this.inputPanel.Enabled = dataHandler.tfNote.isVisible() || dataHandler.tfReference.isVisible();
				}
			}
		} //..void btnRightClicked

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    if( disposing && components != null )
		    {
			components.Dispose();
		    }
		    base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
	  private void InitializeComponent()
		{
	  		this.mainMenu1 = new System.Windows.Forms.MainMenu();			
			this.SuspendLayout();
			// 
			// CreateEventUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "CreateEventUI";
			this.Text = "CreateEventUI";
			this.ResumeLayout(false);
		}
		#endregion
	}//..class CreateEventUI
}//..namespace com.almevan.mobile.windowsmobile.ui
