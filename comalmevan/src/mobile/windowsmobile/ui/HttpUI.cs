/*
 * Shows a status form with a wait cursor while an HttpHandler performs a request chosen by an
 * integer mode. initState reads the mode from the state configuration, enterState turns it into
 * the label text and asks the handler to start, and createDataHandler builds the handler with that
 * mode and links it back to this form. The mode field is the state shared by all three, so the
 * handler and label depend on initState having run first.
 */
using System.Drawing;
using System.Windows.Forms;

// required for status...
using Microsoft.WindowsMobile.Status;

using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class HttpUI : FormState
    {
        private com.almevan.mobile.data.HttpHandler dataHandler;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays int.MinValue until initState assigns it; a handler built before then receives this
        /// value.
        /// </summary>
        private int mode = int.MinValue;
        private MainMenu mainMenu1;
        private Label lblStatus;

        #region Initilization stuff

        public HttpUI()
        {
            //
            // Required designer stuff
            InitializeComponent();
        }

        protected override void createDataHandler() {
            // The handler is built only once and reused on later calls, but its ui link is
            // reassigned on every call.
            if (this.dataHandler == null)
                this.dataHandler = new HttpHandler(app, this.mode, this);

            this.dataHandler.ui = this;
        }

        protected override void createUI() {
            this.setButtonText(null, null);
        }

        public override void initState(IApplication app, int stateID, object stateConfig) {
            // The configuration must be a non-null Integer from the Java-compatibility layer;
            // anything else throws before the base class is initialized.
            if (stateConfig == null)
                throw new IllegalArgumentException("stateConfig is null");

            if (!(stateConfig is Integer))
                throw new IllegalArgumentException("stateConfig is not an Integer");

            // The mode is stored before base.initState runs, so any work done there already sees
            // the configured value.
            this.mode = ((Integer)stateConfig).intValue();
            EcUtil.println("HttpUI.initState(): mode=" + this.mode);

            base.initState(app, stateID, stateConfig);
        }

        public override void enterState(object stateInput) {
            Cursor.Current = Cursors.WaitCursor;

            base.enterState(stateInput);

            EcUtil.println("HttpUI.enterState(): stateInput=" + stateInput + ", dataHandler=" + this.dataHandler);

            string statusText;
            // Modes with no case, including the unset int.MinValue, fall to the default; for
            // example, mode 1000004 shows "Rejecting Job...".
            switch (this.mode) {
                case StateMachine.LOGIN_STATE:
                    statusText = "Logging In";
                    break;

                case 1000008:
                    statusText = "Logging Out";
                    break;

                case StateMachine.LIST_MANIFESTS_STATE:
                    statusText = "Getting Manifests";
                    break;
                case StateMachine.LIST_STOPS_STATE:
                    statusText = "Getting Stops";
                    break;

                case StateMachine.CREATE_MANIFEST_STATE:
                    statusText = "Creating Manifest";
                    break;

                case StateMachine.CLOSE_MANIFEST_STATE:
                    statusText = "Closing Manifest";
                    break;

                case 1000003:
                    statusText = "Sending Message";
                    break;

                case 1000004:
                    statusText = "Rejecting Job";
                    break;

                case 1000006:
                    statusText = "Updating Data";
                    break;

                case StateMachine.MESSAGE_SEND_STATE:
                    statusText = "Sending Message";
                    break;

                case 1000002:
                    statusText = "Getting Event Refs";
                    break;

                default:
                    statusText = "Downloading";
                    break;
            }

            this.lblStatus.Text = statusText + "...";

            // A request is started only when the handler reports state 0, so entering the state
            // again with any other handler state does not start a second request.
            if (this.dataHandler.getHttpState() == 0)
                this.dataHandler.startHttp(stateInput);
        }

        protected override void showUI(bool bSetVisible) {
            // The wait cursor is set again whenever the form is shown.
            if (bSetVisible)
                Cursor.Current = Cursors.WaitCursor;

            base.showUI(bSetVisible);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before passing disposal on to the base form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designers Generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(24, 28);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(191, 20);
            this.lblStatus.Text = "Downloading...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // HttpUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lblStatus);
            this.Menu = this.mainMenu1;
            this.Name = "HttpUI";
            this.Text = "Transfering Data";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
