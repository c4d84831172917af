using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// The shared lookup tables that job stops point into, so a record carries a small number
	/// instead of a repeated string. Tables:
	///   0 name, 1 address, 2 city, 3 state, 4 zip, 5 dispatch zone, 6 service,
	///   7 customer label for Auth, 8 customer label for the order alias (7 and 8 are keyed by
	///   CustomerID, the others by the pointer fields of the job stop).
	///
	/// The stops reply carries tables 0, 1, 2, 4, 5, 6 as fields 0-5 of section [0] and tables 3,
	/// 7, 8 as section [8] ("~"-separated); the "stops" and "miscData" stores keep them the same way.
	/// Table string (the same on the wire and in the persistence stores, one per table):
	///   key!value|key!value|...
	///   key   = the entry's number (decimal int, may be any int, need not be contiguous)
	///   value = the text, MobileEncoded (! ~ ^ + | newline become \x01..\x06); no "\r"
	///   Example for table 2: "17!Springfield|18!Shelbyville"
	///   An empty string holds no entries. add() merges: an entry with a key already present
	///   replaces the old text, every other entry stays, so a reply may carry only new entries.
	///   Items without "!" or with a key that is not a number are skipped.
	/// get() of a key that is not present (for example -1, "unset") gives "".
	/// </summary>
	public class Dictionary
	{
		public const int NUM_TABLES = 9;
		public const System.String ENTRY_DELIMITER = "|";
		public const System.String KEY_DELIMITER = "!";

		private static Dictionary instance;

		private System.Collections.Generic.SortedDictionary<int, String>[] tables;

		private Dictionary()
		{
			tables = new System.Collections.Generic.SortedDictionary<int, String>[NUM_TABLES];
			for (int i = 0; i < NUM_TABLES; i++)
			{
				tables[i] = new System.Collections.Generic.SortedDictionary<int, String>();
			}
		}

		public static Dictionary getInstance()
		{
			if (instance == null)
			{
				instance = new Dictionary();
			}
			return instance;
		}

		public virtual String get(int table, int ptr)
		{
			String value = null;
			tables[table].TryGetValue(ptr, out value);
			return (value == null) ? "" : value;
		}

		/// <summary>
		/// Merges the entries of a table string into the table.
		/// </summary>
		public virtual void add(int table, String data)
		{
			if (!EcUtil.isNullEmpty(data))
			{
				String[] items = EcUtil.sSplit(data, ENTRY_DELIMITER);
				for (int i = 0, n = EcUtil.arrayLength(items); i < n; i++)
				{
					int sep = items[i].IndexOf(KEY_DELIMITER);
					if (sep > 0)
					{
						try
						{
							int key = Integer.parseInt(items[i].Substring(0, sep));
							tables[table][key] = EcUtil.MobileDecode(items[i].Substring(sep + 1));
						}
						catch (NumberFormatException e)
						{
							e.printStackTrace();
						}
					}
				}
			}
		}

		public virtual void clear()
		{
			for (int i = 0; i < NUM_TABLES; i++)
			{
				tables[i].Clear();
			}
		}

		public virtual void clear(int table)
		{
			tables[table].Clear();
		}

		public virtual void clear(int[] aTables)
		{
			for (int i = 0, n = EcUtil.arrayLength(aTables); i < n; i++)
			{
				clear(aTables[i]);
			}
		}

		public virtual bool hasItems(int table)
		{
			return (tables[table].Count > 0);
		}

		/// <summary>
		/// The table as a table string, in key order; add() reads it back.
		/// </summary>
		public virtual String persist(int table)
		{
			StringBuilder sb = new StringBuilder();
			foreach (System.Collections.Generic.KeyValuePair<int, String> entry in tables[table])
			{
				if (sb.length() > 0)
				{
					sb.append(ENTRY_DELIMITER);
				}
				sb.append(Integer.toString(entry.Key));
				sb.append(KEY_DELIMITER);
				sb.append(EcUtil.MobileEncode(entry.Value, true));
			}
			return sb.toString();
		}
	}
}
