/*
 * Parses and serializes pipe-delimited records that define one form element each, and keeps all
 * parsed elements in a static registry keyed by `formElementID`. The static constructor creates
 * the empty registry and compiles a date-placeholder pattern. If that setup throws, `labelRegExp`
 * is left null and `parseLabel` returns labels unchanged. `addOrReplace(string)` parses a record
 * and stores it, replacing any element with the same ID. `getElement` finds an element by ID, and
 * `getPersistenceString` writes fields in the order the constructor reads them.
 */
using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	
	public class SupplementalFormElement:IPersistable
	{
		/// <summary>
		/// Negative edit-type codes; `formElementEditType` holds the integer parsed from field 3 of
		/// the record.
		/// </summary>
		public const int EDIT_TYPE_SIGNATURE = -4;
		public const int EDIT_TYPE_PHOTO = -3;
		public const int EDIT_TYPE_DATE = -2;
		public const int EDIT_TYPE_TEXT = -1;
		public const string INITIAL_DATE_TEXT = "-- Set Date --";
		public const string INITIAL_CHOICE_TEXT = "    -- Please Select --";
		public const string DEFAULT_LABEL_SIGNATURE = "By signing below, I hereby affirm that the information I have provided here is true, accurate, and complete, to the best of my knowledge and belief";
		/// <summary>
		/// Shared registry filled by `addOrReplace` and scanned by `getElement`; adding through
		/// `addOrReplace` keeps at most one entry per ID.
		/// </summary>
		public static Vector vAllElements;
        public static Hashtable hFormElementValues;
		public int formElementEditType;
		public string[] aFormElementValues;

		/// <summary>
		/// Stays null if creating or compiling the pattern fails, which turns `parseLabel` into a
		/// plain return of the label.
		/// </summary>
		protected static IRegularExpression labelRegExp = null;
		static SupplementalFormElement()
		{
			vAllElements = new Vector();
			hFormElementValues = new Hashtable();
			try
			{
                labelRegExp = (IRegularExpression)Factory.getInstance(ApplicationData.app.getPlatform(), Types.IRegularExpression_t);
                // Matches "date" in any letter case, then a parenthesised signed integer, optional
                // spaces and "year" or "years"; for "Date(-18 years)" group 1 is "-18" and group 2
                // is "years".
                string dateEx = @"[Dd][Aa][Tt][Ee]\(([+-]*[0-9]+)[ ]*(year[s]?)\)";
                labelRegExp.compile(dateEx);
            }
            catch (System.Exception e)
			{
				EcUtil.printStackTrace(e);
				labelRegExp = null;
			}
		}

        /// <summary>
        /// Needs at least four pipe-separated fields; the ID is kept as written, while name, label,
        /// values and check fields are decoded.
        /// </summary>
        public SupplementalFormElement(string text)
        {
			if(text == null)
            {
				throw new IllegalArgumentException("text arg is null");
			}
			if(text.Trim().length()==0)
			{
				throw new IllegalArgumentException("text arg is empty");
			}
			   // formElementID + field delimiter + formElementName + field delimiter + formElementLabel + field delimiter + formElementEditType + field delimiter + String[] values separated by value delimiter + checkUnit + checkValue + message
			string[] sFormElement=EcUtil.sSplit(text, "|");
			// Throws here, so `addOrReplace(string)` drops a short record instead of storing a
			// partial element.
			if(EcUtil.arrayLength(sFormElement)<4)
			{
				throw new IllegalArgumentException("Not enough fields in text arg: "+text);
			}
			formElementID=sFormElement[0];
			formElementName=EcUtil.MobileDecode(sFormElement[1]);
			formElementLabel=EcUtil.MobileDecode(sFormElement[2]);
			formElementEditType=Integer.parseInt(sFormElement[3]);
			// Field 4 is split on "!" and each value decoded; when it is absent or empty,
			// `aFormElementValues` stays null.
			if(EcUtil.arrayLength(sFormElement)>4 && !EcUtil.isNullEmpty(sFormElement[4]))
			{
				aFormElementValues=EcUtil.sSplit(sFormElement[4], "!");
				for(int i=0; i<EcUtil.arrayLength(aFormElementValues); i++)
				{
					aFormElementValues[i]=EcUtil.MobileDecode(aFormElementValues[i]);
				}
			}
			// Check unit, check value and message are read only when field 7 exists; otherwise
			// they keep their "" initializers.
			if(EcUtil.arrayLength(sFormElement)>7)
			{
				formElementCheckUnit=EcUtil.MobileDecode(sFormElement[5]).Trim();
				formElementCheckValue=EcUtil.MobileDecode(sFormElement[6]).Trim();
				formElementMessage=EcUtil.MobileDecode(sFormElement[7]);
			}
		}

        public string formElementID = "";
        public string formElementName = "";
        public string formElementLabel = "";
        public string formElementCheckUnit = "";
        public string formElementCheckValue = "";
        public string formElementMessage = "";

		/// <summary>
		/// Linear scan that stops at the first matching ID; returns null when nothing matches.
		/// </summary>
		public static SupplementalFormElement getElement(string elementID)
		{
			SupplementalFormElement element=null;
			for(int i=0; element==null && i<vAllElements.size(); i++)
			{
				SupplementalFormElement item=(SupplementalFormElement)vAllElements.elementAt(i);
				if(item.formElementID.Equals(elementID))
				{
					element=item;
				}
			}
			return element;
		}

        /// <summary>
        /// A record that fails validation is printed and discarded, leaving the registry unchanged.
        /// </summary>
        public static void addOrReplace(string s)
        {
			try
			{
				SupplementalFormElement element=new SupplementalFormElement(s);
				addOrReplace(element);
			}
			catch(IllegalArgumentException e)
			{
				e.printStackTrace();
			}
		}

		/// <summary>
		/// A null element is ignored; a matching ID is overwritten at the same index, so registry
		/// order is kept, otherwise the element is appended.
		/// </summary>
		public static void addOrReplace(SupplementalFormElement element)
		{
			if(element != null)
			{
				bool wasReplaced=false;
				for(int i=0; !wasReplaced && i<vAllElements.size(); i++)
				{
					if(element.formElementID.Equals(((SupplementalFormElement)vAllElements.elementAt(i)).formElementID))
					{
						wasReplaced=true;
						vAllElements.setElementAt(element, i);
					}
				}
				if(!wasReplaced)
				{
					vAllElements.addElement(element);
				}
			}
		}

        /// <summary>
        /// Rewrites a date placeholder in the label as a date shifted by the given number of years,
        /// using `match.replace`; any parse error, null date or null replacement leaves the
        /// original label.
        /// </summary>
        public virtual string parseLabel()
        {
			string retVal = this.formElementLabel;
            
			if (labelRegExp != null)
			{
				IRegularExpressionMatch match = labelRegExp.match(this.formElementLabel);
				if (match != null)
				{
					string dateAdjustment = match.getSubMatch(1);
                    if (!EcUtil.isNullEmpty(dateAdjustment))
					{
						int yearDiff = 0;
						try 
						{
							yearDiff = Integer.parseInt(dateAdjustment);
							dateAdjustment = match.getSubMatch(2);
							if (!EcUtil.isNullEmpty(dateAdjustment) && dateAdjustment.StartsWith("year"))
							{
								// The year offset from group 1 goes to `addYears` with a null
								// first argument, and the result is formatted by `getDateStr`.
								Date d = EcUtil.addYears(null, yearDiff);
								if (d != null)
								{
									string s = EcUtil.getDateStr(d);
									retVal = match.replace(s);
									if (retVal == null)
									{
										retVal = this.formElementLabel;
									}
								}
							}
						}
						catch (System.Exception e)
						{
							EcUtil.printStackTrace(e);
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Always writes eight fields separated by seven pipes, with values joined by "!"; the ID
		/// is not encoded, matching the constructor, which does not decode it.
		/// </summary>
		public virtual string getPersistenceString()
		{
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
			buf.Append(this.formElementID + "|");
			buf.Append(EcUtil.MobileEncode(this.formElementName, true) + "|");
			buf.Append(EcUtil.MobileEncode(this.formElementLabel, true) + "|");
			buf.Append(EcUtil.valueOf(this.formElementEditType) + "|");
			// Add answers
			if(this.aFormElementValues!=null)
			{
				for(int i=0; i<EcUtil.arrayLength(this.aFormElementValues); i++)
				{
					if(i>0)
					{
						buf.Append("!");
					}
					buf.Append(EcUtil.MobileEncode(this.aFormElementValues[i], true));
				}
			}
			buf.Append("|");
			
			// Add validation check values
			buf.Append(EcUtil.MobileEncode(this.formElementCheckUnit, true)+"|");
			buf.Append(EcUtil.MobileEncode(this.formElementCheckValue, true)+"|");
			buf.Append(EcUtil.MobileEncode(this.formElementMessage, true));
			return buf.ToString();
		}
	}
}
