using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The menu's Self Assign, served by SelfAssignHandler: each reference scanned, or typed and
	/// entered, is stored as a self-assign event of the chosen type (location, note and, when
	/// SelfAssignSetContainerRef is set, container with it) on the current manifest and listed
	/// under Created Events; the next update sends them. Laid out as CreateEventUI is without a
	/// stop. Done returns to the menu.
	/// </summary>
	public class SelfAssignUI : BarcodeState
	{
		private SelfAssignHandler dataHandler;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;

		public SelfAssignUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void createDataHandler()
		{
			if (dataHandler == null)
			{
				dataHandler = new SelfAssignHandler(app);
			}
		}

		protected override void createUI()
		{
			// y is the next free row; each control placed moves it down by its height plus yPad.
			int x = 10, y = 10;
			int yPad = 10;

			setButtonText("Done", "Enter");

			ComboBoxWithLabel vwlLocations = new ComboBoxWithLabel("Location");
			dataHandler.cbLocation = vwlLocations;
			vwlLocations.Location = new Point(x, y);
			this.Controls.Add(vwlLocations);
			y += vwlLocations.Bounds.Height + yPad;

			ComboBoxWithLabel vwlEvents = new ComboBoxWithLabel("Event");
			dataHandler.cbEventType = vwlEvents;
			vwlEvents.Location = new Point(x, y);
			this.Controls.Add(vwlEvents);
			y += vwlEvents.Bounds.Height + yPad;

			// The container list appears only when the handler can show containers.
			if (ParameterSet.getInt(ParameterSet.SelfAssignSetContainerRef) > 0)
			{
				ComboBoxWithLabel vwlContainer = new ComboBoxWithLabel("Container");
				dataHandler.cbContainer = vwlContainer;
				dataHandler.loadContainer();
				vwlContainer.comboBox.SelectedIndexChanged +=
					delegate(Object sender, EventArgs e)
					{
						// Choosing "--New--" asks for a new container; any other choice is kept
						// so a rejected new one goes back to it.
						if ("--New--".equals(dataHandler.cbContainer.getSelectedString()))
						{
							dataHandler.newContainerSelected(null);
						}
						else
						{
							dataHandler.previousContainerIndex = vwlContainer.cbWrapper.getSelectedIndex();
						}
					};
				vwlContainer.Location = new Point(x, y);
				this.Controls.Add(vwlContainer);
				y += vwlContainer.Bounds.Height + yPad;
			}

			TextBoxWithLabel vwtfReference = new TextBoxWithLabel("Reference");
			dataHandler.tfReference = vwtfReference;
			vwtfReference.Location = new Point(x, y);
			this.Controls.Add(vwtfReference);
			y += vwtfReference.Bounds.Height + yPad;
			//a keystroke of 13 would close the app if we don't handle it so that we don't get an exception
			treatCarriageReturnAsScan(vwtfReference.textBox);
			showInputPanelOnFocus(vwtfReference.textBox);

			TextBoxWithLabel vwtfNote = new TextBoxWithLabel("Note");
			dataHandler.tfNote = vwtfNote;
			vwtfNote.Location = new Point(x, y);
			this.Controls.Add(vwtfNote);
			y += vwtfNote.Bounds.Height + yPad;
			showInputPanelOnFocus(vwtfNote.textBox);

			ComboBoxWithLabelAbove vwlCreatedEvents = new ComboBoxWithLabelAbove("Created Events");
			dataHandler.cbCreatedEvents = vwlCreatedEvents;
			vwlCreatedEvents.Location = new Point(x, y);
			this.Controls.Add(vwlCreatedEvents);

			// "--Please Select--" leads the event types only when the default event is -1, which
			// setDefaultEvent then selects.
			dataHandler.loadLocations();
			dataHandler.loadEventTypes(ParameterSet.getInt(ParameterSet.SelfAssignEvent) < 0, false);
			dataHandler.loadCreatedEvents();
		}

		protected override void showUI(bool bSetVisible)
		{
			base.showUI(bSetVisible);

			// Selects the default event, then focuses the first box that takes input.
			if (bSetVisible)
			{
				dataHandler.setInitialFocus();
			}
		}

		public override void onReadBarcode(string barcodeData)
		{
			if (canAcceptBarcode())
			{
				dataHandler.onReadBarcode(barcodeData);
			}

			// The new-container flag is cleared after every scan, even one that was not accepted.
			dataHandler.bBarcodeScanIsNewContainer = false;
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.MENU_STATE);
		}

		protected override void btnRightClicked()
		{
			dataHandler.enterButtonPressed(false);
		}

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
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// SelfAssignUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "SelfAssignUI";
			this.Text = "Self Assign";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
