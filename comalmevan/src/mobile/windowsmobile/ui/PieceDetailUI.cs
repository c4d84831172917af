/*
 * Shows one piece's details in a scrolling form of labelled, read-only text boxes that a
 * PieceDetailHandler fills and updates. createDataHandler makes the handler once. createUI then
 * binds each box to a handler field, and enterState loads each new input into the handler before
 * the base logic shows the form. createUI, enterState, showUI and both button handlers dereference
 * dataHandler without a null check, so createDataHandler must run before any of them. The lowest
 * box ends at y=361 while the client area is 268 high, so AutoScroll is what lets the user reach
 * the stop and scan fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.VisualBasic;

using com.almevan.mobile.data;


using com.almevan.mobile.windowsmobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
    /// <summary>
    /// This frame class displays Piece Detail  
    /// </summary>
	public class PieceDetailUI : FormState
	{
		#region Instance Variable Declarations

        private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
        private Label Label1;
        private TextBox PieceActionStatus;
        private TextBox PieceSendStatus;
        private Label label2;
        private TextBox PieceAction;
        private TextBox PieceFormatID;
        private Label label3;
        private TextBox Reference;
        private Label label4;
        private TextBox PieceType;
        private Label label5;
        private TextBox Description;
        private Label label6;
        private TextBox PieceAlias;
        private Label label11;
        private TextBox Job;
        private Label label7;
        private TextBox PieceScanDateTime;
        private Label label8;
        private TextBox Container;
        private Label label9;
        private TextBox DeclaredAmount;
        private Label label10;
        private TextBox Pieces;
        private Label label12;
        private TextBox StopNamePU;
        private System.Windows.Forms.TextBox StopAddrPU;
        private Label label13;
        private System.Windows.Forms.TextBox StopNameDL;
        private System.Windows.Forms.TextBox StopAddrDL;
        /// <summary>
        /// Stays null until createDataHandler runs. After that it is the one handler kept for this
        /// form's whole life.
        /// </summary>
        private PieceDetailHandler dataHandler;

        #endregion

		#region Public Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released when disposing. The base class always runs
            // last.
            if( disposing )
            {
                // Only disposes components when the container holds something.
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
            this.Label1 = new System.Windows.Forms.Label();
            this.PieceActionStatus = new System.Windows.Forms.TextBox();
            this.PieceSendStatus = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PieceAction = new System.Windows.Forms.TextBox();
            this.PieceFormatID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Reference = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.PieceType = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.PieceAlias = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.Job = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.PieceScanDateTime = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Container = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.DeclaredAmount = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.Pieces = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.StopNamePU = new System.Windows.Forms.TextBox();
            this.StopAddrPU = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.StopNameDL = new System.Windows.Forms.TextBox();
            this.StopAddrDL = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 28);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(66, 16);
            this.Label1.Text = "Status";
            // 
            // PieceActionStatus
            // 
            this.PieceActionStatus.Location = new System.Drawing.Point(70, 28);
            this.PieceActionStatus.Name = "PieceActionStatus";
            this.PieceActionStatus.ReadOnly = true;
            this.PieceActionStatus.Size = new System.Drawing.Size(106, 21);
            this.PieceActionStatus.TabIndex = 1;
            // 
            // PieceSendStatus
            // 
            this.PieceSendStatus.Location = new System.Drawing.Point(184, 28);
            this.PieceSendStatus.Name = "PieceSendStatus";
            this.PieceSendStatus.ReadOnly = true;
            this.PieceSendStatus.Size = new System.Drawing.Size(40, 21);
            this.PieceSendStatus.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 16);
            this.label2.Text = "Action";
            // 
            // PieceAction
            // 
            this.PieceAction.Location = new System.Drawing.Point(70, 4);
            this.PieceAction.Name = "PieceAction";
            this.PieceAction.ReadOnly = true;
            this.PieceAction.Size = new System.Drawing.Size(106, 21);
            this.PieceAction.TabIndex = 4;
            // 
            // PieceFormatID
            // 
            this.PieceFormatID.Location = new System.Drawing.Point(184, 4);
            this.PieceFormatID.Name = "PieceFormatID";
            this.PieceFormatID.ReadOnly = true;
            this.PieceFormatID.Size = new System.Drawing.Size(40, 21);
            this.PieceFormatID.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 16);
            this.label3.Text = "Reference";
            // 
            // Reference
            // 
            this.Reference.Location = new System.Drawing.Point(70, 52);
            this.Reference.Name = "Reference";
            this.Reference.ReadOnly = true;
            this.Reference.Size = new System.Drawing.Size(154, 21);
            this.Reference.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 16);
            this.label4.Text = "Type";
            // 
            // PieceType
            // 
            this.PieceType.Location = new System.Drawing.Point(70, 100);
            this.PieceType.Name = "PieceType";
            this.PieceType.ReadOnly = true;
            this.PieceType.Size = new System.Drawing.Size(154, 21);
            this.PieceType.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 124);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 16);
            this.label5.Text = "Desc";
            // 
            // Description
            // 
            this.Description.Location = new System.Drawing.Point(70, 124);
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.Size = new System.Drawing.Size(154, 21);
            this.Description.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 148);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(66, 16);
            this.label6.Text = "Alias";
            // 
            // PieceAlias
            // 
            this.PieceAlias.Location = new System.Drawing.Point(70, 148);
            this.PieceAlias.Name = "PieceAlias";
            this.PieceAlias.ReadOnly = true;
            this.PieceAlias.Size = new System.Drawing.Size(154, 21);
            this.PieceAlias.TabIndex = 13;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 220);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(66, 16);
            this.label11.Text = "Job";
            // 
            // Job
            // 
            this.Job.Location = new System.Drawing.Point(70, 220);
            this.Job.Name = "Job";
            this.Job.ReadOnly = true;
            this.Job.Size = new System.Drawing.Size(154, 21);
            this.Job.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 340);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(66, 16);
            this.label7.Text = "Scan";
            // 
            // PieceScanDateTime
            // 
            this.PieceScanDateTime.Location = new System.Drawing.Point(70, 340);
            this.PieceScanDateTime.Name = "PieceScanDateTime";
            this.PieceScanDateTime.ReadOnly = true;
            this.PieceScanDateTime.Size = new System.Drawing.Size(154, 21);
            this.PieceScanDateTime.TabIndex = 17;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 76);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(66, 16);
            this.label8.Text = "Container";
            // 
            // Container
            // 
            this.Container.Location = new System.Drawing.Point(70, 76);
            this.Container.Name = "Container";
            this.Container.ReadOnly = true;
            this.Container.Size = new System.Drawing.Size(154, 21);
            this.Container.TabIndex = 27;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 172);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 16);
            this.label9.Text = "Value";
            // 
            // DeclaredAmount
            // 
            this.DeclaredAmount.Location = new System.Drawing.Point(70, 172);
            this.DeclaredAmount.Name = "DeclaredAmount";
            this.DeclaredAmount.ReadOnly = true;
            this.DeclaredAmount.Size = new System.Drawing.Size(154, 21);
            this.DeclaredAmount.TabIndex = 29;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 196);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(66, 16);
            this.label10.Text = "Quantity";
            // 
            // Pieces
            // 
            this.Pieces.Location = new System.Drawing.Point(70, 196);
            this.Pieces.Name = "Pieces";
            this.Pieces.ReadOnly = true;
            this.Pieces.Size = new System.Drawing.Size(154, 21);
            this.Pieces.TabIndex = 31;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 244);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(66, 16);
            this.label12.Text = "Pickup at";
            // 
            // StopNamePU
            // 
            this.StopNamePU.Location = new System.Drawing.Point(70, 244);
            this.StopNamePU.Name = "StopNamePU";
            this.StopNamePU.ReadOnly = true;
            this.StopNamePU.Size = new System.Drawing.Size(154, 21);
            this.StopNamePU.TabIndex = 44;
            // 
            // StopAddrPU
            // 
            this.StopAddrPU.Location = new System.Drawing.Point(70, 268);
            this.StopAddrPU.Name = "StopAddrPU";
            this.StopAddrPU.ReadOnly = true;
            this.StopAddrPU.Size = new System.Drawing.Size(154, 21);
            this.StopAddrPU.TabIndex = 45;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 292);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(66, 16);
            this.label13.Text = "Deliver to";
            // 
            // StopNameDL
            // 
            this.StopNameDL.Location = new System.Drawing.Point(70, 292);
            this.StopNameDL.Name = "StopNameDL";
            this.StopNameDL.ReadOnly = true;
            this.StopNameDL.Size = new System.Drawing.Size(154, 21);
            this.StopNameDL.TabIndex = 47;
            // 
            // StopAddrDL
            // 
            this.StopAddrDL.Location = new System.Drawing.Point(70, 316);
            this.StopAddrDL.Name = "StopAddrDL";
            this.StopAddrDL.ReadOnly = true;
            this.StopAddrDL.Size = new System.Drawing.Size(154, 21);
            this.StopAddrDL.TabIndex = 48;
            // 
            // PieceDetailUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.StopAddrDL);
            this.Controls.Add(this.StopNameDL);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.StopAddrPU);
            this.Controls.Add(this.StopNamePU);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.Pieces);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.DeclaredAmount);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.Container);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.PieceScanDateTime);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.Job);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.PieceAlias);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.PieceType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.Reference);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.PieceFormatID);
            this.Controls.Add(this.PieceAction);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.PieceSendStatus);
            this.Controls.Add(this.PieceActionStatus);
            this.Controls.Add(this.Label1);
            this.Menu = this.mainMenu1;
            this.Name = "PieceDetailUI";
            this.ResumeLayout(false);
        }

		/// <summary>
		/// Builds the controls only. dataHandler is still null after this, so the handler has to be
		/// created before the form is entered or bound.
		/// </summary>
		public PieceDetailUI() 
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		/// <summary>
		/// Loads the handler before the base class runs, so the fields and title shown by showUI
		/// reflect this piece's input rather than the previous one's.
		/// </summary>
		public override void enterState(Object stateInput)
		{
			dataHandler.loadStateInput(stateInput);
			base.enterState(stateInput);
		}

		#endregion

		#region Protected and Private Methods

		protected override void createDataHandler()
		{
			// The handler is created only once, so it and its state are reused each time this form
			// is entered.
			if (dataHandler==null)
			{
				// The two false flags are passed as they stand. Their meaning lives in
				// PieceDetailHandler.
				dataHandler = new PieceDetailHandler(app, false, false);
			}
		}

		/// <summary>
		/// Each run replaces the wrappers from any earlier run, so the handler always writes to
		/// this form's boxes.
		/// </summary>
		protected override void createUI()
		{
			// Each wrapper links a handler field to one read-only box. The handler fills these,
			// and the form never writes them itself.
			dataHandler.lblPieceActionStatus = new TextFieldWrapper(this.PieceActionStatus);
			dataHandler.lblPieceSendStatus = new TextFieldWrapper(this.PieceSendStatus);
			dataHandler.lblPieceAction = new TextFieldWrapper(this.PieceAction);
			dataHandler.lblReference = new TextFieldWrapper(this.Reference);
			// The box captioned Container is bound to the handler's container reference field.
			dataHandler.lblContainerReference = new TextFieldWrapper(this.Container);
			dataHandler.lblPieceType = new TextFieldWrapper(this.PieceType);
			dataHandler.lblDescription = new TextFieldWrapper(this.Description);
			dataHandler.lblPieceAlias = new TextFieldWrapper(this.PieceAlias);
			// DeclaredAmount is the box captioned Value.
			dataHandler.lblDeclaredAmount = new TextFieldWrapper(this.DeclaredAmount);
			// The box captioned Quantity is bound to lblPiecePieces.
			dataHandler.lblPiecePieces = new TextFieldWrapper(this.Pieces);
			dataHandler.lblJob = new TextFieldWrapper(this.Job);
			// Pickup and delivery each use a name box with an address box under it, 24 pixels
			// lower, sharing one caption.
			dataHandler.lblStopNamePU = new TextFieldWrapper(this.StopNamePU);
			dataHandler.lblStopAddrPU = new TextFieldWrapper(this.StopAddrPU);
			dataHandler.lblStopNameDL = new TextFieldWrapper(this.StopNameDL);
			dataHandler.lblStopAddrDL = new TextFieldWrapper(this.StopAddrDL);
			dataHandler.lblPieceScanDateTime = new TextFieldWrapper(this.PieceScanDateTime);
		}

		protected override void showUI(bool bSetVisible)
		{
			// When hiding, the title and buttons keep their last values, and only the base class
			// runs.
			if (bSetVisible) 
			{
				// The form title shows the reference, so it must be read after the handler has
				// filled the fields.
				this.Text=dataHandler.lblReference.getText() ;

				// Setting 16 equal to 1 turns on the action-status toggle. Any other value leaves
				// the right button without text.
				if (ParameterSet.getInt(ParameterSet.MenuPieces) == 1)
				{
					// Back stays on the left button in both branches, so leaving the screen works
					// whatever the setting is.
					this.setButtonText("Back", dataHandler.getToggleButtonText());
				}
				else
				{
					this.setButtonText("Back", null);
				}
			}		
			// Runs last in both cases, so the base class sees the title and button text already
			// set.
			base.showUI(bSetVisible);
		}

		protected override void btnRightClicked()
		{
			// Checks setting 16 again on click, so a press while it is off does nothing even if
			// the button was labelled earlier.
			if (ParameterSet.getInt(ParameterSet.MenuPieces) == 1)
			{
				// The handler changes the status and refreshes the status box through its wrapper,
				// so the form reads nothing back except the new button text.
				dataHandler.togglePieceActionStatus();
				// Relabels the button after each toggle so its text follows the piece's new action
				// status.
				this.setButtonText("Back", dataHandler.getToggleButtonText());
			}
		}

		protected override void btnLeftClicked()
		{
			// Back passes the current config and input along so the handler can return to the
			// previous screen.
			dataHandler.backButtonPressed(this, this.stateConfig, this.stateInput  );
		}

		#endregion 
	}
}
