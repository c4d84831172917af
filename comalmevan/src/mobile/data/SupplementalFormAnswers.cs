/*
 * Holds one set of answers to a supplemental form and turns it into two strings. One is a
 * "|"-separated persistence string that the string constructor reads back. The other is a
 * "!"-separated update payload. The persistence layout is trigger, form ID, answer count, one
 * field per answer, then the time it occurred, temp ID and photo count. The temp ID joins the
 * driver ID and the current time in milliseconds, and it is rebuilt on demand when empty.
 */
using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{

	public class SupplementalFormAnswers : IEventItem, IPersistable
	{

		public const string FIELD_DELIMITER = "|";
		public string formID;
		public int numPhotos;
		public int formTrigger = -1;
		public Vector vFormElementAnswers = new Vector();

		protected string eventType = "SupFormAnswers";
		protected string occurredDateTime = "";
		protected string tempID = "";

		public SupplementalFormAnswers(int formTrigger, string formID)
		{
			// New answers get the current time and a fresh temp ID. Restored answers take both
			// from the data string.
			occurredDateTime = EcUtil.getDateTimeStr(new Date(), true);
			this.formTrigger = formTrigger;
			this.formID = EcUtil.convertNullTrim(formID);
			tempID = generateTempID();
		}

		public SupplementalFormAnswers(string data)
		{
			string[] parts = EcUtil.sSplit(data, FIELD_DELIMITER);
			int iLength = EcUtil.arrayLength(parts);
			// At least two parts are needed. With fewer, the defaults stay: trigger -1, null
			// formID and no answers.
			if (iLength > 1)
			{
				try
				{
					formTrigger = Integer.parseInt(parts[0]);
				}
				catch (Exception ex)
				{
					formTrigger = -1;
					ex.printStackTrace();
				}

				formID = EcUtil.convertNullTrim(parts[1]);
				// Answers and the later fields are read only when there are more than three parts.
				if (iLength > 3)
				{
					int numElements = 0;
					try
					{
						numElements = Integer.parseInt(parts[2]);
					}
					catch (Exception ex)
					{
						numElements = 0;
						ex.printStackTrace();
					}

					int j = 3;
					// The loop stops at the stated count or at the end of the parts, and then j
					// points past the last answer read. For example, "2|F1|2|a|b|dt|tid|3" reads
					// answers a and b, then the time "dt", temp ID "tid" and photo count 3.
					for (int i = 0; i < numElements && j < iLength; i++, j++)
					{
						SupplementalFormElementAnswer answer = new SupplementalFormElementAnswer(parts[j]);
						vFormElementAnswers.addElement(answer);
					}

					if (j < iLength)
					{
						occurredDateTime = EcUtil.convertNullTrim(parts[j]);
					}
					if (++j < iLength)
					{
						tempID = EcUtil.convertNullTrim(parts[j]);
					}
					if (++j < iLength)
					{
						try
						{
							numPhotos = Integer.parseInt(parts[j]);
						}
						catch (Exception ex)
						{
							numPhotos = 0;
							ex.printStackTrace();
						}
					}
				}
			}
		}

		public virtual int getTriggerType()
		{
			return formTrigger;
		}

		public virtual string getFormID()
		{
			return formID;
		}

		private string generateTempID()
		{
			// For example, driver ID "D12" at 5000 ms gives "D12-5000".
			return ApplicationData.app.getData().DriverID + "-" + EcUtil.valueOf(EcUtil.currentTimeMillis());
		}

		public virtual string getTempID()
		{
			if (EcUtil.isNullEmpty(tempID))
			{
				tempID = generateTempID();
			}
			return tempID;
		}

		public string toString()
		{
			return getDisplayString();
		}

		public virtual string getDisplayString()
		{
			return getDisplayString(0);
		}

		public virtual string getDisplayString(int mode)
		{
			return "";
		}

		public virtual string getUpdateNote()
		{
			return "";
		}

		public virtual object getUpdateData()
		{
			StringBuilder sb = new StringBuilder();
			// The update payload writes the trigger by name, while the persistence string writes
			// it as a number.
			sb.append(SupplementalForm.getTriggerName(formTrigger));
			sb.append("!");
			sb.append(formID);
			sb.append("!");
			sb.append(occurredDateTime);
			sb.append("!");
			sb.append(EcUtil.valueOf(vFormElementAnswers.size()));
			sb.append("!");
			for (int i = 0; i < vFormElementAnswers.size(); i++)
			{
				sb.append(((SupplementalFormElementAnswer)vFormElementAnswers.elementAt(i))
					.getUpdateData());
				sb.append("!");
			}
			sb.append(EcUtil.valueOf(numPhotos));
			sb.append("!");
			// Each photo repeats the same temp ID reference. For example, 2 photos with temp ID
			// "D12-5000" give "tempID=D12-5000:tempID=D12-5000". An empty temp ID writes no
			// references, although the count is still written.
			if (numPhotos > 0 && !EcUtil.isNullEmpty(tempID))
			{
				for (int c = 0; c < numPhotos; c++)
				{
					sb.append("tempID=");
					sb.append(tempID);
					if (c < numPhotos - 1)
					{
						sb.append(":");
					}
				}
			}
			return sb.toString();
		}

		public virtual string getPersistenceString()
		{
			StringBuilder sb = new StringBuilder();
			sb.append(EcUtil.valueOf(formTrigger));
			sb.append(FIELD_DELIMITER);
			sb.append(formID);
			sb.append(FIELD_DELIMITER);
			sb.append(EcUtil.valueOf(vFormElementAnswers.size()));

			for (int i = 0; i < vFormElementAnswers.size(); i++)
			{
				sb.append(FIELD_DELIMITER);
				sb.append(((SupplementalFormElementAnswer)vFormElementAnswers.elementAt(i))
					.getPersistenceString());
			}

			// These last three fields come after the answers, in the order the string constructor
			// reads them.
			sb.append(FIELD_DELIMITER);
			sb.append(occurredDateTime);
			sb.append(FIELD_DELIMITER);
			sb.append(tempID);
			sb.append(FIELD_DELIMITER);
			sb.append(numPhotos);
			return sb.toString();
		}

		public static readonly Type type = typeof(SupplementalFormAnswers);
	}
}
