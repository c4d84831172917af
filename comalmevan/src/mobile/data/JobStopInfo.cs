using System;
using System.Text;

namespace com.almevan.mobile.data
{
	
	/// <summary> The JobStopInfo object represents a job stop.  It contains methods for getting 
	/// information about the job stop, including the name, address, date, and time of the job stop.
	/// JobStopInfo also provides methods to open and close a job stop and show a job stop's packages and events on the mobile device.</summary>
	public class JobStopInfo : Address, IPersistable
	{
		private bool bActiveJobStop;
		public System.String JobID = "";
		public System.String JobStopID;
		public System.String StopType = "";
		public System.String ScheduledDate = "";
		public System.String ScheduledTime = "";
		public System.String JobStopStatus = "";
		public System.String ManifestSequence = "";
		public System.String JobStopSequence = "";
		
		/// <summary> Construct a JobStopInfo from its persistence string.</summary>
		/// <param name="text">           a persistence string created from an existing
		/// JobStopInfo via getPersistenceString()
		/// </param>
		public JobStopInfo(System.String text):this(EcUtil.sSplit(text, "|"))
		{
		}
		
		/// <summary> Construct a JobStopInfo from an array of fields.</summary>
		/// <param name="aInfo">          a String array created from explicit parameter
		/// values
		/// </param>
		public JobStopInfo(System.String[] aInfo)
		{
			bActiveJobStop = true;
			JobStopID = aInfo[0];
			int nFields = EcUtil.arrayLength(aInfo);
			if (nFields > 1)
			{
				bActiveJobStop = false;
				JobID = aInfo[1];
				// With two to five fields, these indexes go past the end of the array and throw.
				StopType = aInfo[2];
				ScheduledDate = aInfo[3];
				ScheduledTime = aInfo[4];
				JobStopStatus = aInfo[5];
				// A string with 30 or more fields keeps the defaults from index 6 on. Address
				// pointers are read only when at least 13 fields are present.
				if (nFields < 30)
				{
					if (nFields > 12)
					{
						namePointer = parsePointer("namePointer", aInfo[6]);
						addressPointer = parsePointer("addressPointer", aInfo[7]);
						cityPointer = parsePointer("cityPointer", aInfo[8]);
						zipPointer = parsePointer("zipPointer", aInfo[9]);
						dispatchZonePointer = parsePointer("dispatchZonePointer", aInfo[10]);
						ManifestSequence = aInfo[11];
						JobStopSequence = aInfo[12];
					}
					// State comes last so shorter strings without it still load, leaving
					// statePointer at -1.
					if (nFields > 13)
					{
						statePointer = parsePointer("statePointer", aInfo[13]);
					}
				}
			}
		}
		
		/// <summary>If true, the job stop is a current assignment.</summary>
		/// <returns> true for active jobstops
		/// </returns>
		public virtual bool isActiveJobStop()
		{
			return bActiveJobStop;
		}
		
		/// <summary>Get ScheduledDate+ScheduledTime</summary>
		/// <returns>a Date instance based on a combination of the scheduled stop date and time
		/// </returns>
		public virtual com.almevan.compatibility.java.Date getScheduledDateTime()
		{
			return EcUtil.parseDateTimeStr(ScheduledDate + " " + ScheduledTime);
		}
		
		/// <summary>Check the jobstops that precede this one on the assignment.
		/// If any are incomplete, reflect that incompleteness here.
		/// Note that missing jobstops are considered complete unless bStrict is set.</summary>
		/// <param name="appData">
		/// </param>
		/// <param name="bStrict">
		///   true if missing jobs are considered incomplete
		/// </param>
		/// <returns>
		/// </returns>
		public virtual bool checkPreviousJobstopsComplete(ApplicationData appData, bool bStrict)
		{
			bool bResult = true;
			int param = ParameterSet.getInt(ParameterSet.RequirePriorJobstopsCompleteDelivery);
			// The check runs only when parameter 159 is positive, and never for stops of type "P".
			// Otherwise the result is true.
			if (param > 0 && !StopType.Equals("P"))
			{
				JobInfo job = appData.getJob(JobID);
				if (job == null)
				{
					if (bStrict)
					{
						bResult = false;
					}
				}
				else
				{
					bool bCheckPrevious = true;
					// When bit 2 is set, earlier stops are checked only for the job's final stop,
					// where JobStopSequence equals numJobStops. A non-numeric sequence keeps the
					// check on.
					if (EcUtil.isBitSetAtPosition(2, param))
					{
						try
						{
							int lastJobStopSequence = com.almevan.compatibility.java.Integer.parseInt(JobStopSequence);
							bCheckPrevious = (lastJobStopSequence == job.numJobStops);
						}
						catch (com.almevan.compatibility.java.NumberFormatException e)
						{
                            com.almevan.compatibility.java.ExceptionExtensions.printStackTrace(e);
						}
					}
                    if (bCheckPrevious)
                    {
                        bResult = job.arePreviousJobstopsCompleted(appData, JobStopSequence);
                    }
				}
			}
			return bResult;
		}
		
		/// <summary> Get a String that can be written to the database.
		/// 
		/// </summary>
		/// <returns> a persistence String
		/// </returns>
		public virtual System.String getPersistenceString()
		{
			
			StringBuilder persist = new StringBuilder();
			com.almevan.compatibility.java.StringBufferExtensions.append(persist, JobStopID);
			// An active stop is written as JobStopID alone. Its other fields are not saved, so
			// restoring it leaves them at their defaults.
			if (!bActiveJobStop)
			{
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, JobID);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, StopType);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, ScheduledDate);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, ScheduledTime);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, JobStopStatus);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(namePointer));
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(addressPointer));
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(cityPointer));
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(zipPointer));
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(dispatchZonePointer));
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, ManifestSequence);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, JobStopSequence);
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, "|");
				// statePointer is written last, after JobStopSequence, matching the order the
				// constructor reads it.
				com.almevan.compatibility.java.StringBufferExtensions.append(persist, com.almevan.compatibility.java.Integer.toString(statePointer));
			}

			return com.almevan.compatibility.java.StringBufferExtensions.toString(persist);
		}
		
		/// <summary> Common debugging information to be sent to a new Log or to stderr.</summary>
		public virtual void  debugPrint()
		{
			EcUtil.print("JobStopInfo(): JobStopID=" + JobStopID);
			if (bActiveJobStop)
			{
				EcUtil.println(" (in vJobStops)");
			}
			else
			{
				EcUtil.println(" JobID=" + JobID + " StopType=" + StopType + " ScheduledDate=" + ScheduledDate + " ScheduledTime=" + ScheduledTime + " JobStopStatus=" + JobStopStatus + " namePointer=" + namePointer + " addressPointer=" + addressPointer + " cityPointer=" + cityPointer + " zipPointer=" + zipPointer + " dispatchZonePointer=" + dispatchZonePointer + " ManifestSequence=" + ManifestSequence + " JobStopSequence=" + JobStopSequence);
				Dictionary dictInstance = Dictionary.getInstance();
				EcUtil.println("    name=" + dictInstance.get(0, namePointer) + " address=" + dictInstance.get(1, addressPointer) + " city=" + dictInstance.get(2, cityPointer) + " state=" + dictInstance.get(3, statePointer) + " zip=" + dictInstance.get(4, zipPointer) + " dispatchZone=" + dictInstance.get(5, dispatchZonePointer));
			}
		}
	}
}
