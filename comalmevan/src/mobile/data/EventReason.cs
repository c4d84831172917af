/*
 * Holds an event reason that is parsed from, and persisted as, "id+code+description", with
 * reasonCode as its display text.
 */
namespace com.almevan.mobile.data
{
	public class EventReason : IPersistable
	{
		public const string FIELD_DELIMITER = "+";

		public string reasonID = "";
		public string reasonCode = "";
		public string description = "";

		public EventReason(string data)
		{
			string[] elements = EcUtil.sSplit(data, FIELD_DELIMITER);

			// Fewer than three fields leave all three values as empty strings; fields past the
			// third are ignored.
			if (EcUtil.arrayLength(elements) > 2)
			{
				reasonID = elements[0];
				reasonCode = elements[1];
				description = elements[2];
			}
		}

		public string toString()
		{
			return reasonCode;
		}

		public override string ToString()
		{
			return reasonCode;
		}

		public string getPersistenceString()
		{
			return reasonID + FIELD_DELIMITER + reasonCode + FIELD_DELIMITER + description;
		}

		public static readonly System.Type type = typeof(EventReason);
	}
}
