/*
 * Gives .NET strings Java-style lowercase methods as extension methods, so calls such as
 * s.length() or s.substring(a, b) run on a C# string. Most of them forward straight to the
 * matching System.String member. getChars and the two-argument substring translate Java's
 * begin/end index pairs into .NET terms. The file also declares IllegalThreadStateException, with
 * optional-message constructors, for code that throws or catches it.
 */
using System;
using System.Text;

namespace com.almevan.compatibility.java
{
    public static class StringExtensions
    {
        public static char charAt(this string _str, int index)
        {
            return _str[index];
        }

        public static int compareTo(this string _str, String other)
        {
            return _str.CompareTo(other);
        }

        public static bool contains(this string _str, String value)
        {
            return _str.Contains(value);
        }

        public static bool equals(this string _str, Object obj)
        {
            return _str.Equals(obj);
        }

        public static bool equals(this string _str, String other)
        {
            return _str.Equals(other);
        }

        public static bool equalsIgnoreCase(this string _str, String other)
        {
            // Ordinal comparison: characters are case-folded without culture rules, so the result
            // does not depend on the thread's current culture.
            return _str.Equals(other, StringComparison.OrdinalIgnoreCase);
        }

        public static byte[] getBytes(this string _str)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per char, so "ab" yields four
            // bytes.
            return Encoding.Unicode.GetBytes(_str);
        }

        /// <summary>
        /// Copies chars from srcBegin up to but not including srcEnd into dst starting at dstBegin;
        /// for example srcBegin 1, srcEnd 4 and dstBegin 0 fill dst[0..2]. Indices are not checked
        /// here, so an out-of-range index throws IndexOutOfRangeException from the array access.
        /// </summary>
        public static void getChars(this string _str, int srcBegin, int srcEnd, ref char[] dst, int dstBegin)
        {
            char[] val = Encoding.Unicode.GetChars(Encoding.Unicode.GetBytes(_str));

            int si = srcBegin;
            int di = dstBegin;
            while (si < srcEnd) dst[di++] = val[si++];
        }

        public static int indexOf(this string _str, char ch)
        {
            return _str.IndexOf(ch);
        }

        public static int indexOf(this string _str, char ch, int fromIndex)
        {
            return _str.IndexOf(ch, fromIndex);
        }

        public static int indexOf(this string _str, string s)
        {
            return _str.IndexOf(s);
        }

        public static int indexOf(this string _str, string s, int fromIndex)
        {
            return _str.IndexOf(s, fromIndex);
        }

        public static int lastIndexOf(this string _str, char ch)
        {
            return _str.LastIndexOf(ch);
        }

        public static int length(this string _str)
        {
            return _str.Length;
        }

        public static bool startsWith(this string _str, String prefix)
        {
            return _str.StartsWith(prefix);
        }

        public static bool endsWith(this string _str, String suffix)
        {
            return _str.EndsWith(suffix);
        }

        /// <summary>
        /// From here down, a null receiver yields null through the null-conditional operator,
        /// whereas the methods above dereference _str and throw NullReferenceException on null.
        /// </summary>
        public static string substring(this string _str, int beginIndex)
        {
            return _str?.Substring(beginIndex);
        }

        public static string substring(this string _str, int beginIndex, int endIndex)
        {
            // Java's end index is exclusive, so it becomes a length: substring(2, 5) calls
            // Substring(2, 3) and returns the characters at 2, 3 and 4.
            return _str?.Substring(beginIndex, endIndex - beginIndex);
        }

        public static string toUpperCase(this string _str)
        {
            // ToUpper and ToLower without arguments apply the current culture's casing rules.
            return _str?.ToUpper();
        }

        public static string toLowerCase(this string _str)
        {
            return _str?.ToLower();
        }

        public static String trim(this string _str)
        {
            return _str?.Trim();
        }

        public static String replace(this string _str, char oldChar, char newChar)
        {
            return _str?.Replace(oldChar, newChar);
        }

        public static String toString(this string _str)
        {
            return _str?.ToString();
        }

        /// <summary>
        /// valueOf takes no this parameter, so it is called as StringExtensions.valueOf rather than
        /// on a string.
        /// </summary>
        public static String valueOf(int i)
        {
            return i.ToString();
        }

        public static String valueOf(bool b)
        {
            // bool.ToString returns "True" or "False" with a capital letter.
            return b.ToString();
        }

        public static char[] toCharArray(this string _str)
        {
            return _str?.ToCharArray();
        }
    }

    public class IllegalThreadStateException : System.Exception
    {
        public IllegalThreadStateException()
        {
        }
        public IllegalThreadStateException(String message)
            : base(message)
        {
        }
    }
}
