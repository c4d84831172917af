using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

namespace com.almevan.mobile
{
	/// <summary>
	/// A named store of key/value records and record lists; IApplication.openPersistenceStore
	/// opens one.
	/// </summary>
	public interface IPersistenceStore
	{
		String readStringRecord(String key, String defaultValue);
		int readIntRecord(String key, int defaultValue);
		int writeStringRecord(String key, String record);
		int writeIntRecord(String key, int record);
		/// <summary>
		/// Walks the records written by save.
		/// </summary>
		Enumeration getEnumeration();
		/// <summary>
		/// Writes each element's persistence string as one record.
		/// </summary>
		bool save(Vector v);
		bool save(Dictionary d, int[] dictionaryItemsToSave, Vector v);
		bool close();
		bool delete();
	}
}
