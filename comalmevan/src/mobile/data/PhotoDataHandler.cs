/*
 * Keeps the photo URIs gathered for one item and queues them for sending. The photoURIs field is
 * empty (null), a single Uri, or a Vector of Uris. addPhoto grows it from null to a Uri to a
 * Vector, and every other method branches on which of these it holds. commitPhotosToSend turns the
 * held URIs into PhotoInfo entries on the static vPhotosToSend queue, which all instances share.
 * getPhotosForID and getPhotosForIDs look up those entries by photo type and ID, while
 * getPhotoURIString and parsePhotoURIString convert the held value to and from one delimited
 * string.
 */
using System;
using com.almevan.compatibility.java;
namespace com.almevan.mobile.data
{
	
	
	public class PhotoDataHandler:DataHandler
	{
		/// <summary>
		/// Static queue of PhotoInfo entries shared by every instance. commitPhotosToSend appends
		/// to it while holding appData.vPhotosLock, and the static lookup methods read it.
		/// </summary>
		public static Vector vPhotosToSend = new Vector();
		public const System.String DEFAULT_DELIMITER = "^";
		/// <summary>
		/// Set by addPhoto to null, a Uri or a Vector. Any other value counts as zero photos in
		/// getNumPhotos and makes addPhoto return false.
		/// </summary>
		public System.Object photoURIs;
		
		///<summary> Note: Assumption is that appData already created and passed </summary>
		public PhotoDataHandler(IApplication app):base(app)
		{
		}
		
		public virtual int getNumPhotos()
		{
			int numPhotos = 0;
			// A Vector holding one Uri counts as 1, just as a bare Uri does. A Vector emptied in
			// place counts as 0.
			if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
				numPhotos = 1;
			else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
				numPhotos = ((Vector) photoURIs).size();
			return numPhotos;
		}
		public virtual bool havePhotos()
		{
			return getNumPhotos() > 0;
		}
		
		public virtual bool addPhoto(System.Uri newPhotoURI)
		{
			bool bAdded = false;
			if (newPhotoURI != null)
			{
				// The first photo is stored bare. The second promotes it to a two-element Vector
				// with the older URI first, so the order in which photos were added is kept.
				if (photoURIs == null)
				{
					photoURIs = newPhotoURI;
					bAdded = true;
				}
				else if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
				{
					Vector newURIList = new Vector();
					newURIList.addElement(photoURIs);
					newURIList.addElement(newPhotoURI);
					photoURIs = newURIList;
					bAdded = true;
				}
				else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
				{
					((Vector) photoURIs).addElement(newPhotoURI);
					bAdded = true;
				}
			}
			// False for a null URI, or when photoURIs holds something other than null, a Uri or a
			// Vector.
			return bAdded;
		}
		
