/*
 * Runs an ad hoc delivery screen. The Delivery tab collects the piece, POD name, POD date and
 * time, and an optional photo; an optional Signature tab holds a signature pad. createUI needs
 * createDataHandler to have run first, because it uses dataHandler without a null check. createUI
 * then hands the wrapped text fields, the signature pad and this form to the handler. A barcode
 * scan or the right soft key both go through processDelivery. processDelivery joins the two
 * pickers into one timestamp, passes it and the photo URI to the handler, then clears the photo.
 * showUI rebuilds the photo preview and the signature header and footer each time the form is
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Forms;
using System.Globalization;
using com.almevan.compatibility;
using com.almevan.compatibility.java;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;
using com.almevan.mobile.windowsmobile;
using com.almevan.mobile.windowsmobile.ui;
using com.almevan.mobile.dotNet;
using Microsoft.WindowsCE.Forms;
using InputPanel = Microsoft.WindowsCE.Forms.InputPanel;
using System.IO;

namespace com.almevan.mobile.windowsmobile.ui
{
   public class AdHocDeliveryUI : BarcodeState, ITabController
   {
      /// <summary>
      /// Built once by createDataHandler and reused on later entries into this state. It receives
      /// the wrapped fields, the signature pad and this form as its tab controller.
      /// </summary>
      private AdHocPuDlHandler dataHandler;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.MainMenu mainMenu1;
      private System.Windows.Forms.TabControl tabControl1;
      private System.Windows.Forms.TabPage tabPage1;
      private System.Windows.Forms.TabPage tabPage2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox tfDeliver;
      private System.Windows.Forms.TextBox tfPodName;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.DateTimePicker PodDate;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.DateTimePicker PodTime;
      private SignaturePad signaturePad;
      private System.Windows.Forms.Label Header;
      private System.Windows.Forms.Button btnClear;
      private System.Windows.Forms.TextBox Footer;
      private System.Windows.Forms.PictureBox pictureBox1;
      private Button btnPhoto;
      /// <summary>
      /// Set by the photo button and read by showUI to build the preview. It is passed to the
      /// handler with each delivery, then cleared by clearPhoto after the delivery and on Back.
      /// </summary>
      private Uri photoURI;

      public AdHocDeliveryUI()
      {
         InitializeComponent();
      }

      public override System.Object exitState()
      {
         // The pad is null if createUI has not run, or if RequireSign is 4, because createUI
         // returns before creating the pad.
         if (null != signaturePad)
         {
            signaturePad.deinit();
         }

         return base.exitState();
      }

      protected override void createDataHandler()
      {
         if (dataHandler == null)
         {
            dataHandler = new AdHocPuDlHandler(app);
         }
      }

      protected override void createUI()
      {
         setButtonText("Back", "Enter");
         // Lets the handler call selectTab to switch tabs.
         dataHandler.tabController = this;


         // After the constructor for the Form has run, set
         //   anything that was not set in the constructor
         IDevice device = app.getDevice();
         int platform = app.getPlatform();

         // Bind incoming and outgoing data fields to data handler
         dataHandler.tfPodName = (ITextField)com.almevan.mobile.Factory.wrap(platform, typeof(ITextField), tfPodName);
         dataHandler.tfPiece = (ITextField)com.almevan.mobile.Factory.wrap(platform, typeof(ITextField), tfDeliver);

         // Set listeners for various data fields, including button actions
         treatCarriageReturnAsScan(tfDeliver);

         // An empty culture name or en-US gets fixed US-style formats. Any other culture gets the
         // device's short date and time formats.
         if (EcUtil.isNullEmpty(System.Globalization.CultureInfo.CurrentCulture.Name) ||
             System.Globalization.CultureInfo.CurrentCulture.Name.Equals("en-US"))
         {
            PodDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            PodDate.CustomFormat = "MM/dd/yyyy";
            PodTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            PodTime.CustomFormat = "hh:mm tt";
         }
         else
         {
            PodDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            PodTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
         }

         // When EditPodDateTime is 0, both pickers stay locked at the current time set below.
         if (ParameterSet.getInt(ParameterSet.EditPodDateTime) == 0)
         {
            PodDate.Enabled = false;
            PodTime.Enabled = false;
         }
         else
         {
            showInputPanelOnFocus(PodTime);
         }

         // Both pickers get the same instant. processDelivery later takes only the date from
         // PodDate and only the time from PodTime.
         PodDate.Value = System.DateTime.Now;
         PodTime.Value = System.DateTime.Now;

         PodTime.ShowUpDown = true;


         // Camera
         if (2 == ParameterSet.getInt(ParameterSet.RequirePodPhoto))
         {
            btnPhoto.Enabled = false;
            btnPhoto.Visible = false;
         }
         else if (device is WindowsMobileDevice && device.hasCamera())
         {
            btnPhoto.Click += delegate(System.Object sender, System.EventArgs e)
            {
               photoURI = ((WindowsMobileDevice)device).capturePhoto("adhoc.jpg");
               // Re-shows the form so showUI loads the newly captured photo into the preview.
               showUI(true);
            };
         }
         else
         {
            btnPhoto.Visible = false;
            btnPhoto.Enabled = false;
         }


         // Signature pad

         pictureBox1.Visible = false;
         pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

         // Removes the Signature tab at index 1 and returns early. That leaves no pad, no Clear
         // handler and no tab-change guard.
         if (ParameterSet.getInt(ParameterSet.RequireSign) == 4)
         {
            tabControl1.TabPages.RemoveAt(1);
            return;
         }

         signaturePad = new SignaturePad();
         signaturePad.Location = new Point(0, Header.Bottom);
         // Sizes the pad to the screen width while keeping the 240:79 ratio. For example, a
         // 480-wide screen gives scale 2, so the height is 158.
         int width = isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240;
         float scale = width / ((float)240);
         int height = (int)(scale * 79);
         signaturePad.Size = new Size(width, height);
         tabPage2.Controls.Add(signaturePad);
         dataHandler.signaturePad = signaturePad;

         btnClear.Click += delegate(System.Object sender, System.EventArgs args)
         {
            dataHandler.clearSignaturePad();
         };

         // If the pen is still down when the user leaves the Signature tab, the selection is
         // forced back to index 1, so the stroke is not cut off.
         tabControl1.SelectedIndexChanged += delegate(object sender, EventArgs e)
         {
            if (tabControl1.SelectedIndex != 1 && signaturePad != null && signaturePad.isPenDown())
            {
               tabControl1.SelectedIndex = 1;
            }
         };
      }

      protected override void showUI(bool bSetVisible)
      {
         if (bSetVisible)
         {
            // Image
            if (null != pictureBox1.Image)
            {
               // Disposes the previous preview before loading a new one, so each showing holds
               // only one bitmap.
               pictureBox1.Image.Dispose();
               pictureBox1.Image = null;
            }

            Stream fis = null;

            try
            {
               // Only file-scheme URIs pointing at an existing, non-empty file are previewed.
               // Otherwise Image stays null and the box is hidden below.
               if (photoURI != null && "file".equals(UriExtensions.getScheme(photoURI)))
               {
                  FileInfo jpgFile = new FileInfo(UriExtensions.getPath(photoURI));
                  if (jpgFile.Exists && jpgFile.Length > 0)
                  {
                     // A currentEncoding=base64 query parameter marks the file contents as base64
                     // text, which Base64InputStream decodes while reading.
                     String encoding = HttpHandler.getQueryParameter(photoURI, "currentEncoding");
                     bool isEncoded = (encoding != null && encoding.equals("base64"));

                     if (isEncoded)
                     {
                        fis = new Base64InputStream(jpgFile.OpenRead());
                        using (Bitmap decoded = new Bitmap(fis))
                        {
                           // Copies the decoded bitmap, so the stream-backed one can be disposed
                           // here and the stream closed in finally.
                           pictureBox1.Image = new Bitmap(decoded);
                        }
                     }
                     else
                     {
                        pictureBox1.Image = new Bitmap(UriExtensions.getPath(photoURI));
                     }
                  }
               }

               pictureBox1.Visible = null != pictureBox1.Image;
            }
            catch (Exception e)
            {
               // Any load failure only hides the preview, so the form still shows.
               e.printStackTrace();
               pictureBox1.Visible = false;
            }
            finally
            {
               if (fis != null)
               {
                  fis.Close();
               }
            }


            // Header
            String header = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.SigCaptureHeader));
            // A null header parameter falls back to "Received by:". A null footer parameter
            // becomes empty.
            Header.Text = (null != header) ? header : "Received by:";

            // Footer (for newer customers)

            String footer = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.SigCaptureFooter));
            Footer.Text = (null != footer) ? footer : "";
         }

         base.showUI(bSetVisible);
      }

      /// <summary>
      /// Hides and disposes the preview and drops the URI, so the next delivery does not reuse this
      /// photo.
      /// </summary>
      private void clearPhoto()
      {
         pictureBox1.Visible = false;

         if (null != pictureBox1.Image)
         {
            pictureBox1.Image.Dispose();
            pictureBox1.Image = null;
         }

         photoURI = null;
      }

      public void selectTab(int tabIndex)
      {
         // Out-of-range indexes are ignored. For example, index 1 after the Signature tab was
         // removed leaves the selection unchanged.
         if (0 <= tabIndex && tabIndex < tabControl1.TabPages.Count)
         {
            tabControl1.SelectedIndex = tabIndex;
         }
      }

      //
      // Implementation
      //

      private void processDelivery(bool bFromScanner)
      {
         // The current time is kept as the fallback if the parse below throws.
         DateTime day = System.DateTime.Now;

         try
         {
            // Builds a string from PodDate's short date and PodTime's short time, then parses it
            // back with the current culture.
            day = System.DateTime.Parse(PodDate.Value.ToShortDateString() + " " + PodTime.Value.ToShortTimeString());
         }
         catch (Exception x)
         {
            x.printStackTrace();
         }

         // photoURI is null when no photo was taken or it was already cleared.
         dataHandler.processDelivery(new Date(day), bFromScanner, photoURI);

         clearPhoto();
      }

      public override void onReadBarcode(String barcodeData)
      {
         // Read barcode only if we are at a state that can make use of it ...
         if (canAcceptBarcode())
         {
            // ... and is at the tab that can read barcodes
            selectTab(0);

            // Puts the scanned value into the piece field, then processes it with bFromScanner set
            // to true.
            dataHandler.tfPiece.setText(barcodeData);
            processDelivery(true);                                                  // ... and process it right away
         }
      }

      protected override void btnLeftClicked()
      {
         // Back discards any pending photo before leaving for the check-send-data state.
         clearPhoto();

         app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
      }

      protected override void btnRightClicked()
      {
         // Enter processes whatever was typed into the piece field, with bFromScanner set to
         // false.
         processDelivery(false);
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if (components != null) 
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }
		
      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.mainMenu1 = new System.Windows.Forms.MainMenu();
         this.tabControl1 = new System.Windows.Forms.TabControl();
         this.tabPage1 = new System.Windows.Forms.TabPage();
         this.PodTime = new System.Windows.Forms.DateTimePicker();
         this.label4 = new System.Windows.Forms.Label();
         this.PodDate = new System.Windows.Forms.DateTimePicker();
         this.label3 = new System.Windows.Forms.Label();
         this.tfPodName = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.tfDeliver = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this.tabPage2 = new System.Windows.Forms.TabPage();
         this.Footer = new System.Windows.Forms.TextBox();
         this.btnClear = new System.Windows.Forms.Button();
         this.Header = new System.Windows.Forms.Label();
         this.pictureBox1 = new System.Windows.Forms.PictureBox();
         this.btnPhoto = new System.Windows.Forms.Button();
         this.tabControl1.SuspendLayout();
         this.tabPage1.SuspendLayout();
         this.tabPage2.SuspendLayout();
         this.SuspendLayout();
         // 
         // tabControl1
         // 
         this.tabControl1.Controls.Add(this.tabPage1);
         this.tabControl1.Controls.Add(this.tabPage2);
         this.tabControl1.Location = new System.Drawing.Point(0, 0);
         this.tabControl1.Name = "tabControl1";
         this.tabControl1.SelectedIndex = 0;
         this.tabControl1.Size = new System.Drawing.Size(240, 265);
         this.tabControl1.TabIndex = 0;
         // 
         // tabPage1
         // 
         this.tabPage1.Controls.Add(this.btnPhoto);
         this.tabPage1.Controls.Add(this.pictureBox1);
         this.tabPage1.Controls.Add(this.PodTime);
         this.tabPage1.Controls.Add(this.label4);
         this.tabPage1.Controls.Add(this.PodDate);
         this.tabPage1.Controls.Add(this.label3);
         this.tabPage1.Controls.Add(this.tfPodName);
         this.tabPage1.Controls.Add(this.label2);
         this.tabPage1.Controls.Add(this.tfDeliver);
         this.tabPage1.Controls.Add(this.label1);
         this.tabPage1.Location = new System.Drawing.Point(0, 0);
         this.tabPage1.Name = "tabPage1";
         this.tabPage1.Size = new System.Drawing.Size(240, 242);
         this.tabPage1.Text = "Delivery";
         // 
         // PodTime
         // 
         this.PodTime.Location = new System.Drawing.Point(84, 53);
         this.PodTime.Name = "PodTime";
         this.PodTime.Size = new System.Drawing.Size(144, 22);
         this.PodTime.TabIndex = 7;
         // 
         // label4
         // 
         this.label4.Location = new System.Drawing.Point(8, 54);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(70, 20);
         this.label4.Text = "POD Time";
         // 
         // PodDate
         // 
         this.PodDate.Location = new System.Drawing.Point(84, 31);
         this.PodDate.Name = "PodDate";
         this.PodDate.Size = new System.Drawing.Size(144, 22);
         this.PodDate.TabIndex = 5;
         // 
         // label3
         // 
         this.label3.Location = new System.Drawing.Point(8, 32);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(70, 20);
         this.label3.Text = "POD Date";
         // 
         // tfPodName
         // 
         this.tfPodName.Location = new System.Drawing.Point(84, 10);
         this.tfPodName.Name = "tfPodName";
         this.tfPodName.Size = new System.Drawing.Size(144, 21);
         this.tfPodName.TabIndex = 3;
         // 
         // label2
         // 
         this.label2.Location = new System.Drawing.Point(8, 11);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(70, 20);
         this.label2.Text = "POD Name";
         // 
         // tfDeliver
         // 
         this.tfDeliver.Location = new System.Drawing.Point(84, 121);
         this.tfDeliver.Name = "tfDeliver";
         this.tfDeliver.Size = new System.Drawing.Size(144, 21);
         this.tfDeliver.TabIndex = 1;
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(8, 122);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(70, 20);
         this.label1.Text = "Deliver";
         // 
         // tabPage2
         // 
         this.tabPage2.Controls.Add(this.Footer);
         this.tabPage2.Controls.Add(this.btnClear);
         this.tabPage2.Controls.Add(this.Header);
         this.tabPage2.Location = new System.Drawing.Point(0, 0);
         this.tabPage2.Name = "tabPage2";
         this.tabPage2.Size = new System.Drawing.Size(240, 242);
         this.tabPage2.Text = "Signature";
         // 
         // Footer
         // 
         this.Footer.Location = new System.Drawing.Point(10, 146);
         this.Footer.Multiline = true;
         this.Footer.Name = "Footer";
         this.Footer.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
         this.Footer.Size = new System.Drawing.Size(217, 94);
         this.Footer.TabIndex = 2;
         // 
         // btnClear
         // 
         this.btnClear.Location = new System.Drawing.Point(90, 110);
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

         // pictureBox1
         this.pictureBox1.Location = new System.Drawing.Point(61, 150);
         this.pictureBox1.Name = "pictureBox1";
         this.pictureBox1.Size = new System.Drawing.Size(120, 90);

         // btnPhoto
         this.btnPhoto.Location = new Point(84, 88);
         this.btnPhoto.Name = "btnPhoto";
         this.btnPhoto.Size = new Size(72, 24);
         this.btnPhoto.TabIndex = 13;
         this.btnPhoto.Text = "Photo";

         // 
         // AdHocDeliveryUI
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.AutoScroll = true;
         this.ClientSize = new System.Drawing.Size(240, 268);
         this.Controls.Add(this.tabControl1);
         this.Menu = this.mainMenu1;
         this.Name = "AdHocDeliveryUI";
         this.Text = "Ad Hoc Delivery";
         this.tabControl1.ResumeLayout(false);
         this.tabPage1.ResumeLayout(false);
         this.tabPage2.ResumeLayout(false);
         this.ResumeLayout(false);
      }
      #endregion

   }
}
#endregion
