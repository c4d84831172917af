using System;
using System.IO;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// A read-only stream over another stream that either decodes the base64 text it reads
	/// (the default) or, with bEncode, gives the base64 text of the bytes it reads, as one
	/// unbroken line with "=" padding. Decoding skips line breaks, padding and any other
	/// character outside the alphabet. Closing it closes the inner stream.
	/// </summary>
	public class Base64InputStream : Stream
	{
		private const int BUFFER_SIZE = 2048;

		private Stream inner;
		private Base64Coder coder;
		private byte[] inputBuffer = new byte[BUFFER_SIZE];
		private int outputStart;
		private bool bEOF;

		public Base64InputStream(Stream inner)
			: this(inner, false)
		{
		}

		public Base64InputStream(Stream inner, bool bEncode)
		{
			this.inner = inner;
			if (bEncode)
			{
				coder = new Base64Encoder();
			}
			else
			{
				coder = new Decoder();
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// refill until there is output or the input has ended
			while ((coder.output == null || outputStart >= coder.op) && !bEOF)
			{
				int n = inner.Read(inputBuffer, 0, inputBuffer.Length);
				if (n <= 0)
				{
					bEOF = true;
					coder.process(inputBuffer, 0, 0, true);
				}
				else
				{
					coder.process(inputBuffer, 0, n, false);
				}
				outputStart = 0;
			}
			int available = (coder.output == null) ? 0 : coder.op - outputStart;
			int copied = System.Math.Min(available, count);
			if (copied > 0)
			{
				Array.Copy(coder.output, outputStart, buffer, offset, copied);
				outputStart += copied;
			}
			return copied;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (inner != null))
			{
				inner.Close();
				inner = null;
			}
			base.Dispose(disposing);
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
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

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Base64 decoder working in chunks: characters of an incomplete 4-character group wait
		/// for the next chunk; at the end a group of 2 or 3 characters gives 1 or 2 bytes and a
		/// single leftover character is dropped.
		/// </summary>
		private class Decoder : Base64Coder
		{
			private char[] quad = new char[4];
			private int quadLen;

			public override bool process(byte[] input, int offset, int len, bool finish)
			{
				if ((output == null) || (output.Length < maxOutputSize(len)))
				{
					output = new byte[maxOutputSize(len)];
				}
				op = 0;
				for (int i = offset; i < offset + len; i++)
				{
					char c = (char) input[i];
					if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/')
					{
						quad[quadLen++] = c;
						if (quadLen == 4)
						{
							decodeQuad();
						}
					}
				}
				if (finish && (quadLen > 1))
				{
					while (quadLen < 4)
					{
						quad[quadLen++] = '=';
					}
					decodeQuad();
				}
				if (finish)
				{
					quadLen = 0;
				}
				return true;
			}

			private void decodeQuad()
			{
				byte[] bytes = Convert.FromBase64CharArray(quad, 0, 4);
				Array.Copy(bytes, 0, output, op, bytes.Length);
				op += bytes.Length;
				quadLen = 0;
			}

			public override long maxOutputSize(long len)
			{
				return ((len + quadLen) / 4 + 1) * 3;
			}
		}
	}
}
