/*
 * Shows an image with a small X button in its top-right corner that reports a delete request to a
 * listener, passing this control. setImage chooses the image source: a null URI clears, hides and
 * disposes the current image; a given image is used directly; otherwise loadImage reads the file
 * named by a file URI, decoding it first when its currentEncoding query parameter is base64.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;
using com.almevan.mobile.dotNet;

namespace com.almevan.mobile.windowsmobile.ui
{
	public partial class DeletablePictureBox : UserControl
	{
		// Constructor
		public DeletablePictureBox(Uri imageURI, ButtonListener deleteListener):
			this(null, imageURI, deleteListener) { }
		public DeletablePictureBox(System.Drawing.Image image, Uri imageURI, ButtonListener deleteListener) {
			InitializeComponent();
			init(image, imageURI, deleteListener);
		}
		protected void init(System.Drawing.Image image, Uri imageURI, ButtonListener deleteListener) { 
			this.SizeMode = PictureBoxSizeMode.StretchImage;  
		
			//add delete listener:
			btnDelete.Click += delegate(Object sender, EventArgs e) {
				// With no listener the delete button does nothing.
				if(deleteListener != null)  
					deleteListener.Invoke(this);
			};

			// load image
			setImage(image, imageURI);
		}

		// Accessors

		public System.Drawing.Image Image {
            get { return this.pictureBox.Image; }
            set { this.pictureBox.Image = value; }
        }

		public PictureBoxSizeMode SizeMode {
			get { return this.pictureBox.SizeMode; }
			set { this.pictureBox.SizeMode = value; }
		}
		
		public Uri uri { get; set; }

		// Utilities
		public bool setImage(System.Drawing.Image image, Uri imageURI) 
		{
			bool bResult = true;
			try 
			{
				// The URI is stored before any loading, so getURI returns it even when loading
				// fails.
				uri = imageURI;
				if (imageURI == null) 
				{
					// clear the PictureBox
					this.Visible = false;
					this.btnDelete.Enabled=false;
					// The old image is detached before it is disposed so the picture box is never
					// left holding a disposed image.
					if (this.Image != null) 
					{
						Image oldImage =  this.Image;
						this.Image = null;
						oldImage.Dispose();
					}
				}
				else if (image != null) 
				{ 
					this.Image = image;
					this.Visible = true;
					this.btnDelete.Enabled = true;
				}
				else 
				{
					// If loading returns false without throwing (not a file URI, missing or empty
					// file), visibility and the delete button stay as they were.
					if (loadImage(imageURI)) 
					{
						this.Visible = true;
						this.btnDelete.Enabled = true;
					}				
				}
			}
			catch(Exception e) 
			{
				// Any exception is printed and reported as false instead of being thrown.
				bResult = false;
				e.printStackTrace();
			}
			return bResult;
		}
		protected bool loadImage(Uri photoURI) 
		{ 
			bool bResult = false;
		
			System.IO.Stream base64Stream = null;
			try 
			{
				// Only the file scheme is read; any other scheme returns false.
				if(photoURI != null && "file".equals(photoURI.getScheme())) 
				{
					System.IO.FileInfo file = new System.IO.FileInfo( photoURI.getPath() );
					if(file.Exists && file.Length > 0) 
					{
						String currentEncoding = HttpHandler.getQueryParameter(photoURI, "currentEncoding");
						bool isBase64 = currentEncoding != null && currentEncoding.equals("base64");

						if( isBase64 ) 
						{
							base64Stream = new Base64InputStream(file.OpenRead());
							using (System.Drawing.Bitmap decoded = new System.Drawing.Bitmap(base64Stream))
							{
								// The decoded bitmap is copied so the shown image does not depend
								// on the stream, which is disposed here and closed in finally.
								this.Image = new System.Drawing.Bitmap(decoded);
							}
						}
						else 
						{
							this.Image = new System.Drawing.Bitmap(photoURI.getPath());
						}
					
						bResult = true;
					}
				}	
			}
			catch(Exception e) 
			{
				e.printStackTrace();
				this.Visible = false;
				bResult = false;
			}
			finally 
			{
				// Closes the base64 stream whether decoding succeeded or threw.
				if(base64Stream != null)
					base64Stream.Close();
			}

			return bResult;
		}
	
		public Uri getURI() { return this.uri; }
	}
}
