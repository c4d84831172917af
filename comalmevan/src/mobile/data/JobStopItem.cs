using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// A job stop on the driver's manifest with everything the device shows and records for it:
	/// order and customer details, notes, time windows, arrive/depart/POD data and its pieces.
	///
	/// Record: one "|"-delimited line, the same in section [0] of the stops reply (fields 6 and
	/// up of that "~" list) and in the "stops" persistence store (getPersistenceString). Fields
	/// 0-13 are laid out as in JobStopInfo. Text is MobileEncoded (! ~ ^ + | newline become
	/// \x01..\x06) in every field except 63, 65 and 66 (see there); encoding leaves IDs, numbers,
	/// dates and status letters unchanged. Numbers use "." as the decimal point. Dates are
	/// "MM/dd/yyyy", times "HH:mm", date-times "MM/dd/yyyy HH:mm:ss". "" means none/unknown
	/// unless said otherwise. Text must not hold "\r" (a line break is "\n", encoded as \x06):
	/// the store keeps one record per line.
	///   0  JobStopID
	///   1  JobID
	///   2  StopType              "P" pickup, "D" delivery, "B" both
	///   3  ScheduledDate
	///   4  ScheduledTime
	///   5  JobStopStatus         "N"/"Q" new, "A" acknowledged, "T", "C" completed
	///   6  namePointer           key in Dictionary table 0 (name); -1 or "" none
	///   7  addressPointer        table 1 (street address)
	///   8  cityPointer           table 2
	///   9  zipPointer            table 4
	///   10 dispatchZonePointer   table 5
	///   11 ManifestSequence      position on the manifest (vJobStops is sorted by it)
	///   12 JobStopSequence       position within the job, 1 = first
	///   13 statePointer          table 3
	///   14 servicePointer        table 6 (service level text, getService())
	///   15 JobNumber
	///   16 OrderNumber
	///   17 OrderAlias
	///   18 OrderPriorityID       ID of an order priority of parameter set 0
	///   19 OrderPieces           piece count of the whole order
	///   20 OrderWeight           weight of the whole order
	///   21 numOrderStops         number of stops of the order ("2" = a plain A-to-B order)
	///   22 OrderNotes
	///   23 CustomerID            int; key of the customer's labels in tables 7 and 8; -1 none
	///   24 CustomerCode
	///   25 CustomerName
	///   26 CustomerShipToCode    location code drivers scan to arrive/depart
	///   27 customerParamSetID    int; the customer's parameter set; -1 none
	///   28 siteCode
	///   29 Caller
	///   30 CallerPhone
	///   31 Phone
	///   32 Room
	///   33 See                   person to see
	///   34 Auth                  authorization / reference text
	///   35 Description
	///   36 Note                  stop note
	///   37 DriverNotes           customer notes for the driver
	///   38 Pieces                piece count of this stop
	///   39 Weight                weight of this stop
	///   40 packageTypeID
	///   41 pieceTypeGroupID      int; piece type group to offer; 0 none
	///   42 CodAmount             decimal; cash to collect; 0 none
	///   43 DriverPay1            decimal
	///   44 PodRequired           "true" when a proof of delivery is required, else "false"
	///   45 EarlyDate
	///   46 EarlyTime
	///   47 LateDate
	///   48 LateTime
	///   49 ProjectedTime
	///   50 Latitude              decimal degrees; "" unknown
	///   51 Longitude             decimal degrees; "" unknown
	///   -- recorded on the device (the server sends "" or what it was sent before) --
	///   52 SendStatus            "C" changed on the device and still to be sent, "" otherwise
	///   53 ArriveDateTime
	///   54 ArriveDateTimeSource  "Scan"/"Man", optionally followed by a match digit
	///   55 DepartDateTime
	///   56 DepartDateTimeSource
	///   57 PodName
	///   58 PodSign               signature data as SignatureData encodes it
	///   59 PodPhoto              the POD photos' file URIs joined by "^"
	///                            (PhotoDataHandler.getPhotoURIString)
	///   60 PodDateTime
	///   61 WaitTime              wait at the stop entered with the POD, "HH:mm"
	///   62 LateEventType         late reason event type given at stop completion
	///   63 LateEventNote         its note, kept MobileEncoded as LateReasonHandler stores it:
	///                            written and read unchanged
	///   64 transferIDs           send in progress; "" none
	///   -- lists --
	///   65 supplemental forms    "!"-list of formID+triggerType+eventTypeID+pieceTypeID, each
	///                            of the four MobileEncoded; triggerType is the int the client
	///                            asks with (SupplementalForm.TRIGGER_*: 1 stop complete,
	///                            2 signature, 3 arrive location, 4 create event, 5 login);
	///                            eventTypeID/pieceTypeID "" = for any event/piece type
	///   66 pieces                "!"-list of PieceItem records (see PieceItem)
	/// A record needs at least the first 6 fields (JobStopInfo reads them); fields past the end
	/// keep their defaults.
	/// Example: a new pickup with one piece and stop-complete form 12 (one line; broken here
	/// after a "|" only to fit):
	///   5001|700|P|06/01/2021|09:30|N|3|4|5|6|7|1|1|8|9|J700|ORD77|||||2||42|ACME|Acme Corp|
	///   LOC1|-1||||555-0100|Dock 4|Pat||Parts|Ring bell||1|2.5||0|0|0|false||||||33.75|-84.39|
	///   |||||||||||||12+1++|1Z999+P++++++++++1+2.5+5001+++0+
	/// </summary>
	public class JobStopItem : JobStopInfo, Comparable
	{
		public static readonly System.Type type = typeof(JobStopItem);
		public const System.String FIELD_DELIMITER = "|";
		public const System.String LIST_DELIMITER = "!";
		public const System.String SUBFIELD_DELIMITER = "+";

		private ApplicationData appData;

		protected internal int servicePointer = -1;
		public System.String JobNumber = "";
		public System.String OrderNumber = "";
		public System.String OrderAlias = "";
		public System.String OrderPriorityID = "";
		public System.String OrderPieces = "";
		public System.String OrderWeight = "";
		public System.String numOrderStops = "";
		public System.String OrderNotes = "";
		public int CustomerID = -1;
		public System.String CustomerCode = "";
		public System.String CustomerName = "";
		public System.String CustomerShipToCode = "";
		public int customerParamSetID = -1;
		public System.String siteCode = "";
		public System.String Caller = "";
		public System.String CallerPhone = "";
		public System.String Phone = "";
		public System.String Room = "";
		public System.String See = "";
		public System.String Auth = "";
		public System.String Description = "";
		public System.String Note = "";
		public System.String DriverNotes = "";
		public System.String Pieces = "";
		public System.String Weight = "";
		public System.String packageTypeID = "";
		public int pieceTypeGroupID = 0;
		public float CodAmount = 0;
		public float DriverPay1 = 0;
		public System.String PodRequired = "";
		public System.String EarlyDate = "";
		public System.String EarlyTime = "";
		public System.String LateDate = "";
		public System.String LateTime = "";
		public System.String ProjectedTime = "";
		private double latitude = double.NaN;
		private double longitude = double.NaN;

		public System.String SendStatus = "";
		public System.String ArriveDateTime = "";
		public System.String ArriveDateTimeSource = "";
		public System.String DepartDateTime = "";
		public System.String DepartDateTimeSource = "";
		public System.String PodName = "";
		public System.String PodSign = "";
		public System.String PodPhoto = "";
		public System.String PodDateTime = "";
		public System.String WaitTime = "";
		public System.String LateEventType = "";
		public System.String LateEventNote = "";
		public System.String transferIDs = "";

		/// <summary>
		/// Supplemental forms of this job stop, each a String[] {formID, triggerType,
		/// eventTypeID, pieceTypeID}.
		/// </summary>
		private Vector vSupForms = new Vector();
		public Vector vPieces = new Vector();

		/// <summary>Index into ApplicationData.vStops, set when the stops are consolidated.</summary>
		public int vStopIndex = ApplicationData.NO_STOP_SELECTED;
		/// <summary>Position in the "stops" store it was loaded from; -1 when not loaded.</summary>
		public int recordID = -1;

		public JobStopItem(ApplicationData appData, System.String text)
			: this(appData, EcUtil.sSplit(text, FIELD_DELIMITER))
		{
		}

		private JobStopItem(ApplicationData appData, System.String[] info)
			: base(info)
		{
			this.appData = appData;
			int n = EcUtil.arrayLength((System.Object[]) info);
			// 0-5 are read by JobStopInfo
			namePointer = intField(info, n, 6, -1);
			addressPointer = intField(info, n, 7, -1);
			cityPointer = intField(info, n, 8, -1);
			zipPointer = intField(info, n, 9, -1);
			dispatchZonePointer = intField(info, n, 10, -1);
			ManifestSequence = field(info, n, 11);
			JobStopSequence = field(info, n, 12);
			statePointer = intField(info, n, 13, -1);
			servicePointer = intField(info, n, 14, -1);
			JobNumber = field(info, n, 15);
			OrderNumber = field(info, n, 16);
			OrderAlias = field(info, n, 17);
			OrderPriorityID = field(info, n, 18);
			OrderPieces = field(info, n, 19);
			OrderWeight = field(info, n, 20);
			numOrderStops = field(info, n, 21);
			OrderNotes = field(info, n, 22);
			CustomerID = intField(info, n, 23, -1);
			CustomerCode = field(info, n, 24);
			CustomerName = field(info, n, 25);
			CustomerShipToCode = field(info, n, 26);
			customerParamSetID = intField(info, n, 27, -1);
			siteCode = field(info, n, 28);
			Caller = field(info, n, 29);
			CallerPhone = field(info, n, 30);
			Phone = field(info, n, 31);
			Room = field(info, n, 32);
			See = field(info, n, 33);
			Auth = field(info, n, 34);
			Description = field(info, n, 35);
			Note = field(info, n, 36);
			DriverNotes = field(info, n, 37);
			Pieces = field(info, n, 38);
			Weight = field(info, n, 39);
			packageTypeID = field(info, n, 40);
			pieceTypeGroupID = intField(info, n, 41, 0);
			CodAmount = (float) numberField(info, n, 42, 0);
			DriverPay1 = (float) numberField(info, n, 43, 0);
			PodRequired = field(info, n, 44);
			EarlyDate = field(info, n, 45);
			EarlyTime = field(info, n, 46);
			LateDate = field(info, n, 47);
			LateTime = field(info, n, 48);
			ProjectedTime = field(info, n, 49);
			latitude = numberField(info, n, 50, double.NaN);
			longitude = numberField(info, n, 51, double.NaN);
			SendStatus = field(info, n, 52);
			ArriveDateTime = field(info, n, 53);
			ArriveDateTimeSource = field(info, n, 54);
			DepartDateTime = field(info, n, 55);
			DepartDateTimeSource = field(info, n, 56);
			PodName = field(info, n, 57);
			PodSign = field(info, n, 58);
			PodPhoto = field(info, n, 59);
			PodDateTime = field(info, n, 60);
			WaitTime = field(info, n, 61);
			LateEventType = field(info, n, 62);
			LateEventNote = (n > 63) ? info[63] : "";
			transferIDs = field(info, n, 64);
			if (n > 65)
			{
				System.String[] aForms = EcUtil.sSplit(info[65], LIST_DELIMITER);
				for (int i = 0, len = EcUtil.arrayLength((System.Object[]) aForms); i < len; i++)
				{
					if (aForms[i].Length > 0)
					{
						System.String[] aForm = EcUtil.sSplit(aForms[i], SUBFIELD_DELIMITER);
						int nForm = EcUtil.arrayLength((System.Object[]) aForm);
						vSupForms.addElement(new System.String[] { field(aForm, nForm, 0), field(aForm, nForm, 1), field(aForm, nForm, 2), field(aForm, nForm, 3) });
					}
				}
			}
			if (n > 66)
			{
				System.String[] aPieces = EcUtil.sSplit(info[66], LIST_DELIMITER);
				for (int i = 0, len = EcUtil.arrayLength((System.Object[]) aPieces); i < len; i++)
				{
					if (aPieces[i].Length > 0)
					{
						addPiece(new PieceItem(appData, aPieces[i]));
					}
				}
			}
		}

		private static System.String field(System.String[] info, int n, int index)
		{
			return (index < n) ? EcUtil.MobileDecode(info[index]) : "";
		}

		/// <summary>
		/// An empty or missing field gives dflt quietly; a field that is not a number is logged
		/// and gives dflt.
		/// </summary>
		private static int intField(System.String[] info, int n, int index, int dflt)
		{
			int result = dflt;
			if ((index < n) && (info[index].Length > 0))
			{
				try
				{
					result = Integer.parseInt(info[index]);
				}
				catch (NumberFormatException e)
				{
					e.printStackTrace();
				}
			}
			return result;
		}

		private static double numberField(System.String[] info, int n, int index, double dflt)
		{
			double result = dflt;
			if ((index < n) && (info[index].Length > 0))
			{
				try
				{
					result = System.Double.Parse(info[index], System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (System.FormatException e)
				{
					e.printStackTrace();
				}
			}
			return result;
		}

		/// <summary>
		/// Adds a piece to this job stop; the piece takes this job stop's ID.
		/// </summary>
		public virtual void addPiece(PieceItem piece)
		{
			piece.JobStopID = JobStopID;
			vPieces.addElement(piece);
		}

		/// <summary>
		/// The service level text (dictionary table 6).
		/// </summary>
		public virtual System.String getService()
		{
			return Dictionary.getInstance().get(6, servicePointer);
		}

		public virtual double getLatitude()
		{
			return latitude;
		}

		public virtual double getLongitude()
		{
			return longitude;
		}

		/// <summary>
		/// Metres from the fix to this job stop; NaN when either position is unknown or the fix is
		/// a fake one that is not allowed.
		/// </summary>
		public virtual double proximityTo(GPSFix fix)
		{
			return EcUtil.getProximity(fix, latitude, longitude);
		}

		/// <summary>
		/// The description of the job stop's order priority from parameter set 0. When the ID is
		/// not among the priorities, bIDIfUnknown gives the ID itself, otherwise "".
		/// </summary>
		public virtual System.String getOrderPriorityDescription(bool bIDIfUnknown)
		{
			System.String result = bIDIfUnknown ? EcUtil.convertNull(OrderPriorityID) : "";
			Vector vPriorities = ParameterSet.getOrderPriorities();
			for (int i = 0; i < vPriorities.size(); i++)
			{
				OrderPriorityItem item = (OrderPriorityItem) vPriorities.elementAt(i);
				if (item.orderPriorityID.Equals(OrderPriorityID))
				{
					result = item.description;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Late is judged against LateDate/LateTime, or the scheduled date and time when there
		/// is no late time. The time compared is the recorded arrival for the arrive trigger and
		/// the recorded departure for the complete trigger, else now. A completed job stop is
		/// never late, and at completion one whose late reason is already recorded is not asked
		/// again.
		/// </summary>
		/// <param name="trigger">LateReasonHandler.TRIGGER_STOP_COMPLETE, _ARRIVE_LOCATION or
		/// _STOP_SELECTED</param>
		public virtual bool isLate(int trigger)
		{
			if ("C".Equals(JobStopStatus))
			{
				return false;
			}
			if ((trigger == LateReasonHandler.TRIGGER_STOP_COMPLETE) && !EcUtil.isNullEmpty(LateEventType))
			{
				return false;
			}
			Date deadline = null;
			if (!EcUtil.isNullEmpty(LateDate) && !EcUtil.isNullEmpty(LateTime))
			{
				deadline = EcUtil.parseDateTimeStr(LateDate + " " + LateTime);
			}
			if (deadline == null)
			{
				deadline = getScheduledDateTime();
			}
			if (deadline == null)
			{
				return false;
			}
			Date when = null;
			if (trigger == LateReasonHandler.TRIGGER_ARRIVE_LOCATION)
			{
				when = EcUtil.parseDateTimeStr(ArriveDateTime);
			}
			else if (trigger == LateReasonHandler.TRIGGER_STOP_COMPLETE)
			{
				when = EcUtil.parseDateTimeStr(DepartDateTime);
			}
			long now = (when != null) ? when.getTime() : EcUtil.currentTimeMillis();
			return now > deadline.getTime();
		}

		/// <summary>
		/// For a pickup: whether it is completed. For a delivery (or "B"): whether every pickup
		/// job stop of the same job is completed, including those not on this manifest.
		/// </summary>
		public virtual bool isPickupCompleted()
		{
			if ("P".Equals(StopType))
			{
				return "C".Equals(JobStopStatus);
			}
			bool bCompleted = true;
			JobInfo job = appData.getJob(JobID);
			if (job != null)
			{
				for (int i = 0, n = EcUtil.arrayLength((System.Object[]) job.aJobStops); bCompleted && i < n; i++)
				{
					JobStopInfo js = job.getJobStop(appData, i);
					if ((js != null) && (js != this) && "P".Equals(js.StopType) && !"C".Equals(js.JobStopStatus))
					{
						bCompleted = false;
					}
				}
			}
			else
			{
				for (int i = 0; bCompleted && i < appData.vJobStops.size(); i++)
				{
					JobStopItem js = (JobStopItem) appData.vJobStops.elementAt(i);
					if ((js != this) && js.JobID.Equals(JobID) && "P".Equals(js.StopType) && !"C".Equals(js.JobStopStatus))
					{
						bCompleted = false;
					}
				}
			}
			return bCompleted;
		}

		public virtual Vector getSupplementalFormIDsForTriggerType(int triggerType)
		{
			return getSupplementalFormIDsForTriggerType(triggerType, null, null);
		}

		/// <summary>
		/// The IDs of this job stop's forms for the trigger, in record order. A form tied to an
		/// event or piece type is left out only when a different type is asked for; null or ""
		/// asks for any. Null when there are none.
		/// </summary>
		public virtual Vector getSupplementalFormIDsForTriggerType(int triggerType, System.String eventTypeID, System.String pieceTypeID)
		{
			Vector vIDs = null;
			System.String trigger = Integer.toString(triggerType);
			for (int i = 0; i < vSupForms.size(); i++)
			{
				System.String[] form = (System.String[]) vSupForms.elementAt(i);
				if (!form[1].Equals(trigger))
				{
					continue;
				}
				if (!EcUtil.isNullEmpty(eventTypeID) && (form[2].Length > 0) && !form[2].Equals(eventTypeID))
				{
					continue;
				}
				if (!EcUtil.isNullEmpty(pieceTypeID) && (form[3].Length > 0) && !form[3].Equals(pieceTypeID))
				{
					continue;
				}
				if (vIDs == null)
				{
					vIDs = new Vector();
				}
				if (!vIDs.contains(form[0]))
				{
					vIDs.addElement(form[0]);
				}
			}
			return vIDs;
		}

		/// <summary>
		/// Orders job stops by manifest sequence, numerically when both are numbers.
		/// </summary>
		public virtual int compareTo(System.Object obj)
		{
			System.String other = ((JobStopItem) obj).ManifestSequence;
			try
			{
				return Integer.parseInt(ManifestSequence).CompareTo(Integer.parseInt(other));
			}
			catch (NumberFormatException)
			{
				return System.String.CompareOrdinal(ManifestSequence, other);
			}
		}

		public override System.String getPersistenceString()
		{
			System.String[] values = new System.String[] {
				JobStopID, JobID, StopType, ScheduledDate, ScheduledTime, JobStopStatus,
				Integer.toString(namePointer), Integer.toString(addressPointer),
				Integer.toString(cityPointer), Integer.toString(zipPointer),
				Integer.toString(dispatchZonePointer), ManifestSequence, JobStopSequence,
				Integer.toString(statePointer), Integer.toString(servicePointer),
				JobNumber, OrderNumber, OrderAlias, OrderPriorityID, OrderPieces, OrderWeight,
				numOrderStops, OrderNotes, Integer.toString(CustomerID), CustomerCode, CustomerName,
				CustomerShipToCode, Integer.toString(customerParamSetID), siteCode, Caller,
				CallerPhone, Phone, Room, See, Auth, Description, Note, DriverNotes, Pieces, Weight,
				packageTypeID, Integer.toString(pieceTypeGroupID), EcUtil.valueOf(CodAmount),
				EcUtil.valueOf(DriverPay1), PodRequired, EarlyDate, EarlyTime, LateDate, LateTime,
				ProjectedTime, double.IsNaN(latitude) ? "" : EcUtil.valueOf(latitude),
				double.IsNaN(longitude) ? "" : EcUtil.valueOf(longitude),
				SendStatus, ArriveDateTime, ArriveDateTimeSource, DepartDateTime,
				DepartDateTimeSource, PodName, PodSign, PodPhoto, PodDateTime, WaitTime, LateEventType };
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				sb.append(EcUtil.MobileEncode(values[i], true));
				sb.append(FIELD_DELIMITER);
			}
			// 63 is kept as stored
			sb.append(LateEventNote);
			sb.append(FIELD_DELIMITER);
			sb.append(EcUtil.MobileEncode(transferIDs, true));
			sb.append(FIELD_DELIMITER);
			for (int i = 0; i < vSupForms.size(); i++)
			{
				System.String[] form = (System.String[]) vSupForms.elementAt(i);
				if (i > 0)
				{
					sb.append(LIST_DELIMITER);
				}
				for (int j = 0; j < form.Length; j++)
				{
					if (j > 0)
					{
						sb.append(SUBFIELD_DELIMITER);
					}
					sb.append(EcUtil.MobileEncode(form[j], true));
				}
			}
			sb.append(FIELD_DELIMITER);
			for (int i = 0; i < vPieces.size(); i++)
			{
				if (i > 0)
				{
					sb.append(LIST_DELIMITER);
				}
				sb.append(((PieceItem) vPieces.elementAt(i)).getPersistenceString());
			}
			return sb.toString();
		}
	}
}
