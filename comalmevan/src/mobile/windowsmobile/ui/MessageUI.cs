/*
 * Two form states for reading and answering a message held by the application's message handler.
 * MessageDetailUI is entered with a message index as an Integer and fills its labels and body
 * through the handler when shown. From there, Delete removes the message and Reply hands the same
 * index on through stateOutput. MessageSendUI takes an index too, where a negative value means a
 * new message. It builds the outgoing text through the handler and moves to the HTTP state with
 * its own state id as input. Each sets messageIndex before calling base.enterState, so the index
 * is in place for whatever the base does next.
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
	////////////////////////////////////////////////////////////////////////////////////////////
	//                                    MessageSendUI                                       //
	////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Summary description for MessageSendUI.
	/// </summary>
	public class MessageSendUI : FormState
	{
		/// <summary>
		/// Index of the message being answered: -1 until a valid input is read, and any negative
		/// value means a new message.
		/// </summary>
		private int messageIndex;
		private LabelWrapper lwMsgID;
		private LabelWrapper lwTimestamp;
		private TextFieldWrapper tfwMsgReceived;
		/// <summary>
		/// Designer bounds of the send box, captured on the first enterState and restored for
		/// replies after a new-message entry has stretched the box; empty until then.
		/// </summary>
		private Rectangle msgSendBounds;

		private IContainer components;
		
		private MainMenu mainMenu1;
		private Label lblTimestamp;
		private Label lblMsgID;
		private TextBox msgReceived;
		private TextBox msgSend;

		public MessageSendUI() {
			InitializeComponent();
		}

		public override void enterState(Object stateInput) {

			// Reset first so that rejected input leaves -1 rather than the previous index.
			messageIndex = -1;
			if (stateInput == null) {
				throw new IllegalArgumentException("stateInput is null");
			}
			if (!(stateInput is Integer)) {
				throw new IllegalArgumentException("stateInput is not a Integer");
			}
			messageIndex = ((Integer)stateInput).intValue();

			// A negative index means a new message: the send box is stretched up to the timestamp
			// label's top, taking the space of the hidden received-message area. The box gets its
			// first bounds back when a reply is entered.
			if (msgSendBounds.IsEmpty) {
				// Captured only while still empty, before any resize, so later entries cannot
				// store stretched bounds; with the designer layout this holds (3, 112, 234, 153).
				msgSendBounds = msgSend.Bounds;
			}
			if (messageIndex < 0) {
				// Worked numbers: bottom 265 and timestamp top 3 give the rectangle (3, 3, 234,
				// 262); the height uses the current bottom, so repeated new-message entries keep
				// the bottom at 265.
				Rectangle bounds = msgSend.Bounds;
				msgSend.Bounds = new Rectangle(
					bounds.X, 
					lblTimestamp.Bounds.Y, 
					bounds.Width, 
					msgSend.Bounds.Bottom - lblTimestamp.Bounds.Top);
			} else {
				msgSend.Bounds = msgSendBounds;
			}
			
			base.enterState(stateInput);
		}

		protected override void createUI() {
			
			setButtonText("Cancel", "Send");

			lwMsgID      = new LabelWrapper(lblMsgID);
			lwTimestamp  = new LabelWrapper(lblTimestamp);
			tfwMsgReceived = new TextFieldWrapper(msgReceived);
		}


		protected override void showUI(bool bSetVisible) {

			if (bSetVisible) {
				ApplicationData appData = app.getData();

				// Both are made visible first so a reply shown after a new message brings them
				// back.
				lblTimestamp.Visible = true;
				msgReceived.Visible = true;
				if (messageIndex < 0) {
					this.Text = "Send New Message";
					lblTimestamp.Visible = false;
					msgReceived.Visible = false;
				} else if (appData.messageHandler == null) {
					// The title is not set on this path, so it keeps whatever the designer or the
					// previous show left.
					lblMsgID.Text = "";
					lblTimestamp.Text = "";
					msgReceived.Text = "ERROR: MessageHandler is null";
				} else {
					this.Text = "Reply to Message";
					// The handler writes ID, timestamp and text through the wrappers built in
					// createUI, so createUI must have run before this.
					appData.messageHandler.displayMessage(messageIndex, false, lwMsgID, lwTimestamp, tfwMsgReceived);
				}
				msgSend.Focus();
			}

			base.showUI(bSetVisible);
		}

		protected override void btnLeftClicked() {
			app.transitionState(StateMachine.LIST_MESSAGES_STATE);
		}

		protected override void btnRightClicked() {
			// Null or empty text does nothing: no output is set and the screen stays open.
			if (!EcUtil.isNullEmpty(msgSend.Text)) {
				stateOutput = app.getData().messageHandler.getSendMessageString(msgSend.Text, messageIndex);

				// The built string travels in stateOutput, while the HTTP state gets
				// MESSAGE_SEND_STATE as its input.
				app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.MESSAGE_SEND_STATE));
			}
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
			this.lblTimestamp = new System.Windows.Forms.Label();
			this.lblMsgID = new System.Windows.Forms.Label();
			this.msgReceived = new System.Windows.Forms.TextBox();
			this.msgSend = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// lblTimestamp
			//
			this.lblTimestamp.Location = new System.Drawing.Point(3, 3);
			this.lblTimestamp.Name = "lblTimestamp";
			this.lblTimestamp.Size = new System.Drawing.Size(130, 20);
			//
			// lblMsgID
			//
			this.lblMsgID.Location = new System.Drawing.Point(150, 3);
			this.lblMsgID.Name = "lblMsgID";
			this.lblMsgID.Size = new System.Drawing.Size(87, 20);
			this.lblMsgID.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			//
			// msgReceived
			//
			this.msgReceived.Location = new System.Drawing.Point(3, 26);
			this.msgReceived.Multiline = true;
			this.msgReceived.Name = "msgReceived";
			this.msgReceived.ReadOnly = true;
			this.msgReceived.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.msgReceived.Size = new System.Drawing.Size(234, 80);
			this.msgReceived.TabIndex = 2;
			//
			// msgSend
			//
			this.msgSend.Location = new System.Drawing.Point(3, 112);
			this.msgSend.Multiline = true;
			this.msgSend.Name = "msgSend";
			this.msgSend.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.msgSend.Size = new System.Drawing.Size(234, 153);
			this.msgSend.TabIndex = 3;
			//
			// MessageSendUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.msgSend);
			this.Controls.Add(this.msgReceived);
			this.Controls.Add(this.lblMsgID);
			this.Controls.Add(this.lblTimestamp);
			this.Menu = this.mainMenu1;
			this.Name = "MessageSendUI";
			this.Text = "Message Reply";
			this.ResumeLayout(false);
		}
		#endregion
	}


	////////////////////////////////////////////////////////////////////////////////////////////
	//                                    MessageDetailUI                                     //
	////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Summary description for MessageDetailUI.
	/// </summary>
	public class MessageDetailUI : FormState
	{
		/// <summary>
		/// Index received on entry, used by Delete and passed on unchanged by Reply.
		/// </summary>
		private int messageIndex;
		private LabelWrapper lwMsgID;
		private LabelWrapper lwTimestamp;
		private TextFieldWrapper tfwMsgBody;

		private IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblTimestamp;
		private System.Windows.Forms.Label lblMsgID;
		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Button btnDelete;
		
		public MessageDetailUI() {
			InitializeComponent();
		}

		public override void enterState(Object stateInput) {

			messageIndex = -1;
			if (stateInput == null) {
				throw new IllegalArgumentException("stateInput is null");
			}
			if (!(stateInput is Integer)) {
				throw new IllegalArgumentException("stateInput is not a Integer");
			}
			messageIndex = ((Integer)stateInput).intValue();

			base.enterState(stateInput);
		}

		protected override void createUI() {

			setButtonText("Back", "Reply");

			lwMsgID      = new LabelWrapper(lblMsgID);
			lwTimestamp  = new LabelWrapper(lblTimestamp);
			tfwMsgBody   = new TextFieldWrapper(textBoxMessage);

			// The handler reads messageIndex at click time; when there is no message handler
			// nothing is deleted, but the screen still returns to the list.
			btnDelete.Click += delegate(Object sender, EventArgs e) {
				ApplicationData appData = app.getData();
				if (appData.messageHandler != null) {
					appData.messageHandler.deleteMessage(messageIndex);
				}
				app.transitionState(StateMachine.LIST_MESSAGES_STATE);
		    };
		}


		protected override void showUI(bool bSetVisible) {

			if (bSetVisible) {

				ApplicationData appData = app.getData();

				if (appData.messageHandler == null) {
					lblMsgID.Text = "";
					lblTimestamp.Text = "";
					textBoxMessage.Text = "ERROR: MessageHandler is null";
				} else {
					// Passes true here, where the send screen passes false, and writes into the
					// body box through the wrappers from createUI.
					appData.messageHandler.displayMessage(messageIndex, true, lwMsgID, lwTimestamp, tfwMsgBody);
				}
			}

			base.showUI(bSetVisible);
		}

		protected override void btnLeftClicked() {
			app.transitionState(StateMachine.LIST_MESSAGES_STATE);
		}

		protected override void btnRightClicked() {
			// Set before the transition; MessageSendUI.enterState throws unless its input is a
			// non-null Integer.
			stateOutput = new Integer(messageIndex);
			app.transitionState(StateMachine.MESSAGE_SEND_STATE);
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
			this.lblTimestamp = new System.Windows.Forms.Label();
			this.lblMsgID = new System.Windows.Forms.Label();
			this.textBoxMessage = new System.Windows.Forms.TextBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lblTimestamp
			//
			this.lblTimestamp.Location = new System.Drawing.Point(3, 3);
			this.lblTimestamp.Name = "lblTimestamp";
			this.lblTimestamp.Size = new System.Drawing.Size(130, 20);
			//
			// lblMsgID
			//
			this.lblMsgID.Location = new System.Drawing.Point(150, 3);
			this.lblMsgID.Name = "lblMsgID";
			this.lblMsgID.Size = new System.Drawing.Size(87, 20);
			this.lblMsgID.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			//
			// textBoxMessage
			//
			this.textBoxMessage.Location = new System.Drawing.Point(3, 26);
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMessage.Size = new System.Drawing.Size(234, 200);
			this.textBoxMessage.TabIndex = 2;
			//
			// btnDelete
			//
			this.btnDelete.Location = new System.Drawing.Point(85, 237);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(70, 24);
			this.btnDelete.TabIndex = 3;
			this.btnDelete.Text = "Delete";
			//
			// MessageDetailUI
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.textBoxMessage);
			this.Controls.Add(this.lblMsgID);
			this.Controls.Add(this.lblTimestamp);
			this.Menu = this.mainMenu1;
			this.Name = "MessageDetailUI";
			this.Text = "Message Detail";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
