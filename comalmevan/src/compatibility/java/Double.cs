/*
 * Wraps a double behind Java-style members such as doubleValue, equals, compareTo, isNaN,
 * hashCode, parseDouble, toString and valueOf, passing most of the work to System.Double.
 * compareTo puts NaN after every other value, and parseDouble turns a FormatException into
 * NumberFormatException.
 */
using System;

namespace com.almevan.compatibility.java
{
    public sealed class Double
    {
        public const double NaN = double.NaN;
        public const double POSITIVE_INFINITY = double.PositiveInfinity;
        public const double NEGATIVE_INFINITY = double.NegativeInfinity;

        private double _doubleValue;

        public Double(double value)
        {
            this._doubleValue = value;
        }

        public double doubleValue()
        {
            return double.Parse(this._doubleValue.ToString());
        }

        public bool equals(object obj)
        {
            // Compares against the wrapped value of a Double argument, or against the boxed
            // argument otherwise.
            Double other = obj as Double;
            if (other != null)
                return this._doubleValue.Equals(other._doubleValue);
            // A boxed System.Double argument is compared by value, and any other type or null
            // gives false; double.Equals treats NaN as equal to NaN, unlike ==.
            return this._doubleValue.Equals(obj);
        }

        public int compareTo(Double other)
        {
            // other must not be null, since its field is read directly.
            return this.compareTo(other._doubleValue);
        }

        public int compareTo(double other)
        {
            // System.Double.CompareTo orders NaN below every value, so these checks reverse that:
            // NaN against 5 gives 1, 5 against NaN gives -1, and two NaNs fall through to
            // CompareTo and give 0.
            if (double.IsNaN(this._doubleValue) && !double.IsNaN(other))
                return 1;
            if (double.IsNaN(other) && !double.IsNaN(this._doubleValue))
                return -1;
            return this._doubleValue.CompareTo(other);
        }

        public static bool isNaN(double d)
        {
            return double.IsNaN(d);
        }

        public bool isNaN()
        {
            return isNaN(this._doubleValue);
        }

        public static bool isInfinite(double d)
        {
            return double.IsInfinity(d);
        }

        public bool isInfinite()
        {
            return isInfinite(this._doubleValue);
        }

        public int hashCode()
        {
            return this._doubleValue.GetHashCode();
        }

        public static double parseDouble(string s)
        {
            double d = 0;
            try
            {
                // Parses with the current culture's number format.
                d = double.Parse(s);
            }
            catch (FormatException e)
            {
                // Only FormatException is translated; other exceptions, such as
                // ArgumentNullException for a null s, pass through unchanged.
                throw new NumberFormatException(e.Message);
            }
            return d;
        }

        public string toString()
        {
            return this._doubleValue.ToString();
        }

        public static string toString(double value)
        {
            return value.ToString();
        }

        public static Double valueOf(double value)
        {
            return new Double(value);
        }
    }
}