		public virtual void removePhoto(System.Uri photoURI, bool bDeleteFile)
		{
			if (photoURI != null)
			{
				// The single-Uri case matches by string, ignoring case. The Vector case below
				// passes the Uri itself to removeElement.
				if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
				{
					if (photoURI.toString().equalsIgnoreCase(((System.Uri) photoURIs).toString()))
					{
						photoURIs = null;
					}
				}
				else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
				{
					((Vector) photoURIs).removeElement(photoURI);
				}
				// The file is deleted whether or not the URI was found in photoURIs.
				if (bDeleteFile)
				{
					Device.getDevice().deleteFile(photoURI);
				}
			}
		}
		public virtual void  removeAllPhotos(bool bDeleteFiles)
		{
			PhotoDataHandler.removeAllPhotos(this.photoURIs, bDeleteFiles);
			this.photoURIs = null;
		}
		/// <summary>
		/// For a Vector, only Uri elements have their files deleted, and then the Vector is emptied
		/// in place. Any other holder of the same Vector therefore sees it empty. A single Uri only
		/// has its file deleted, since there is no container to clear.
		/// </summary>
		public static void  removeAllPhotos(System.Object photoURIs, bool bDeleteFiles)
		{
			if (photoURIs != null)
			{
				IDevice ecDevice = Device.getDevice();
				if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
				{
					if (bDeleteFiles)
						ecDevice.deleteFile((System.Uri) photoURIs);
					return ;
				}
				else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
				{
					Vector vPhotoURIs = (Vector) photoURIs;
					if (bDeleteFiles)
					{
						for (int i = 0; i < vPhotoURIs.size(); i++)
						{
							System.Object element = vPhotoURIs.elementAt(i);
							if (EcUtil.isInstanceOf(Types.URI_t, element))
							{
								ecDevice.deleteFile((System.Uri) element);
							}
						}
					}
					vPhotoURIs.removeAllElements();
				}
			}
		}
		public void  commitPhotosToSend(int photoType, System.String ids, bool bClearPhotoURIs)
		{
			// Same as the four-argument overload with no signature.
			this.commitPhotosToSend(photoType, ids, bClearPhotoURIs, false);
		}
		public void  commitPhotosToSend(int photoType, System.String ids, bool bClearPhotoURIs, bool bHaveSignature)
		{
			// Nothing is queued when ids is empty or there are no photos. Even then, photoURIs is
			// still cleared at the end when bClearPhotoURIs is set.
			if (!EcUtil.isNullEmpty(ids) && photoURIs != null)
			{
				if (EcUtil.isInstanceOf(Types.URI_t, photoURIs))
				{
					// Commit single photo
					PhotoInfo pInfo = new PhotoInfo(photoType, ids, 1, (System.Uri) photoURIs, bHaveSignature);
					lock (appData.vPhotosLock)
					{
						PhotoDataHandler.vPhotosToSend.addElement(pInfo);
					}
				}
				else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
				{
					Vector vPhotoURIs = (Vector) photoURIs;
					lock (appData.vPhotosLock)
					{
						for (int i = 0; i < vPhotoURIs.size(); i++)
						{
							System.Object element = vPhotoURIs.elementAt(i);
							if (EcUtil.isInstanceOf(Types.URI_t, element))
							{
								// The sequence number is the position plus one, so the third
								// element gets 3. Non-Uri elements are skipped but still use up a
								// number. A single bare Uri is queued as 1.
								PhotoInfo pInfo = new PhotoInfo(photoType, ids, i + 1, (System.Uri) element, bHaveSignature);
								PhotoDataHandler.vPhotosToSend.addElement(pInfo);
							}
						}
						// The Vector is emptied inside the lock and the field is nulled below. The
						// queued PhotoInfo entries already hold their own Uri references, so
						// dropping the list does not lose them.
						if (bClearPhotoURIs)
							vPhotoURIs.removeAllElements();
					}
				}
			}
			if (bClearPhotoURIs)
				photoURIs = null;
		}
		
