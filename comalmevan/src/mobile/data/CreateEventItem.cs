/*
 * Holds one event recorded against a job stop or manifest, and moves it between three forms. It is
 * built from live values through a chain of constructors, saved and reloaded as a '|'-separated
 * record through getPersistenceString and the string constructor, and sent as a '!'-separated
 * update by getUpdateData. The record getPersistenceString writes has sixteen fields, in the order
 * the string constructor reads them in its default layout. getUpdateNote and getUpdateReference
 * feed both the update payload and getDisplayString, so changing them alters both what is sent and
 * what is shown.
 */
using System;
using System.Text;

namespace com.almevan.mobile.data
{
	using Date = com.almevan.compatibility.java.Date;
	using Long = com.almevan.compatibility.java.Long;
	using Integer = com.almevan.compatibility.java.Integer;
	using Vector = com.almevan.compatibility.java.Vector;
	using StringExtensions = com.almevan.compatibility.java.StringExtensions;

	public class CreateEventItem:IEventItem, IPersistable
	{
		/// <summary>
		/// This is the only overload that sets containerRef and numPhotos. Everything else goes
		/// through the EventTypeItem chain, which ends in the six-argument constructor that stamps
		/// the time and the temp ID.
		/// </summary>
		public CreateEventItem(string _jobStopID, string _pieceRef, string _containerRef, EventTypeItem _eventType, string _location, string _note, string _eventRef, string _newPiece, bool _bStopSelected, string _eventRefSource, int _numPhotos):this(_jobStopID, _pieceRef, _eventType, _location, _note, _eventRef, _newPiece, _bStopSelected, _eventRefSource)
		{
			containerRef = EcUtil.convertNullTrim(_containerRef);
			numPhotos = _numPhotos;
		}
		public static readonly System.Type type = typeof(CreateEventItem);
		public const System.String FIELD_DELIMITER = "|";
		private System.String manifestID = "";
		protected System.String eventType = "";
		protected System.String location = "";
		protected System.String note = "";
		protected System.String eventRef = "";
		protected System.String eventRefSource = "";
		protected System.String occurredDateTime = "";
		private System.String jobStopID = "";
		protected System.String eventTypeID = "";
		protected System.String pieceRef = "";
		protected System.String newPiece = "";
		protected bool bStopSelected;
		protected System.String containerRef = "";
		protected int numPhotos;
		protected System.String tempID = "";
		/// <summary>
		/// getUpdateData treats this as a single URI, as a Vector of URIs, or as anything else
		/// (null included) meaning no attached URIs.
		/// </summary>
		public System.Object photoURIs;
		protected CreateEventItem(System.String _jobStopID, System.String _pieceRef, EventTypeItem _eventType, System.String _location, System.String _note, System.String _eventRef, System.String _newPiece, bool _bStopSelected, System.String _eventRefSource):this(_jobStopID, _pieceRef, _eventType == null?"":_eventType.eventType, _location, _note, _eventRef, _newPiece, _bStopSelected, _eventRefSource)
		{
			this.eventTypeID = _eventType == null?"":EcUtil.convertNullTrim(_eventType.eventTypeID);
		}
		public CreateEventItem(System.String _jobStopID, System.String _pieceRef, EventTypeItem _eventType, System.String _location, System.String _note, System.String _eventRef, System.String _newPiece, bool _bStopSelected, System.String _eventRefSource, System.Object _photo):this(_jobStopID, _pieceRef, _eventType, _location, _note, _eventRef, _newPiece, _bStopSelected, _eventRefSource)
		{
			this.photoURIs = _photo;
		}
		/// <summary>
		/// Passes a null manifest ID to the base constructor, so items built through this chain
		/// carry no manifest ID of their own.
		/// </summary>
		public CreateEventItem(System.String _jobStopID, System.String _pieceRef, System.String _eventType, System.String _location, System.String _note, System.String _eventRef, System.String _newPiece, bool _bStopSelected, System.String _eventRefSource):this((System.String) null, _eventType, _location, _note, _eventRef, _eventRefSource)
		{
			jobStopID = EcUtil.convertNullTrim(_jobStopID);
			pieceRef = EcUtil.convertNullTrim(_pieceRef);
			newPiece = EcUtil.convertNullTrim(_newPiece);
			this.bStopSelected = _bStopSelected;
		}
		protected CreateEventItem(System.String _manifestID, System.String _eventType, System.String _location, System.String _note, System.String _eventRef, System.String _eventRefSource)
		{
			manifestID = EcUtil.convertNullTrim(_manifestID);
			eventType = EcUtil.convertNullTrim(_eventType);
			location = EcUtil.convertNullTrim(_location);
			note = EcUtil.convertNullTrim(_note);
			eventRef = EcUtil.convertNullTrim(_eventRef);
			eventRefSource = EcUtil.convertNullTrim(_eventRefSource);
			// Items built from live values get the creation time and a fresh temp ID here; the
			// string constructor instead restores both from the saved record.
			occurredDateTime = EcUtil.getDateTimeStr(new Date(), true);
			tempID = generateTempID();
		}
		/// <summary>
		/// Rebuilds an item from getPersistenceString output. In the default layout, fields 0-6 are
		/// the header and 7-11 are jobStopID, eventTypeID, pieceRef, newPiece and the stop flag.
		/// Field 12 holds the photo URIs, 13 numPhotos, 14 tempID and 15 containerRef. Fields
		/// missing from a short record keep their empty defaults.
		/// </summary>
		public CreateEventItem(System.String data)
		{
			// Index of jobStopID in the record. It moves to 8 in the older layout selected below,
			// where tempID sits at index 7.
			int minDataLength = 7;
			long ver = 0;
			// The previous version picks the layout. If it is empty or not a number, ver stays 0
			// and the default layout is used.
			System.String pver = ApplicationData.app.getData().getPreviousVersion();
			if (!EcUtil.isNullEmpty(pver))
			{
				try
				{
					ver = Long.parseLong(pver);
					if (1801171900L <= ver && ver < 1801312300L)
					{
						minDataLength = 8;
					}
				}
				catch (System.Exception ex)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(ex);
				}
			}
			System.String[] info = EcUtil.sSplit(data, FIELD_DELIMITER);
			int infoLen = EcUtil.arrayLength((System.Object[]) info);
			if (infoLen > 6)
			{
				manifestID = EcUtil.convertNullTrim(info[0]);
				eventType = EcUtil.convertNullTrim(info[1]);
				// Location, note and eventRef are MobileDecoded because getPersistenceString
				// MobileEncodes them; the other header fields are stored raw.
				location = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[2]));
				note = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[3]));
				eventRef = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[4]));
				eventRefSource = EcUtil.convertNullTrim(info[5]);
				occurredDateTime = EcUtil.convertNullTrim(info[6]);
			}
			// The tail is read only when all five fields from jobStopID to the stop flag exist: at
			// least 12 fields by default, 13 in the older layout.
			if (infoLen > minDataLength + 4)
			{
				jobStopID = EcUtil.convertNullTrim(info[minDataLength]);
				eventTypeID = EcUtil.convertNullTrim(info[++minDataLength]);
				pieceRef = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[++minDataLength]));
				newPiece = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[++minDataLength]));
				// Only the exact text "1" sets the flag; getPersistenceString writes "1" or "0".
				bStopSelected = StringExtensions.equals(info[++minDataLength], "1");
				int i = minDataLength + 1;
				minDataLength = i;
				// The photo slot is consumed whether or not it holds a file: URI, so numPhotos is
				// always read from the slot after it; a non-file value leaves photoURIs null.
				if ((infoLen > i) && StringExtensions.startsWith(info[minDataLength], "file:"))
					photoURIs = PhotoDataHandler.parsePhotoURIString(info[minDataLength], "^");
				if (infoLen > (++minDataLength))
				{
					try
					{
						// A non-numeric count falls back to 0, so getUpdateData adds no temp-ID
						// photo placeholders.
						numPhotos = Integer.parseInt(info[minDataLength]);
					}
					catch (System.Exception nfe)
					{
						numPhotos = 0;
						com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(nfe);
					}
				}
				// The ++ in the else-if runs even when its test fails. The default layout
				// therefore reads tempID at 14 and containerRef at 15. The older layout reads
				// tempID from index 7 without advancing here, and also reaches containerRef at 15.
				if (1801171900L <= ver && ver < 1801312300L)
				{
					tempID = EcUtil.convertNullTrim(info[7]);
				}
				else if (infoLen > (++minDataLength))
				{
					tempID = EcUtil.convertNullTrim(info[minDataLength]);
				}
				else
				{
					tempID = generateTempID();
				}
				if (infoLen > (++minDataLength))
				{
					containerRef = EcUtil.convertNullTrim(EcUtil.MobileDecode(info[minDataLength]));
				}
			}
		}
		public virtual System.String getEventType()
		{
			return eventType;
		}
		public virtual System.String getEventRef()
		{
			return eventRef;
		}
		public virtual System.String getContainerRef()
		{
			return this.containerRef;
		}
		/// <summary>
		/// Example: DriverID "D7" gives something like "D7-123456", with the suffix taken from
		/// EcUtil.currentTimeMillis.
		/// </summary>
		private System.String generateTempID()
		{
			return ApplicationData.app.getData().DriverID + '-' + EcUtil.valueOf(EcUtil.currentTimeMillis());
		}
		public virtual System.String getTempID()
		{
			// Lazily fills an empty tempID, which an item read from a record shorter than the tail
			// fields still has.
			if (EcUtil.isNullEmpty(tempID))
			{
				tempID = generateTempID();
			}
			return tempID;
		}
		public virtual System.String getJobStopID()
		{
			return jobStopID;
		}
		public virtual System.String getEventTypeID()
		{
			return this.eventTypeID;
		}
		public System.String toString()
		{
			return getDisplayString(0);
		}
		public virtual System.String getNewPiece()
		{
			return newPiece;
		}
		public virtual System.String getDisplayString()
		{
			return getDisplayString(0);
		}
		/// <summary>
		/// STEP_MODE shows newPiece, eventType and the raw note. Any other mode shows eventType,
		/// the update reference and the full update note, e.g. "Delivered - P123 - Dock - Left".
		/// </summary>
		public virtual System.String getDisplayString(int mode)
		{
			System.String displayString = "";
			if (mode == CreateEventHandler.STEP_MODE)
				displayString = newPiece + " - " + eventType + " - " + note;
			else
				displayString = eventType + " - " + getUpdateReference() + " - " + getUpdateNote();
			return displayString;
		}
		/// <summary>
		/// With the stop selected the reference is pieceRef (empty if none); otherwise it is
		/// eventRef, even when a pieceRef is set.
		/// </summary>
		public System.String getUpdateReference()
		{
			System.String retval = "";
			if (bStopSelected)
			{
				if (pieceRef.Length > 0)
					retval = pieceRef;
			}
			else
				retval = eventRef;
			return retval;
		}
		/// <summary>
		/// Example: location "Dock", note "Left", newPiece "P9", jobStopID "42" and eventType
		/// "Delivered" give "Dock - Left NewPc#:P9 - StopID:42".
		/// </summary>
		public virtual System.String getUpdateNote()
		{
			System.String rtnNote = note;
			// A location of "--None--" counts as no location and adds no prefix.
			if (location.Length > 0 && !StringExtensions.equals(location, "--None--"))
			{
				rtnNote = location + " - " + rtnNote;
			}
			if (newPiece.Length > 0)
			{
				rtnNote = rtnNote + " NewPc#:" + newPiece;
			}
			if (jobStopID.Length > 0 && !StringExtensions.equals("CODAmount", eventType) && !StringExtensions.equals("CODPayType", eventType))
			// Hack-fix to prevent custs from seeing the stopID
				rtnNote += " - StopID:" + jobStopID;
			return rtnNote;
		}
		/// <summary>
		/// The base payload is jobStopID!eventType!note!reference!occurredDateTime, with the three
		/// text fields MobileEncoded. The return type depends on photoURIs: an array of the payload
		/// followed by URIs, or a single string.
		/// </summary>
		public virtual System.Object getUpdateData()
		{
			System.String retval = jobStopID + "!" + EcUtil.MobileEncode(eventType) + "!" + EcUtil.MobileEncode(getUpdateNote()) + "!" + EcUtil.MobileEncode(getUpdateReference()) + "!" + occurredDateTime;
			if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
			{
				retval += "!";
				// A single URI yields a two-element array: the payload with a trailing '!', and
				// the URI itself.
				return new System.Object[]{retval, photoURIs};
			}
			else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
			{
				Vector uriVec = (Vector) photoURIs;
				// One slot per vector element follows the payload; elements that are not URIs
				// leave their slot null.
				System.Object[] varUris = new System.Object[uriVec.size() + 1];
				varUris[0] = retval + "!";
				for (int i = 0; i < uriVec.size(); i++)
				{
					System.Object uriObj = uriVec.elementAt(i);
					if (EcUtil.isInstanceOf(Types.URI_t, uriObj))
					{
						varUris[i + 1] = uriObj;
					}
				}
				return varUris;
			}
			else
			{
				// Without URIs, photos are described by placeholders. Example: numPhotos 2 and
				// tempID "D7-5" give "...!tempID=D7-5:tempID=D7-5!!" followed by the encoded
				// containerRef; with no photos that segment is empty.
				retval += "!";
				if (numPhotos > 0 && !EcUtil.isNullEmpty(tempID))
				{
					for (int i = 0; i < numPhotos; i++)
					{
						retval += "tempID=" + tempID;
						if (i < numPhotos - 1)
							retval += ":";
					}
				}
				retval += "!";
				retval += "!" + EcUtil.MobileEncode(containerRef);
				return retval;
			}
		}
		/// <summary>
		/// Writes the sixteen fields in the order the string constructor's default layout reads
		/// them, plus a trailing delimiter. Free-text fields use MobileEncode(..., true), matching
		/// the MobileDecode calls on read.
		/// </summary>
		public virtual System.String getPersistenceString()
		{
			System.String photoURIString = "";
			int cap = 0;
			try
			{
				photoURIString = PhotoDataHandler.getPhotoURIString(photoURIs, "^");
				// cap only sizes the builder. If the photo string or any length throws, cap is 0
				// and a default builder is used, while photoURIString keeps whatever value it had
				// when the failure occurred.
				cap = manifestID.Length + eventType.Length + location.Length + note.Length + eventRef.Length + eventRefSource.Length + occurredDateTime.Length + jobStopID.Length + eventTypeID.Length + pieceRef.Length + newPiece.Length + 1 + photoURIString.Length + 3 + tempID.Length + containerRef.Length + 16;
			}
			catch (System.Exception)
			{
				cap = 0;
			}
			System.Text.StringBuilder tempBuf;
			if (cap > 0)
				tempBuf = new System.Text.StringBuilder(cap);
			else
				tempBuf = new System.Text.StringBuilder();
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, manifestID);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, eventType);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(location, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(note, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(eventRef, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, eventRefSource);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, occurredDateTime);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, jobStopID);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, eventTypeID);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(pieceRef, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(newPiece, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, bStopSelected?"1":"0");
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, photoURIString);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, numPhotos);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, tempID);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, EcUtil.MobileEncode(containerRef, true));
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, FIELD_DELIMITER);
			return com.almevan.compatibility.java.StringBufferExtensions.toString(tempBuf);
		}
	}
}
