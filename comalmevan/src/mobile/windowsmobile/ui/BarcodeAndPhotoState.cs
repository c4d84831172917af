/*
 * Adds photo handling to a barcode-scanning state by keeping a list of photo controls and passing
 * it to static PhotoState helpers for adding, removing and layout. The list is created on first
 * add, and leaving the state removes all photos before the base exit runs. Subclasses supply where
 * the first photo sits and how a photo is removed by URI.
 */
using System;

using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
	public abstract class BarcodeAndPhotoState : BarcodeState, IBarcodeListener, IPhotoState
	{      
		protected Vector vPhotos;
		/// <summary>
		/// Vertical spacing that every PhotoState helper call receives for laying out photos.
		/// </summary>
		protected int photoPadY = 10;

		protected BarcodeAndPhotoState()
		{
		}

		public override object exitState()
		{
			removeAllPhotosFromUI();
			return base.exitState();
		}

		protected DeletablePictureBox addPhotoToUI(Uri photoURI)
		{
			// Creating the list here means the add helpers always receive a non-null list.
			if (vPhotos==null)
			{
				vPhotos = new Vector();
			}
            return PhotoState.addPhotoToUI(this, photoURI, vPhotos, photoPadY, this.app);
		}

		protected void addPhotosToUI(object photoURIs, bool bRemoveExisting)
		{
			if (vPhotos==null)
			{
				vPhotos = new Vector();
			}

            PhotoState.addPhotosToUI(this, photoURIs, vPhotos, photoPadY, this.app, bRemoveExisting);
		}

		protected void removePhotoFromUI(DeletablePictureBox pictureBox)
		{
            PhotoState.removePhotoFromUI(this, pictureBox, vPhotos, photoPadY, this.app.getDevice());
		}

		protected void removeAllPhotosFromUI()
		{
            PhotoState.removeAllPhotosFromUI(this, vPhotos, photoPadY);
		}

		protected virtual void positionPhotos()
		{
            // Layout starts at the Y position the subclass returns and uses photoPadY as the
            // spacing.
            PhotoState.positionPhotos(vPhotos, getFirstPhotoY(), photoPadY, this.app.getDevice());
		}

		public abstract int getFirstPhotoY();
		public abstract void removePhoto(Uri photoURI);

	}
}
