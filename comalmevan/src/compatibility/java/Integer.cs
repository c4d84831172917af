/*
 * Wraps one int and mirrors Java's Integer members, each delegating to System.Int32 or
 * System.Convert, with both .NET-style and Java-style names for comparison, equality, hashing and
 * text. valueOf reuses parseInt, and format errors become NumberFormatException.
 */
using System;
namespace com.almevan.compatibility.java
{
	public sealed class Integer
	{
		public const int MIN_VALUE = Int32.MinValue;
		public const int MAX_VALUE = Int32.MaxValue;
		
		private int _intValue = 0;
		public Integer(int value)
		{
			_intValue = value;
		}

		public int intValue()
		{
			return _intValue;
		}
		public int CompareTo(int other)
		{
			return _intValue.CompareTo(other);
		}
		public int CompareTo(Object other)
		{
			// Int32.CompareTo(object) accepts a boxed int or null (null sorts first, giving 1) and
			// throws ArgumentException for any other type.
			return _intValue.CompareTo(other);
		}
		public bool Equals(int other)
		{
			return _intValue.Equals(other);
		}
		public override bool Equals(Object other)
		{
			return _intValue.Equals(other);
		}
		public bool equals(Object other)
		{
			return _intValue.Equals(other);
		}
		public override int GetHashCode()
		{
			return _intValue.GetHashCode();
		}
		public int hashCode()
		{
			return _intValue.GetHashCode();
		}
		public override String ToString()
		{
			return _intValue.ToString();
		}
		public String toString()
		{
			return _intValue.ToString();
		}
		public static Type getClass()
		{
			return typeof(System.Int32);
		}
		public static int parseInt(String s)
		{
			int ret = 0;
			try
			{
				ret = System.Int32.Parse(s);
			}
			catch (FormatException e)
			{
				throw new NumberFormatException(e.Message);
			}
			return ret;
		}
		public static int parseInt(String s, int radix)
		{
			int ret = 0;
			// Only base 16 is handled; any other radix, even 10, throws NotSupportedException
			// before parsing.
			if (radix != 16)
			{
				throw new NotSupportedException("radix " + radix + 
				                                         " unsupported");
			}
			try
			{
				// HexNumber allows no sign or 0x prefix; "ff" gives 255 and "FFFFFFFF" gives -1,
				// read as two's-complement bits.
				ret = System.Int32.Parse(s, System.Globalization.NumberStyles.HexNumber);
			}
			catch (FormatException e)
			{
				throw new NumberFormatException(e.Message);
			}
			return ret;
		}

		public static Integer valueOf(String s)
		{
			return new Integer(parseInt(s));
		}
		public static Integer valueOf(String s, int radix)
		{
			return new Integer(parseInt(s, radix));
		}
		public static String toString(int value)
		{
			return value.ToString();
		}
		public static String toHexString(int value)
		{
			// Negative values come out as lowercase two's-complement digits, e.g. -1 gives
			// "ffffffff".
			return System.Convert.ToString(value, 16);
		}
	}
}
