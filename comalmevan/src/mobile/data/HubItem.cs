/*
 * Parses and writes a hub entry stored as "hubID+description", e.g. "H1+North Hub"; the
 * description is what the item shows as text.
 */
using System;
namespace com.almevan.mobile.data
{
	public class HubItem:IPersistable
	{
		public static readonly System.Type type = typeof(HubItem);
		public System.String _text;
		public System.String hubID;
		public System.String description;
		public HubItem(System.String text)
		{
			_text = text;
			System.String[] info = EcUtil.sSplit(text, "+");
			// With fewer than two parts, both fields stay null and the item displays as null.
			if (EcUtil.arrayLength((System.Object[]) info) >= 2)
			{
				hubID = info[0];
				description = info[1];
			}
		}
		public virtual System.String toString()
		{
			return description;
		}
		public override System.String ToString()
		{
			return description;
		}
		/// <summary>
		/// Each field is followed by "+", so the output ends with a separator.
		/// </summary>
		public virtual System.String getPersistenceString()
		{
			System.Text.StringBuilder tempBuf = new System.Text.StringBuilder();
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, hubID + "+");
			com.almevan.compatibility.java.StringBufferExtensions.append(tempBuf, description + "+");
			return com.almevan.compatibility.java.StringBufferExtensions.toString(tempBuf);
		}
	}
}
