/*
 * Describes a document attached to an order, read from and written to a '|'-separated record, and
 * locates its file on the device. Files resolve against a given directory or, when none is given,
 * the device docs directory. An edited copy is named orderFileID_basename. getCopyToEdit creates
 * that copy, and getEditedUri returns null until it exists.
 */
using System;

namespace com.almevan.mobile.data
{
	public class OrderDocItem:IPersistable
	{
		public static readonly System.Type type = typeof(OrderDocItem);
		public const System.String ORDER_ID_DELIMITER = "!";

		public System.String _text;
		public System.String orderFileID = "";
		public System.String filename = "";
		public System.String md5sum = "";
		public System.String description = "";
		public System.String orderNumber = "";
		public System.String orderID = "";
		public OrderDocItem(System.String filename, System.String orderID, System.String desc)
		{
			this.filename = filename;
			this.orderID = orderID;
			this.description = desc;
		}
		/// <summary>
		/// Needs at least five fields: orderFileID, filename, md5sum, description and orderNumber;
		/// orderID is an optional sixth. Shorter or empty text leaves every field but _text empty.
		/// </summary>
		public OrderDocItem(System.String text)
		{
			this._text = text;
			if (!EcUtil.isNullEmpty(text))
			{
				System.String[] info = EcUtil.sSplit(text, "|");
				int infoLen = EcUtil.arrayLength((System.Object[]) info);
				if (infoLen > 4)
				{
					this.orderFileID = info[0];
					this.filename = EcUtil.MobileDecode(info[1]);
					this.md5sum = info[2];
					this.description = EcUtil.MobileDecode(info[3]);
					this.orderNumber = info[4];
					if (infoLen > 5)
					{
						this.orderID = info[5];
					}
				}
			}
		}
		public static IFile getDocFile(System.String filename)
		{
			return OrderDocItem.getDocFile(null, filename);
		}
		/// <summary>
		/// Any exception, including one from a null directory returned by the device, is logged and
		/// yields null, so callers must check the result.
		/// </summary>
		public static IFile getDocFile(IFile directory, System.String filename)
		{
			IFile retval = null;
			try
			{
				if (directory == null)
				{
					directory = Device.getDevice().getDocsDir(false);
				}
				System.String[] args = new System.String[]{directory.getAbsolutePath(), filename};
				retval = (IFile) Factory.wrap(ApplicationData.app.getPlatform(), Types.IFile_t, args);
			}
			catch (System.Exception exp)
			{
				com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(exp);
			}
			return retval;
		}
		public virtual System.Uri getUri()
		{
			return getUri(null);
		}
		public virtual System.Uri getUri(IFile directory)
		{
			return OrderDocItem.getUri(directory, filename);
		}
		/// <summary>
		/// Returns null unless the file exists. The URI carries the query
		/// targetEncoding=base64&amp;currentEncoding=none after the absolute path.
		/// </summary>
		public static System.Uri getUri(IFile directory, System.String filename)
		{
			System.Uri retval = null;
			IFile docFile = OrderDocItem.getDocFile(directory, filename);
			if (docFile != null && docFile.exists())
			{
				try
				{
					retval = new System.Uri("file://" + docFile.getAbsolutePath() + "?targetEncoding=base64&currentEncoding=none");
				}
				catch (System.Exception exp)
				{
					com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(exp);
				}
			}
			return retval;
		}
		public virtual System.Uri getEditedUri()
		{
			return getEditedUri(null);
		}
		/// <summary>
		/// The original is always looked up in the default docs directory, whatever directory is
		/// passed. The edited name, e.g. "17_bol.pdf" for orderFileID 17 and basename "bol.pdf", is
		/// then resolved in the given directory.
		/// </summary>
		public virtual System.Uri getEditedUri(IFile directory)
		{
			System.Uri retval = null;
			IFile f = OrderDocItem.getDocFile(filename);
			if (!(f == null))
			{
				System.String editedFilename = orderFileID + "_" + f.getBasename();
				retval = OrderDocItem.getUri(directory, editedFilename);
			}
			return retval;
		}
		public virtual IFile getCopyToEdit()
		{
			return getCopyToEdit(null);
		}
		/// <summary>
		/// Returns null when the original is missing. The copy is made only when the edited file
		/// does not yet exist, so later calls return the existing copy with its edits kept.
		/// </summary>
		public virtual IFile getCopyToEdit(IFile directory)
		{
			IFile retval = null;
			IFile f = OrderDocItem.getDocFile(filename);
			if (f != null && f.exists())
			{
				System.String editedFilename = orderFileID + "_" + f.getBasename();
				retval = OrderDocItem.getDocFile(directory, editedFilename);
				if (!(retval == null))
				{
					if (!retval.exists())
					{
						Device.getDevice().copyFile(f, retval, false);
					}
				}
			}
			return retval;
		}
		public virtual bool wasScannedFromDevice()
		{
			// Items made with the three-argument constructor leave orderFileID empty, so they
			// count as scanned from the device.
			return EcUtil.isNullEmpty(orderFileID);
		}
		public bool equals(System.Object obj)
		{
			if (EcUtil.isInstanceOf(type, obj))
			{
				OrderDocItem rhs = (OrderDocItem) obj;
				if ((orderFileID != null)?orderFileID.Equals(rhs.orderFileID):rhs.orderFileID == null)
				{
					if ((filename != null)?filename.Equals(rhs.filename):rhs.filename == null)
					{
						// md5sum alone is compared ignoring case; all other fields must match
						// exactly.
						if ((md5sum != null)?com.almevan.compatibility.java.StringExtensions.equalsIgnoreCase(md5sum, rhs.md5sum):rhs.md5sum == null)
						{
							if ((description != null)?description.Equals(rhs.description):rhs.description == null)
							{
								if ((orderNumber != null)?orderNumber.Equals(rhs.orderNumber):rhs.orderNumber == null)
								{
									if ((orderID == null)?rhs.orderID == null:orderID.Equals(rhs.orderID))
									{
										return true;
									}
								}
							}
						}
					}
				}
				return false;
			}
			else
			{
				return false;
			}
		}
		public virtual System.String toString()
		{
			System.String retval = "";
			if (description != null)
			{
				retval = description;
			}
			else if (filename != null)
			{
				retval = filename;
			}
			return retval;
		}
		public override System.String ToString()
		{
			return toString();
		}
		public System.String getPersistenceString()
		{
			// Writes six fields in the order the string constructor reads them, so orderID
			// survives a round trip.
			return orderFileID + "|" + EcUtil.MobileEncode(filename, true) + "|" + md5sum + "|" + EcUtil.MobileEncode(description, true) + "|" + orderNumber + "|" + orderID;
		}
	}
}
