using System;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Base64 encoder working in chunks, as Base64Coder describes: each process() call turns the
	/// bytes given (plus up to two left over from the call before) into base64 text in output,
	/// keeping back the bytes of an incomplete 3-byte group until the last chunk. The text is one
	/// unbroken line with "=" padding, as its callers (NO_WRAP) want it.
	/// </summary>
	public class Base64Encoder : Base64Coder
	{
		private readonly byte[] tail = new byte[2];
		private int tailLen;

		public override bool process(byte[] input, int offset, int len, bool finish)
		{
			byte[] data = new byte[tailLen + len];
			Array.Copy(tail, 0, data, 0, tailLen);
			if (len > 0)
			{
				Array.Copy(input, offset, data, tailLen, len);
			}
			int full = finish ? data.Length : data.Length - (data.Length % 3);
			output = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(data, 0, full));
			op = output.Length;
			tailLen = data.Length - full;
			Array.Copy(data, full, tail, 0, tailLen);
			return true;
		}

		/// <summary>
		/// The text len more bytes give (counting bytes held back from earlier calls).
		/// </summary>
		public override long maxOutputSize(long len)
		{
			return getMaxOutputSize(len + tailLen);
		}

		/// <summary>
		/// The length of the base64 text of len bytes.
		/// </summary>
		public static long getMaxOutputSize(long len)
		{
			return ((len + 2) / 3) * 4;
		}
	}
}
