/*
 * A pickup-recording screen: the form hands its pickup text box and recent-scans combo box to an
 * AdHocPuDlHandler, which records each pickup. A scanned barcode or the right softkey passes the
 * current photo URI to processPickup. When the device allows it, the photo button captures a photo
 * into photoURI and redraws the screen, which loads a preview into the picture box. After each
 * pickup, and when leaving through the left softkey, the photo and its preview are cleared.
 * createDataHandler must run before createUI, because createUI sets fields on the handler it
 * creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.dotNet;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

/// <summary>
/// This screen is initiated from the AdHocStopListUI screen and is used by the mobile user to record a scanned pickup-able piece.
/// </summary>
namespace com.almevan.mobile.windowsmobile.ui
{
	public class AdHocPickupUI : BarcodeState
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox tfPickup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblLastNScanned;
		private System.Windows.Forms.ComboBox LastNScanned;
		private System.Windows.Forms.Button btnPhoto;
		private System.Windows.Forms.PictureBox pictureBox1;

        private AdHocPuDlHandler dataHandler;
        /// <summary>
        /// Photo to attach to the next pickup; it stays null until the photo button is used and is
        /// reset by clearPhoto after each pickup.
        /// </summary>
        private Uri photoURI = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tfPickup = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblLastNScanned = new System.Windows.Forms.Label();
            this.LastNScanned = new System.Windows.Forms.ComboBox();
            this.btnPhoto = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tfPickup
            // 
            this.tfPickup.Location = new System.Drawing.Point(86, 30);
            this.tfPickup.Name = "tfPickup";
            this.tfPickup.Size = new System.Drawing.Size(151, 21);
            this.tfPickup.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "Pickup";
            // 
            // lblLastNScanned
            // 
            this.lblLastNScanned.Location = new System.Drawing.Point(3, 110);
            this.lblLastNScanned.Name = "lblLastNScanned";
            this.lblLastNScanned.Size = new System.Drawing.Size(77, 22);
            this.lblLastNScanned.Text = "Last Scanned";
            // 
            // LastNScanned
            // 
            this.LastNScanned.Location = new System.Drawing.Point(86, 110);
            this.LastNScanned.Name = "LastNScanned";
            this.LastNScanned.Size = new System.Drawing.Size(151, 22);
            this.LastNScanned.TabIndex = 2;
            // 
            // btnPhoto
            // 
            this.btnPhoto.Location = new System.Drawing.Point(86, 70);
            this.btnPhoto.Name = "btnPhoto";
            this.btnPhoto.Size = new System.Drawing.Size(72, 24);
            this.btnPhoto.TabIndex = 5;
            this.btnPhoto.Text = "Photo";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(59, 159);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(120, 90);
            // 
            // AdHocPickupUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnPhoto);
            this.Controls.Add(this.LastNScanned);
            this.Controls.Add(this.lblLastNScanned);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tfPickup);
            this.Menu = this.mainMenu1;
            this.Name = "AdHocPickupUI";
            this.Text = "Ad Hoc Pickup";
            this.ResumeLayout(false);

        }
        #endregion

		public AdHocPickupUI() : base()
		{
            InitializeComponent();
		}

        protected override void createDataHandler()
        {
            // The guard keeps a single handler per screen even if this is called again.
            if (this.dataHandler == null)
            {
                this.dataHandler = new AdHocPuDlHandler(this.app);
            }
        }

        protected override void createUI()
        {
            this.setButtonText("Back", "Enter");

            int platform = this.app.getPlatform();
            // onReadBarcode later writes scanned text through this wrapper rather than through the
            // text box directly.
            this.dataHandler.tfPiece = (ITextField) com.almevan.mobile.Factory.wrap(platform, typeof(ITextField), this.tfPickup);
            this.treatCarriageReturnAsScan(this.tfPickup);
            this.dataHandler.cbScanned = (IChoiceBox)com.almevan.mobile.Factory.wrap(platform, typeof(IChoiceBox), this.LastNScanned);

            // A RequirePodPhoto value of 2 hides the photo button; any other value offers it only
            // on a WindowsMobileDevice that reports a camera.
            if (ParameterSet.getInt(ParameterSet.RequirePodPhoto) == 2)
            {
                this.btnPhoto.Enabled = false;
                this.btnPhoto.Visible = false;
            }
            else
            {
                IDevice device = this.app.getDevice();
                if (device is WindowsMobileDevice && device.hasCamera())
                {
                    // The delegate captures the local device, and the cast holds because the
                    // handler is attached only after the type check above; showUI(true) then
                    // redraws the screen with the new preview.
                    this.btnPhoto.Click += delegate(object sender, EventArgs e)
                    {
                        this.photoURI = ((WindowsMobileDevice)device).capturePhoto("adhoc.jpg");
                        this.showUI(true);
                    };

                }
                else
                {
                    this.btnPhoto.Visible = false;
                    this.btnPhoto.Enabled = false;
                }
            }
            // The preview stays hidden until showUI manages to load a photo.
            this.pictureBox1.Visible = false;
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        protected override void showUI(bool bSetVisible)
        {
            if (bSetVisible)
            {
                // The old image is detached before it is disposed, so the picture box never paints
                // a disposed bitmap.
                Image previousImage = this.pictureBox1.Image;
                this.pictureBox1.Image = null;
                if (previousImage != null)
                {
                    previousImage.Dispose();
                }
                Stream inputStream = null;
                try
                {
                    // Only file-scheme URIs pointing at an existing, non-empty file are loaded;
                    // otherwise Image stays null and the box is hidden.
                    if (this.photoURI != null && "file".equals(this.photoURI.getScheme()))
                    {
                        FileInfo photoFile = new FileInfo(this.photoURI.getPath());
                        if (photoFile.Exists && photoFile.Length > 0L)
                        {
                            // A currentEncoding query value of "base64" means the file holds
                            // base64 text, which is decoded while it is read.
                            string value = HttpHandler.getQueryParameter(this.photoURI, "currentEncoding");
                            bool bBase64 = value != null && value.equals("base64");
                            if (bBase64)
                            {
                                inputStream = new Base64InputStream(photoFile.OpenRead());
                                using (Bitmap decoded = new Bitmap(inputStream))
                                {
                                    // Copying into a new Bitmap lets the preview outlive the
                                    // stream-backed bitmap released by the using block and the
                                    // stream closed in finally.
                                    this.pictureBox1.Image = new Bitmap(decoded);
                                }
                            }
                            else
                            {
                                this.pictureBox1.Image = new Bitmap(this.photoURI.getPath());
                            }
                        }
                    }
                    this.pictureBox1.Visible = this.pictureBox1.Image != null;
                }
                catch (Exception exception)
                {
                    // Any load failure just hides the preview, so the screen still shows.
                    exception.printStackTrace();
                    this.pictureBox1.Visible = false;
                }
                finally
                {
                    if (inputStream != null)
                    {
                        inputStream.Close();
                    }
                }
                this.tfPickup.Focus();
            }

            // The base call runs whether the screen is being shown or hidden.
            base.showUI(bSetVisible);
        }

        private void clearPhoto()
        {
            this.pictureBox1.Visible = false;
            if (this.pictureBox1.Image != null)
            {
                this.pictureBox1.Image.Dispose();
                this.pictureBox1.Image = null;
            }
            this.photoURI = null;
        }

		/// <summary>
        /// This method is called by the scanner when a tracking number is scanned. 
        /// </summary>
        /// <param name="barcodeData">Scanned barcode</param>
        public override void onReadBarcode(String barcodeData)
        {
            // Scans are ignored while canAcceptBarcode is false.
            if (this.canAcceptBarcode())
            {
                this.dataHandler.tfPiece.setText(barcodeData);
                // Scans pass true and the right softkey passes false; clearing afterwards ties
                // each photo to a single pickup.
                this.dataHandler.processPickup(true, this.photoURI);
                this.clearPhoto();
            }
        }

        protected override void btnLeftClicked()
        {
            // An unused photo is discarded before leaving for CHECK_SEND_DATA_STATE.
            this.clearPhoto();
            this.app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
        }

        protected override void btnRightClicked()
        {
            this.dataHandler.processPickup(false, this.photoURI);
            this.clearPhoto();
        }

    }
}
