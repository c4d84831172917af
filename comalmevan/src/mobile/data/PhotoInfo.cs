using System;
using System.Text;

namespace com.almevan.mobile.data
{
	
	/// <summary>
	/// Persisted as pipe-separated fields: type|IDs|sequence|URI|signature flag. The
	/// delimited-string constructor reads them back in that order, so the field order here and
	/// there must change together.
	/// </summary>
	public class PhotoInfo:IPersistable
	{
		public static readonly Type type = typeof(PhotoInfo);
		
		/// <summary>*Value used to separate IDs in the combined ID field. </summary>
		public const System.String ID_DELIMITER = "!";
		
		/// <summary>*"Not valid" value for the photo type.</summary>
		public const int UNSPECIFIED = 0;
		
		/// <summary>*Photo associated with the POD. </summary>
		public const int POD_PHOTO = 5;
		
		/// <summary>*Photo associated with an event.</summary>
		public const int EVENT_PHOTO = 6;
		
		/// <summary>*Photo associated with a Supplemental Form.</summary>
		public const int SUPFORM_PHOTO = 7;
		
		/// <summary>*Flag indicating if photos have been sent to the server so far.</summary>
		public bool bOKSendData;
		/// <summary>*POD, Event, Supplemental Form or Signature.</summary>
		public int photoType;
		
		/// <summary>*The DeliveryID, or PackageIDs, of the entity</summary>
		public System.String IDs;
		
		/// <summary>*Sequence of the photo, 0..N</summary>
		public int sequence;
		
        /// <summary>The location of the photo in the file system</summary>
        public Uri photoURI;
        
        public bool bHaveSignature;
		
		/// <summary> Create PhotoInfo from explicit data values.</summary>
		/// <param name="_photoType">     one of POD_PHOTO, EVENT_PHOTO, SUPFORM_PHOTO
		/// </param>
		/// <param name="_IDs">           the delivery ID for POD_PHOTO, or the
		/// PackageIDs (separated by PackageInfo.ID_DELIMITER
		/// (exclamation mark).
		/// </param>
		/// <param name="_sequence">      This is essentially a
		/// delivery
		/// number used to ensure different server names can be generated for each photo
		/// associated with a package delivery attempt. It preferably starts at zero and
		/// increments for each photo associated with a package. (See
		/// Delivery.sequence.)
		/// </param>
		/// <param name="_photoURI">      the location of the saved photo in the file system
		/// </param>
		/// <param name="_bHaveSignature">true if the form we're creating now has a captured signature</param>
		public PhotoInfo(int _photoType, System.String _IDs, int _sequence, System.Uri _photoURI, bool _bHaveSignature)
		{
			photoType = _photoType;
			IDs = _IDs;
			sequence = _sequence;
            photoURI = _photoURI;
            bHaveSignature = _bHaveSignature;
		}
		
