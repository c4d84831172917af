using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// A stop on the driver's route: one place (the address of its first job stop) with the job
	/// stops ApplicationData.consolidateStops grouped there. It is rebuilt from the job stops each
	/// time they are consolidated and is not persisted; what it records (arrive/depart) is copied
	/// to its job stops, and a new stop takes it back from them.
	/// </summary>
	public class StopItem : Address
	{
		public Vector vJobStops = new Vector();
		public int numJobStops = 0;

		/// <summary>
		/// The customer parameter set most of its job stops use. ParameterSet.INVALID_ID
		/// stands for "none yet" until consolidateStops sets it.
		/// </summary>
		public int paramSetID = ParameterSet.INVALID_ID;
		public bool bAllowConsolidation = true;
		/// <summary>Keys used by fuzzy consolidation (parameter 35 low bits 6); null otherwise.</summary>
		public System.String consolidationName;
		public System.String consolidationRoom;
		public System.String consolidationStreetName;
		public System.String consolidationStreetNumber;
		public bool bHasOrderPriority;
		/// <summary>
		/// Patterns of format-4 pieces at this stop, filled by the scan screens as they find them;
		/// null until then.
		/// </summary>
		public Vector vRegExPieceFormatID4;

		public System.String StopType = "";
		public System.String ScheduledDate = "";
		public System.String ScheduledTime = "";
		public System.String Room = "";
		public System.String See = "";
		public System.String CustomerCode = "";
		public System.String CustomerShipToCode = "";
		public System.String ArriveDateTime = "";
		public System.String ArriveDateTimeSource = "";
		public System.String DepartDateTime = "";
		public System.String DepartDateTimeSource = "";

		/// <summary>
		/// A stop at the job stop's place, holding that job stop.
		/// </summary>
		public StopItem(JobStopItem js)
			: base(js.namePointer, js.addressPointer, js.cityPointer, js.statePointer, js.zipPointer, js.dispatchZonePointer)
		{
			Room = js.Room;
			See = js.See;
			CustomerCode = js.CustomerCode;
			CustomerShipToCode = js.CustomerShipToCode;
			addJobStop(js);
		}

		/// <summary>
		/// Adds a job stop. A pickup and a delivery make a "B" stop; the stop keeps the earliest
		/// scheduled time, and takes arrive/depart times from a job stop while it has none.
		/// </summary>
		public virtual void addJobStop(JobStopItem js)
		{
			vJobStops.addElement(js);
			numJobStops = vJobStops.size();

			if (StopType.Length == 0)
			{
				StopType = js.StopType;
			}
			else if (!StopType.Equals(js.StopType))
			{
				StopType = "B";
			}

			if (ScheduledDate.Length == 0 && ScheduledTime.Length == 0)
			{
				ScheduledDate = js.ScheduledDate;
				ScheduledTime = js.ScheduledTime;
			}
			else
			{
				Date stopDate = getScheduledDateTime();
				Date jsDate = js.getScheduledDateTime();
				if ((jsDate != null) && ((stopDate == null) || (jsDate.getTime() < stopDate.getTime())))
				{
					ScheduledDate = js.ScheduledDate;
					ScheduledTime = js.ScheduledTime;
				}
			}

			if (EcUtil.isNullEmpty(ArriveDateTime))
			{
				ArriveDateTime = js.ArriveDateTime;
				ArriveDateTimeSource = js.ArriveDateTimeSource;
			}
			if (EcUtil.isNullEmpty(DepartDateTime))
			{
				DepartDateTime = js.DepartDateTime;
				DepartDateTimeSource = js.DepartDateTimeSource;
			}

			if (!EcUtil.isNullEmpty(js.OrderPriorityID))
			{
				bHasOrderPriority = true;
			}
		}

		public virtual Date getScheduledDateTime()
		{
			return EcUtil.parseDateTimeStr(ScheduledDate + " " + ScheduledTime);
		}

		/// <summary>
		/// The latest early time of its job stops, or null when none has one.
		/// </summary>
		public virtual Date getEarlyDateTime()
		{
			Date early = null;
			for (int i = 0; i < vJobStops.size(); i++)
			{
				JobStopItem js = (JobStopItem) vJobStops.elementAt(i);
				if (!EcUtil.isNullEmpty(js.EarlyDate) && !EcUtil.isNullEmpty(js.EarlyTime))
				{
					Date d = EcUtil.parseDateTimeStr(js.EarlyDate + " " + js.EarlyTime);
					if ((d != null) && ((early == null) || (d.getTime() > early.getTime())))
					{
						early = d;
					}
				}
			}
			return early;
		}

		/// <summary>
		/// True when every job stop of stop is here too (matched by JobStopID). With bExact the
		/// two must also hold the same number of job stops.
		/// </summary>
		public virtual bool containsAllJobStopsIn(StopItem stop, bool bExact)
		{
			if (bExact && (stop.vJobStops.size() != vJobStops.size()))
			{
				return false;
			}
			for (int i = 0; i < stop.vJobStops.size(); i++)
			{
				System.String id = ((JobStopItem) stop.vJobStops.elementAt(i)).JobStopID;
				bool bFound = false;
				for (int j = 0; !bFound && j < vJobStops.size(); j++)
				{
					bFound = ((JobStopItem) vJobStops.elementAt(j)).JobStopID.Equals(id);
				}
				if (!bFound)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// What the driver still has to do before working the stop: ApplicationData.ACK_STOP_PENDING
		/// while a job stop is new ("N"/"Q"), ApplicationData.ARRIVE_LOCATION_PENDING while the
		/// stop has no arrive time; only for a stop that is not completed.
		/// </summary>
		public virtual int checkAckStopAndArriveLocation()
		{
			int result = 0;
			if (!isCompleted())
			{
				for (int i = 0; i < vJobStops.size(); i++)
				{
					JobStopItem js = (JobStopItem) vJobStops.elementAt(i);
					if ("N".Equals(js.JobStopStatus) || "Q".Equals(js.JobStopStatus))
					{
						result |= ApplicationData.ACK_STOP_PENDING;
						break;
					}
				}
				if (EcUtil.isNullEmpty(ArriveDateTime))
				{
					result |= ApplicationData.ARRIVE_LOCATION_PENDING;
				}
			}
			return result;
		}

		/// <summary>
		/// Completed when all its job stops are ("C"); a stop left with none counts as completed.
		/// </summary>
		public virtual bool isCompleted()
		{
			for (int i = 0; i < vJobStops.size(); i++)
			{
				if (!"C".Equals(((JobStopItem) vJobStops.elementAt(i)).JobStopStatus))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when the pickups of all jobs delivered here are completed (see
		/// JobStopItem.isPickupCompleted).
		/// </summary>
		public virtual bool isPickupCompleted(IApplication app)
		{
			for (int i = 0; i < vJobStops.size(); i++)
			{
				if (!((JobStopItem) vJobStops.elementAt(i)).isPickupCompleted())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A document counts as viewed once the device holds its own copy of it, the one made
		/// when the driver opens it.
		/// </summary>
		public virtual bool documentHasBeenViewed(OrderDocItem doc)
		{
			return (doc.getEditedUri() != null);
		}

		/// <summary>
		/// The position of the first of its job stops that has one; NaN when none has.
		/// </summary>
		public virtual double getLatitude()
		{
			JobStopItem js = getJobStopWithPosition();
			return (js != null) ? js.getLatitude() : double.NaN;
		}

		public virtual double getLongitude()
		{
			JobStopItem js = getJobStopWithPosition();
			return (js != null) ? js.getLongitude() : double.NaN;
		}

		private JobStopItem getJobStopWithPosition()
		{
			for (int i = 0; i < vJobStops.size(); i++)
			{
				JobStopItem js = (JobStopItem) vJobStops.elementAt(i);
				if (!double.IsNaN(js.getLatitude()) && !double.IsNaN(js.getLongitude()))
				{
					return js;
				}
			}
			return null;
		}

		/// <summary>
		/// Metres from the fix to the stop; NaN when unknown.
		/// </summary>
		public virtual double proximityTo(GPSFix fix)
		{
			return EcUtil.getProximity(fix, getLatitude(), getLongitude());
		}
	}
}
