/*
 * A self-assigned event created against the current manifest and kept as delimited text. The field
 * constructor trims its inputs, stamps the current time and makes a temp ID. The string
 * constructor reads back what getPersistenceString writes, field by field in the same order.
 * getUpdateData turns the same fields into a "!"-separated update record, folding location and
 * reference into the note text.
 */
using System;
using System.Text;

using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
    public class SelfAssignEventItem : IEventItem, IPersistable
    {
        /// <summary>
        /// Only location, note, eventRef and containerRef are MobileEncoded on write and
        /// MobileDecoded on read; the other fields go out raw, so a "|" inside one of them would
        /// shift every later field on reload.
        /// </summary>
        public const String FIELD_DELIMITER = "|";

        private String 
            manifestID  = "";       // from appdata.ManifestId

        protected String 
            eventType   = "",       // from spin box selection
            location    = "",       // from spin box selection e.g. "--None--"
            note        = "",       // manual entry
            eventRef    = "",       // manual entry i.e. data from the tfReference data
            eventRefSource = "",    // "Scan" or "Man"
            occurredDateTime   = "", // time stamp
            containerRef="", 
            tempID		 = ""; //instance data to retain tempID during persist

        public SelfAssignEventItem(
            String _manifestID, 
            String _eventType, 
            String _location, 
            String _note, 
            String _eventRef,
            String _eventRefSource,
            String _containerRef)
        {
            manifestID = EcUtil.convertNullTrim(_manifestID);
            eventType = EcUtil.convertNullTrim(_eventType);
            location = EcUtil.convertNullTrim(_location);
            note = EcUtil.convertNullTrim(_note);
            eventRef = EcUtil.convertNullTrim(_eventRef);
            eventRefSource = EcUtil.convertNullTrim(_eventRefSource);
            // The occurrence time is taken at creation, not passed in; the parsing constructor
            // restores the saved time instead.
            occurredDateTime = EcUtil.getDateTimeStr(new Date(), true);
            containerRef = EcUtil.convertNullTrim(_containerRef);
            tempID = generateTempID();
        }

        public SelfAssignEventItem(String data)
        {
            string[] items = EcUtil.sSplit(data, FIELD_DELIMITER);
            int length = EcUtil.arrayLength(items);

            // Fewer than seven fields leaves every field at its "" initializer, including tempID,
            // which getTempID then fills on first request. A string from getPersistenceString
            // carries tempID at index 7 and containerRef at index 8.
            if (length > 6)
            {
                manifestID = EcUtil.convertNullTrim(items[0]);
                eventType = EcUtil.convertNullTrim(items[1]);
                location = EcUtil.convertNullTrim(EcUtil.MobileDecode(items[2]));
                note = EcUtil.convertNullTrim(EcUtil.MobileDecode(items[3]));
                eventRef = EcUtil.convertNullTrim(EcUtil.MobileDecode(items[4]));
                eventRefSource = EcUtil.convertNullTrim(items[5]);
                occurredDateTime = EcUtil.convertNullTrim(items[6]);
                // Seven-field strings carry no temp ID, so a fresh one is made; eight-field
                // strings leave containerRef as "".
                if (length > 7)
                    tempID = EcUtil.convertNullTrim(items[7]);
                else
                    tempID = generateTempID();
                if (length > 8)
                    containerRef = EcUtil.convertNullTrim(EcUtil.MobileDecode(items[8]));
            }
        }

        #region IEventItem Members

        public virtual string getEventType()
        {
            return eventType;
        }
        public virtual string getEventRef()
        {
            return eventRef;
        }
        public virtual string getContainerRef()
        {
            return containerRef;
        }
        private String generateTempID()
        {
            // Driver ID, a dash, then the current time in milliseconds, e.g. driver "D7" at
            // 1700000000123 ms gives "D7-1700000000123".
            return ApplicationData.app.getData().DriverID + "-" + EcUtil.valueOf(EcUtil.currentTimeMillis());
        }
        public virtual string getTempID()
        {
            if (EcUtil.isNullEmpty(tempID))
                tempID = generateTempID();
            return tempID;
        }
        public virtual string getDisplayString()
        {
            return getDisplayString(0);
        }
        public virtual string getDisplayString(int mode)
        {
            // The mode argument does not change the text: event type, " - ", then the update note.
            return eventType + " - " + getUpdateNote();
        }
        public virtual string getUpdateNote()
        {
            // Example: eventRef "R1", note "left at dock", location "Bay 3" gives "Bay 3 - R1 -
            // left at dock"; an empty location or the "--None--" choice leaves "R1 - left at
            // dock".
            string note = eventRef + " - " + this.note;
           

            if (location.length() > 0 && !location.equals("--None--"))
            {
                note = location + " - " + note;
            }
           
            return note;
        }
        public virtual object getUpdateData()
        {
            // Seven "!"-separated fields; manifest ID and time go unencoded, and location is not
            // sent on its own because it is already inside the update note.
            return manifestID + "!" +
                    	EcUtil.MobileEncode(eventType) + "!" +
                        EcUtil.MobileEncode(getUpdateNote()) + "!" + //getUpdateNote contains location + eventRef + note
                        EcUtil.MobileEncode(eventRef) + "!" +
                        occurredDateTime + "!" +
                        EcUtil.MobileEncode(eventRefSource) + "!" +
                        EcUtil.MobileEncode(containerRef); //the database handle updateStop when containerref is null else container updates
        }

        #endregion


        #region IPersistable Members

        public virtual string getPersistenceString()
        {
            int length = 0;

            try
            {
                // Raw lengths plus nine delimiters give only a starting capacity; encoding can
                // make the text longer, and the builder grows as needed. If any length call
                // throws, the default capacity is used.
                length =
                    manifestID.length() +
                    eventType.length() +
                    location.length() +
                    note.length() +
                    eventRef.length() +
                    eventRefSource.length() +
                    occurredDateTime.length() +
					tempID.length() +
                    containerRef.length() +
                    9; // delimiters
            }
            catch (Exception)
            {
                length = 0;
            }

            StringBuilder sb =
                (length > 0) ? new StringBuilder(length) : new StringBuilder();
            
            // Nine fields, each followed by a delimiter, so the output ends with "|".
            sb.append(manifestID);
            sb.append(FIELD_DELIMITER);	// exclude URLEncoding here because
            sb.append(eventType);
            sb.append(FIELD_DELIMITER);	// exclude URLEncoding here because
                                        // our collection is made up this way
            sb.append(EcUtil.MobileEncode(location, true));
            sb.append(FIELD_DELIMITER);
            sb.append(EcUtil.MobileEncode(note, true));
            sb.append(FIELD_DELIMITER);
            sb.append(EcUtil.MobileEncode(eventRef, true));
			sb.append(FIELD_DELIMITER);
			sb.append(eventRefSource);
            sb.append(FIELD_DELIMITER);
			sb.append(occurredDateTime);
            sb.append(FIELD_DELIMITER);
            sb.append(tempID);
            sb.append(FIELD_DELIMITER);
            sb.append(EcUtil.MobileEncode(containerRef, true));
            sb.append(FIELD_DELIMITER);
           
            return sb.toString();
        }

        #endregion
    }
}
