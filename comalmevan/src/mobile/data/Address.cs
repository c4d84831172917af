using System;
using System.Text;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Stores dictionary indexes instead of strings to keep records small. Each field reads from
	/// its own dictionary table, 0 through 5. An index of -1 means unset or unparsable.
	/// </summary>
	public class Address
	{
		protected internal int namePointer = - 1;
		protected internal int addressPointer = - 1;
		protected internal int cityPointer = - 1;
		protected internal int statePointer = - 1;
		protected internal int zipPointer = - 1;
		protected internal int dispatchZonePointer = - 1;
		/// <summary>
		/// The compiled patterns are static and shared by all instances. They are built on first
		/// use from the platform of the first caller.
		/// </summary>
		protected static IRegularExpression regExpName = null;
		protected static IRegularExpression regExpAddress = null;
		
		protected Address()
		{
		}
		
		/// <summary> Create a Address from explicit dictionary entry pointers.
		/// This constructor is mostly for debugging and reporting purposes.
		/// 
		/// </summary>
		/// <param name="namePointer">    dictionary entry for the name
		/// </param>
		/// <param name="addressPointer"> dictionary entry for the address
		/// </param>
		/// <param name="cityPointer">    dictionary entry for the city
		/// </param>
		/// <param name="statePointer">   dictionary entry for the state
		/// </param>
		/// <param name="zipPointer">     dictionary entry for the zip
		/// </param>
        /// <param name="dispatchZonePointer"> dictionary entry for the dispatch zone
        /// </param>
		public Address(int namePointer, int addressPointer, int cityPointer, int statePointer, int zipPointer, int dispatchZonePointer)
		{
			this.namePointer = namePointer;
			this.addressPointer = addressPointer;
			this.cityPointer = cityPointer;
			this.statePointer = statePointer;
			this.zipPointer = zipPointer;
			this.dispatchZonePointer = dispatchZonePointer;
		}
		
		/// <summary> Constructor should not be used to create a Account record with
		/// bogus strings. Pointers should be used to keep the Account
		/// record as small as possible.String arguments will be parsed into* int pointers and the pointer fields will be set. 
		/// </summary>
		/// <param name="namePointer">    dictionary entry for the name </param>
		/// <param name="addressPointer"> dictionary entry for the address </param>
		/// <param name="cityPointer">    dictionary entry for the city </param>
		/// <param name="statePointer">   dictionary entry for the state </param>
		/// <param name="zipPointer">     dictionary entry for the zip </param>
		/// <param name="dispatchZonePointer"> dictionary entry for the dispatch zone </param>
		public Address(System.String namePointer, System.String addressPointer, System.String cityPointer, System.String statePointer, System.String zipPointer, System.String dispatchZonePointer)
		{
			// Each string is parsed on its own, so a non-integer value becomes -1 without
			// affecting the other fields.
			this.namePointer = parsePointer("namePointer", namePointer);
			this.addressPointer = parsePointer("addressPointer", addressPointer);
			this.cityPointer = parsePointer("cityPointer", cityPointer);
			this.statePointer = parsePointer("statePointer", statePointer);
			this.zipPointer = parsePointer("zipPointer", zipPointer);
			this.dispatchZonePointer = parsePointer("dispatchZonePointer", dispatchZonePointer);
		}
		
		/// <summary> Attempt to convert a String into a dictionary index.</summary>
		/// <param name="name">           name for the field whose value was being parsed, for debugging purposes
		/// </param>
		/// <param name="value">          the String value to parse
		/// </param>
		/// <returns> an integer representing the value, or -1 if the value could not be converted to an integer
		/// </returns>
		protected virtual int parsePointer(System.String name, System.String value)
		{
			int result = - 1;
			try
			{
				result = com.almevan.compatibility.java.Integer.parseInt(value);
			}
			catch (com.almevan.compatibility.java.NumberFormatException e)
			{
				// Only NumberFormatException is caught here. Any other exception from parseInt
				// reaches the caller.
				EcUtil.printlnErr("Address.parsePointer(): " + name + "  is non-integer: \"" + value + '\"');
				com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
			}
			return result;
		}
		
		
		
		/// <summary> Get the consignee name</summary>
		/// <returns> the name of the consignee
		/// </returns>
		public virtual System.String getName()
		{
			return Dictionary.getInstance().get(0, namePointer);
		}
		
		/// <summary> Get the consignee address</summary>
		/// <returns> the consignee address
		/// </returns>
		public virtual System.String getAddress()
		{
			return Dictionary.getInstance().get(1, addressPointer);
		}

        /// <summary> Get the consignee city</summary>
		/// <returns> the consignee city
		/// </returns>
		public virtual System.String getCity()
		{
			return Dictionary.getInstance().get(2, cityPointer);
		}
		
		/// <summary> Get the consignee state</summary>
		/// <returns> the consignee state
		/// </returns>
		public virtual System.String getState()
		{
			return Dictionary.getInstance().get(3, statePointer);
		}
		
		/// <summary> Get the consignee zip</summary>
		/// <returns> the consignee zip
		/// </returns>
		public virtual System.String getZip()
		{
			return Dictionary.getInstance().get(4, zipPointer);
		}

        ///<summary>Get the destination dispatch zone </summary>
		///<returns> the the destination dispatch zone
		/// </returns>
		public virtual System.String getDispatchZone()
		{
            return Dictionary.getInstance().get(5, dispatchZonePointer);
		}
		
		
		/// <summary> Get a concatenation of the consignee's address, city and zip
		/// (not the name).
		/// 
		/// </summary>
		/// <returns> an address String
		/// </returns>
		public virtual System.String getAddrString()
		{
			StringBuilder addr = new StringBuilder();
			// Blank or whitespace-only parts are skipped, and ", " goes only between non-empty
			// parts. Example: an empty city gives "12 Main St, 90210".
			System.String temp = com.almevan.compatibility.java.StringExtensions.trim(getAddress());
			if (com.almevan.compatibility.java.StringExtensions.length(temp) > 0)
			{
				com.almevan.compatibility.java.StringBufferExtensions.append(addr, temp);
			}
			temp = com.almevan.compatibility.java.StringExtensions.trim(getCity());
			if (com.almevan.compatibility.java.StringExtensions.length(temp) > 0)
			{
				if (com.almevan.compatibility.java.StringBufferExtensions.length(addr) > 0)
				{
					com.almevan.compatibility.java.StringBufferExtensions.append(addr, ", ");
				}
				com.almevan.compatibility.java.StringBufferExtensions.append(addr, temp);
			}
			temp = com.almevan.compatibility.java.StringExtensions.trim(getZip());
			if (com.almevan.compatibility.java.StringExtensions.length(temp) > 0)
			{
				if (com.almevan.compatibility.java.StringBufferExtensions.length(addr) > 0)
				{
					com.almevan.compatibility.java.StringBufferExtensions.append(addr, ", ");
				}
				com.almevan.compatibility.java.StringBufferExtensions.append(addr, temp);
			}
			return com.almevan.compatibility.java.StringBufferExtensions.toString(addr);
		}
		
		/// <summary> Normalize a name by removing common leading that don't offer much as far
		/// as selecting/searching for the name goes.
		/// </summary>
		/// <param name="app">
		/// </param>
		/// <returns>
		/// </returns>
		public virtual System.String getNormalizedName(IApplication app)
		{
			// The name is upper-cased first because the pattern matches only upper-case THE and A.
			System.String theName = com.almevan.compatibility.java.StringExtensions.toUpperCase(getName());
			if (regExpName == null)
			{
				try
				{
					regExpName = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);

					if (regExpName != null)
					{
						// Group 3 holds the name after any leading "THE " or "A " tokens. If the
						// pattern can't be created, the upper-cased name is returned as it is.
						regExpName.compile("((THE|A)?\\s+)*(.+)");
					}
				}
				catch (System.Exception e)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
				}
			}
			if (regExpName != null)
			{
				IRegularExpressionMatch matcher = regExpName.match(theName);
				if (matcher != null)
				{
					theName = matcher.getSubMatch(3);
				}
			}
			return com.almevan.compatibility.java.StringExtensions.trim(theName);
		}
		
		/// <summary> Get one of the sub-fields from the "address" field.</summary>
		/// <param name="app">
		/// </param>
		/// <param name="index">
		/// </param>
		/// <returns> the street number
		/// </returns>
		protected virtual System.String getAddrSubMatch(IApplication app, int index)
		{
			System.String result = null;
			if (regExpAddress == null)
			{
				try
				{
					regExpAddress = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);

					if (regExpAddress != null)
					{
						// Group 1 is the number with its extras, for example "12-14 B" or "12
						// 1/2". Group 2 is the digits and dashes only, for example "12-14". Group
						// 4 is the rest of the address, taken as the street name.
						regExpAddress.compile("((\\d+[-\\d+]*)(\\s+\\d\\/\\d|\\s*[A-DF-MO-RT-VX-Za-df-mo-rt-vx-z]?)?\\s+)?(.+)");
					}
				}
				catch (System.Exception e)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
				}
			}
			if (regExpAddress != null)
			{
				System.String theAddr = getAddress();
				if (theAddr != null)
				{
					IRegularExpressionMatch matcher = regExpAddress.match(com.almevan.compatibility.java.StringExtensions.trim(theAddr));
					if (matcher != null)
					{
						// Returns null when the address is null, the pattern is unavailable, or
						// nothing matched.
						result = matcher.getSubMatch(index);
					}
				}
			}
			return result;
		}



		/// <summary> Get the street number form the "address" field. With extra numbers.
		/// </summary>
		/// <param name="app">
		/// </param>
		/// <returns> the street number with extra numbers.
		/// </returns>
		public virtual System.String getStreetNumber(IApplication app)
		{
			return getStreetNumber(app, true);
		}

		/// <summary> Get the street number form the "address" field. With extra numbers.
		/// </summary>        
		/// <param name="app">
		/// </param>
		/// <param name="bWithExtras">
		///   true iff with extras
		/// </param>
		/// <returns> the street number
		/// </returns>
		public virtual System.String getStreetNumber(IApplication app, bool bWithExtras)
		{
			// Group 1 keeps a suffix such as a unit letter or a fraction; group 2 drops it. The
			// result is "" when there is no number.
			System.String result = getAddrSubMatch(app, (bWithExtras) ? 1 : 2);
			if (result != null)
			{
				return com.almevan.compatibility.java.StringExtensions.trim(result);
			}
			return "";
		}
		
		/// <summary> Get the street name from the "address" field.  With leading extra numbers
		/// and spaces stripped out.
		/// </summary>
		/// <param name="app">
		/// </param>
		/// <returns> the street name with leading extra numbers stripped out
		/// </returns>
		public virtual System.String getStreetName(IApplication app)
		{
			return getStreetName(app, true);
		}
		
		/// <summary> Get the street name from the "address" field.  With Leading numbers and
		/// spaces optionally stripped out.
		/// </summary>
		/// <param name="app">
		/// </param>
		/// <param name="bFallback">
		///   true iff we should fall back
		/// </param>
		/// <returns> the street name with leading extra numbers stripped out
		/// </returns>
		public virtual System.String getStreetName(IApplication app, bool bFallback)
		{
			System.String result = getAddrSubMatch(app, 4);
			if (result == null)
			{
				// Without fallback, a failed split returns "" instead of the whole address.
				if (bFallback)
				{
					result = getAddress();
				}
			}
			if (result != null)
			{
				return com.almevan.compatibility.java.StringExtensions.trim(result);
			}
			return "";
		}
	}
}
