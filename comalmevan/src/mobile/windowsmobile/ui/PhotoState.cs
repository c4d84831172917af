/*
 * Keeps a vertical stack of DeletablePictureBox photos inside a control and moves the control's
 * other children down or up as photos are added or removed. The static overloads take the control,
 * photo vector, padding and application explicitly. The instance wrappers pass this form, vPhotos,
 * photoPadY and app, creating vPhotos on first use. Tapping a photo opens a delete confirmation;
 * on Yes the box is removed and the owning IPhotoState is told through removePhoto. Leaving the
 * state clears all photos.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
    public abstract class PhotoState : FormState, IPhotoState
    {
        /// <summary>
        /// Photo boxes in display order. The last element is the anchor for placing the next photo,
        /// and membership in it decides which controls are treated as photos when others are
        /// shifted.
        /// </summary>
        protected Vector vPhotos;
        protected Int32 photoPadY = 10;

        protected PhotoState()
        {
        }
        
        public override Object exitState()
        {
            // Photos are taken off the form, and their images disposed, before the base exit runs.
            // Its return value is passed through.
            removeAllPhotosFromUI();
            return base.exitState();
        }

        protected DeletablePictureBox addPhotoToUI(Uri photoURI)
        {
            if (vPhotos == null)
            {
                vPhotos = new Vector();
            }

            return addPhotoToUI(this, photoURI, vPhotos, photoPadY, app);
        }

        internal static DeletablePictureBox addPhotoToUI(Control ui, Uri photoURI, Vector vPhotos, Int32 photoPadY, IApplication app)
        {
            DeletablePictureBox pbImage = null;
            
            try
            {
                if ((ui != null) && (photoURI != null) && (vPhotos != null) && (app != null))
                {
                    // Tap handler for the new box. It opens the confirmation dialog and forwards
                    // the tapped data, which the Yes callback receives as dataToDelete.
                    ButtonListener bl = new ButtonListener(delegate(Object data)
                    {
                        // Delete the picture
                        ButtonListener yesDeleteBl = new ButtonListener(delegate(Object dataToDelete)
                        {
                            if (dataToDelete is DeletablePictureBox)
                            {
                                DeletablePictureBox pictureBoxToDelete = (DeletablePictureBox)dataToDelete;
                                Uri uriToDelete = pictureBoxToDelete.getURI();

                                // Takes the box off the UI, then asks the owning state to drop the
                                // URI read from that box. If the data is not a box, the URI
                                // captured when the photo was added is used instead.
                                removePhotoFromUI(ui, pictureBoxToDelete, vPhotos, photoPadY, app.getDevice());

                                if (ui is IPhotoState)
                                {
                                    ((IPhotoState)ui).removePhoto(uriToDelete);
                                }
                            }
                            else
                            {
                                if (ui is IPhotoState)
                                {
                                    ((IPhotoState)ui).removePhoto(photoURI);
                                }
                            }
                        });
                        
                        app.showDialog(ApplicationData.DIALOG_CONFIRM_DELETE_PHOTO, null, "Do you want to delete this photo?", new ButtonSpec.Yes(yesDeleteBl), ButtonSpec.No.NoOp, data);
                    });

                    pbImage = new DeletablePictureBox(photoURI, bl);

                    // A box whose image did not load is returned but never placed, added to
                    // vPhotos or shown.
                    if (pbImage.Image != null)
                    {
                        pbImage.Name = "pictureBox" + vPhotos.size();

                        Int32 y = 0;
                        if (ui is IPhotoState)
                        {
                            y = ((IPhotoState)ui).getFirstPhotoY();
                        }

                        // The first photo sits at getFirstPhotoY and is centred using the device's
                        // photo size, or a fixed 123x92 box otherwise. Each later photo copies the
                        // size and X of the previous one and goes photoPadY below it.
                        if (vPhotos.size() == 0)
                        {
                            if (app.getDevice() is WindowsMobileDevice)
                            {
                                WindowsMobileDevice device = (WindowsMobileDevice)app.getDevice();
                                Size photoSize = device.getPhotoSize(pbImage.Image);
                                pbImage.Bounds = new Rectangle(device.getScreenWidth() / 2 - photoSize.Width / 2, y, photoSize.Width, photoSize.Height);
                            }
                            else
                            {
                                pbImage.Bounds = new Rectangle(57, y, 123, 92);
                            }
                        }
                        else
                        {
                            Rectangle lastBounds = ((DeletablePictureBox)vPhotos.elementAt(vPhotos.size() - 1)).Bounds;
                            pbImage.Bounds = new Rectangle(lastBounds.X, lastBounds.Y + lastBounds.Height + photoPadY, lastBounds.Width, lastBounds.Height);
                        }

                        pbImage.SizeMode = PictureBoxSizeMode.StretchImage;

                        vPhotos.addElement(pbImage);
                        ui.Controls.Add(pbImage);

                        // Reposition any following controls to adjust for new photo location
                        foreach (Control control in ui.Controls)
                        {
                            Rectangle r = control.Bounds;
                            // Shifts every non-photo control at or below the first-photo Y, not
                            // the new photo's Y. For example, with y 50, height 92 and pad 10, a
                            // control at 60 moves to 162.
                            if ((r.Y >= y) && (!vPhotos.contains(control)))
                            {
                                control.Bounds = new Rectangle(r.X, r.Y + pbImage.Bounds.Height + photoPadY, r.Width, r.Height);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the box is hidden but still returned, so callers can get a box that
                // is not visible.
                e.printStackTrace();

                if (pbImage != null)
                {
                    pbImage.Visible = false;
                }
            }

            return pbImage;
        }

        protected void addPhotosToUI(Object photoURIs, Boolean bRemoveExisting)
        {
            if (vPhotos == null)
            {
                vPhotos = new Vector();
            }

            addPhotosToUI(this, photoURIs, vPhotos, photoPadY, app, bRemoveExisting);
        }

        internal static void addPhotosToUI(Control ui, Object photoURIs, Vector vPhotos, Int32 photoPadY, IApplication app, Boolean bRemoveExisting)
        {
            if ((ui != null) && (photoURIs != null) && (vPhotos != null) && (app != null))
            {
                if (bRemoveExisting)
                {
                    // With bRemoveExisting, the old photos are removed and the other controls
                    // moved back up before the new ones are stacked.
                    removeAllPhotosFromUI(ui, vPhotos, photoPadY);
                }

                // Takes either a single Uri or a Vector. Vector elements that are not Uris are
                // skipped.
                if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
                {
                    addPhotoToUI(ui, (Uri)photoURIs, vPhotos, photoPadY, app);
                }
                else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
                {
                    Vector v = (Vector)photoURIs;
                    if (v.size() > 0)
                    {
                        for (Int32 i = 0; i < v.size(); i++)
                        {
                            Object o = v.elementAt(i);
                            if (EcUtil.isInstanceOf(Types.URI_t, o))
                            {
                                addPhotoToUI(ui, (Uri)o, vPhotos, photoPadY, app);
                            }
                        }
                    }
                }
            }
        }

        protected void removePhotoFromUI(DeletablePictureBox pictureBox)
        {
            removePhotoFromUI(this, pictureBox, vPhotos, photoPadY, app.getDevice());
        }

        internal static void removePhotoFromUI(Control ui, DeletablePictureBox pictureBox, Vector vPhotos, Int32 photoPadY, IDevice device)
        {
            if ((ui != null) && (pictureBox != null))
            {
                // Pulls up every other control at or below the removed box, including later
                // photos. For example, removing a 92-high box at Y 50 with pad 10 moves a box at
                // 152 to 50.
                foreach (Control control in ui.Controls)
                {
                    if (control != pictureBox)
                    {
                        Rectangle r = control.Bounds;
                        if (r.Y >= pictureBox.Bounds.Y)
                        {
                            control.Bounds = new Rectangle(r.X, r.Y - (pictureBox.Bounds.Height + photoPadY), r.Width, r.Height);
                        }
                    }
                }

                ui.Controls.Remove(pictureBox);
                // The image is disposed after the box leaves the control, and the box is then
                // dropped from vPhotos.
                disposeImage(pictureBox);

                if (vPhotos != null)
                {
                    vPhotos.removeElement(pictureBox);
                }
            }
        }

        protected void removeAllPhotosFromUI()
        {
            removeAllPhotosFromUI(this, vPhotos, photoPadY);
        }

        internal static void removeAllPhotosFromUI(Control ui, Vector vPhotos, Int32 photoPadY)
        {
            if ((ui != null) && (vPhotos != null))
            {
                // Move the other controls back up by each photo's height plus padding, last photo first.
                for (Int32 i = vPhotos.size() - 1; i >= 0; i--)
                {
                    DeletablePictureBox pb = (DeletablePictureBox)vPhotos.elementAt(i);
                    foreach (Control control in ui.Controls)
                    {
                        Rectangle r = control.Bounds;
                        if ((r.Y >= pb.Bounds.Y) && (!vPhotos.contains(control)))
                        {
                            control.Bounds = new Rectangle(r.X, r.Y - (pb.Bounds.Height + photoPadY), r.Width, r.Height);
                        }
                    }
                }
            }
            // Runs outside the guard; the two-argument overload repeats the null checks itself.
            removeAllPhotosFromUI(ui, vPhotos);
        }

        internal static void removeAllPhotosFromUI(Control ui, Vector vPhotos)
        {
            if ((ui != null) && (vPhotos != null))
            {
                for (Int32 i = 0; i < vPhotos.size(); i++)
                {
                    DeletablePictureBox pb = (DeletablePictureBox)vPhotos.elementAt(i);

                    // Each box is hidden before removal. The finally block clears its image even
                    // if removal or disposal throws. Only after the loop is the vector emptied.
                    pb.Visible = false;
                    try
                    {
                        ui.Controls.Remove(pb);
                        disposeImage(pb);
                    }
                    catch (Exception e)
                    {
                        e.printStackTrace();
                    }
                    finally
                    {
                        pb.Image = null;
                    }
                }
                vPhotos.removeAllElements();
            }
        }

        internal static void disposeImage(DeletablePictureBox pictureBox)
        {
            if (pictureBox != null)
            {
                Image image = pictureBox.Image;
                // The image is detached before Dispose so the box never keeps a reference to a
                // disposed image.
                pictureBox.Image = null;
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }

        protected virtual void positionPhotos()
        {
            positionPhotos(vPhotos, getFirstPhotoY(), photoPadY, app.getDevice());
        }

        internal static void positionPhotos(Vector vPhotos, Int32 y, Int32 photoPadY, IDevice device)
        {
            if (vPhotos != null)
            {
                // Without a WindowsMobileDevice, centring uses a width of 240.
                Int32 screenWidth = 240;
                if (device is WindowsMobileDevice)
                {
                    screenWidth = ((WindowsMobileDevice)device).getScreenWidth();
                }

                for (Int32 i = 0; i < vPhotos.size(); i++)
                {
                    DeletablePictureBox pb = (DeletablePictureBox)vPhotos.elementAt(i);

                    // Boxes with no image or no parent are skipped and do not advance y. For
                    // example, width 240, box 123x92 and pad 10 place the box at X 59, Y 50, and
                    // the next one at Y 152.
                    if ((pb.Image != null) && (pb.Parent != null))
                    {
                        Rectangle prevBounds = pb.Bounds;
                        pb.Bounds = new Rectangle(screenWidth / 2 - prevBounds.Width / 2, y, prevBounds.Width, prevBounds.Height);
                        y += pb.Bounds.Height + photoPadY;
                    }
                }
            }
        }

        public abstract int getFirstPhotoY();

        public abstract void removePhoto(Uri photoURI);
    }
}
