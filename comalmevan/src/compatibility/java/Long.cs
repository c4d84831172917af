/*
 * Java-style long parsing over Int64.Parse: a badly formed string becomes a NumberFormatException,
 * while overflow and null errors pass through as the platform throws them.
 */
namespace com.almevan.compatibility.java {
	using System;
	using System.Globalization;

	/// <summary>
	/// Java-style long helpers.
	/// </summary>
	public sealed class Long {
		public const long MAX_VALUE = Int64.MaxValue;

		public static long parseLong(String s) {
			long ret = 0;
			try {
				ret = Int64.Parse(s);
			} catch(FormatException e) {
				throw new NumberFormatException(e.Message);
			}
			return ret;
		}
		public static long parseLong(String s, int radix) {
			long ret = 0;
			// As with Integer.parseInt, only radix 16 is supported.
			if(radix != 16) {
				throw new NotSupportedException("radix " + radix + " unsupported");
			}
			try {
				// HexNumber takes no 0x prefix or sign, so "ff" gives 255.
				ret = Int64.Parse(s, NumberStyles.HexNumber);
			} catch(FormatException e) {
				throw new NumberFormatException(e.Message);
			}
			return ret;
		}
	}
}