		/// <summary>
		/// PhotoInfo.IDs holds IDs separated by "!". An entry matches when its type equals
		/// photoType and any one of its IDs equals IdToSearch exactly; for example, IDs "7!12"
		/// matches a search for "12". The break adds each entry at most once. Returns an empty
		/// Vector, never null.
		/// </summary>
		public static Vector getPhotosForID(System.String IdToSearch, int photoType, bool bGetURIsOnly)
		{
			Vector vRV = new Vector();
			if (!EcUtil.isNullEmpty(IdToSearch) && PhotoDataHandler.vPhotosToSend != null && PhotoDataHandler.vPhotosToSend.size() > 0)
			{
				for (int i = 0; i < PhotoDataHandler.vPhotosToSend.size(); i++)
				{
					PhotoInfo pInfo = (PhotoInfo) PhotoDataHandler.vPhotosToSend.elementAt(i);
					if (pInfo.photoType == photoType && !EcUtil.isNullEmpty(pInfo.IDs))
					{
						System.String[] IDs = EcUtil.sSplit(pInfo.IDs, "!");
						int arrayLength = EcUtil.arrayLength(IDs);
						for (int j = 0; j < arrayLength; j++)
							if (IdToSearch.equals(IDs[j]))
							{
								if (bGetURIsOnly)
									vRV.addElement(pInfo.photoURI);
								else
									vRV.addElement(pInfo);
								break;
							}
					}
				}
			}
			return vRV;
		}
		public static Vector getPhotosForIDs(Vector vIDsToSearch, int photoType, bool bGetURIsOnly)
		{
			Vector vRV = new Vector();
			if (vIDsToSearch != null && vIDsToSearch.size() > 0 && PhotoDataHandler.vPhotosToSend != null && PhotoDataHandler.vPhotosToSend.size() > 0)
			{
				// A single ID reuses getPhotosForID. Several IDs are put in a Hashtable keyed by
				// their toString, so each split ID costs one lookup and each matching entry is
				// still added only once.
				if (vIDsToSearch.size() == 1)
				{
					System.String IdToSearch = vIDsToSearch.elementAt(0).toString();
					vRV = PhotoDataHandler.getPhotosForID(IdToSearch, photoType, bGetURIsOnly);
				}
				else
				{
					// Put all the IDs to search in a hashtable
					Hashtable htIDsToSearch = new Hashtable();
					for (int i = 0; i < vIDsToSearch.size(); i++)
					{
						System.Object element = vIDsToSearch.elementAt(i);
						System.String strElement = element.toString();
						htIDsToSearch.put(strElement, strElement);
					}
					for (int i = 0; i < vPhotosToSend.size(); i++)
					{
						PhotoInfo pInfo = (PhotoInfo) vPhotosToSend.elementAt(i);
						if (pInfo.photoType == photoType && !EcUtil.isNullEmpty(pInfo.IDs))
						{
							System.String[] IDs = EcUtil.sSplit(pInfo.IDs, "!");
							int arrayLength = EcUtil.arrayLength(IDs);
							for (int j = 0; j < arrayLength; j++)
								if (htIDsToSearch.get(IDs[j]) != null)
								{
									if (bGetURIsOnly)
										vRV.addElement(pInfo.photoURI);
									else
										vRV.addElement(pInfo);
									break;
								}
						}
					}
					htIDsToSearch.clear();
				}
			}
			return vRV;
		}
		public virtual System.String getPhotoURIString()
		{
			return PhotoDataHandler.getPhotoURIString(this.photoURIs, DEFAULT_DELIMITER);
		}
		/// <summary>
		/// Puts the delimiter only between elements, so Uris a and b give "a^b" with the default
		/// delimiter. Anything other than a Uri or a Vector gives an empty string.
		/// </summary>
		public static System.String getPhotoURIString(System.Object oPhotoURIs, System.String delimiter)
		{
			System.String photoURIString = "";
			if (EcUtil.isInstanceOf(Types.URI_t, oPhotoURIs))
			{
				photoURIString = ((System.Uri) oPhotoURIs).toString();
			}
			else if (EcUtil.isInstanceOf(Types.Vector_t, oPhotoURIs))
			{
				Vector vPhotos = (Vector) oPhotoURIs;
				for (int i = 0; i < vPhotos.size(); i++)
				{
					if (photoURIString.length() > 0)
						photoURIString += delimiter;
					photoURIString += vPhotos.elementAt(i).toString();
				}
			}
			return photoURIString;
		}
		public static System.Object parsePhotoURIString(System.String photoURIString)
		{
			return PhotoDataHandler.parsePhotoURIString(photoURIString, DEFAULT_DELIMITER);
		}
		/// <summary>
		/// Reverses getPhotoURIString. A single part gives a bare Uri, or null if it does not
		/// parse. Several parts give a Vector from which unparsable parts are dropped after their
		/// stack trace is printed. An empty string or delimiter gives null.
		/// </summary>
		public static System.Object parsePhotoURIString(System.String photoURIString, System.String delimiter)
		{
			System.Object obj = null;
			if (!EcUtil.isNullEmpty(photoURIString) && !EcUtil.isNullEmpty(delimiter))
			{
				System.String[] uriStrs = EcUtil.sSplit(photoURIString, delimiter);
				int arrayLength = EcUtil.arrayLength(uriStrs);
				if (arrayLength == 1)
				{
					try
					{
						// Parses the whole input string rather than uriStrs[0].
						obj = new System.Uri(photoURIString);
					}
					catch (System.Exception ex)
					{
						obj = null;
						ex.printStackTrace();
					}
				}
				else
				{
					Vector vPhotoURIs = new Vector(arrayLength);
					for (int i = 0; i < arrayLength; i++)
					{
						try
						{
							vPhotoURIs.addElement(new System.Uri(uriStrs[i]));
						}
						catch (System.Exception ex)
						{
							ex.printStackTrace();
						}
					}
					obj = vPhotoURIs;
				}
			}
			return obj;
		}
		
		
	}
}
