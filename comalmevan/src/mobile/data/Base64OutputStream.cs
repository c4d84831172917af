using System;
using System.IO;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// A write-only stream that writes the base64 text of the bytes written to it into another
	/// stream, as one unbroken line with "=" padding. The last group is written when it is
	/// closed, which also closes the inner stream.
	/// </summary>
	public class Base64OutputStream : Stream
	{
		private Stream inner;
		private Base64Encoder encoder = new Base64Encoder();

		public Base64OutputStream(Stream inner)
		{
			this.inner = inner;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			encoder.process(buffer, offset, count, false);
			inner.Write(encoder.output, 0, encoder.op);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (inner != null))
			{
				try
				{
					encoder.process(new byte[0], 0, 0, true);
					inner.Write(encoder.output, 0, encoder.op);
					inner.Flush();
				}
				finally
				{
					inner.Close();
					inner = null;
				}
			}
			base.Dispose(disposing);
		}

		public override void Flush()
		{
			inner.Flush();
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
