using System;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Base64 encoder working in chunks, as Base64Coder describes: each process() call turns the
	/// bytes given (plus up to two left over from the call before) into base64 text in output,
	/// keeping back the bytes of an incomplete 3-byte group until the last chunk. Flags:
	/// NO_PADDING drops the trailing "=", URL_SAFE writes "-" and "_" for "+" and "/", NO_WRAP
	/// writes one unbroken line; otherwise a line break ("\n", or "\r\n" with CRLF) follows
	/// every 76 characters and the end of the text.
	/// </summary>
	public class Base64Encoder : Base64Coder
	{
		/// <summary>Characters per line when wrapping.</summary>
		public const int LINE_LENGTH = 76;

		private readonly bool bDoPadding;
		private readonly bool bDoNewline;
		private readonly bool bDoCR;
		private readonly bool bUrlSafe;

		private readonly byte[] tail = new byte[2];
		private int tailLen;
		/// <summary>Characters written on the current line.</summary>
		private int count;

		public Base64Encoder(int flags)
		{
			bDoPadding = (flags & NO_PADDING) == 0;
			bDoNewline = (flags & NO_WRAP) == 0;
			bDoCR = (flags & CRLF) != 0;
			bUrlSafe = (flags & URL_SAFE) != 0;
		}

		public override bool process(byte[] input, int offset, int len, bool finish)
		{
			byte[] data = new byte[tailLen + len];
			Array.Copy(tail, 0, data, 0, tailLen);
			if (len > 0)
			{
				Array.Copy(input, offset, data, tailLen, len);
			}
			int full = finish ? data.Length : data.Length - (data.Length % 3);
			String text = Convert.ToBase64String(data, 0, full);
			if (!bDoPadding)
			{
				text = text.TrimEnd('=');
			}
			if (bUrlSafe)
			{
				text = text.Replace('+', '-').Replace('/', '_');
			}
			tailLen = data.Length - full;
			Array.Copy(data, full, tail, 0, tailLen);

			// room for the text and its line breaks
			int max = text.Length + ((text.Length / LINE_LENGTH) + 2) * 2;
			if ((output == null) || (output.Length < max))
			{
				output = new byte[max];
			}
			op = 0;
			for (int i = 0; i < text.Length; i++)
			{
				output[op++] = (byte) text[i];
				if (bDoNewline && (++count == LINE_LENGTH))
				{
					newline();
				}
			}
			if (finish && bDoNewline && (count > 0))
			{
				newline();
			}
			return true;
		}

		private void newline()
		{
			if (bDoCR)
			{
				output[op++] = (byte) '\r';
			}
			output[op++] = (byte) '\n';
			count = 0;
		}

		/// <summary>
		/// The most text len more bytes can give with this encoder's flags (counting bytes held
		/// back from earlier calls).
		/// </summary>
		public override long maxOutputSize(long len)
		{
			return getMaxOutputSize(len + tailLen, bDoNewline, bDoCR);
		}

		/// <summary>
		/// The most base64 text len bytes can give with any flags (line breaks "\r\n" included).
		/// </summary>
		public static long getMaxOutputSize(long len)
		{
			return getMaxOutputSize(len, true, true);
		}

		private static long getMaxOutputSize(long len, bool bNewline, bool bCR)
		{
			long chars = ((len + 2) / 3) * 4;
			if (bNewline)
			{
				chars += ((chars / LINE_LENGTH) + 1) * (bCR ? 2 : 1);
			}
			return chars;
		}
	}
}
