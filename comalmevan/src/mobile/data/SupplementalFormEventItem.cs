/*
 * Records a supplemental-form event, either created from arguments with the current time and event
 * type "SupForm", or parsed from a "|"-delimited record. Fields after position 6 are optional when
 * parsing, so shorter records load with defaults. `getPersistenceString` writes all thirteen
 * fields back in parse order. `getUpdateData` builds a "!"-delimited string that ends with one
 * temp-ID reference per photo. The temp ID is built from the driver ID and the current
 * millisecond, and is generated lazily if missing.
 */
using System;
using com.almevan.compatibility.java;
namespace com.almevan.mobile.data
{
	
	public class SupplementalFormEventItem:IEventItem

	{
		private string manifestID="";
		protected string eventType="";
		protected string location="";
		protected string note="";
		protected string eventRef="";
		protected string eventRefSource="";
		protected string occurredDateTime="";
		protected string tempID="";
		/// <summary>
		/// Exposes the runtime type of this class as a static value.
		/// </summary>
		public static readonly System.Type type=typeof(SupplementalFormEventItem);
		public const string FIELD_DELIMITER="|";

        public int numPhotos = 0;
        protected int triggerType;
        protected string formID = "";
        protected string elementID = "";
        protected string jobStopID = "";


        /// <summary>
        /// Null text arguments are converted by `convertNullTrim` before storing; a temp ID is
        /// generated immediately.
        /// </summary>
        public SupplementalFormEventItem(int _triggerType, 
            string _formID, 
            string _elementID, 
            string _jobStopID, 
            string _note, 
            string _eventRef,
            int _numPhotos
)
		{
			manifestID="";
			eventType="SupForm";
			location="";
			note=EcUtil.convertNullTrim(_note);
			eventRef=EcUtil.convertNullTrim(_eventRef);
			eventRefSource="";
			occurredDateTime=EcUtil.getDateTimeStr(new Date(), true);
            numPhotos = _numPhotos;

            triggerType = _triggerType;
            formID = EcUtil.convertNullTrim(_formID);
            elementID = EcUtil.convertNullTrim(_elementID);
            jobStopID = EcUtil.convertNullTrim(_jobStopID);

            tempID = generateTempID();
		}

		public SupplementalFormEventItem(string data)
		{
			string[] aData=EcUtil.sSplit(data, FIELD_DELIMITER);
			int aDataLength=EcUtil.arrayLength(aData);
			// A record with fewer than seven fields leaves every field at its initializer,
			// including an empty `tempID` that `getTempID` later fills.
			if(aDataLength > 6)
			{
				manifestID=EcUtil.convertNullTrim(aData[0]);
				eventType=EcUtil.convertNullTrim(aData[1]);
				location=EcUtil.convertNullTrim(EcUtil.MobileDecode(aData[2]));
				note=EcUtil.convertNullTrim(EcUtil.MobileDecode(aData[3]));
				eventRef=EcUtil.convertNullTrim(EcUtil.MobileDecode(aData[4]));
				eventRefSource=EcUtil.convertNullTrim(aData[5]);
				occurredDateTime=EcUtil.convertNullTrim(aData[6]);
				// Positions 7 to 12 are each read only when present, so records with fewer fields
				// still load.
				if(aDataLength > 7)
				{
					tempID = EcUtil.convertNullTrim(aData[7]);
				}
				else
				{
					tempID = generateTempID();
				}

                if (aDataLength > 8)
                {
                    try
                    {
                        // Unparsable photo count or trigger type falls back to 0 rather than
                        // rejecting the record.
                        numPhotos = Integer.parseInt(aData[8]);
                    }
                    catch (System.Exception e)
                    {
                        numPhotos = 0;
                        e.printStackTrace();
                    }
                }

                if (aDataLength > 9)
                {
                    try
                    {
                        triggerType = Integer.parseInt(aData[9]);
                    }
                    catch (System.Exception e)
                    {
                        triggerType = 0;
                        e.printStackTrace();
                    }
                }

                if (aDataLength > 10)
                {
                    formID = EcUtil.convertNullTrim(aData[10]);
                }
                if (aDataLength > 11)
                {
                    elementID = EcUtil.convertNullTrim(aData[11]);
                }
                if (aDataLength > 12)
                {
                    jobStopID = EcUtil.convertNullTrim(aData[12]);
                }
			}
		}

        public virtual int getTriggerType()
        {
            return triggerType;
        }
        public virtual string getFormID()
        {
            return formID;
        }
        public virtual string getJobStopID()
        {
            return jobStopID;
        }

