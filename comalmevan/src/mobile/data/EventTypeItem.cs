/*
 * Parses and rebuilds an event type record stored as a "+"-separated string of up to seven fields:
 * ID, name, driver-createable flag, late-reason flag, a "!"-separated list of reason IDs, a
 * send-message number and a "!"-separated list of supplemental form IDs. The constructor sets only
 * the fields the input has enough parts for and keeps the defaults for the rest.
 * getPersistenceString writes the same layout back. getReasons looks up the reason IDs once and
 * caches the result.
 */
using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	public class EventTypeItem : IPersistable
	{

		public string eventTypeID;
		public string eventType;
		public string driverCreateable = "";
		public string lateReason = "";
		private string[] reasonIDs = new string[0];
		private EventReason[] reasons = null;
		public int sendMessage = 0;
		public string[] supFormIDs = new string[0];

		public EventTypeItem(string text)
		{
			string[] sSplit = EcUtil.sSplit(text, "+");
			int iLength = EcUtil.arrayLength(sSplit);
			// Fields are read in groups, and each group needs every part up to its last index. For
			// example, "7+Late+1" has three parts, so it sets the ID and name but leaves
			// driverCreateable and lateReason empty.
			if (iLength > 1)
			{
				eventTypeID = sSplit[0];
				eventType = sSplit[1];
			}
			if (iLength > 3)
			{
				driverCreateable = sSplit[2];
				lateReason = sSplit[3];
			}
			// A blank reason field keeps the empty array, so getReasons returns a zero-length
			// array.
			if (iLength > 4 && sSplit[4].trim().length() > 0)
			{
				reasonIDs = EcUtil.sSplit(sSplit[4],"!");
			}
			if (iLength > 5)
			{
				try
				{
					sendMessage = Integer.parseInt(sSplit[5]);
				}
				catch (Exception ex)
				{
					// A non-numeric value falls back to 0.
					sendMessage = 0;
					ex.printStackTrace();
				}
			}
			if (iLength > 6 && sSplit[6].trim().length() > 0)
			{
				supFormIDs = EcUtil.sSplit(sSplit[6], "!");
			}
		}

		public virtual EventReason[] getReasons(ApplicationData appData)
		{
			// The lookup runs only on the first call. An ID with no matching reason leaves a null
			// entry at its position, so callers can get nulls inside the array.
			if (reasons == null)
			{
				int iReasons = EcUtil.arrayLength(reasonIDs);
				reasons = new EventReason[iReasons];
				for (int i = 0; i < iReasons; i++)
				{
					Vector vReasons = ParameterSet.getCurrent().getEventReasons();
					for (int j = 0; j < vReasons.size(); j++)
					{
						EventReason reason = (EventReason)vReasons.elementAt(j);
						if (reasonIDs[i].Equals(reason.reasonID))
						{
							reasons[i] = reason;
							// Only the first reason with a matching ID is used.
							break;
						}
					}
				}
			}
			return reasons;
		}

		public virtual string toString()
		{
			return eventType;
		}

		public override string ToString()
		{
			return eventType;
		}

		public virtual string getPersistenceString()
		{
			StringBuilder sb = new StringBuilder();
			sb.append(eventTypeID);
			sb.append("+");
			sb.append(eventType);
			sb.append("+");
			sb.append(driverCreateable);
			sb.append("+");
			sb.append(lateReason);
			sb.append("+");
			if (reasonIDs != null)
			{
				int iLength = EcUtil.arrayLength(reasonIDs);
				for (int i = 0; i < iLength; i++)
				{
					if (i > 0)
					{
						sb.append("!");
					}
					sb.append(reasonIDs[i]);
				}
			}
			sb.append("+");
			sb.append(EcUtil.valueOf(sendMessage));
			sb.append("+");
			if (supFormIDs != null)
			{
				int iLength = EcUtil.arrayLength(supFormIDs);
				for (int i = 0; i < iLength; i++)
				{
					if (i > 0)
					{
						sb.append("!");
					}
					sb.append(supFormIDs[i]);
				}
			}
			return sb.toString();
		}

		public static readonly Type type = typeof(EventTypeItem);
	}
}
