/*
 * Wraps one float and mirrors Java's Float members by delegating each to System.Single; parseFloat
 * turns .NET format errors into the compatibility NumberFormatException.
 */
using System;
namespace com.almevan.compatibility.java
{
	public sealed class Float
	{
		public const float NaN = System.Single.NaN;
		private float _floatValue = 0;

		public Float(float value)
		{
			this._floatValue = value;
		}
		public bool equals(Object obj)
		{
			return _floatValue.Equals(obj);
		}
		public int hashCode()
		{
			return _floatValue.GetHashCode();
		}
		public static bool isNaN(float f)
		{
			return System.Single.IsNaN(f);
		}
		public bool isNaN()
		{
			return isNaN(_floatValue);
		}
		public static bool isInfinite(float f)
		{
			return System.Single.IsInfinity(f);
		}
		public bool isInfinite()
		{
			return isInfinite(_floatValue);
		}
		public String toString()
		{
			return _floatValue.ToString();
		}
		public static float parseFloat(String s)
		{
			float ret = System.Single.NaN;
			try
			{
				ret = System.Single.Parse(s);
			}
			catch (FormatException e)
			{
				// Only FormatException is translated; other exceptions from Single.Parse, such as
				// ArgumentNullException for a null string, pass through. Parsing uses the current
				// culture.
				throw new NumberFormatException(e.Message);
			}
			return ret;
		}
		public static String toString(float value)
		{
			return value.ToString();
		}
	}
}
