/*
 * A Windows Forms base form that doubles as a state in the application's state machine. initState
 * stores the application, state ID and config, then calls the overridable createDataHandler and
 * createUI hooks. enterState shows the form and marks it active, exitState clears the active flag
 * and returns the state output, and deinitState closes the form and calls destroyUI. On a mobile
 * device the two soft buttons become menu items; elsewhere they are on-form buttons. Both routes
 * end in btnLeftClicked and btnRightClicked. initState must run before enterState, because
 * enterState reads app.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui {
    /// <summary>
    /// Subclasses customise behaviour by overriding createDataHandler, createUI, destroyUI, showUI,
    /// getStateOutput and the two button hooks.
    /// </summary>
    public class FormState : Form, com.almevan.mobile.ui.IUI, IState {

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        protected Button btnLeft;
        protected Button btnRight;

        /// <summary>
        /// Set once by initState, which rejects null, so the other state methods depend on
        /// initState having run first.
        /// </summary>
        protected IApplication app;
        protected int stateID;
        protected object stateConfig;
        /// <summary>
        /// stateInput is written by enterState, and exitState returns getStateOutput, which by
        /// default is whatever setStateOutput last stored.
        /// </summary>
        protected object stateInput;
        protected object stateOutput;
        /// <summary>
        /// True only between the end of enterState and the start of exitState.
        /// </summary>
        protected bool bActive;
        protected ShowUIDelegate showUIDelegate;
        /// <summary>
        /// Created only on a mobile device in the Load handler, so the focus handlers below check
        /// it for null.
        /// </summary>
        protected EcInputPanel inputPanel;

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.mainMenu1 = new MainMenu();
            this.btnLeft = new Button();
            this.btnRight = new Button();
            this.SuspendLayout();
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(17, 241);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(72, 24);
            this.btnLeft.TabIndex = 0;
            this.btnLeft.Text = "Back";
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(153, 241);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(72, 24);
            this.btnRight.TabIndex = 1;
            this.btnRight.Text = "Select";
            // 
            // FormState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnLeft);
            this.Menu = this.mainMenu1;
            this.Name = "FormState";
            this.Text = "FormState";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these exist before Load.
        /// setButtonText and disableButtons change them on either platform, even though they are
        /// added to a menu only on mobile.
        /// </summary>
        protected MenuItem menuLeft = new MenuItem();
        protected MenuItem menuRight = new MenuItem();

        /// <summary>
        /// showUIDelegate is the target showUIRoot marshals to when called off the UI thread. Like
        /// showUIRoot, it acts only when asked to show.
        /// </summary>
        public FormState() {
            InitializeComponent();

            Load += new EventHandler(this.FormState_Load);
            Closing += new System.ComponentModel.CancelEventHandler(this.FormState_Closing);

            this.showUIDelegate = (bVisible) => {
                if(bVisible) {
                    Show();
                    adjustButtons();
                }
            };
        }

        /// <summary>
        /// On mobile, the menu holds the two soft keys and the buttons are hidden. On desktop, the
        /// form is centred and kept at least 240x305 client pixels. Example: a 1920x1080 screen
        /// gives xSpot 836 and ySpot 380. With Bounds 256x307 and ClientSize 240x268, the chrome
        /// deltas are 16 and 39, so the height becomes max(307, 344) = 344.
        /// </summary>
        public void FormState_Load(object sender, EventArgs e) {
            MinimizeBox = true;
            MaximizeBox = false;
            KeyPreview = true;

            if( isMobileDevice() ) {
                inputPanel = new EcInputPanel();

                Menu = new MainMenu();
                menuLeft.Click += new EventHandler(btnLeft_Click);
                menuRight.Click += new EventHandler(btnRight_Click);
                Menu.MenuItems.Add(menuLeft);
                Menu.MenuItems.Add(menuRight);

                this.btnLeft.Enabled = false;
                this.btnLeft.Visible = false;
                this.btnRight.Enabled = false;
                this.btnRight.Visible = false;
            } else {
                // Center the form on the primary monitor.
                int xSpot = Screen.PrimaryScreen.Bounds.Width / 2 - 124;
                int ySpot = Screen.PrimaryScreen.Bounds.Height / 2 - 640 / 4;  // 640 is Symbol MC75 worst-case height, /4 is from MC65's UI design

                int deltaWidth = this.Bounds.Width - this.ClientSize.Width;
                int deltaHeight = this.Bounds.Height - this.ClientSize.Height;

                // Set the boundaries of the form, don't let this form get smaller than a Symbol MC65.
                this.Bounds = new System.Drawing.Rectangle(xSpot, ySpot, System.Math.Max(this.Bounds.Width, 240 + deltaWidth), System.Math.Max(this.Bounds.Height, 305 + deltaHeight));

                this.btnLeft.Click += new EventHandler(btnLeft_Click);
                this.btnRight.Click += new EventHandler(btnRight_Click);

                // hide the X
                ControlBox = false;
            }
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target and
        /// method. The handlers come off whichever controls Load wired.
        /// </summary>
        public void FormState_Closing(object sender, System.ComponentModel.CancelEventArgs e) {

            if(!e.Cancel) {
                if( isMobileDevice() ) {
                    menuLeft.Click -= new EventHandler(btnLeft_Click);
                    menuRight.Click -= new EventHandler(btnRight_Click);
                } else {
                    this.btnLeft.Click -= new EventHandler(btnLeft_Click);
                    this.btnRight.Click -= new EventHandler(btnRight_Click);
                }
            }
        }

        /// <summary>
        /// Desktop only. bottom becomes the largest of the buttons' current Y and every other
        /// control's Bottom. Both buttons then go 10 pixels below that or 5 pixels above the client
        /// bottom, whichever is lower. Example: client height 268 and button height 24 give 239.
        /// With a lowest control bottom of 250, the Top becomes 260, and AutoScroll lets the user
        /// reach it.
        /// </summary>
        protected void adjustButtons() {
            if(!isMobileDevice())
            {
                Control topControl = null;
                int bottom = System.Math.Max(btnLeft.Bounds.Y, btnRight.Bounds.Y);

                foreach( Object obj in base.Controls ) {
                    if( obj != btnLeft && obj != btnRight ) {
                        if( obj is Control ) {
                            Control control = (Control)obj;
                            if( topControl == null || control.Top < topControl.Top )
                                topControl = control;

                            bottom = System.Math.Max(control.Bottom, bottom);
                        }
                    }
                }

                // align the bottom controls vertically with the other controls
                btnLeft.Top = System.Math.Max(bottom + 10, base.ClientSize.Height - (btnLeft.Size.Height + 5));
                btnRight.Top = btnLeft.Top;

                this.Refresh();
            }
        }


        /// <summary>
        /// Throws IllegalArgumentException for a null app. createDataHandler runs before createUI
        /// so a createUI override can use what the data handler set up.
        /// </summary>
        public virtual void initState(IApplication app, int stateID, object stateConfig) {
            if(app == null)
                throw new IllegalArgumentException("app is null");

            this.app = app;
            this.stateID = stateID;
            this.stateConfig = stateConfig;

            createDataHandler();
            createUI();
        }

        public virtual int getStateID() {
            return this.stateID;
        }

        /// <summary>
        /// The Symbol key handler is attached only when that parameter is 1 and the device is a
        /// SymbolDevice. exitState tests the same condition to detach it. bActive is set last,
        /// after the form is shown and the wait cursor cleared.
        /// </summary>
        public virtual void enterState(object stateInput) {
            this.stateInput = stateInput;

            app.getData().setDeferMessageAlert(this.stateID);

            if(ParameterSet.getInt(ParameterSet.Key) == 1 && app.getDevice() is SymbolDevice)
                KeyUp += new KeyEventHandler(this.symbolDeviceKeyHandler);

            showUI(true);

            app.setWaitCursor(false);

            bActive = true;
        }

        /// <summary>
        /// bActive is cleared first, so isActive reports false while the form is being hidden.
        /// </summary>
        public virtual object exitState() {

            bActive = false;

            if(ParameterSet.getInt(ParameterSet.Key) == 1 && app.getDevice() is SymbolDevice)
                KeyUp -= new KeyEventHandler(this.symbolDeviceKeyHandler);

            showUI(false);

            return getStateOutput();
        }

        /// <summary>
        /// An InitialState instance is not closed here. destroyUI runs after Close in both cases.
        /// </summary>
        public virtual void deinitState() {
            if(!(this is InitialState))
                this.Close();

            destroyUI();
        }

        public virtual bool isActive() {
            return bActive;
        }

        public virtual object getStateOutput() {
            return stateOutput;
        }

        public virtual void setStateOutput(object output) {
            stateOutput = output;
        }

        protected virtual void createDataHandler() {
        }

        protected virtual void createUI() {
        }

        protected virtual void showUI(bool bSetVisible) {
            showUIRoot(bSetVisible);
        }

        protected delegate void ShowUIDelegate(bool bSetVisible);

        /// <summary>
        /// Off the UI thread, the call is marshalled through Invoke to showUIDelegate. On the UI
        /// thread, showing also re-lays the buttons. A false value does nothing at this level.
        /// </summary>
        protected void showUIRoot(bool bSetVisible) {
            if(this.InvokeRequired) {
                Invoke(this.showUIDelegate, new Object[] { bSetVisible });
            } else if(bSetVisible) {
                Show();
                adjustButtons();
            }
        }

        protected virtual void destroyUI() {
        }

        /// <summary>
        /// Casts app to EcMobileWindowsMobile, so any other IApplication makes this throw
        /// InvalidCastException. When a dialog is showing, the configured scanner-error sound is
        /// played and false is returned.
        /// </summary>
        protected bool canAcceptBarcode() {
            bool bCanAccept = !((EcMobileWindowsMobile)app).isDisplayingDialog();

            if(!bCanAccept) {
                string sound = (string)app.getData().hNvConfig.get("MobileNvcfgSoundBarcodeScannerError");
                app.getDevice().playSound(sound, ApplicationData.ALERT_ERROR);
            }

            return bCanAccept;
        }

        private void symbolDeviceKeyHandler(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Has an effect only for a non-null control, with the Keyboard parameter at 1, on a mobile
        /// device. The soft keyboard is then enabled on focus and disabled when focus is lost.
        /// </summary>
        protected void showInputPanelOnFocus(Control c) {

            if(c != null && ParameterSet.getInt(ParameterSet.Keyboard) == 1 && isMobileDevice()) {
                c.GotFocus += new EventHandler(showInputPanelHandler);
                c.LostFocus += new EventHandler(hideInputPanelHandler);
            }
        }

        private void showInputPanelHandler(object sender, EventArgs e) {
            if(inputPanel != null)
                inputPanel.Enabled = true;
        }

        private void hideInputPanelHandler(object sender, EventArgs e) {
            if(inputPanel != null)
                inputPanel.Enabled = false;
        }

        /// <summary>
        /// Walks up the parents until a Form or the first TabControl. The page recorded last is the
        /// TabControl's direct child page. If there is no Form ancestor, p becomes null and
        /// p.Parent throws. As with a null widget, that lands in the catch and returns false.
        /// </summary>
        public static bool selectTabContainingWidget(Control widget) {
            bool bRet = false;
            try {
                TabControl tabControl = null;
                TabPage tabPage = null;
                bool bFoundTabControl = false;
                // Checking p for Form stops the walk at the owning window, so tab controls outside
                // the form are never reached.
                for(Control p = widget.Parent; !bFoundTabControl && !(p is Form); p = p.Parent) {
                    if(p is TabPage) {
                        tabPage = (TabPage)p;
                    } else if(p is TabControl) {
                        tabControl = (TabControl)p;
                        bFoundTabControl = true;
                    }
                }

                if(tabPage != null && tabControl != null) {
                    int i = tabControl.TabPages.IndexOf(tabPage);
                    tabControl.SelectedIndex = i;
                    bRet = true;
                }
            } catch(Exception e) {
                e.printStackTrace();
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// A null or empty text hides and clears both the button and the menu item for that side.
        /// Otherwise only the current platform's control is labelled and enabled. Each group has
        /// its own try, so one failure does not skip the rest.
        /// </summary>
        protected void setButtonText(string btnLeftText, string btnRightText) {
            if(EcUtil.isNullEmpty(btnLeftText)) {
                try {
                    this.btnLeft.Enabled = false;
                    this.btnLeft.Visible = false;
                    this.btnLeft.Text = "";
                } catch(Exception e) {
                    e.printStackTrace();
                }
                try {
                    this.menuLeft.Enabled = false;
                    this.menuLeft.Text = "";
                } catch(Exception e) {
                    e.printStackTrace();
                }
            } else if( isMobileDevice() ) {
                try {
                    this.menuLeft.Text = btnLeftText;
                    this.menuLeft.Enabled = true;
                } catch(Exception e) {
                    e.printStackTrace();
                }
            } else {
                try {
                    this.btnLeft.Text = btnLeftText;
                    this.btnLeft.Enabled = true;
                    this.btnLeft.Visible = true;
                } catch(Exception e) {
                    e.printStackTrace();
                }
            }


            if(EcUtil.isNullEmpty(btnRightText)) {
                try {
                    this.btnRight.Enabled = false;
                    this.btnRight.Visible = false;
                    this.btnRight.Text = "";
                } catch(Exception e) {
                    e.printStackTrace();
                }
                try {
                    this.menuRight.Enabled = false;
                    this.menuRight.Text = "";
                } catch(Exception e) {
                    e.printStackTrace();
                }
            } else if( isMobileDevice() ) {
                try {
                    this.menuRight.Text = btnRightText;
                    this.menuRight.Enabled = true;
                } catch(Exception e) {
                    e.printStackTrace();
                }
            } else {
                try {
                    this.btnRight.Text = btnRightText;
                    this.btnRight.Enabled = true;
                    this.btnRight.Visible = true;
                } catch(Exception e) {
                    e.printStackTrace();
                }
            }

            try {
                Invalidate();
            } catch(Exception e) {
                e.printStackTrace();
            }
        }

        /// <summary>
        /// Re-runs itself on the UI thread when called from another thread. It disables menu items
        /// and buttons together whatever the platform.
        /// </summary>
        public void disableButtons() {
            if(this.InvokeRequired) {
                Action updateAction = () => {
                    disableButtons();
                };
                Invoke(updateAction);
                return;
            }

            menuLeft.Enabled = false;
            menuRight.Enabled = false;
            btnLeft.Enabled = false;
            btnRight.Enabled = false;
        }

        /// <summary>
        /// Public entry points for both menu and button clicks; they only forward to the virtual
        /// hooks.
        /// </summary>
        public void btnLeft_Click(object sender, EventArgs e) {
            btnLeftClicked();
        }

        public void btnRight_Click(object sender, EventArgs e) {
            btnRightClicked();
        }

        protected virtual void btnLeftClicked() {
        }

        protected virtual void btnRightClicked() {
        }

        protected bool isMobileDevice() {
            return EcMobileWindowsMobile.isMobileDevice();
        }
    }
}
