using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using com.almevan.mobile.data;
using IOPath = System.IO.Path;
using DateTime = System.DateTime;
using DateTimeKind = System.DateTimeKind;
using Int32 = System.Int32;
using DateTimeFormatInfo = System.Globalization.DateTimeFormatInfo;
using CultureInfo = System.Globalization.CultureInfo;
using ByteArrayOutputStream = System.IO.MemoryStream;
using StringReader = System.IO.StringReader;
using IOException = System.IO.IOException;
using InputStream = System.IO.Stream;
using FileStream = System.IO.FileStream;
using SecException = System.Security.SecurityException;
using Point = System.Drawing.Point;
using MD5 = System.Security.Cryptography.MD5;
using SHA1Managed = System.Security.Cryptography.SHA1Managed;
using Java = com.almevan.compatibility.java;
using com.almevan.compatibility.java;

namespace com.almevan.mobile {
	/// <summary>
	/// EcUtil class
	/// </summary>
	public class EcUtil {

		#region Constructors - public

		/// <summary>
		/// Constructor
		/// </summary>
		private EcUtil() {
			return;
		}

		#endregion

		#region Methods - public

		/// <summary>
		/// Wrapper for String.Split
		/// </summary>
		/// <returns>String[]</returns>
		public static String[] sSplit(String input, String delimiter) {
			// A null or blank input gives an empty array. Each char of delimiter is a separate
			// separator, not a multi-char token.
			if (input == null || input.length() == 0) {
				return new String[0];
			}
			
			return input.Split(delimiter.ToCharArray());
		}

		/// <summary>
		/// Binary search for a value in an array of integers, and returns the index of the value.
		/// <br/> If the key is not found, then it returns -((1-1) + (1)), the negative of (the
		/// array index of the first value greater than the key, + 1).
		/// <br/> The array must be sorted (low to high) for the return value to be correct.
		/// @param a the array of integers
		/// @param fromIndex the index of the first element (inclusive) to be searched
		/// @param toIndex the index of the last element (exclusive) to be searched
		/// @param searchVal the key
		/// @return the value's negative array index. If the key is not found, the negative of
		/// ((the array index of the first value greater than the key) + 1).
		/// @throws IllegalArgumentException if fromIndex > toIndex
		/// @throws ArrayIndexOutOfBoundsException if fromIndex < 0 or toIndex > a.length
		/// </summary>
		/// <param name="a"></param>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param>
		/// <param name="searchVal"></param>
		/// <returns></returns>
		public static int binarySearch(int[] a, int fromIndex, int toIndex, int searchVal) {
			checkBounds(arrayLength(a), fromIndex, toIndex);
			int low = fromIndex;
			int high = toIndex - 1;

			while (low <= high) {
				// Written as low + half the gap so that low + high cannot overflow int on large
				// ranges.
				int mid = low + (high - low) / 2;
				if (a[mid] < searchVal) {
					// Guess in upper half
					low = mid + 1;
				} else if (a[mid] > searchVal) {
					// Guess in lower half
					high = mid - 1;
				} else {
					return mid;
				}
			}
			// Not found: low is now where the key would be inserted. For example, searching 25 in
			// {10,20,30} ends with low=2 and returns -3. The result is always negative here, so a
			// found index (0 or more) is never confused with a miss.
			return -(low + 1);
		}

		/// <summary>
		/// Binary search for a value in an array of RIMArrayCompObj.Comparable, and returns the index of the value.
		/// <br/> If the key is not found, then it returns -((1-1) + (1)), the negative of (the
		/// array index of the first value greater than the key, + 1).
		/// <br/> The array must be sorted, using compareTo() as the comparator.
		/// (The key is the argument to compareTo().)
		/// (The results when they are not -- and therefore an exception is there -- cannot be predicted.)
		/// @param a the array of RIMArrayCompObj.Comparable objects
		/// @param fromIndex the index of the first element (inclusive) to be searched
		/// @param toIndex the index of the last element (exclusive) to be searched
		/// @param obj the key
		/// @return the value's negative array index. If the key is not found, the negative of
		/// ((the array index of the first value greater than the key) + 1).
		/// @throws IllegalArgumentException if fromIndex > toIndex
		/// @throws ArrayIndexOutOfBoundsException if fromIndex < 0 or toIndex > a.length
		/// </summary>
		/// <param name="a"></param>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static int binarySearch(Comparable[] a, int fromIndex, int toIndex, object obj) {
			checkBounds(arrayLength(a), fromIndex, toIndex);
			int low = fromIndex;
			int high = toIndex - 1;

			while (low <= high) {
				int mid = low + (high - low) / 2;
				Comparable midObj = a[mid];
				// The element is the receiver and the key is the argument, so the array order must
				// match the element's compareTo.
				int cmp = midObj.compareTo(obj);
				if (cmp < 0) {
					// Guess in upper half
					low = mid + 1;
				} else if (cmp > 0) {
					// Guess in lower half
					high = mid - 1;
				} else {
					return mid;
				}
			}
			// Same encoding as the int version: -(insertion index + 1), always negative when the
			// key is absent.
			return -(low + 1);
		}

		/// <summary>
		/// Binary search for a value in a RIMArrayCompObj.Vector of Comparables, and returns the index of the value.
		/// <br/> If the key is not found, then it returns -((1-1) + (1)), the negative of (the
		/// array index of the first value greater than the key, + 1).
		/// <br/> The array must be sorted, using compareTo() as the comparator.
		/// (The key is the argument to compareTo().)
		/// (The results when they are not -- and therefore an exception is there -- cannot be predicted.)
		/// @param a the array of RIMArrayCompObj.Comparable objects
		/// @param fromIndex the index of the first element (inclusive) to be searched
		/// @param toIndex the index of the last element (exclusive) to be searched
		/// @param obj the key
		/// @return the value's negative array index. If the key is not found, the negative of
		/// ((the array index of the first value greater than the key) + 1).
		/// @throws IllegalArgumentException if fromIndex > toIndex
		/// @throws ArrayIndexOutOfBoundsException if fromIndex < 0 or toIndex > a.length
		/// </summary>
		/// <param name="v"></param>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static int binarySearch(Java.Vector v, int fromIndex, int toIndex, object obj) {
			checkBounds(v.size(), fromIndex, toIndex);
			int low = fromIndex;
			int high = toIndex - 1;

