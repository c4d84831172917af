namespace com.almevan.mobile.windowsmobile.ui
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using com.almevan.mobile.data;
    using com.almevan.mobile.ui;

    public class StopDetailUI : FormState, ITabController
    {
        #region Form Fields

            private System.Windows.Forms.MainMenu mainMenu1;
            private System.Windows.Forms.TextBox stopLate;
            private System.Windows.Forms.TextBox stopEarly;
            private System.Windows.Forms.TextBox stopSite;
            private System.Windows.Forms.TextBox stopWeight;
            private System.Windows.Forms.TextBox stopPieces;
            private System.Windows.Forms.TextBox stopSee;
            private System.Windows.Forms.TextBox stopScheduledDateTime;
            private System.Windows.Forms.TextBox stopRoom;
            private System.Windows.Forms.TextBox stopZip;
            private System.Windows.Forms.TextBox stopCity;
            private System.Windows.Forms.TextBox stopAddress;
            private System.Windows.Forms.TextBox stopName;
            private System.Windows.Forms.Label lblStopLate;
            private System.Windows.Forms.Label lblStopEarly;
            private System.Windows.Forms.Label lblStopSite;
            private System.Windows.Forms.Label lblStopWeight;
            private System.Windows.Forms.Label lblStopPieces;
            private System.Windows.Forms.Label lblStopSee;
            private System.Windows.Forms.Button btnStopComplete;
            private System.Windows.Forms.Button btnAck;
            private System.Windows.Forms.Label lblStopSched;
            private System.Windows.Forms.Label label5;
            private System.Windows.Forms.Label label4;
            private System.Windows.Forms.Label label3;
            private System.Windows.Forms.Label label2;
            private System.Windows.Forms.Label lblStopName;
            private System.Windows.Forms.TabControl tabControl;
            private System.Windows.Forms.TabPage tabNotes;
            private System.Windows.Forms.TextBox notesOrderAlias;
            private System.Windows.Forms.TextBox notesCallerPhone;
            private System.Windows.Forms.TextBox notesCaller;
            private System.Windows.Forms.TextBox notesCustomer;
            private System.Windows.Forms.TextBox notesNotes;
            private System.Windows.Forms.TextBox notesNote;
            private System.Windows.Forms.TextBox notesAuth;
            private System.Windows.Forms.Label lblNotesOrderAlias;
            private System.Windows.Forms.Label label19;
            private System.Windows.Forms.Label label18;
            private System.Windows.Forms.Label label17;
            private System.Windows.Forms.Label label16;
            private System.Windows.Forms.Label label15;
            private System.Windows.Forms.Label lblNotesAuth;
            private System.Windows.Forms.TabPage tabMore;
            private System.Windows.Forms.TextBox moreDriverPay;
            private System.Windows.Forms.TextBox morePackageType;
            private System.Windows.Forms.TextBox moreDescription;
            private System.Windows.Forms.TextBox moreService;
            private System.Windows.Forms.TextBox moreWeight;
            private System.Windows.Forms.TextBox morePieces;
            private System.Windows.Forms.TextBox morePhone;
            private System.Windows.Forms.TextBox moreSee;
            private System.Windows.Forms.Label label7;
            private System.Windows.Forms.Label label6;
            private System.Windows.Forms.Label label14;
            private System.Windows.Forms.Label label13;
            private System.Windows.Forms.Label label12;
            private System.Windows.Forms.Label label11;
            private System.Windows.Forms.Label label10;
            private System.Windows.Forms.Label label9;
            private System.Windows.Forms.TabPage tabJobs;
            private System.Windows.Forms.ListView listViewJobs;
            private System.Windows.Forms.TabPage tabStop;
            private System.Windows.Forms.TextBox stopService;
            private System.Windows.Forms.Label lblStopService;
            private System.Windows.Forms.TextBox stopPackage;
            private System.Windows.Forms.Label lblStopPackage;
            private System.Windows.Forms.Label label22;
            private System.Windows.Forms.ComboBox cbJobMore;
            private System.Windows.Forms.ComboBox cbJobNotes;
            private System.Windows.Forms.Label label21;
            private System.Windows.Forms.TextBox stopPriority;
            private System.Windows.Forms.Label lblStopPriority;
            private TextBox morePriority;
            private Label label8;
            private TextBox stopPhone;
            private Label lblStopPhone;
        #endregion

        #region Delegate Fields

        private StopDetailHandler dataHandler = null;

        #endregion  // Delegate Fields
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();	
            }
            base.Dispose(disposing);
        }

        #endregion  // Dispose
        #region Designer Generated Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tabNotes = new System.Windows.Forms.TabPage();
            this.cbJobNotes = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.notesOrderAlias = new System.Windows.Forms.TextBox();
            this.notesCallerPhone = new System.Windows.Forms.TextBox();
            this.notesCaller = new System.Windows.Forms.TextBox();
            this.notesCustomer = new System.Windows.Forms.TextBox();
            this.notesNotes = new System.Windows.Forms.TextBox();
            this.notesNote = new System.Windows.Forms.TextBox();
            this.notesAuth = new System.Windows.Forms.TextBox();
            this.lblNotesOrderAlias = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblNotesAuth = new System.Windows.Forms.Label();
            this.tabMore = new System.Windows.Forms.TabPage();
            this.cbJobMore = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.moreDriverPay = new System.Windows.Forms.TextBox();
            this.morePackageType = new System.Windows.Forms.TextBox();
            this.moreDescription = new System.Windows.Forms.TextBox();
            this.moreService = new System.Windows.Forms.TextBox();
            this.moreWeight = new System.Windows.Forms.TextBox();
            this.morePieces = new System.Windows.Forms.TextBox();
            this.morePhone = new System.Windows.Forms.TextBox();
            this.moreSee = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tabStop = new System.Windows.Forms.TabPage();
            this.stopPackage = new System.Windows.Forms.TextBox();
            this.lblStopPackage = new System.Windows.Forms.Label();
            this.stopService = new System.Windows.Forms.TextBox();
            this.lblStopService = new System.Windows.Forms.Label();
            this.stopLate = new System.Windows.Forms.TextBox();
            this.stopEarly = new System.Windows.Forms.TextBox();
            this.stopSite = new System.Windows.Forms.TextBox();
            this.stopWeight = new System.Windows.Forms.TextBox();
            this.stopPieces = new System.Windows.Forms.TextBox();
            this.stopSee = new System.Windows.Forms.TextBox();
            this.stopScheduledDateTime = new System.Windows.Forms.TextBox();
            this.stopRoom = new System.Windows.Forms.TextBox();
            this.stopZip = new System.Windows.Forms.TextBox();
            this.stopCity = new System.Windows.Forms.TextBox();
            this.stopAddress = new System.Windows.Forms.TextBox();
            this.stopName = new System.Windows.Forms.TextBox();
            this.lblStopLate = new System.Windows.Forms.Label();
            this.lblStopEarly = new System.Windows.Forms.Label();
            this.lblStopSite = new System.Windows.Forms.Label();
            this.lblStopWeight = new System.Windows.Forms.Label();
            this.lblStopPieces = new System.Windows.Forms.Label();
            this.lblStopSee = new System.Windows.Forms.Label();
            this.btnStopComplete = new System.Windows.Forms.Button();
            this.btnAck = new System.Windows.Forms.Button();
            this.lblStopSched = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblStopName = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabJobs = new System.Windows.Forms.TabPage();
            this.listViewJobs = new System.Windows.Forms.ListView();
            this.lblStopPriority = new System.Windows.Forms.Label();
            this.stopPriority = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.morePriority = new System.Windows.Forms.TextBox();
            this.stopPhone = new System.Windows.Forms.TextBox();
            this.lblStopPhone = new System.Windows.Forms.Label();
            this.tabNotes.SuspendLayout();
            this.tabMore.SuspendLayout();
            this.tabJobs.SuspendLayout();
            this.tabStop.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabNotes
            // 
            this.tabNotes.AutoScroll = true;
            this.tabNotes.Controls.Add(this.cbJobNotes);
            this.tabNotes.Controls.Add(this.label21);
            this.tabNotes.Controls.Add(this.notesOrderAlias);
            this.tabNotes.Controls.Add(this.notesCallerPhone);
            this.tabNotes.Controls.Add(this.notesCaller);
            this.tabNotes.Controls.Add(this.notesCustomer);
            this.tabNotes.Controls.Add(this.notesNotes);
            this.tabNotes.Controls.Add(this.notesNote);
            this.tabNotes.Controls.Add(this.notesAuth);
            this.tabNotes.Controls.Add(this.lblNotesOrderAlias);
            this.tabNotes.Controls.Add(this.label19);
            this.tabNotes.Controls.Add(this.label18);
            this.tabNotes.Controls.Add(this.label17);
            this.tabNotes.Controls.Add(this.label16);
            this.tabNotes.Controls.Add(this.label15);
            this.tabNotes.Controls.Add(this.lblNotesAuth);
            this.tabNotes.Location = new System.Drawing.Point(0, 0);
            this.tabNotes.Name = "tabNotes";
            this.tabNotes.Size = new System.Drawing.Size(240, 242);
            this.tabNotes.Text = "Notes";
            // 
            // cbJobNotes
            // 
            this.cbJobNotes.Location = new System.Drawing.Point(115, 6);
            this.cbJobNotes.Name = "cbJobNotes";
            this.cbJobNotes.Size = new System.Drawing.Size(109, 22);
            this.cbJobNotes.TabIndex = 0x16;
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(8, 8);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(104, 20);
            this.label21.Text = "Show info for job:";
            // 
            // notesOrderAlias
            // 
            this.notesOrderAlias.Location = new System.Drawing.Point(56, 240);
            this.notesOrderAlias.Name = "notesOrderAlias";
            this.notesOrderAlias.ReadOnly = true;
            this.notesOrderAlias.Size = new System.Drawing.Size(168, 21);
            this.notesOrderAlias.TabIndex = 13;
            // 
            // notesCallerPhone
            // 
            this.notesCallerPhone.Location = new System.Drawing.Point(56, 213);
            this.notesCallerPhone.Name = "notesCallerPhone";
            this.notesCallerPhone.ReadOnly = true;
            this.notesCallerPhone.Size = new System.Drawing.Size(168, 21);
            this.notesCallerPhone.TabIndex = 11;
            // 
            // notesCaller
            // 
            this.notesCaller.Location = new System.Drawing.Point(56, 187);
            this.notesCaller.Name = "notesCaller";
            this.notesCaller.ReadOnly = true;
            this.notesCaller.Size = new System.Drawing.Size(168, 21);
            this.notesCaller.TabIndex = 9;
            // 
            // notesCustomer
            // 
            this.notesCustomer.Location = new System.Drawing.Point(56, 161);
            this.notesCustomer.Name = "notesCustomer";
            this.notesCustomer.ReadOnly = true;
            this.notesCustomer.Size = new System.Drawing.Size(168, 21);
            this.notesCustomer.TabIndex = 7;
            // 
            // notesNotes
            // 
            this.notesNotes.Location = new System.Drawing.Point(56, 105);
            this.notesNotes.Multiline = true;
            this.notesNotes.Name = "notesNotes";
            this.notesNotes.ReadOnly = true;
            this.notesNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.notesNotes.Size = new System.Drawing.Size(168, 51);
            this.notesNotes.TabIndex = 5;
            // 
            // notesNote
            // 
            this.notesNote.Location = new System.Drawing.Point(56, 60);
            this.notesNote.Multiline = true;
            this.notesNote.Name = "notesNote";
            this.notesNote.ReadOnly = true;
            this.notesNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.notesNote.Size = new System.Drawing.Size(168, 40);
            this.notesNote.TabIndex = 3;
            // 
            // notesAuth
            // 
            this.notesAuth.Location = new System.Drawing.Point(56, 34);
            this.notesAuth.Name = "notesAuth";
            this.notesAuth.ReadOnly = true;
            this.notesAuth.Size = new System.Drawing.Size(168, 21);
            this.notesAuth.TabIndex = 1;
            // 
            // lblNotesOrderAlias
            // 
            this.lblNotesOrderAlias.Location = new System.Drawing.Point(8, 242);
            this.lblNotesOrderAlias.Name = "lblNotesOrderAlias";
            this.lblNotesOrderAlias.Size = new System.Drawing.Size(40, 22);
            this.lblNotesOrderAlias.Text = "Alias";
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(8, 215);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(40, 22);
            this.label19.Text = "Phone";
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(8, 189);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(40, 22);
            this.label18.Text = "Caller";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(8, 163);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(40, 22);
            this.label17.Text = "Cust";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(8, 107);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(40, 22);
            this.label16.Text = "Notes";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(8, 62);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(40, 22);
            this.label15.Text = "Note";
            // 
            // lblNotesAuth
            // 
            this.lblNotesAuth.Location = new System.Drawing.Point(8, 36);
            this.lblNotesAuth.Name = "lblNotesAuth";
            this.lblNotesAuth.Size = new System.Drawing.Size(40, 22);
            this.lblNotesAuth.Text = "Auth";
            // 
            // tabMore
            // 
            this.tabMore.AutoScroll = true;
            this.tabMore.Controls.Add(this.morePriority);
            this.tabMore.Controls.Add(this.label8);
            this.tabMore.Controls.Add(this.cbJobMore);
            this.tabMore.Controls.Add(this.label22);
            this.tabMore.Controls.Add(this.moreDriverPay);
            this.tabMore.Controls.Add(this.morePackageType);
            this.tabMore.Controls.Add(this.moreDescription);
            this.tabMore.Controls.Add(this.moreService);
            this.tabMore.Controls.Add(this.moreWeight);
            this.tabMore.Controls.Add(this.morePieces);
            this.tabMore.Controls.Add(this.morePhone);
            this.tabMore.Controls.Add(this.moreSee);
            this.tabMore.Controls.Add(this.label7);
            this.tabMore.Controls.Add(this.label6);
            this.tabMore.Controls.Add(this.label14);
            this.tabMore.Controls.Add(this.label13);
            this.tabMore.Controls.Add(this.label12);
            this.tabMore.Controls.Add(this.label11);
            this.tabMore.Controls.Add(this.label10);
            this.tabMore.Controls.Add(this.label9);
            this.tabMore.Location = new System.Drawing.Point(0, 0);
            this.tabMore.Name = "tabMore";
            this.tabMore.Size = new System.Drawing.Size(240, 242);
            this.tabMore.Text = "More";
            // 
            // cbJobMore
            // 
            this.cbJobMore.Location = new System.Drawing.Point(115, 6);
            this.cbJobMore.Name = "cbJobMore";
            this.cbJobMore.Size = new System.Drawing.Size(109, 22);
            this.cbJobMore.TabIndex = 0x26;
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(8, 8);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(104, 20);
            this.label22.Text = "Show info for job:";
            // 
            // moreDriverPay
            // 
            this.moreDriverPay.Location = new System.Drawing.Point(56, 242);
            this.moreDriverPay.Name = "moreDriverPay";
            this.moreDriverPay.ReadOnly = true;
            this.moreDriverPay.Size = new System.Drawing.Size(168, 21);
            this.moreDriverPay.TabIndex = 28;
            // 
            // morePackageType
            // 
            this.morePackageType.Location = new System.Drawing.Point(56, 216);
            this.morePackageType.Name = "morePackageType";
            this.morePackageType.ReadOnly = true;
            this.morePackageType.Size = new System.Drawing.Size(168, 21);
            this.morePackageType.TabIndex = 19;
            // 
            // moreDescription
            // 
            this.moreDescription.Location = new System.Drawing.Point(56, 190);
            this.moreDescription.Name = "moreDescription";
            this.moreDescription.ReadOnly = true;
            this.moreDescription.Size = new System.Drawing.Size(168, 21);
            this.moreDescription.TabIndex = 11;
            // 
            // moreService
            // 
            this.moreService.Location = new System.Drawing.Point(56, 138);
            this.moreService.Name = "moreService";
            this.moreService.ReadOnly = true;
            this.moreService.Size = new System.Drawing.Size(168, 21);
            this.moreService.TabIndex = 9;
            // 
            // moreWeight
            // 
            this.moreWeight.Location = new System.Drawing.Point(56, 112);
            this.moreWeight.Name = "moreWeight";
            this.moreWeight.ReadOnly = true;
            this.moreWeight.Size = new System.Drawing.Size(168, 21);
            this.moreWeight.TabIndex = 7;
            // 
            // morePieces
            // 
            this.morePieces.Location = new System.Drawing.Point(56, 86);
            this.morePieces.Name = "morePieces";
            this.morePieces.ReadOnly = true;
            this.morePieces.Size = new System.Drawing.Size(168, 21);
            this.morePieces.TabIndex = 5;
            // 
            // morePhone
            // 
            this.morePhone.Location = new System.Drawing.Point(56, 60);
            this.morePhone.Name = "morePhone";
            this.morePhone.ReadOnly = true;
            this.morePhone.Size = new System.Drawing.Size(168, 21);
            this.morePhone.TabIndex = 3;
            // 
            // moreSee
            // 
            this.moreSee.Location = new System.Drawing.Point(56, 34);
            this.moreSee.Name = "moreSee";
            this.moreSee.ReadOnly = true;
            this.moreSee.Size = new System.Drawing.Size(168, 21);
            this.moreSee.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 244);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 22);
            this.label7.Text = "Pay";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 218);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 22);
            this.label6.Text = "Pkg";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(8, 192);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(40, 22);
            this.label14.Text = "Desc";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 140);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(50, 22);
            this.label13.Text = "Service";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 114);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(50, 22);
            this.label12.Text = "Weight";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 88);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 22);
            this.label11.Text = "Pieces";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 62);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 22);
            this.label10.Text = "Phone";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 36);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(40, 22);
            this.label9.Text = "See";
            // 
            // tabStop
            // 
            this.tabStop.AutoScroll = true;
            this.tabStop.Controls.Add(this.lblStopPhone);
            this.tabStop.Controls.Add(this.stopPhone);
            this.tabStop.Controls.Add(this.stopPriority);
            this.tabStop.Controls.Add(this.lblStopPriority);
            this.tabStop.Controls.Add(this.stopPackage);
            this.tabStop.Controls.Add(this.lblStopPackage);
            this.tabStop.Controls.Add(this.stopService);
            this.tabStop.Controls.Add(this.lblStopService);
            this.tabStop.Controls.Add(this.stopLate);
            this.tabStop.Controls.Add(this.stopEarly);
            this.tabStop.Controls.Add(this.stopSite);
            this.tabStop.Controls.Add(this.stopWeight);
            this.tabStop.Controls.Add(this.stopPieces);
            this.tabStop.Controls.Add(this.stopSee);
            this.tabStop.Controls.Add(this.stopScheduledDateTime);
            this.tabStop.Controls.Add(this.stopRoom);
            this.tabStop.Controls.Add(this.stopZip);
            this.tabStop.Controls.Add(this.stopCity);
            this.tabStop.Controls.Add(this.stopAddress);
            this.tabStop.Controls.Add(this.stopName);
            this.tabStop.Controls.Add(this.lblStopLate);
            this.tabStop.Controls.Add(this.lblStopEarly);
            this.tabStop.Controls.Add(this.lblStopSite);
            this.tabStop.Controls.Add(this.lblStopWeight);
            this.tabStop.Controls.Add(this.lblStopPieces);
            this.tabStop.Controls.Add(this.lblStopSee);
            this.tabStop.Controls.Add(this.btnStopComplete);
            this.tabStop.Controls.Add(this.btnAck);
            this.tabStop.Controls.Add(this.lblStopSched);
            this.tabStop.Controls.Add(this.label5);
            this.tabStop.Controls.Add(this.label4);
            this.tabStop.Controls.Add(this.label3);
            this.tabStop.Controls.Add(this.label2);
            this.tabStop.Controls.Add(this.lblStopName);
            this.tabStop.Location = new System.Drawing.Point(0, 0);
            this.tabStop.Name = "tabStop";
            this.tabStop.Size = new System.Drawing.Size(240, 242);
            this.tabStop.Text = "Stop";
            // 
            // stopPackage
            // 
            this.stopPackage.Location = new System.Drawing.Point(56, 320);
            this.stopPackage.Name = "stopPackage";
            this.stopPackage.ReadOnly = true;
            this.stopPackage.Size = new System.Drawing.Size(168, 21);
            this.stopPackage.TabIndex = 60;
            // 
            // lblStopPackage
            // 
            this.lblStopPackage.Location = new System.Drawing.Point(8, 322);
            this.lblStopPackage.Name = "lblStopPackage";
            this.lblStopPackage.Size = new System.Drawing.Size(49, 20);
            this.lblStopPackage.Text = "Package";
            // 
            // stopService
            // 
            this.stopService.Location = new System.Drawing.Point(56, 268);
            this.stopService.Name = "stopService";
            this.stopService.ReadOnly = true;
            this.stopService.Size = new System.Drawing.Size(168, 21);
            this.stopService.TabIndex = 0x3a;
            // 
            // lblStopService
            // 
            this.lblStopService.Location = new System.Drawing.Point(8, 270);
            this.lblStopService.Name = "lblStopService";
            this.lblStopService.Size = new System.Drawing.Size(49, 20);
            this.lblStopService.Text = "Service";
            // 
            // stopLate
            // 
            this.stopLate.Location = new System.Drawing.Point(56, 216);
            this.stopLate.Name = "stopLate";
            this.stopLate.ReadOnly = true;
            this.stopLate.Size = new System.Drawing.Size(168, 21);
            this.stopLate.TabIndex = 0x2c;
            // 
            // stopEarly
            // 
            this.stopEarly.Location = new System.Drawing.Point(56, 190);
            this.stopEarly.Name = "stopEarly";
            this.stopEarly.ReadOnly = true;
            this.stopEarly.Size = new System.Drawing.Size(168, 21);
            this.stopEarly.TabIndex = 0x2a;
            // 
            // stopSite
            // 
            this.stopSite.Location = new System.Drawing.Point(56, 346);
            this.stopSite.Name = "stopSite";
            this.stopSite.ReadOnly = true;
            this.stopSite.Size = new System.Drawing.Size(168, 21);
            this.stopSite.TabIndex = 30;
            // 
            // stopWeight
            // 
            this.stopWeight.Location = new System.Drawing.Point(168, 242);
            this.stopWeight.Name = "stopWeight";
            this.stopWeight.ReadOnly = true;
            this.stopWeight.Size = new System.Drawing.Size(56, 21);
            this.stopWeight.TabIndex = 0x1c;
            // 
            // stopPieces
            // 
            this.stopPieces.Location = new System.Drawing.Point(56, 242);
            this.stopPieces.Name = "stopPieces";
            this.stopPieces.ReadOnly = true;
            this.stopPieces.Size = new System.Drawing.Size(78, 21);
            this.stopPieces.TabIndex = 0x1a;
            // 
            // stopSee
            // 
            this.stopSee.Location = new System.Drawing.Point(56, 112);
            this.stopSee.Name = "stopSee";
            this.stopSee.ReadOnly = true;
            this.stopSee.Size = new System.Drawing.Size(168, 21);
            this.stopSee.TabIndex = 0x18;
            // 
            // stopScheduledDateTime
            // 
            this.stopScheduledDateTime.Location = new System.Drawing.Point(56, 164);
            this.stopScheduledDateTime.Name = "stopScheduledDateTime";
            this.stopScheduledDateTime.ReadOnly = true;
            this.stopScheduledDateTime.Size = new System.Drawing.Size(168, 21);
            this.stopScheduledDateTime.TabIndex = 11;
            // 
            // stopRoom
            // 
            this.stopRoom.Location = new System.Drawing.Point(56, 86);
            this.stopRoom.Name = "stopRoom";
            this.stopRoom.ReadOnly = true;
            this.stopRoom.Size = new System.Drawing.Size(168, 21);
            this.stopRoom.TabIndex = 9;
            // 
            // stopZip
            // 
            this.stopZip.Location = new System.Drawing.Point(168, 60);
            this.stopZip.Name = "stopZip";
            this.stopZip.ReadOnly = true;
            this.stopZip.Size = new System.Drawing.Size(56, 21);
            this.stopZip.TabIndex = 7;
            // 
            // stopCity
            // 
            this.stopCity.Location = new System.Drawing.Point(56, 60);
            this.stopCity.Name = "stopCity";
            this.stopCity.ReadOnly = true;
            this.stopCity.Size = new System.Drawing.Size(78, 21);
            this.stopCity.TabIndex = 5;
            // 
            // stopAddress
            // 
            this.stopAddress.Location = new System.Drawing.Point(56, 34);
            this.stopAddress.Name = "stopAddress";
            this.stopAddress.ReadOnly = true;
            this.stopAddress.Size = new System.Drawing.Size(168, 21);
            this.stopAddress.TabIndex = 3;
            // 
            // stopName
            // 
            this.stopName.Location = new System.Drawing.Point(56, 8);
            this.stopName.Name = "stopName";
            this.stopName.ReadOnly = true;
            this.stopName.Size = new System.Drawing.Size(168, 21);
            this.stopName.TabIndex = 1;
            // 
            // lblStopLate
            // 
            this.lblStopLate.Location = new System.Drawing.Point(8, 218);
            this.lblStopLate.Name = "lblStopLate";
            this.lblStopLate.Size = new System.Drawing.Size(40, 22);
            this.lblStopLate.Text = "Late";
            // 
            // lblStopEarly
            // 
            this.lblStopEarly.Location = new System.Drawing.Point(8, 192);
            this.lblStopEarly.Name = "lblStopEarly";
            this.lblStopEarly.Size = new System.Drawing.Size(40, 22);
            this.lblStopEarly.Text = "Early";
            // 
            // lblStopSite
            // 
            this.lblStopSite.Location = new System.Drawing.Point(8, 348);
            this.lblStopSite.Name = "lblStopSite";
            this.lblStopSite.Size = new System.Drawing.Size(40, 20);
            this.lblStopSite.Text = "Site";
            // 
            // lblStopWeight
            // 
            this.lblStopWeight.Location = new System.Drawing.Point(141, 244);
            this.lblStopWeight.Name = "lblStopWeight";
            this.lblStopWeight.Size = new System.Drawing.Size(32, 20);
            this.lblStopWeight.Text = "Wt";
            // 
            // lblStopPieces
            // 
            this.lblStopPieces.Location = new System.Drawing.Point(8, 244);
            this.lblStopPieces.Name = "lblStopPieces";
            this.lblStopPieces.Size = new System.Drawing.Size(40, 20);
            this.lblStopPieces.Text = "Pieces";
            // 
            // lblStopSee
            // 
            this.lblStopSee.Location = new System.Drawing.Point(8, 114);
            this.lblStopSee.Name = "lblStopSee";
            this.lblStopSee.Size = new System.Drawing.Size(40, 20);
            this.lblStopSee.Text = "See";
            // 
            // btnStopComplete
            // 
            this.btnStopComplete.Location = new System.Drawing.Point(0x77, 0x174);
            this.btnStopComplete.Name = "btnStopComplete";
            this.btnStopComplete.Size = new System.Drawing.Size(100, 24);
            this.btnStopComplete.TabIndex = 15;
            this.btnStopComplete.Text = "Stop Complete";
            // 
            // btnAck
            // 
            this.btnAck.Location = new System.Drawing.Point(8, 0x174);
            this.btnAck.Name = "btnAck";
            this.btnAck.Size = new System.Drawing.Size(88, 24);
            this.btnAck.TabIndex = 14;
            this.btnAck.Text = "Ack Stop";
            // 
            // lblStopSched
            // 
            this.lblStopSched.Location = new System.Drawing.Point(8, 166);
            this.lblStopSched.Name = "lblStopSched";
            this.lblStopSched.Size = new System.Drawing.Size(40, 22);
            this.lblStopSched.Text = "Sched";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 22);
            this.label5.Text = "Room";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(141, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(24, 22);
            this.label4.Text = "Zip";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 22);
            this.label3.Text = "City";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 22);
            this.label2.Text = "Addr";
            // 
            // lblStopName
            // 
            this.lblStopName.Location = new System.Drawing.Point(8, 10);
            this.lblStopName.Name = "lblStopName";
            this.lblStopName.Size = new System.Drawing.Size(40, 22);
            this.lblStopName.Text = "Name";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabStop);
            this.tabControl.Controls.Add(this.tabJobs);
            this.tabControl.Controls.Add(this.tabMore);
            this.tabControl.Controls.Add(this.tabNotes);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 265);
            this.tabControl.TabIndex = 0;
            // 
            // tabJobs
            // 
            this.tabJobs.Controls.Add(this.listViewJobs);
            this.tabJobs.Location = new System.Drawing.Point(0, 0);
            this.tabJobs.Name = "tabJobs";
            this.tabJobs.Size = new System.Drawing.Size(240, 242);
            this.tabJobs.Text = "Jobs";
            // 
            // listViewJobs
            // 
            this.listViewJobs.Location = new System.Drawing.Point(3, 3);
            this.listViewJobs.Name = "listViewJobs";
            this.listViewJobs.Size = new System.Drawing.Size(234, 236);
            this.listViewJobs.TabIndex = 0;
            // 
            // lblStopPriority
            // 
            this.lblStopPriority.Location = new System.Drawing.Point(8, 270);
            this.lblStopPriority.Name = "lblStopPriority";
            this.lblStopPriority.Size = new System.Drawing.Size(49, 20);
            this.lblStopPriority.Text = "Priority";
            // 
            // stopPriority
            // 
            this.stopPriority.Location = new System.Drawing.Point(56, 268);
            this.stopPriority.Name = "stopPriority";
            this.stopPriority.ReadOnly = true;
            this.stopPriority.Size = new System.Drawing.Size(168, 21);
            this.stopPriority.TabIndex = 76;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 166);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(50, 22);
            this.label8.Text = "Priority";
            // 
            // morePriority
            // 
            this.morePriority.Location = new System.Drawing.Point(56, 164);
            this.morePriority.Name = "morePriority";
            this.morePriority.ReadOnly = true;
            this.morePriority.Size = new System.Drawing.Size(168, 21);
            this.morePriority.TabIndex = 49;
            // 
            // stopPhone
            // 
            this.stopPhone.Location = new System.Drawing.Point(56, 138);
            this.stopPhone.Name = "stopPhone";
            this.stopPhone.ReadOnly = true;
            this.stopPhone.Size = new System.Drawing.Size(168, 25);
            this.stopPhone.TabIndex = 92;
            // 
            // lblStopPhone
            // 
            this.lblStopPhone.Location = new System.Drawing.Point(8, 140);
            this.lblStopPhone.Name = "lblStopPhone";
            this.lblStopPhone.Size = new System.Drawing.Size(40, 20);
            this.lblStopPhone.Text = "Phone";
            // 
            // StopDetailUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tabControl);
            this.Menu = this.mainMenu1;
            this.Name = "StopDetailUI";
            this.Text = "StopDetailUI";
            this.tabNotes.ResumeLayout(false);
            this.tabMore.ResumeLayout(false);
            this.tabJobs.ResumeLayout(false);
            this.tabStop.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion //  Designer Generated Code

        #region Constructors

        public StopDetailUI()
		{	
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        
        #endregion  // Constructors

        protected override void createDataHandler()
        {
            if (null == dataHandler)
            {
                dataHandler = new StopDetailHandler(this.app);
            }
        }
        protected override void createUI()
        {		
            //
            // Setup the Button Text...
            //
            if (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 1)
            {
                setButtonText("Back", "");
            }
            else
            {
                setButtonText("Back", "Select");
            }

            //
            // Setup the extra fields...
            //
            dataHandler.stopName = new TextFieldWrapper(this.stopName);
            dataHandler.stopAddress = new TextFieldWrapper(this.stopAddress);
            dataHandler.stopCity = new TextFieldWrapper(this.stopCity);
            dataHandler.stopZip = new TextFieldWrapper(this.stopZip);
            dataHandler.stopRoom = new TextFieldWrapper(this.stopRoom);
            dataHandler.stopScheduledDate = new TextFieldWrapper(this.stopScheduledDateTime);
            dataHandler.ackButton = new ButtonWrapper(this.btnAck);
            dataHandler.stopCompleteButton = new ButtonWrapper(this.btnStopComplete);

            int yInc = 26; // By default, the client is 240 pixels wide and each element is 26 pixels apart.
            
            IDevice device = Device.getDevice();
            
            if (device is WindowsMobileDevice)
            {
                int width = ((WindowsMobileDevice)device).getMinWidth();
                if (width >= 240)
                {
                    // Scale accordingly:
                    // 240x320 is the base - so scale it by whatever the width actually is, and that is the new increment pixel amount.
                    yInc *= (width / 240);
                }
            }

            int stopFieldAppearance = ParameterSet.getInt(ParameterSet.StopDetailInfoTabExtra);
            if (EcUtil.isBitSetAtPosition(2, stopFieldAppearance)
                || stopFieldAppearance == 1)
            {
                dataHandler.stopSee = new TextFieldWrapper(this.stopSee);
            }
            else
            {
                this.lblStopSee.Visible = false;
                this.stopSee.Visible = false;

                // Move Up Schedule and Phone Fields.
                this.lblStopSched.Location = new Point(this.lblStopSched.Location.X, this.lblStopSched.Location.Y - yInc);
                this.stopScheduledDateTime.Location = new Point(this.stopScheduledDateTime.Location.X, this.stopScheduledDateTime.Location.Y - yInc);
                this.lblStopPhone.Location = new Point(this.lblStopPhone.Location.X, this.lblStopPhone.Location.Y - yInc);
                this.stopPhone.Location = new Point(this.stopPhone.Location.X, this.stopPhone.Location.Y - yInc);
            }

            if (EcUtil.isBitSetAtPosition(11, stopFieldAppearance))
            {
                dataHandler.stopPhone = new TextFieldWrapper(this.stopPhone);
            }
            else
            {
                this.lblStopPhone.Visible = false;
                this.stopPhone.Visible = false;

                this.lblStopSched.Location = new Point(this.lblStopSched.Location.X, this.lblStopSched.Location.Y - yInc);
                this.stopScheduledDateTime.Location = new Point(this.stopScheduledDateTime.Location.X, this.stopScheduledDateTime.Location.Y - yInc);
            }
            Point thisY = stopScheduledDateTime.Location;
            int yLabel = thisY.Y + yInc; // move to next row down.

            if (EcUtil.isBitSetAtPosition(3, stopFieldAppearance)
                || stopFieldAppearance == 1)
            {
                dataHandler.stopEarly = new TextFieldWrapper(this.stopEarly);
                this.lblStopEarly.Location = new Point(this.lblStopEarly.Location.X, yLabel);
                this.stopEarly.Location = new Point(this.stopEarly.Location.X, yLabel);
                yLabel += yInc; 
            }
            else
            {
                this.lblStopEarly.Visible = false;
                this.stopEarly.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(4, stopFieldAppearance)
                || stopFieldAppearance == 1) 
            {
                dataHandler.stopLate = new TextFieldWrapper(this.stopLate);
                this.lblStopLate.Location = new Point(this.lblStopLate.Location.X, yLabel);
                this.stopLate.Location = new Point(this.stopLate.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopLate.Visible = false;
                this.stopLate.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(5, stopFieldAppearance)
                || stopFieldAppearance == 1) 
            {
                dataHandler.stopPieces = new TextFieldWrapper(this.stopPieces);
                this.lblStopPieces.Location = new Point(this.lblStopPieces.Location.X, yLabel);
                this.stopPieces.Location = new Point(this.stopPieces.Location.X, yLabel);
                if (!(EcUtil.isBitSetAtPosition(6, stopFieldAppearance)
                    || stopFieldAppearance == 1))
                {
                    yLabel += yInc;
                }
            }
            else
            {
                this.lblStopPieces.Visible = false;
                this.stopPieces.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(6, stopFieldAppearance)
                || stopFieldAppearance == 1) 
            {
                dataHandler.stopWeight = new TextFieldWrapper(this.stopWeight);
                this.lblStopWeight.Location = new Point(this.lblStopWeight.Location.X, yLabel);
                this.stopWeight.Location = new Point(this.stopWeight.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopWeight.Visible = false;
                this.stopWeight.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(7, stopFieldAppearance))
            {
                dataHandler.stopService = new TextFieldWrapper(this.stopService);
                this.lblStopService.Location = new Point(this.lblStopService.Location.X, yLabel);
                this.stopService.Location = new Point(this.stopService.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopService.Visible = false;
                this.stopService.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(10, stopFieldAppearance))
            {
                dataHandler.stopPriority = new TextFieldWrapper(this.stopPriority);
                this.lblStopPriority.Location = new Point(this.lblStopPriority.Location.X, yLabel);
                this.stopPriority.Location = new Point(this.stopPriority.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopPriority.Visible = false;
                this.stopPriority.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(8, stopFieldAppearance))
            {
                dataHandler.stopPackage = new TextFieldWrapper(this.stopPackage);
                this.lblStopPackage.Location = new Point(this.lblStopPackage.Location.X, yLabel);
                this.stopPackage.Location = new Point(this.stopPackage.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopPackage.Visible = false;
                this.stopPackage.Visible = false;
            }
            if (EcUtil.isBitSetAtPosition(9, stopFieldAppearance)
                || stopFieldAppearance == 1) 
            {
                dataHandler.stopSite = new TextFieldWrapper(this.stopSite);
                this.lblStopSite.Location = new Point(this.lblStopSite.Location.X, yLabel);
                this.stopSite.Location = new Point(this.stopSite.Location.X, yLabel);
                yLabel += yInc;
            }
            else
            {
                this.lblStopSite.Visible = false;
                this.stopSite.Visible = false;
            }

            ///////////////////////////////////////////////////////////////
            //
            // Size the fields
            //
            int formWidth = isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240;
            if (stopFieldAppearance == 0)
            {
                //
                // Measure how much room the labels use, and make each field fill as much remaining space as possible
                //
                int maxWidth = formWidth - this.lblStopName.Location.X;
                int fieldSize = maxWidth - this.stopName.Location.X;
                System.Drawing.Size size = new Size(fieldSize, stopName.Size.Height);
                this.stopName.Size = size;
                this.stopAddress.Size = size;
                this.stopZip.Size = new Size(maxWidth - this.stopZip.Location.X, stopZip.Size.Height);
                this.stopRoom.Size = size;
                this.stopScheduledDateTime.Size = size;
            }

            ///////////////////////////////////////////////////////////////
            //
            // Locate the buttons
            //
            // sync the button to above the bottom of the Stop Info tab 
            // this will resolve it being mis-placed
            int divider = (formWidth - this.btnAck.Size.Width - this.btnStopComplete.Size.Width) / 3;
            yLabel = Math.Max(yLabel, this.tabStop.Bottom - (this.btnAck.Size.Height+10));
            this.btnAck.Location = new Point(divider, yLabel);
            this.btnStopComplete.Location = new Point(formWidth - (this.btnStopComplete.Size.Width + divider), yLabel);

            // Setup the data displays
            dataHandler.setTabInfoValues();
            dataHandler.initButtons();

            dataHandler.moreCbJob = new ChoiceBoxWrapper(this.cbJobMore);
            dataHandler.moreSee = new TextFieldWrapper(this.moreSee);
            dataHandler.morePhone = new TextFieldWrapper(this.morePhone);
            dataHandler.morePieces = new TextFieldWrapper(this.morePieces);
            dataHandler.moreWeight = new TextFieldWrapper(this.moreWeight);
            dataHandler.moreService = new TextFieldWrapper(this.moreService);
            dataHandler.morePriority = new TextFieldWrapper(this.morePriority);
            dataHandler.moreDescription = new TextFieldWrapper(this.moreDescription);
            dataHandler.morePackageType = new TextFieldWrapper(this.morePackageType);
            dataHandler.moreDriverPay = new TextFieldWrapper(this.moreDriverPay);

            dataHandler.loadJobs(dataHandler.moreCbJob);
            this.cbJobMore.SelectedIndexChanged += (sender, e) =>
            {
                if (this.setJobStopIndex(dataHandler.moreCbJob))
                {
                    dataHandler.setCbJobSelectIndex(dataHandler.notesCbJob);
                    setValues();
                }
            };

            dataHandler.notesCbJob = new ChoiceBoxWrapper(this.cbJobNotes);
            dataHandler.notesAuthLabel = new LabelWrapper(lblNotesAuth);
            dataHandler.notesAuth = new TextFieldWrapper(this.notesAuth);
            dataHandler.notesCustomer = new TextFieldWrapper(this.notesCustomer);
            dataHandler.notesCaller = new TextFieldWrapper(this.notesCaller);
            dataHandler.notesCallerPhone = new TextFieldWrapper(this.notesCallerPhone);
            dataHandler.notesOrderAliasLabel = new LabelWrapper(lblNotesOrderAlias);
            dataHandler.notesOrderAlias = new TextFieldWrapper(this.notesOrderAlias); 

            dataHandler.loadJobs(dataHandler.notesCbJob);
            this.cbJobNotes.SelectedIndexChanged += (sender, e) =>
            {
                if (this.setJobStopIndex(dataHandler.notesCbJob))
                {
                    dataHandler.setCbJobSelectIndex(dataHandler.moreCbJob);
                    setValues();
                }
            };

            setValues();
            this.initTabJobs();

        }

        private bool setJobStopIndex(IChoiceBox cbSender)
        {
            bool bChanged = false;
            System.Object selected = cbSender.getSelectedObject();
            if (selected is EcListItem &&
                dataHandler.jobStopIndex != ((EcListItem)selected).intData)
            {
                dataHandler.jobStopIndex = ((EcListItem)selected).intData;
                bChanged = true;
            }

            return bChanged;
        }

        protected void setValues()
        {
            if (dataHandler.jobStopIndex > -1)
            {
                ApplicationData data = app.getData();

                JobStopItem jobStop = (JobStopItem)data.vJobStops.elementAt(dataHandler.jobStopIndex);

                dataHandler.setTabMoreValues(jobStop);
                dataHandler.setTabNotesValues(jobStop);
                this.notesNote.Text = jobStop.Note;
                this.notesNotes.Text = "";
                int displayNotes = ParameterSet.getInt(ParameterSet.DisplayNotes);
                if (displayNotes == 1 || displayNotes == 2)
                {
                    if (!EcUtil.isNullEmpty(jobStop.OrderNotes))
                    {
                        this.notesNotes.Text = jobStop.OrderNotes;
                    }
                }
                this.setTabJobValues();
            }
        }

        protected void setTabJobValues()
        {
            //
            // Set the selection based on the jobStopIndex
            //
            for (int i = 0; i < listViewJobs.Items.Count; i++)
            {
                ListViewItem item = listViewJobs.Items[i];
                if (item.Tag is int && (dataHandler.jobStopIndex == (int)item.Tag))
                {
                    listViewJobs.Items[i].Selected = true;
                }
                else
                {
                    listViewJobs.Items[i].Selected = false;
                }
            }
        }

        protected override void showUI(bool bSetVisible)
        {
            base.showUI(bSetVisible);
            if (bSetVisible)
            {
                this.Text = dataHandler.getTitle();

                // Check to show a pop-up for special instructions
                this.app.getData().checkShowNotesDialog();
            }
        }

        #region TabJobs
        /// <summary>
        /// Initialize the Jobs Tab
        /// </summary>
        private void initTabJobs()
        {
            this.listViewJobs.Clear();
            this.listViewJobs.View = View.Details;
            this.listViewJobs.FullRowSelect = true;
            int wid = Screen.PrimaryScreen.Bounds.Width / 20;
            bool isMobile = isMobileDevice();

            this.listViewJobs.Columns.Add("Job", isMobile ? -1 : 60, HorizontalAlignment.Left);
            this.listViewJobs.Columns.Add("T", isMobile ? -1 : 20, HorizontalAlignment.Left);
            this.listViewJobs.Columns.Add("S", isMobile ? -1 : 30, HorizontalAlignment.Left);
            this.listViewJobs.Columns.Add("Description", isMobile ? wid*16 : 200, HorizontalAlignment.Left);

            ApplicationData data = app.getData();
            for (int i = 0; i < data.vJobStops.size(); i++)
            {
                JobStopItem jobStop = (JobStopItem)data.vJobStops.elementAt(i);
                //
                // Only display the jobStops for the current stop...
                //
                if (jobStop.vStopIndex == data.iStopIndex)
                {
                    ListViewItem item = new ListViewItem(jobStop.JobNumber);
                    item.SubItems.Add(jobStop.StopType);
                    item.SubItems.Add(jobStop.JobStopStatus + jobStop.SendStatus);
                    item.SubItems.Add(jobStop.Description);
                    item.Tag = i;
                    this.listViewJobs.Items.Add(item);
                }
            }

            //
            // Handle the event
            this.listViewJobs.SelectedIndexChanged += (sender, e) =>
            {
                if (this.listViewJobs.SelectedIndices.Count > 0)
                {
                    ListViewItem item = this.listViewJobs.Items[this.listViewJobs.SelectedIndices[0]];
                    if (item.Tag is int && dataHandler.jobStopIndex != (int)item.Tag)
                    {
                        dataHandler.jobStopIndex = (int)item.Tag;
                        dataHandler.setCbJobSelectIndex(dataHandler.moreCbJob);
                        dataHandler.setCbJobSelectIndex(dataHandler.notesCbJob);
                        this.setValues();
                    }
                }
            };
            
            this.listViewJobs.Focus();
            //
            // Select the first item in the list
            //
            if (this.listViewJobs.Items.Count > 0)
            {
                this.listViewJobs.Items[0].Selected = true;
            }
        }
        #endregion // Tab Jobs

        #region ITabController Members

        public void selectTab(int tabIndex)
        {
            if (0 <= tabIndex && tabIndex < tabControl.TabPages.Count)
            {
                this.tabControl.SelectedIndex = tabIndex;
            }
        }

        #endregion ITabController Members

        /// <summary>
        /// The Back button
        /// </summary>
        protected override void btnLeftClicked()
        {
            if (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 1)
            {
                app.transitionState(StateMachine.MENU_STATE);
            }
            else
            {
                app.transitionState(StateMachine.LIST_STOPS_STATE);
            }
        }
        /// <summary>
        /// The Select button [not driver select - but EZScan selection]
        /// </summary>
        protected override void btnRightClicked()
        {
            dataHandler.selectStop();
        }
    }
}
