/*
 * Captures a handwritten signature: pen events go into a SignatureData object, and strokes are
 * drawn onto an off-screen bitmap that OnPaint copies to the screen. initGraphics rebuilds the
 * bitmap when the control size changes or a clear forces it, then replays the stored strokes
 * through drawLine. Pen input is ignored until the first initGraphics has run and while the pad is
 * read-only.
 */
using System.Drawing;
using System.Windows.Forms;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Summary description for SignaturePad.
	/// </summary>
	public class SignaturePad : System.Windows.Forms.Control, ISignaturePad
	{
		/// <summary>
		/// This is the off-screen image. graphics draws into it, and OnPaint copies it onto the
		/// control.
		/// </summary>
		private Bitmap bitmap;
		private Graphics graphics;
		private Pen pen;

		/// <summary>
		/// This stays false until initGraphics has run, so pen events before the first paint are
		/// dropped.
		/// </summary>
		private bool bReady;
		private bool bReadOnly;

		private SignatureData sigData;

 		public SignaturePad() 
		{
			init();
		}

		public void init()
		{
			sigData = new SignatureData();

			this.BackColor = System.Drawing.Color.LightGray;
			bReadOnly = false;
			bReady = false;

			this.MouseDown += new MouseEventHandler(this.onPenDown);
			this.MouseUp += new MouseEventHandler(this.onPenUp);
			this.MouseMove += new MouseEventHandler(this.onPenMove);
		}

		public void deinit()
		{
			this.MouseDown -= new MouseEventHandler(this.onPenDown);
			this.MouseUp -= new MouseEventHandler(this.onPenUp);
			this.MouseMove -= new MouseEventHandler(this.onPenMove);
		}

		public void setReadOnly(bool bReadOnly)
		{ 
			this.bReadOnly = bReadOnly; 
		}
	
		public bool hasData()
		{
			return sigData.hasData();
		}
		
		public int getHeight()
		{
			return this.ClientRectangle.Height;
		}
		
		public int getWidth()
		{
			return this.ClientRectangle.Width;
		}
		
		public bool isPenDown()
		{
			return sigData.isPenDown();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// This runs on every paint but rebuilds the bitmap only when its size no longer
			// matches the control.
			initGraphics(false);

			e.Graphics.DrawImage(bitmap, 0, 0);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//do nothing, because otherwise flicker is unavoidable
		}

		protected virtual void onPenDown(object sender, MouseEventArgs e)
		{
			if (bReady && !bReadOnly)
			{
				sigData.penDown(e.X, e.Y, this.ClientRectangle);
			}
		}

		protected virtual void onPenUp(object sender, MouseEventArgs e)
		{
			if (bReady && !bReadOnly)
			{
				sigData.penUp();

				this.Invalidate();
			}
		}

		protected virtual void onPenMove(object sender, MouseEventArgs e)
		{
			if (bReady && !bReadOnly)
			{
				// The pad passes itself so SignatureData can call drawLine back for each new
				// segment.
				sigData.penMoved(e.X, e.Y, this.ClientRectangle, this);

				this.Invalidate();
			}
		}

		public void clear()
		{
			sigData.clear();
			initGraphics(true);
			this.Invalidate();
		}

		private void initGraphics(bool bForceInit)
		{
			// If the width is 0, no bitmap is made but bReady still becomes true, and drawLine's
			// null check then skips the drawing.
			bReady = false;
			
			int width, height;

			Rectangle rc = this.Bounds;
			width = rc.Width;
			height = this.Bounds.Height;

			if (width > 0)
			{
				// A fresh bitmap is cleared, given a border, and has the saved strokes redrawn, so
				// a resize keeps the signature.
				if (bForceInit || bitmap == null || bitmap.Width != width || bitmap.Height != height)
				{
					bitmap = new Bitmap(width, height);
    
					pen = new Pen(Color.Black);
					graphics = Graphics.FromImage(bitmap);

					//fill with bk color:
					graphics.Clear(this.BackColor);

					//draw black border:
					graphics.DrawRectangle(pen, 0, 0, width - 1, height - 1);

					sigData.drawSignature(this);
				}
			}

			bReady = true;
		}
		
		public void drawLine(float x1, float y1, float x2, float y2)
		{
			if (bitmap != null)
			{
				// Zero-length segments are skipped, and coordinates are cut to whole pixels.
				if (x1 != x2 || y1 != y2)
				{
					graphics.DrawLine(pen, (int)x1, (int)y1, (int)x2, (int)y2);
				}
			}
		}
	
		public string getEncodedSignatureData()
		{
			return sigData.getEncodedSignatureData();
		}
		
		public void loadSignature(string encodedSignatureData)
		{
			// Clearing first makes the loaded strokes replace any signature already on the pad.
			clear();
			sigData.loadEncodedSignatureData(encodedSignatureData);

			sigData.drawSignature(this);
			this.Invalidate();
		}
	}
}