		/// <summary> Construct a PhotoInfo from its persistence string.</summary>
		/// <param name="data">           a persistence string created from a existing
		/// PhotoInfo via getPersistenceString()
		/// </param>
		public PhotoInfo(System.String data)
		{
			// Fewer than four fields leaves every field at its default: type UNSPECIFIED, sequence
			// 0, null IDs and URI. A bad field is logged and left at its default while parsing
			// goes on with the next one.
			System.String[] fields = EcUtil.sSplit(data, "|");
			int nFields = EcUtil.arrayLength(fields);
			if (nFields > 3)
			{
				// photo type
				try
				{
					photoType = com.almevan.compatibility.java.Integer.parseInt(fields[0]);
				}
				catch (System.Exception e)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
				}
				// IDs
				IDs = fields[1];
				// sequence
				try
				{
					sequence = com.almevan.compatibility.java.Integer.parseInt(fields[2]);
				}
				catch (System.Exception e)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
				}
				// URL
				try
				{
					photoURI = new System.Uri(fields[3]);
				}
				catch (System.Exception e)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
				}
				// Strings with only four fields leave bHaveSignature false, so they still load.
				if (nFields > 4)
				{
					try
					{
						bHaveSignature = EcUtil.parseBoolean(fields[4]);
					}
					catch (System.Exception e)
					{
						com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
					}
				}
			}
		}
		
		/// <summary> Remove the specified ID from this entity's ID field.</summary>
		/// <param name="_photoType">     one of POD_PHOTO, EVENT_PHOTO, SUPFORM_PHOTO
		/// </param>
		/// <param name="removeID">       the ID to remove
		/// </param>
		/// <returns> true if the requested ID was actually found in our ID field
		/// </returns>
		public bool removeID(int _photoType, System.String removeID)
		{
			bool bSomethingRemoved = false;
			if (!EcUtil.isNullEmpty(removeID))
			{
				// UNSPECIFIED acts as a wildcard, so the ID is removed whatever this photo's type
				// is.
				if (_photoType == this.photoType || _photoType == UNSPECIFIED)
				{
					System.String newIDs = "";
					System.String[] ids = EcUtil.sSplit(this.IDs, ID_DELIMITER);
					int nIDs = EcUtil.arrayLength(ids);
					for (int k = 0; k < nIDs; k += 1)
					{
						// Every copy of the ID is dropped, not just the first. Example: "A!B!A"
						// with "A" removed becomes "B".
						if (removeID.Equals(ids[k]))
						{
							bSomethingRemoved = true;
						}
						else
						{
							// The delimiter goes only between kept IDs, so removing the first or
							// last ID leaves no stray "!". Removing every ID leaves an empty
							// string.
							if (newIDs.Length > 0)
								newIDs += ID_DELIMITER;
							newIDs += ids[k];
						}
					}
					this.IDs = newIDs;
				}
			}
			return bSomethingRemoved;
		}
		
		/// <summary> Get update data in the form that method <see cref="Syncronizer.post(ApplicationData,MessageQueue,String,Vector,String,String,int,HttpRequestProgressListener,int[])"/>
		/// expects it.
		/// 
		/// </summary>
		/// <returns> a Vector for post()
		/// </returns>
		public System.Object getUpdateData()
		{
            com.almevan.compatibility.java.Vector data = new com.almevan.compatibility.java.Vector();
			
            data.addElement(this.getUpdateString());
			
            data.addElement(this.photoURI);

            // Only POD photos get a third element holding the signature flag as "|1" or "|0".
            if (this.photoType == PhotoInfo.POD_PHOTO)
            {
                data.addElement("|" + (this.bHaveSignature ? "1" : "0"));
            }
			return data;
		}
		
		public System.String getUpdateString()
		{
			System.String userGUID = ApplicationData.app.getData().UserGUID;
			// The target encoding comes from the photo URI's query string and becomes the last
			// command field.
			System.String targ = HttpHandler.getQueryParameter(photoURI, "targetEncoding");
			
			// construct commands
			int sizeguess = 0;
			try
			{
				// 17 covers the fixed text: "putfile|" (8), the five "|" separators and a few
				// digits for type and sequence. It is only a capacity hint, and any failure falls
				// back to a default-sized builder.
				sizeguess = 17 + com.almevan.compatibility.java.StringExtensions.length(userGUID) + com.almevan.compatibility.java.StringExtensions.length(IDs) + com.almevan.compatibility.java.StringExtensions.length(targ);
			}
			catch (System.Exception)
			{
				sizeguess = 0;
			}
			
			StringBuilder updateString = (sizeguess > 0)?new StringBuilder(sizeguess):new StringBuilder();
			// Command layout: putfile|user|type|IDs|sequence|targetEncoding|. The trailing "|" is
			// always present.
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "putfile|");
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, userGUID);
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "|");
			
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, EcUtil.valueOf(photoType));
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "|");
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, IDs);
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "|");
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, EcUtil.valueOf(sequence));
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "|");
			
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, targ);
			com.almevan.compatibility.java.StringBufferExtensions.append(updateString, "|");
			
			return com.almevan.compatibility.java.StringBufferExtensions.toString(updateString);
		}
		
		/// <summary> Do not override a java.lang.Object method because obfuscation will
		/// rename Address.equals to a.a or similar.
		/// </summary>
		/// <param name="obj">            the object to compare this to
		/// </param>
		/// <returns> true iff this is equal to obj
		/// </returns>
		public bool equals(System.Object obj)
		{
			bool isEqual = false;
			if (EcUtil.isInstanceOf(PhotoInfo.type, obj))
			{
				PhotoInfo tmp = (PhotoInfo) obj;
				// bHaveSignature is not compared, so two photos that differ only in that flag are
				// equal.
				if (this.photoType == tmp.photoType && com.almevan.compatibility.java.StringExtensions.equals(this.IDs, tmp.IDs) && this.sequence == tmp.sequence && com.almevan.compatibility.java.JavaObjectExtensions.equals(this.photoURI , tmp.photoURI))
				{
					isEqual = true;
				}
			}
			return isEqual;
		}
		
		/// <summary> Get a String that can be written to the database and stashed for
		/// posterity, along with the original photo file.
		/// 
		/// </summary>
		/// <returns> a persistence String
		/// </returns>
		public virtual System.String getPersistenceString()
		{
			int sizeguess = 0;
			try
			{
				// 15 allows for the separators plus the type, sequence and flag text. It is only a
				// capacity hint.
				sizeguess = 15 + com.almevan.compatibility.java.StringExtensions.length(IDs) + com.almevan.compatibility.java.StringExtensions.length(com.almevan.compatibility.java.JavaObjectExtensions.toString(photoURI));
			}
			catch (System.Exception)
			{
				sizeguess = 0;
			}
			StringBuilder persist = (sizeguess > 0)?new StringBuilder(sizeguess):new StringBuilder();
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, EcUtil.valueOf(photoType));
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, IDs);
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, EcUtil.valueOf(sequence));
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.JavaObjectExtensions.toString(photoURI));
            com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");

            // The flag is written last so strings without it still parse (see the constructor).
            com.almevan.compatibility.java.StringBufferExtensions.append(persist, EcUtil.valueOf(bHaveSignature));

			return com.almevan.compatibility.java.StringBufferExtensions.toString(persist);
		}
	}
}
