using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// An ad hoc pickup or delivery: a piece picked up or handed over with no stop for it on the
	/// manifest. Kept in the "adHoc" store, one "|"-delimited line each, until it is sent:
	///   0 adHocType         "P" pickup, "D" delivery
	///   1 reference         piece reference, MobileEncoded
	///   2 occurredDateTime  "MM/dd/yyyy HH:mm:ss" (EcUtil.getDateTimeStr(date, true))
	///   3 source            "Scan" (barcode reader) or "Man" (typed)
	///   4 podName           who received it, MobileEncoded; "" for a pickup
	///   5 signature         signature data as SignatureData encodes it; "" for none
	///   6 tempID            ID its photo (PhotoInfo) is filed under; "" for no photo
	///   7 manifestID        the manifest it was done on
	/// Example: "D|1Z999|06/01/2021 14:05:00|Scan|J Smith|0A1B...|42-1622556300000|1001".
	/// A line with fewer than eight fields leaves every field "".
	/// </summary>
	public class AdHocItem : IPersistable
	{
		public const System.String FIELD_DELIMITER = "|";
		public System.String adHocType = "";
		public System.String reference = "";
		public System.String occurredDateTime = "";
		public System.String source = "";
		public System.String podName = "";
		public System.String signature = "";
		public System.String tempID = "";
		public System.String manifestID = "";

		public AdHocItem(System.String text)
		{
			System.String[] info = EcUtil.sSplit(text, FIELD_DELIMITER);
			if (EcUtil.arrayLength((System.Object[]) info) > 7)
			{
				adHocType = info[0];
				reference = EcUtil.MobileDecode(info[1]);
				occurredDateTime = info[2];
				source = info[3];
				podName = EcUtil.MobileDecode(info[4]);
				signature = info[5];
				tempID = info[6];
				manifestID = info[7];
			}
		}

		public virtual System.String getPersistenceString()
		{
			StringBuilder sb = new StringBuilder();
			sb.append(adHocType);
			sb.append(FIELD_DELIMITER);
			sb.append(EcUtil.MobileEncode(reference, true));
			sb.append(FIELD_DELIMITER);
			sb.append(occurredDateTime);
			sb.append(FIELD_DELIMITER);
			sb.append(source);
			sb.append(FIELD_DELIMITER);
			sb.append(EcUtil.MobileEncode(podName, true));
			sb.append(FIELD_DELIMITER);
			sb.append(signature);
			sb.append(FIELD_DELIMITER);
			sb.append(tempID);
			sb.append(FIELD_DELIMITER);
			sb.append(manifestID);
			return sb.toString();
		}
	}
}