			while (low <= high) {
				int mid = low + (high - low) / 2;
				// Every element in the searched range must implement Comparable, or this cast
				// throws.
				Comparable midObj = (Comparable)v.elementAt(mid);
				int cmp = midObj.compareTo(obj);
				if (cmp < 0) {
					// Guess in upper half
					low = mid + 1;
				} else if (cmp > 0) {
					// Guess in lower half
					high = mid - 1;
				} else {
					return mid;
				}
			}
			// Same encoding as the int version: -(insertion index + 1), always negative when the
			// key is absent.
			return -(low + 1);
		}

		/// <summary>
		/// Validates a half-open range [fromIndex, toIndex). An empty range (from == to) passes,
		/// and the search then returns -(fromIndex + 1).
		/// </summary>
		public static void checkBounds(int length, int fromIndex, int toIndex) {
			if (fromIndex > toIndex) {
				throw new Java.IllegalArgumentException("fromIndex (" + fromIndex + ") > toIndex (" + toIndex + ")");
			}
			if (fromIndex < 0) {
				throw new Java.ArrayIndexOutOfBoundsException(fromIndex);
			}
			if (toIndex > length) {
				throw new Java.ArrayIndexOutOfBoundsException(toIndex);
			}
		}
		
		public static Type getClass(Object obj) {
			return obj.GetType();
		}

		/// <summary>
		/// Tells, whether the <code>obj</code> object provided is of type <code>cls</code>.
		/// <br/><b>Non-strict version:</b> If the <code>obj</code> argument is <b><code>null</code></b>, a "good enough" value will be returned.
		/// @param       cls    A <code>Class</code>, <u>not <code>null</code></u>.
		/// @param       obj    An Object, can be <code>null</code>.
		/// @return      <code>true</code>, if the <code>obj</code> argument is "instance of" the <code>cls</code> class,
		/// <br/> if OR ONLY IF the <code>obj</code> argument is <b><code>null</code></b>,
		/// <br/>                            <code>false</code> otherwise.
		/// @throws IllegalArgumentException in the case where <code>cls</code> is <code>null</code>.
		/// </summary>
		/// /// <param name="obj"></param>
		/// <param name="cls"></param>
		/// <returns></returns>
		public static bool isInstanceOf(Type cls, Object obj) {
			return isInstanceOf(cls, obj, false);
		}

		/// <summary>
		/// Tells, whether the <code>obj</code> object provided is of type <code>cls</code>.
		/// <br/><b>Strict version:</  b> If the <code>obj</code> argument is <b><code>null</code></b>, an exception
		/// will be thrown if <code>bStrict==true</code>, or else a "good enough" value will be returned.
		/// @param       cls    A <code>RIMArrayCompObj.Class</code>, <u>not<code>null</code></u>.
		/// @param       obj    An Object, can be <code>null</code>.
		/// @return      <code>true</code>, if the <code>obj</code> argument is "instance of" the <code>cls</code> class,
		/// <br/> if OR ONLY IF the <code>obj</code> argument is <b><code>null</code></b>,
		/// <br/>                            <code>false</code> otherwise.
		/// @throws IllegalArgumentException in the case where <code>cls</code> is <code>null</code>;
		/// <br/>                           in the case where <code>obj</code> is <code>null</code> and <code>bStrict==true</code>.
		/// </summary>
		/// <param name="cls"></param>
		/// <param name="obj"></param>
		/// <param name="bStrict"></param>
		/// <returns></returns>
		public static bool isInstanceOf(Type cls, Object obj, bool bStrict) {
			bool bRV = false;
			// A null obj gives false without checking cls, unless bStrict is set, in which case it
			// throws.
			if (obj == null) {
				if (bStrict) {
					throw new Java.IllegalArgumentException("obj argument is null");
				}
			} else {
				if (cls == null) {
					throw new Java.IllegalArgumentException("cls argument is null");
				}
				bRV = cls.IsInstanceOfType(obj);
			}
			return bRV;
		}

		/// <summary>
		/// Tells, whether the cls class implements the intrface interface.
		/// @param cls            A <code>RIMArrayCompObj.Class</code>.
		/// @param interfac       A <code>java.lang.Class.Class</code>, that represents an interface type.
		/// @throws IllegalArgumentException if <code>cls</code> is <code>null</code> or if <code>intrface is</code> not an interface.
		/// @return <code>true</code> if the <code>cls</code> class implements the <code>intrface</code> interface,
		/// <br/> <code>false</code> otherwise.
		/// </summary>
		/// <param name="cls"></param>
		/// <param name="intrface"></param>
		/// <returns></returns>
		public static bool classImplementsInterface(Type cls, Type intrface) {
			bool bRV  = false;
			if (cls == null) {
				throw new Java.IllegalArgumentException("cls argument is null");
			}
			if (intrface == null) {
				throw new Java.IllegalArgumentException("intrface argument is null");
			}
			// intrface must be an interface type; a class type is rejected rather than answered.
			if (!intrface.isInterface()) {
				throw new Java.IllegalArgumentException("intrface argument is not an interface");
			}
			if (intrface.isAssignableFrom(cls)) {
				bRV = true;
			}
			return bRV;
		}

		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <returns>String</returns>
		public static String debugTime() {
			return debugTime(currentTimeMillis(), false, false, false);
		}

		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <param name="when"></param>
		/// <returns>String</returns>
		public static String debugTime(long when) {
			return debugTime(when, false, false, false);
		}
		
		public static String debugTime(long when, bool bIncludeEpoch) {
			String rV = debugTime(when, false, false, false);
			if (bIncludeEpoch) {
				rV = rV + " (" + when + ")";
			}
			return rV;
		}
		
		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <param name="when"></param>
		/// <returns>String</returns>
		public static String debugTime(Java.Date when) {
			return debugTime(when, false, false, false);
		}

		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <returns>String</returns>
		public static String debugTime(bool bVerbose) {
			return debugTime(currentTimeMillis(), bVerbose, bVerbose, bVerbose);
		}

		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <returns>String</returns>
		public static String debugTime(bool bIncludeDate, bool bIncludeThreadID, bool bAppendColon) {
			return debugTime(currentTimeMillis(), bIncludeDate, bIncludeThreadID, bAppendColon);
		}
		
		/// <summary>
		/// Debug methods.
		/// </summary>
		/// <param name="when"></param>
		/// <returns>String</returns>
		public static String debugTime(Java.Date when, bool bIncludeDate, bool bIncludeThreadID, bool bAppendColon) {
			StringBuilder t = new StringBuilder(256);
			t.append(when.ToString(bIncludeDate ? "yyyy-MM-dd HH:mm:ss.fff" : "HH:mm:ss.fff"));

			if (bIncludeThreadID) {
				t.append(": threadID=");
				t.append(getThreadIdAndName());
			}
			
			if (bAppendColon) {
				t.append(": ");
			}

			return t.toString();
		}

		public static String debugTime(long when, bool bIncludeDate, bool bIncludeThreadID, bool bAppendColon) {
			StringBuilder t = new StringBuilder(256);
			Java.Date d = new Java.Date(when);
			t.append(d.ToString(bIncludeDate ? "yyyy-MM-dd HH:mm:ss.fff" : "HH:mm:ss.fff"));

			if (bIncludeThreadID) {
				t.append(": threadID=");
				t.append(getThreadIdAndName());
			}
			
			if (bAppendColon) {
				t.append(": ");
			}

			return t.toString();
		}
		
		public static bool isToday(Java.Date d) {
			// Compares the formatted local dates ("MM/dd/yyyy") of the value and of now; null is
			// never today.
			return d != null && EcUtil.getDateStr(d).Equals(EcUtil.getDateStr(new Java.Date()));
		}

    /// <summary>
    /// Parse a date and time string e.g. "1/3/2018 1:20:34 PM"
    /// </summary>
		public static Java.Date parseDateTimeStr(string dateTimeStr) {
			Java.Date d = null;
			if (dateTimeStr != null
			&& dateTimeStr.trim().length() > 0) {
				try {
          // DateTime.Parse follows the device's current culture, so day/month order depends on
          // regional settings. A parse failure gives null rather than throwing.
          d = new Java.Date(DateTime.Parse(dateTimeStr));
				} catch (Exception e) {
					e.printStackTrace();
					d = null;
				}
			}
			return d;
		}
		
		public static String getDateTimeStr(long milliseconds) {
			return getDateTimeStr(milliseconds, false, true, false);
		}
		
		public static String getDateTimeStr(long milliseconds, bool bIncludeSeconds) {
			return getDateTimeStr(milliseconds, bIncludeSeconds, true, false);
		}
		
		public static String getDateTimeStr(long milliseconds, bool bIncludeSeconds, bool bWithLeadingZeros) {
			return getDateTimeStr(milliseconds, bIncludeSeconds, bWithLeadingZeros, false);
		}
				
		public static String getDateTimeStr(long milliseconds, bool bIncludeSeconds, bool bWithLeadingZeros, bool bUTC) {
			return getDateTimeStr(new Java.Date(milliseconds), bIncludeSeconds, bWithLeadingZeros, bUTC);
		}
				
		public static String getDateTimeStr(Java.Date date) {
			return getDateTimeStr(date, false, true, false);
		}
		
		public static String getDateTimeStr(Java.Date date, bool bIncludeSeconds) {
			return getDateTimeStr(date, bIncludeSeconds, true, false);
		}
		
		public static String getDateTimeStr(Java.Date date, bool bIncludeSeconds, bool bWithLeadingZeros) {
			return getDateTimeStr(date, bIncludeSeconds, bWithLeadingZeros, false);
		}

		public static String getDateTimeStr(Java.Date date, bool bIncludeSeconds, bool bWithLeadingZeros, bool bUTC) {
			return getDateStr(date, bWithLeadingZeros, bUTC) + " " + getTimeStr(date, bIncludeSeconds, bWithLeadingZeros, bUTC);
		}

		/// <summary>
		/// Gets the Date and Time string for a DateTime in 24 hour format.
		/// E.g., 7/11/2010 14:20:00
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getDateTimeStr(DateTime dateTime) {
			return getDateTimeStr(dateTime, false, true);
		}

		/// <summary>
		/// Gets the Date and Time string for a DateTime in 24 hour format.
		/// E.g., 7/11/2010 14:20:00
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getDateTimeStr(DateTime dateTime, bool bIncludeSeconds) {
			return getDateTimeStr(dateTime, bIncludeSeconds, true);
		}

		/// <summary>
		/// Gets the Date and Time string for a DateTime in 24 hour format: e.g., 07/11/2010 14:20:00.
		/// @param DateTime dateTime Date and Time data.
		/// @param bIncludeSeconds bool Whether to include seconds in the return string.
		/// @param bWithLeadingZeros bool Whether to have leading zeros in the date string, e.g., 07/01/2010 rather than 7/1/2010.
		/// @return String Return the formatted Date and Time string.
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getDateTimeStr(DateTime dateTime, bool bIncludeSeconds, bool bWithLeadingZeros) {
			string rV = null;

			string dateFormat = bWithLeadingZeros ? "MM/dd/yyyy HH:mm" : "M/d/yyyy H:mm";
			if (bIncludeSeconds) {
				dateFormat = dateFormat + ":ss";
			}
			
			// A UTC value is shown in device local time; Local and Unspecified values are
			// formatted as given.
			rV = ( (dateTime.Kind == DateTimeKind.Utc) ? dateTime.ToLocalTime() : dateTime ).ToString(dateFormat);
			

			return rV;
		}
		
		//------------------------------------------------

		/// <summary>
		/// Get date string in 24 hour format.
		/// @param dateTime DateTime DateTime data.
		/// @return String Return formatted string of date. 
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getDateStr(DateTime dateTime) {
			// Use default bWithLeadingZeros==true
			return getDateStr(dateTime, true);
		}

		/// <summary>
		/// Get date string in 24 hour format.
		/// @param DateTime dateTime Date and time data.
		/// @param bWithLeadingZeros bool Whether to include leading zeros in string, e.g., 07/01/2010 rather than 7/1/2010.
		/// @return String Return formatted string of date.
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getDateStr(DateTime dateTime, bool bWithLeadingZeros) {
			String rV = null;
			
			// Create local date.
			DateTime dtLocal = (dateTime.Kind == DateTimeKind.Utc) ? dateTime.ToLocalTime() : dateTime; 
			rV = dtLocal.ToString(bWithLeadingZeros ? "MM/dd/yyyy" : "M/d/yyyy");
			
			return rV;
		}

		/// <summary>
		/// Get time string in 24 hour format.
		/// @param datetime DateTime Date and time data.
		/// @return String Return formatted string of hour and minite.
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getTimeStr(DateTime dateTime) {
			// Use default bWithLeadingZeros=true
			return getTimeStr(dateTime, true);
		}

		/// <summary>
		/// Get time string in 24 hour format.
		/// @param datetime DateTime Date and time data.
		/// @param bWithLeadingZeros bool Whether to include leading zeros in string, e.g., 07:01 rather than 7:1.
		/// @return String Return formatted string of hour and minite.
		/// <br/>Note that elsewhere DateTime is refered to as Java.Date, java.util.Date for Java Mobile. 
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>String</returns>
		public static String getTimeStr(DateTime dateTime, bool bWithLeadingZero) {
			String rV = null;
			
			// Create local date.
			rV = ( (dateTime.Kind == DateTimeKind.Utc) ? dateTime.ToLocalTime() : dateTime ).ToString(bWithLeadingZero ? "HH:mm" : "H:mm");
			
			return rV;
		}
		
		//-----------------------------
		
		public static String getDateStr() {
			// Use default bWithLeadingZeros==true, bUTC=false
			return getDateStr(new Java.Date());
		}
		
		public static String getDateStr(Java.Date date) {
			// Use default bWithLeadingZeros==true, bUTC=false
			return getDateStr(date, true, false);
		}
		
		/// <summary>
		/// Get date string in 24 hour format.
		/// @param date Date Date and time data.
		/// @param bWithLeadingZeros bool Whether to include leading zeros in the date string, e.g., 07/01/2010 rather than 7/1/2010.
		/// @return String Return formatted string of date.
		/// </summary>
		/// <param name="date"></param>
		/// <param name="bWithLeadingZeros"></param>
		/// <returns></returns>
		public static String getDateStr(Java.Date date, bool bWithLeadingZeros) {
			// Use default bUTC=false
			return getDateStr(date, bWithLeadingZeros, false);
		}

		public static String getDateStr(Java.Date date, bool bWithLeadingZeros, bool bUTC) {
			String str = null;
			if (date != null) {
				// With bUTC, the date shown is the UTC date, which can differ from the local date
				// near midnight.
				if (bUTC) {
				  DateTime dt = date.getDateTime();
					DateTime utc = dt.ToUniversalTime();
					str = utc.ToString(bWithLeadingZeros ? "MM/dd/yyyy" : "M/d/yyyy");
				} else {
					str = date.ToString(bWithLeadingZeros ? "MM/dd/yyyy" : "M/d/yyyy");
				}
			}
			return str;
		}

		/// <summary>
		/// Get time string in 24 hour format.
		/// @param date Date Date and time data.
		/// @return String Return formatted string of hour and minite. 
		/// </summary>

		/// <param name="date"></param>
		/// <param name="bWithLeadingZero"></param>
		/// <returns></returns>
		public static String getTimeStr() {
			// Use default bIncludeSeconds==false, bWithLeadingZeros==true, bUTC==false
			return getTimeStr(new Java.Date(), false, true, false);
		}

		public static String getTimeStr(bool bIncludeSeconds) {
			// Use default bWithLeadingZeros==true, bUTC==false
			return getTimeStr(new Java.Date(), bIncludeSeconds, true, false);
		}

		public static String getTimeStr(Java.Date date) {
			// Use default bIncludeSeconds==false, bWithLeadingZeros==true, bUTC==false
			return getTimeStr(date, false, true, false);
		}
		
		public static String getTimeStr(Java.Date date, bool bIncludeSeconds) {
			// Use default bWithLeadingZeros==true, bUTC==false
			return getTimeStr(date, bIncludeSeconds, true, false);
		}
		
		/// <summary>
		/// Get time string in 24 hour format.
		/// @param date Date Date and time data.
		/// @param bIncludeSeconds bool Whether to include seconds in time string, e.g., 15:32:05 rather than 15:32.
		/// @param bWithLeadingZeros bool Whether to include leading zeros in the date string, e.g., 07:01 rather than 7:1.
		/// @return String Return formatted string of hour and minite. 
		/// </summary>
		/// <param name="date"></param>
		/// <param name="bIncludeSeconds"></param>
		/// <param name="bWithLeadingZero"></param>
		/// <returns></returns>
		public static String getTimeStr(Java.Date date, bool bIncludeSeconds, bool bWithLeadingZero) {
			return getTimeStr(date, bIncludeSeconds, bWithLeadingZero, false);
		}

		public static String getTimeStr(Java.Date date, bool bIncludeSeconds, bool bWithLeadingZero, bool bUTC) {
			string str = null;
			if (date != null) {
				string format = bWithLeadingZero ? "HH:mm" : "H:mm";
				
				if (bIncludeSeconds) {
					format = format + ":ss";
				}
				
				// With bUTC, the time is shown in UTC rather than device local time.
				if (bUTC) {
					DateTime dt = date.getDateTime();
					str = dt.ToUniversalTime().ToString(format);
				} else {
					str = date.ToString(format);
				}
			}
			return str;
		}
		
		//--------------------------

		public static String YYMMDDhhmm(Java.Date date, bool bIncludeSeconds) {
			string str = null;
			if (date != null) {
				if (bIncludeSeconds) {
					str = date.ToString("yyMMddHHmmss");
				} else {
					str = date.ToString("yyMMddHHmm");
				}
			}
			return str;
		}

		public static String MMDD(String dt) {
			String rV = "";
			if (!isNullEmpty(dt)) {
				String month = "";
				String day = "";
				// The input is expected to be month first, such as "3/7/2019", which gives
				// "03/07". Without a '/', the result is "/".
				int firstSlash = dt.IndexOf("/");
				if (firstSlash > 0) {
					month = dt.Substring(0, firstSlash);
					if (month.length() == 1) {
						month = "0" + month;
					}
					int secondSlash = dt.IndexOf("/", firstSlash + 1);
					if (secondSlash > 0) {
						day = dt.substring(firstSlash + 1, secondSlash);
						if (day.length() == 1) {
							day = "0" + day;
						}
					}
				}
				rV = month + "/" + day;
			}
			return rV;
		}

		/// <summary>
		/// dt must not be null. For example, "1/3/2018 1:20" gives "01/03 01:20". Parts that are
		/// not found stay empty, such as "/ :".
		/// </summary>
		public static String MMDDHHNN(String dt) {
			String rV = "";
			String month = "";
			String day = "";
			String hr = "";
			String min = "";
			int firstSlash = dt.IndexOf("/");
			if (firstSlash > 0) {
				month = dt.Substring(0, firstSlash);
				if (month.length() == 1) {
					month = "0" + month;
				}
				int secondSlash = dt.IndexOf("/", firstSlash + 1);
				if (secondSlash > 0) {
					day = dt.substring(firstSlash + 1, secondSlash);
					if (day.length() == 1) {
						day = "0" + day;
					}
				}
				int space = dt.IndexOf(" ", secondSlash + 1);
				if (space > 0) {
					int colon = dt.IndexOf(":", space + 1);
					if (colon > 0) {
						hr = dt.substring(space + 1, colon);
						if (hr.length() == 1) {
							hr = "0" + hr;
						}
						// Everything after the ':' is taken as minutes, so "1:20:34" yields
						// minutes "20:34".
						min = dt.Substring(colon + 1);
						if (min.length() == 1) {
							min = "0" + min;
						}
					}
				}
			}
			return month + "/" + day + " " + hr + ":" + min;
		}
		
		public static Java.Date addYears(Java.Date fromDate, int years) {
			Java.Date d = null;
			try {
				// A null fromDate counts from now. An overflowing year gives null instead of
				// throwing.
				if( fromDate == null ) fromDate = new Java.Date();
				d = new Java.Date(fromDate.getDateTime().AddYears(years));
			} catch (Exception e) {
				e.printStackTrace();
				d = null;
			}
			return d;
		}

		public static bool parseBoolean(String s) {
			return bool.Parse(s);
		}

		public static float parseNumber(String s) {
			// NaN signals blank or unparseable input, so check the result with isNaN.
			float rV = float.NaN;
			if (s != null
			&& s.trim().length() > 0) {
				try {
					rV = Java.Float.parseFloat(s);
				}
				catch (NumberFormatException nfe) {
					nfe.printStackTrace();
				} // catch
			} // if
			return rV;
		}

		public static String parsePhoneNumber(String phoneStr) {
			StringBuilder sb = null;
			if (!isNullEmpty(phoneStr)) {
				sb = new StringBuilder(phoneStr.length());
				char[] ch = phoneStr.toCharArray();
				int N = ch.Length;
				bool breakOut = false;
				// Scanning stops at the first character not listed below, so the digits after it
				// are lost. For example, "(555) 123-4567 x89" gives "5551234567".
				for(int n=0; !breakOut && n<N; n++) {
					switch(ch[n]) {
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
							sb.append(ch[n]);
						break;
						
						case '\t':
						case ' ':
						case '(':
						case ')':
						case '-':
						case '.':
						case '[':
						case ']':
						break; // OK to leave open
					
						default:
							// Don't continue to process
							breakOut = true;
						break;
					}
				} // end for
			}
			if (sb != null) {
				return sb.toString();
			}
			// Null, blank input, or input that starts with a character outside the list all give
			// an empty string rather than null.
			return "";
		}

		/// <summary>
		/// For now this is only used to get a URI for attachments 
		/// such as files on the SD card with media extensions 
		/// (so the phone can resolve out the media type and play
		/// it with the appropriate media player, ...)
		/// </summary>
		/// <param name="filepath">
		/// A <see cref="System.String"/>
		/// </param>
		/// <param name/>
		/// <returns>
		/// A <see cref="System.Uri"/> representing the file URI for this attachment
		/// </returns>
		public static Uri getFileURI(String filepath, bool bIsBase64Encoded) {
			Uri uri = null;
			if (!isNullEmpty(filepath)) {
				try {
					// We need to specify that the currentEncoding of the data is base64 so it knows how how to copy it
					// and we need to specify we want to convert the data to base64 in the targetEncoding, 
					// so it gets converted to base64
					uri = new Uri("file://" + filepath + "?targetEncoding=base64&currentEncoding=" + (bIsBase64Encoded ? "base64" : "none"));
				} catch(Exception e) {
					e.printStackTrace();
					uri = null;
				}
			}
			return uri;
		}

		/// <summary>
		/// A String that translates "dangerous" chars to their "%x" escaped form.
		/// @param String s - Original String
		/// @return a String instance with the chars in s that would be "dangerous" in a URL string escaped with the "%x" 
		///         escaped form, e.g., %20 for ' ' (an ASCII space).
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static String escapeURI(String s) {
			return Uri.EscapeDataString(s);

		}

		/// <summary>
		/// A String with all "%x" escaped forms in s converted to their real chars.
		/// @param String s - Original String
		/// @return a String instance with all the "%x" escaped forms in s converted to their real chars.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static String unescapeURI(String s) {
			return Uri.UnescapeDataString(s);
		}

		/// <summary>
		/// Calls MobileEncode with bConvertNewlines set when the server version is at least 1906170000 or is unknown (0).
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
		public static String MobileEncode(string s) {
			// When the server version is 0 (unknown), newline conversion is assumed to be
			// supported, the same as for versions at or above the threshold.
			long serverVersion = ApplicationData.app.getData().ServerVersion;
			return MobileEncode(s, serverVersion >= 1906170000L || serverVersion == 0L);
		}

		/// <summary>
		/// This method is used to escape the new\[\r\n] character to \n since we need \n to delimit 
		/// fields and hence we cannot use \r\n as newline.
		/// </summary>
		/// <returns>A <see cref="System.String"/>
		/// </returns>
		/// <param name="s">A <see cref="System.String"/>
		/// </param>
		public static String MobileEncode(String s, bool bConvertNewlines) {
			// Swaps characters that have special meaning on the dispatch link for control codes 1
			// to 5, and optionally 6 for '\n'. The input must not already contain these codes, or
			// MobileDecode turns them into the visible characters.
			if (s != null) {
				s = s.Replace('!', '\x01');
				s = s.Replace('~', '\x02');
				s = s.Replace('^', '\x03');
				s = s.Replace('+', '\x04');
				s = s.Replace('|', '\x05');
				// '\n' delimits fields, so a newline inside a value has to be hidden as code 6 for
				// it to survive.
				if (bConvertNewlines) {
					s = s.Replace('\n', '\x06'); // 6 is for converting new lines introduced by android
				}
			}
			return s;
		} /* MobileEncode */

		public static String MobileDecode(String s)
		{
			if (s != null) {
				s = s.Replace('\x01', '!');
				s = s.Replace('\x02', '~');
				s = s.Replace('\x03', '^');
				s = s.Replace('\x04', '+');
				s = s.Replace('\x05', '|');
				// This runs regardless of whether the encoder converted newlines, so a code 6 in
				// any received text becomes '\n'.
				s = s.Replace('\x06', '\n'); // restore new line back
			}
			return s;
		} /* MobileDecode */
    
		/// <summary>
		/// The MD5 sum of a string.
		/// </summary>
		/// <returns>String</returns>
		public static String md5sum(String s, bool bUseASCIIEncoding) {
			return getHashString(s, bUseASCIIEncoding, HASH_MD5);
		} /* md5sum */
		
		/// <summary>
		/// The MD5 sum of a file.
		/// </summary>
		/// <returns>String</returns>
		public static String md5sum(IFile file)	{
			return getHashString(file, HASH_MD5);
		} /* md5sum */

    /// <summary>
    /// The MD5 sum for a quick check for consistency.
    /// </summary>
    /// <param name="inputStream"></param>
    /// <returns></returns>
		public static String md5sum(InputStream inputStream) {
			return getHashString(inputStream, HASH_MD5);
		} /* md5sum */
		
		/// <summary>
		/// The SHA-1 sum of a string.
		/// </summary>
		/// <returns>String</returns>
		public static String sha1sum(String s, bool bUseASCIIEncoding) {
			return getHashString(s, bUseASCIIEncoding, HASH_SHA1);
		} /* sha1sum */
		
		/// <summary>
		/// The SHA-1 sum of a file.
		/// </summary>
		/// <returns>String</returns>
		public static String sha1sum(IFile file) {
			return getHashString(file, HASH_SHA1);
		} /* sha1sum */		

    /// <summary>
    /// The SHA-1 sum for a quick check for consistency.
    /// </summary>
    /// <param name="inputStream"></param>
    /// <returns></returns>
		public static String sha1sum(InputStream inputStream) {
			return getHashString(inputStream, HASH_SHA1);
		} /* sha1sum */
		
		/// <summary>
		/// Returns the SHA-256 sum of a string.
		/// </summary>
		/// <returns>String</returns>
		public static String sha256sum(String s, bool bUseASCIIEncoding) {
			return getHashString(s, bUseASCIIEncoding, HASH_SHA256);
		} /* sha256sum */
		
		/// <summary>
		/// Returns the SHA-256 sum of a file.
		/// </summary>
		/// <returns>String</returns>
		public static String sha256sum(IFile file) {
			return getHashString(file, HASH_SHA256);
		} /* sha256sum */

		public static String sha256sum(InputStream inputStream) {
			return getHashString(inputStream, HASH_SHA256);
		} /* sha256sum */
		
		public static String getHashString(String s, bool bUseASCIIEncoding, String hashAlgorithm) {
			String rV = null;
			// Null or blank text gives null rather than the hash of an empty input.
			if (!isNullEmpty(s)) {
				InputStream inputStream = null;
				try {
					// The same text hashes differently under ASCII and Unicode (UTF-16) bytes, so
					// both ends must use the same flag. Non-ASCII characters are not preserved in
					// ASCII mode.
					Encoding charset = bUseASCIIEncoding ? Encoding.GetEncoding("US-ASCII") : Encoding.Unicode;
					byte[] sbytes = charset.GetBytes(s);
					inputStream = new ByteArrayOutputStream (sbytes, false);
					if (inputStream != null) {
						rV = getHashString(inputStream, hashAlgorithm);
					}
				} catch (Exception e) {
					e.printStackTrace();
				} finally {
					if (inputStream != null) {
						try {
							inputStream.close();
						} catch (Exception e) {
							e.printStackTrace();
						}
					}
				}
			}
      return rV;
    } /* getHashString */
		    
		public static String getHashString(IFile file, String hashAlgorithm) {
			String rV = null;
			// A missing file gives null, the same as a failed read.
			if (file != null && file.exists()) {
				FileStream inputStream = null;
				try {
					inputStream = file.getInputStream();
					rV = getHashString(inputStream, hashAlgorithm);
				} catch (Exception e) {
					e.printStackTrace();
				} finally {
					if (inputStream != null) {
						try {
							inputStream.close();
						} catch (Exception e) {
							e.printStackTrace();
						}
					}
				}
			}
			return rV;
    } /* getHashString */
		
		public static String getHashString(InputStream inputStream, String hashAlgorithm) {
			StringBuilder sb = null;
			try {
				byte[] b = getHashBytes(inputStream, hashAlgorithm);
				if (b != null) {
					sb = new StringBuilder();
					int n = b.Length;
					for (int i=0; i<n; i++) {
						// Two uppercase hex digits per byte, so an MD5 result is 32 chars and a
						// SHA-1 result is 40.
						sb.append(b[i].ToString("X2"));
					}
				}
			} catch (Exception e) {
				e.printStackTrace();
				sb = null;
			}
			return sb == null ? null : sb.toString();
		}
		
		/// <summary>
		/// Get the byte hash for an InputStream using the MD5, SHA-1 or SHA-256
		/// algorithem? If any of these is found within the hashAlgotithm
		/// argument then that algorithm will be choosen.
		/// </summary>
		/// <param name/>
		/// <returns>
		/// A <see cref="System.Byte[]"/>
		/// </returns>
		public static byte[] getHashBytes(InputStream inputStream, String hashAlgorithm) {
			byte[] hash = null;
			// Hashing reads the stream from its current position to its end, and the stream is
			// left at the end.
			if (inputStream.CanRead) {
				if (HASH_MD5.equalsIgnoreCase(hashAlgorithm)) {
					using (MD5 md5 = MD5.Create()) {
						hash = md5.ComputeHash(inputStream);
					}
				} else if (HASH_SHA1.equalsIgnoreCase(hashAlgorithm)) {
					using (SHA1Managed sha1 = new SHA1Managed()) {
						sha1.Initialize();
						hash = sha1.ComputeHash(inputStream);
					}
				} else if (HASH_SHA256.equalsIgnoreCase(hashAlgorithm)) {
					// SHA-256 always throws here; the string, file and stream helpers catch the
					// exception, and their result is null.
					throw new NotSupportedException("SHA256 is not supported on Windows Mobile");
				}
			}
			// An unrecognised algorithm name or an unreadable stream gives null.
			return hash;
		}

		public static String stringToAscii(String s) {
			return stringToAscii(s, false);
		}
		
		public static String stringToAscii(String s, bool bInsertPlaceholder) {
			// s must not be null; there is no null check before length() is called.
			StringBuilder sb = new StringBuilder(s.length());
			char[] chars = s.toCharArray();
			int N = chars.Length;
			for (int i=0; i<N; i++) {
				switch (chars[i]) {
					case '\t':
					case '\n':
					case '\r':
							sb.append(chars[i]);
					break;
					
					case '\x0':
						// A NUL in the last position is always dropped, even when placeholders are
						// requested, so a trailing terminator leaves no '?'.
						if( bInsertPlaceholder && i!=N-1 ) {
							sb.append('?');
						}
					break;
						 	
				  default:
						// Keeps the printable ASCII range ' ' to '~'. Anything else is dropped, or
						// replaced with '?' when bInsertPlaceholder is set.
						if (' ' <= chars[i] && chars[i] <= '~') {
							sb.append(chars[i]);
						} else if (bInsertPlaceholder) {
							sb.append('?');
						}						
					break;
				}
			}
			return sb.toString();
		} // stringToAscii

		//*******************************

		/// <summary>
		/// This method strips the ASCII control characters (below 0x20, and 0x7F) from the specified String
		/// and returns the revised string.  
		/// 
		/// NOTE: DO NOT CALL to strip \r\n\t chars because it is used on each line in the barcode.
		/// </summary>
		/// <param name="input">A <see cref="System.String"/>
		/// </param>
		/// <returns>A <see cref="System.String"/>
		/// </returns>
		public static String stripAsciiControlChars(String input) {
			StringBuilder sb = null;
			if (input != null) {
				char[] chars = new char[input.length()];
				input.getChars(0, input.length(), ref chars, 0);
				int n = chars.Length;
				sb = new StringBuilder(n);
				for (int i = 0; i < n; i++) {
					// strip control chars from the packet
					if (31 < chars[i] && chars[i] < 127) {
						sb.append(chars[i]);
					} else if (127 < chars[i]) {
						sb.append(chars[i]);
					} 
				} // end for
			} // end if
			if (sb == null) {
				return null;
			}
			return sb.toString();
		} /* stripAsciiControlChars */
		
		/// <summary>
		/// This method strips all chars with the value of parameter c from the specified String and returns the revised string.  
		/// </summary>
		/// <param name="input">A <see cref="System.String"/>
		/// </param>
		/// <param name="c">A <see cref="System.Char"/>
		/// </param>
		/// <returns>A <see cref="System.String"/>
		/// </returns>
		public static String stripAll(String input, char c) {
			StringBuilder sb = null;
			if(!isNullEmpty(input))
			{
				sb = new StringBuilder(input.length());
				char[] chars = input.toCharArray();
				int N = chars.Length;
				for (int i = 0; i < N; i++) {
					if (chars[i] != c) {
						sb.append(chars[i]);
					}
				}
			}
			// Null or blank input is returned unchanged, whitespace included.
			if (sb == null) {
				return input;
			}
			return sb.toString();
		}

		/// <summary>
		/// This method removes a trailing Postnet III barcode suffix (^) or Postnet I,II barcode suffix (\r\n). 
		/// </summary>
		/// <param name="barcodeData">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		public static String trimBarcodeSuffixes(String barcodeData) {
			String rV = barcodeData;
			if (rV != null) {
				int barcodeData_length = rV.length();
				if (barcodeData_length > 0) {
					// Only the final suffix is removed: "ABC\r\n" and "ABC^" both become "ABC".
					// When the last char is preceded by '\r', both chars are dropped, so "ABC\r^"
					// also becomes "ABC".
					switch(rV.charAt(barcodeData_length - 1)) {
						case '\n': // a new line/^ as the current last char
						case '\r': // a return char/^ as the current last char
						case '^':
							if (barcodeData_length >= 2 &&
									rV.charAt(barcodeData_length - 2) == '\r') {
								// This is a full newline combination of \r\n
								barcodeData_length--;
							}
							// Guards the single-char input "\r", "\n" or "^", which becomes the
							// empty string.
							if (barcodeData_length > 0) {
								rV = rV.Substring(0, barcodeData_length - 1);
							}
						break;
					}
				} // end if
			} // end if
			return rV;
		} /* trimBarcodeSuffixes */
    
    public static string padHex(int i) {
      string rV = Java.Integer.toHexString(i);
      // Pads to at least two hex digits: 10 gives "0a", and 255 gives "ff".
      if (rV.length() == 1) {
        rV = "0" + rV;
      }
      return rV;
    }

		/**
		 * Returns whether the specified string is null or empty after being trimmed.
		 */
		public static bool isNullEmpty(String s) {
			return s == null || s.trim().length() == 0;
		}
		
		public static String convertNull(String s) {
			return s == null ? "" : s;
		}

		public static String convertNullTrim(String s) {
			return s == null ? "" : s.trim();
		}

    public static String convertNewlineToCRLF(String s) {
      StringBuilder sb = null;
      if (s != null) {
        int newline = s.indexOf('\n');
        if (newline >= 0) {
          // s contains '\n's, and one or more of them is not preceeded by a
          // '\r', so we need to convert s to a string with '\r\n's instead.
          sb = new StringBuilder(s);
          // Starts at the first '\n'; nothing before it needs changing.
          for (int i = newline; i < sb.length(); i++) {
            char previousChar = (i > 0) ? sb.charAt(i - 1) : '\0';
            if (sb.charAt(i) == '\n' && previousChar != '\r') {
              // The post-increment moves i onto the '\n' that shifted right, so the loop does not
              // see the same '\n' again and insert a second '\r'. For example, "a\nb" becomes
              // "a\r\nb", and "a\r\nb" is left unchanged.
              sb.insert(i++, '\r');
            }
          }
        }
      }
      // When there is no '\n', the original string, including null, is returned unchanged.
      return sb == null ? s : sb.toString();
    }

    		/// <summary>
		/// Return the bit value (0 or 1) at the bit position for an integer.
		/// @param bitPosition Position counted from 1 for the least significant bit; 0 or less gives false.
		/// @param inFlag The integer.
		/// @return False means it's zero. True means it's one.
		/// </summary>
		/// <param name="bitPosition"></param>
		/// <param name="inFlag"></param>
		/// <returns></returns>
		public static bool isBitSetAtPosition(int bitPosition, int inFlag) {
			// Builds a one-bit mask; position 1 is the lowest bit, and 0 or less gives a mask of
			// 0, so the result is false. For example, position 3 gives mask 4, and 5 (binary 101)
			// has that bit set.
			int mask = bitPosition <= 0 ? 0 : 1;
			if (bitPosition > 1) {
				mask = mask << (bitPosition - 1);
			}
			return (inFlag & mask) != 0;
		}
		
		public static int intValue(String s) {
			return Java.Integer.parseInt(s);
		}
		
		public static String formatCurrency(float amount) {
			// Adding half a cent and then cutting to two decimals rounds to the nearest cent. For
			// example, 1.234 becomes 1.239, which gives "1.23", and 1.0 becomes "1.005", which
			// gives "1.00".
			String s = valueOf(amount + 0.005f); // round off
			int dp = s.indexOf(".");
			if (dp >= 0 && dp + 3 < s.length()) {
				s = s.Substring(0, dp + 3);
			} else {
				// Fewer than three chars after the point; the string overload pads to two
				// decimals.
				s = formatCurrency(s);
			}
			return s;
		} // formatCurrency

		public static String formatCurrency(String amount) {
		  if (amount != null && amount.trim().length() > 0) {
	  		int dp = amount.indexOf('.');
		  	// Pads to exactly two decimals: "5" becomes "5.00", "5." becomes "5.00" and "5.5"
		  	// becomes "5.50". Longer fractions are left as they are.
		  	if (dp == -1) {
	  			amount = amount + ".00";
		  	} else if (dp == amount.length() - 1) {
	  			amount = amount + "00";
		  	} else if (dp == amount.length() - 2) {
	  			amount = amount + "0";
		  	}
		  	// prefix the amount with 0 if it does not have digits to the left of
	  		// the decimal
  			if (dp == 0) {
	  			amount = "0" + amount;
		  	}
		  }
			return amount;
		} // formatCurrency
		
		/*
		 *  Compute the distance between two location.
		 */
		public static double getProximity(GPSFix gpsFix, double latitude, double longitude) {
			// NaN means no usable distance, either because there is no fix or because the fix was
			// rejected; callers must test with isNaN, because NaN compares false with every
			// number.
			double rV = double.NaN;
			if (gpsFix != null) {
				IGPS gps = Device.getDevice().getGPS();
				// A fix flagged as fake is used only when the device GPS allows fake locations;
				// otherwise the result stays NaN.
				if (!gpsFix.bIsFakeLocation || (gps != null && gps.allowFakeLocations())) {
					rV = getProximity(gpsFix.getLatitude(), gpsFix.getLongitude(), latitude, longitude);
				}
			}
			return rV;
		} /* getProximity */

		/**
		 *  This method computes the approximate distance in metres between two lat./longitudes
		 *  (Two points).
		 * @param latitude1
		 * @param longitude1
		 * @param latitude2
		 * @param longitude2
		 * @return
		 */
		public static double getProximity(double latitude1, double longitude1, double latitude2, double longitude2) {
			double rV = double.NaN;
			try {
				// NOTE: The smaller absolute latitude is taken when computing the scalar.
	
				// Check if the provided latitudes and longitudes are defined real numbers. If we got stupid
				// values (out of range) or undefined values (e.g., NaN) then don't set
				// the bogus result to rV (so it stays default at NaN).
				bool bCoordinatesValid = true;	// Default to true
	
				//
				// Check latitude1
				//
				if (Java.Double.isNaN(latitude1) || Java.Double.isInfinite(latitude1) || latitude1 < -90 || latitude1 > 90) {
					bCoordinatesValid = false;
				}
				
				//
				// Check longitude1
				//
				if (Java.Double.isNaN(longitude1) || Java.Double.isInfinite(longitude1) || longitude1 < -180 || longitude1 > 180) {
					bCoordinatesValid = false;
				}
	
				//
				// Check latitude2
				//
				if (Java.Double.isNaN(latitude2) || Java.Double.isInfinite(latitude2) || latitude2 < -90 || latitude2 > 90) {
					bCoordinatesValid = false;
				}
				
				//
				// Check longitude2
				//
				if (Java.Double.isNaN(longitude2) || Java.Double.isInfinite(longitude2) || longitude2 < -180 || longitude2 > 180) {
					bCoordinatesValid = false;
				}
				
				//
				// Compute the coordinates for the proximity (lat/long differences)
				//
				if (bCoordinatesValid) {
					// Both latitudes and longitudes are sane and well-defined.
					// Convert latitudes from degrees to radians:
					//
					double latitudeWithSmallerAbsValue =  Java.Math.min(Java.Math.abs(latitude2), Java.Math.abs(latitude1));
					double latitudeWithSmallerAbsValueInRadians = latitudeWithSmallerAbsValue * (System.Math.PI / 180);
					
					//
					// Compute the scalar
					//
					double Scalar = 111194.927 * Java.Math.cos(latitudeWithSmallerAbsValueInRadians);
					if (!Java.Double.isNaN(Scalar)) {
						//
						// Compute the delta at the scale value
						//
						double dx = Java.Math.abs(longitude2 - longitude1) * Scalar;
						double dy = Java.Math.abs(latitude2 - latitude1) * 111194.927;
						
						//
						// Compute the distance (using the Pythagorean theorem)
						//
						rV = Java.Math.sqrt((dx * dx) + (dy * dy)); // the distance
					}
				}
			} catch (Exception e) {
				e.printStackTrace();
			}
			return rV;
		} /* getProximity */

		public static String getClassName(Type cls) {
			return cls.FullName;
		}
		
		public static void print(String s) {
			Console.Write(s);
		}
		
		public static void println(String s) {
		}
		
		public static void println() {
		}
		
		public static void printErr(String s) {
			Console.Error.Write(s);
		}
		
		public static void printlnErr(String s) {
			Console.Error.WriteLine(s);
		}

		public static void printStackTrace(Exception e) {
		}

		public static String getStackTrace() {
			try {
				// The exception is thrown only to capture the current call stack as text.
				throw new Exception();
			} catch (Exception exception) {
				return exception.StackTrace;
			}
		}

		public static long getThreadID() {
			return System.Threading.Thread.CurrentThread.ManagedThreadId;
		}
		
		public static String getThreadName() {
			return System.Threading.Thread.CurrentThread.Name;
		}
		
		public static  String getThreadIdAndName() {
			String tName = getThreadName();
			// For example, "5 (no name)" when the thread has no name.
			return valueOf(getThreadID()) + " (" + (isNullEmpty(tName) ? "no name" : tName) + ")";
		}
		
		public static void sleep(int milliseconds) {
			System.Threading.Thread.Sleep(milliseconds);
		}

		public static long currentTimeMillis() {
			DateTime now = DateTime.Now;
			TimeSpan ts = now.ToUniversalTime().Subtract(Java.Date.epoch);
			// Milliseconds since Java.Date.epoch, measured in UTC regardless of the device time
			// zone.
			return (long) ts.TotalMilliseconds;
		}
		
		public static int arrayLength(int[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(long[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(float[] a) {
			return a != null ? a.Length : 0;
		}

		public static int arrayLength(double[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(bool[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(byte[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(char[] a) {
			return a != null ? a.Length : 0;
		}
		
		public static int arrayLength(Object[] a) {
			return a != null ? a.Length : 0;
		}
		
    public static int arrayVal(int[,] a, int dimensionOneIndex, int dimensionTwoIndex) {
      return a[dimensionOneIndex, dimensionTwoIndex];
    }
    
		public static String valueOf(bool b) {
			return b.ToString();
		}
		
		public static String valueOf(int i) {
			// The en-US culture always gives '.' as the decimal point, whatever the device culture
			// is.
			return i.ToString(CultureInfo.GetCultureInfo("en-US").NumberFormat);
		}
		
		public static String valueOf(long l) {
			return l.ToString(CultureInfo.GetCultureInfo("en-US").NumberFormat);
		}

		public static String valueOf(float f) {
			return f.ToString(CultureInfo.GetCultureInfo("en-US").NumberFormat);
		}

		public static String valueOf(double d) {
			return d.ToString(CultureInfo.GetCultureInfo("en-US").NumberFormat);
		}
		
		public static int incrementCounter(int counter) {
			// Saturates at the maximum instead of wrapping to a negative value.
			if (counter >= Int32.MaxValue) {
				return Int32.MaxValue;
			}
			return ++counter;
		}
		
		public static long incrementCounter(long counter) {
			// Saturates at the maximum instead of wrapping to a negative value.
			if (counter >= Java.Long.MAX_VALUE) {
				return Java.Long.MAX_VALUE;
			}
			return ++counter;
		}

		/// <summary>
		/// Converts the absolute value of d to a string that always uses '.' as the decimal point.
		/// </summary>
		public static String normalize(double d) {
			String str = "";
			// NaN and infinities give the empty string.
			if (!Java.Double.isNaN(d) && !Java.Double.isInfinite(d)) {
				//
				// Convert the double value as a string
				//
				str = EcUtil.valueOf(d >= 0 ? d : d * -1);
				if (!isNullEmpty(str)) {
					//
					// Search for ',' and '.'
					//
					int indexOfComma = str.lastIndexOf(',');
					int indexOfDot = str.lastIndexOf('.');
					
					//
					// Normalize
					//
					StringBuilder sb = new StringBuilder(str.length() + 3);
					// The string is rewritten only when it contains a comma or more than one dot;
					// a plain "12.5" is copied as is.
					if (indexOfComma >= 0 || str.IndexOf('.') != indexOfDot) {
						char[] chars = str.toCharArray();
						int n = chars.Length;
						for (int i=0; i<n; i++) {
							switch (chars[i]) {
								case ',':
									if (indexOfDot < indexOfComma && i == indexOfComma) {
										sb.append('.');
									}
								break;

								case '.':
									if (indexOfComma < indexOfDot && i == indexOfDot) {
										sb.append('.');
									}
								break;

								default:
									sb.append(chars[i]);
								break;
							}
						}
					} else {
						sb.append(str);
					}
					
					//
					// Process exotic things like .1234 == 0.1234
					//
					if (sb.length() > 0) {
						switch (sb.charAt(0)) {
							case '.':
								sb.insert(0, '0');
							break;
							
							case '+':
							case '-':
								if (sb.length() > 1 && sb.charAt(1) == '.') {
									sb.insert(1, '0');
								}
							break;
						}
						
						// Process exotic things like 0. == 0.0
						if (sb.charAt(sb.length() - 1) == '.') {
							sb.append('0');
						}
					}
					
					//
					// Return the normalized string.
					//
					str = sb.toString();
					
					// Make sure this treated as a decimal
					if (str != null && str.IndexOf('.') == -1) {
						// Guarantees a decimal point: 3 gives "3.0".
						str = str + ".0";
					}
				}
			}
			return str != null ? str : "";
		}
		
		#endregion
		
		#region Fields - public

		public const bool TRUE = true;
		public const bool FALSE = false;

		public const string HASH_MD5 = "MD5";
		public const string HASH_SHA1 = "SHA-1";
		public const string HASH_SHA256 = "SHA-256";

		#endregion
		
	} // class EcUtil

} // package com.almevan.mobile