		/// <summary>
		/// Driver ID, a hyphen and the current time in milliseconds; two calls in the same
		/// millisecond return the same value.
		/// </summary>
		private string generateTempID()
		{
			return ApplicationData.app.getData().DriverID+"-"+EcUtil.valueOf(EcUtil.currentTimeMillis());
		}

		public virtual string getTempID()
		{
			// Generates and caches an ID on first use when none was loaded or it was stored empty.
			if(EcUtil.isNullEmpty(tempID))
			{
				tempID = generateTempID();
			}
			return tempID;
		}

		public string toString()
		{
			return getDisplayString();
		}

		public virtual string getDisplayString()
		{
			return getDisplayString(0);
		}

		public virtual string getDisplayString(int mode)
		{
			return eventRef+": "+note;
		}

		public virtual string getUpdateNote()
		{
			return note;
		}

		/// <summary>
		/// Field order is `jobStopID`, `eventType`, `note`, `eventRef` and `occurredDateTime`, each
		/// followed by "!", then photo references; unlike persistence, it uses the one-argument
		/// `MobileEncode`.
		/// </summary>
		public virtual object getUpdateData()
		{
			int capacity=0;
			try
			{
				// Capacity is only a size hint: five delimiters plus field lengths, and per photo
				// "tempID=" (7) + the ID + ":" (1); any exception while measuring falls back to a
				// default builder.
				capacity=jobStopID.length()
						+ eventType.length()
						+ note.length()
						+ eventRef.length()
						+ occurredDateTime.length()
						+ 5;
				if(numPhotos>0 && !EcUtil.isNullEmpty(tempID))
				{
					capacity+=numPhotos*(tempID.length()+8);
				}
			}
			catch(System.Exception)
			{
				capacity=0;
			}

			System.Text.StringBuilder buf=capacity>0 ? new System.Text.StringBuilder(capacity) : new System.Text.StringBuilder();
				
			buf.Append(jobStopID);

			buf.Append("!");
			buf.Append(EcUtil.MobileEncode(eventType));

			buf.Append("!");
			buf.Append(EcUtil.MobileEncode(note));

			buf.Append("!");
			buf.Append(EcUtil.MobileEncode(eventRef));

			buf.Append("!");
			buf.Append(occurredDateTime);

			buf.Append("!");

			// Reads the field directly rather than calling `getTempID`, so an empty temp ID
			// produces no photo references.
			if(numPhotos>0 && !EcUtil.isNullEmpty(tempID))
			{
				// For 3 photos this writes "tempID=X:tempID=X:tempID=X", with no trailing colon.
				for(int i=0; i<numPhotos; i++)
				{
					buf.Append("tempID=");
					buf.Append(tempID);
					if(i<numPhotos-1)
					{
						buf.Append(":");
					}
				}
			}

			return buf.ToString();
		}

		/// <summary>
		/// Every field is followed by "|", including the last; the capacity hint counts only the
		/// first eight fields, so the builder grows for the rest.
		/// </summary>
		public virtual string getPersistenceString()
		{
			int capacity=0;
			try
			{
				capacity=manifestID.length()
						+ eventType.length()
						+ location.length()
						+ note.length()
						+ eventRef.length()
						+ eventRefSource.length()
						+ occurredDateTime.length()
						+ tempID.length()
						+ 8;
			}
			catch(System.Exception)
			{
				capacity=0;
			}

			System.Text.StringBuilder buf=capacity>0 ? new System.Text.StringBuilder(capacity) : new System.Text.StringBuilder();

			buf.Append(manifestID);
			buf.Append("|");

			buf.Append(eventType);
			buf.Append("|");

			buf.Append(EcUtil.MobileEncode(location, true));
			buf.Append("|");

			buf.Append(EcUtil.MobileEncode(note, true));
			buf.Append("|");

			buf.Append(EcUtil.MobileEncode(eventRef, true));
			buf.Append("|");

			buf.Append(eventRefSource);
			buf.Append("|");

			buf.Append(occurredDateTime);
			buf.Append("|");

            // Written as stored; an empty value reloads as empty and is regenerated by
            // `getTempID`.
            buf.Append(tempID);
            buf.Append("|");

            buf.Append(EcUtil.valueOf(numPhotos));
            buf.Append("|");

            buf.Append(EcUtil.valueOf(triggerType));
            buf.Append("|");
            buf.Append(formID);
            buf.Append("|");
            buf.Append(elementID);
            buf.Append("|");
            buf.Append(jobStopID);
            buf.Append("|");

			return buf.ToString();
		}
	}
}
