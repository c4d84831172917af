/*
 * Builds a scrolling screen from the element IDs of the form held by a SupplementalFormHandler,
 * stacking one labelled control per element from top to bottom. createDataHandler creates the
 * handler and loads its configuration, and createUI then reads dataHandler.form, so it relies on
 * that step having run. Each input's wrapper is registered in the handler's hFormElements map,
 * through which the handler later reads the values and runs checkInput. The photo button captures
 * camera images and hands them to the handler, and the Next button moves on only when the
 * handler's check passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class SupplementalFormUI : PhotoState
    {
        /** Required designer variable. */
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Created once and reused; its configuration is reloaded on every createDataHandler call.
        /// </summary>
        protected SupplementalFormHandler dataHandler;
        /// <summary>
        /// Stays -1 until the first photo button is placed, then holds the y just below it plus
        /// padding; it also ensures only one photo button is built.
        /// </summary>
        protected int firstPhotoY = -1;

        /// <summary>
        /// At most one signature pad per screen; later signature elements are skipped.
        /// </summary>
        protected SignaturePad signaturePad;

        public SupplementalFormUI()
        {
            InitializeComponent();
        }

        protected override void createDataHandler()
        {
            if (dataHandler == null)
            {
                dataHandler = new SupplementalFormHandler(app, this);
            }
            dataHandler.readConfig(stateConfig);
        }

        /// <summary>
        /// Lays out controls in one column at x = 10, advancing y by each control's height plus 10
        /// pixels of padding.
        /// </summary>
        protected override void createUI()
        {
            Text = dataHandler.form.formName;
            setButtonText(null, "Next");

            int x = 10;
            int y = 10;
            int padding = 10;

            for (int i = 0; i < dataHandler.form.aElementIDs.Length; i++)
            {

                SupplementalFormElement element = SupplementalFormElement.getElement(dataHandler.form.aElementIDs[i]);
                Control control = null;
                switch (element.formElementEditType)
                {
                    case SupplementalFormElement.EDIT_TYPE_PHOTO: // photo
                        // Only the first photo element gets a button; later photo elements produce
                        // no control.
                        if (firstPhotoY == -1)
                        {
                            IDevice device = Device.getDevice();
                            // Captures a photo into a file named from the current time in
                            // milliseconds; if the handler refuses it, the captured file is
                            // deleted instead of being shown.
                            UninterruptibleMethod initiateTakePhoto = (object data) =>
                            {
                                System.Uri photoURI = ((WindowsMobileDevice)device).capturePhoto("supForm" + EcUtil.valueOf(EcUtil.currentTimeMillis()) + ".jpg");
                                if (dataHandler.addPhoto(photoURI))
                                {
                                    addPhotoToUI(photoURI);
                                }
                                else
                                {
                                    device.deleteFile(photoURI);
                                }
                            };
                            control = new ButtonWithLabelAbove(element.parseLabel(),
                                                               "Photo",
                                                               new ButtonListener(initiateTakePhoto));
                            // On a device without a camera the button is still laid out but
                            // disabled.
                            control.Enabled = device.hasCamera();
                            dataHandler.btnPhoto = ((ButtonWithLabelAbove) control).buttonWrapper;

                            dataHandler.hFormElements.put(element, dataHandler.btnPhoto);
                        }
                        break;
                    case SupplementalFormElement.EDIT_TYPE_DATE: // date
                        control = new DatePickerWithLabelAbove(element.parseLabel(), true);
                        ((DatePickerWithLabelAbove) control).button.Text = "-- Set Date --";
                        dataHandler.hFormElements.put(element, ((DatePickerWithLabelAbove) control).btnWrapper);
                        break;
                    case SupplementalFormElement.EDIT_TYPE_TEXT: // text
                        control = new TextBoxWithLabelAbove(element.parseLabel());
                        showInputPanelOnFocus(((TextBoxWithLabelAbove) control).textBox);
                        dataHandler.hFormElements.put(element, ((TextBoxWithLabelAbove) control).tfWrapper);
                        break;
                    case SupplementalFormElement.EDIT_TYPE_SIGNATURE: // signature
                        // The signature block positions its own label, pad and button, which is
                        // why the shared placement below excludes this edit type.
                        if (signaturePad == null)
                        {
                            // Example: a 240-pixel width minus 10-pixel margins on both sides
                            // gives cwidth 220.
                            int cwidth = (isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240) - 2 * x;

                            Label lbl = new Label();
                            string label = element.parseLabel();
                            // An empty label falls back to a fixed affirmation text.
                            lbl.Text = !EcUtil.isNullEmpty(label) ? label :
                                "By signing below, I hereby affirm that the information I have provided here is true, accurate, and complete, to the best of my knowledge and belief";
                            lbl.Location = new Point(x, y);
                            lbl.Size = new Size(cwidth, 18);
                            Controls.Add(lbl);
                            y += lbl.Bounds.Height;

                            signaturePad = new SignaturePad();
                            // Scales the pad height from 79 pixels at width 240: cwidth 220 gives
                            // 220 / 240 × 79 ≈ 72.4, truncated to 72.
                            float scale = cwidth / 240F;
                            const int hBase = 79;
                            int height = (int)(scale * hBase);
                            signaturePad.Size = new Size(cwidth, height);
                            signaturePad.Location = new Point(x, y);
                            Controls.Add(signaturePad);
                            dataHandler.hFormElements.put(element, signaturePad);
                            y += signaturePad.Bounds.Height;

                            Button btn = new Button();
                            btn.Text = "Clear Signature";
                            // Prompts only when the pad holds data; choosing Yes in the
                            // confirmation dialog clears it.
                            btn.Click += (sender, args) =>
                            {
                                if (signaturePad != null && signaturePad.hasData())
                                {
                                    UninterruptibleMethod meth = (data) =>
                                    {
                                        signaturePad.clear();
                                    };
                                    ButtonListener listener = new ButtonListener(meth);
                                    app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_SIG, null, "Clear Signature?", new ButtonSpec.Yes(listener), ButtonSpec.No.NoOp);
                                }
                            };

                            btn.Size = new Size(100, 24);
                            // Centers the 100-pixel button: a 240-pixel width gives x = 120 − 50 =
                            // 70.
                            btn.Location = new Point((isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240) / 2 - 50, y);
                            Controls.Add(btn);
                            y += btn.Bounds.Height + padding;
                        }
                        break;
                    default:
                        // Any other non-negative edit type becomes a choice list filled by the
                        // handler; negative types produce no control.
                        if (element.formElementEditType >= 0)
                        {
                            control = new ComboBoxWithLabelAbove(element.parseLabel());
                            dataHandler.hFormElements.put(element, ((ComboBoxWithLabelAbove) control).cbWrapper);
                            dataHandler.loadChoiceBox(element, ((ComboBoxWithLabelAbove) control).cbWrapper);
                        }
                        break;
                }
                if (control != null && element.formElementEditType != SupplementalFormElement.EDIT_TYPE_SIGNATURE)
                {
                    control.Location = new Point(x, y);
                    Controls.Add(control);
                    y += control.Bounds.Height + padding;
                    // Recorded after the button's own height and padding, so firstPhotoY is the
                    // first free y below the photo button.
                    if (element.formElementEditType == SupplementalFormElement.EDIT_TYPE_PHOTO && firstPhotoY == -1)
                    {
                        firstPhotoY = y;
                    }
                }
            }//end for
        }

        /// <summary>
        /// A login-triggered form passes on the state's output; any other trigger passes its input
        /// through unchanged.
        /// </summary>
        public override System.Object getStateOutput()
        {
            System.Object retval = null;
            int triggerType = dataHandler.triggerType;
            if (triggerType == SupplementalForm.TRIGGER_LOGIN)
            {
                retval = base.stateOutput;
            }
            else 
            {
                retval = base.stateInput;
            }
            return retval;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Mobile Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SupplementalFormUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Name = "SupplementalFormUI";
            this.ResumeLayout(false);

        }
        #endregion



        /// <summary>
        /// Returns -1 when the form has no photo element.
        /// </summary>
        public override int getFirstPhotoY()
        {
            return firstPhotoY;
        }


        public override void removePhoto(Uri photoURI)
        {
            dataHandler.removePhoto(photoURI, true);
        }


        /// <summary>
        /// Advances only when checkInput returns 0; otherwise the screen stays as it is.
        /// </summary>
        protected override void btnRightClicked()
        {
            if (dataHandler.checkInput() == 0)
            {
                dataHandler.nextForm();
            }
        }
    }
}
