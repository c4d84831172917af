namespace com.almevan.mobile.data {
using System;
using System.Text;
using com.almevan.compatibility.java;

// This class encapsulates all the data about an almeVan job

public class JobInfo : IPersistable
{
	public String JobID = "";
	public String JobNumber = "";
	public String JobSequence = "";
	public String JobStatus = "";
	public String OrderID = "";
	public String OrderNumber = "";
	public int numJobsInOrder = -1;
	public int numJobStops = -1;

	/// <summary>
	/// Holds numJobStops entries when parsed; entries can be null where the field was empty.
	/// </summary>
	public JobStopInfo[] aJobStops;
	public String RouteNumber = "";
	
	
	/// <summary>
	/// Fields are separated by "!"; see the array constructor for their order.
	/// </summary>
	public JobInfo(System.String text)
		: this(EcUtil.sSplit(text, "!"))
	{
	}
	
	/// <summary>
	/// Needs at least 8 fields or indexing throws. Fields 6 and 7 fall back to -1 when not numeric;
	/// stop records follow from index 8, then an optional route number.
	/// </summary>
	public JobInfo(System.String[] aInfo)
	{
		JobID = aInfo[0];
		JobNumber = aInfo[1];
		JobSequence = aInfo[2];
		JobStatus = aInfo[3];
		OrderID = aInfo[4];
		OrderNumber = aInfo[5];
		
		try
		{
			numJobsInOrder = Integer.parseInt(aInfo[6]);
		}
		catch (NumberFormatException nfe)
		{
			nfe.printStackTrace();
			
			numJobsInOrder = -1;
		}
		
		try
		{
			numJobStops = Integer.parseInt(aInfo[7]);
		}
		catch (NumberFormatException nfe)
		{
			nfe.printStackTrace();
            numJobStops = -1;
		}
		
		int len = aInfo.Length;
		int nextInfoIndex = 8;
		
		// Fill in the aJobStops array
		if (nextInfoIndex < len && numJobStops > -1)
		{
			aJobStops = new JobStopInfo[numJobStops];
			// Stops past the end of the input stay null; fewer fields than the count are
			// tolerated.
			for (int index = 0; (index < numJobStops) && (nextInfoIndex < len); index++, nextInfoIndex++)
			{
				if (!EcUtil.isNullEmpty(aInfo[nextInfoIndex]))
				{
					aJobStops[index] = new JobStopInfo(aInfo[nextInfoIndex]);
				}
			}

			// Fill in the RouteNumber
			if (nextInfoIndex < len)
			{
				RouteNumber = aInfo[nextInfoIndex++];
			}
		}
		else
		{
			aJobStops = new JobStopInfo[0];
		}
	}
	
	/// <summary>
	/// Writes the layout the string constructor reads, always emitting numJobStops stop slots
	/// (empty for null stops) so the route number stays in the position the parser expects.
	/// </summary>
	public virtual String getPersistenceString()
	{
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(JobID);
        sb.Append("!");
        sb.Append(JobNumber);
        sb.Append("!");
        sb.Append(JobSequence);
        sb.Append("!");
        sb.Append(JobStatus);
        sb.Append("!");
        sb.Append(OrderID);
        sb.Append("!");
        sb.Append(OrderNumber);
        sb.Append("!");
        sb.Append(Integer.toString(numJobsInOrder));
        sb.Append("!");
        sb.Append(Integer.toString(numJobStops));

		// aJobStops may be shorter than numJobStops; missing slots are written as empty fields.
		int len = EcUtil.arrayLength((System.Object[])aJobStops);
		for (int i = 0; i < numJobStops; i++)
		{
            sb.Append("!");
			if ((i < len) && (aJobStops[i] != null))
			{
				sb.Append(aJobStops[i].getPersistenceString());
			}
		}

        sb.Append("!");
        sb.Append(RouteNumber);

        return sb.ToString();
	}
	
	// Return the jobstop at the specified index. If the jobstop is NOT home/not active, then just use the 
	// JobStopInfo class (retrieved from Web server as special jobstop data leader string) to get that info and return.
	// If the jobstop is active (meaning it's not home/depot/garage), then find the corresponding JobStopItem in the Factory.ApplicationData.vJobStops list and use that.
	// This is necessary because additional attributes are added to JobStopItems that are not included in the JobStopInfo instances.
	public JobStopInfo getJobStop(ApplicationData appData, int jobstopIndex)
	{
		JobStopInfo stop = null;
		
		// An index out of range, including -1 from an empty list, returns null.
		if ((aJobStops != null) && (0 <= jobstopIndex) && (jobstopIndex < EcUtil.arrayLength((System.Object[])aJobStops)))
		{
			stop = aJobStops[jobstopIndex];
			// Active stops are replaced by the matching JobStopItem in appData, which carries
			// extra attributes; inactive stops come from aJobStops as stored.
			if ((stop != null) && stop.isActiveJobStop())
			{
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem currentJobStop = (JobStopItem) appData.vJobStops.elementAt(i);
					if (StringExtensions.equals(currentJobStop.JobStopID, stop.JobStopID))
					{
						stop = currentJobStop;
						break;
					}
				}
			}
		}
		
		return stop;
	}
	
	/// <summary>
	/// Gets the first jobstop in the jobstop list
	/// </summary>
	/// <param name="appData">Application data encapsulation class</param>
	/// <returns>First jobstop in list, or null if there is none</returns>
	public virtual JobStopInfo getFirstJobStop(ApplicationData appData)
	{
		return getJobStop(appData, 0);
	}

	/// <summary>
	/// Gets the last jobstop in the jobstop list
	/// </summary>
	/// <param name="appData">Application data encapsulation class</param>
	/// <returns>Last jobstop in list, or null if there is none</returns>
	public virtual JobStopInfo getLastJobStop(ApplicationData appData)
	{
		return getJobStop(appData, EcUtil.arrayLength((System.Object[])aJobStops) - 1);
	}

	/// <summary>
	/// Returns whether all jobstops are completed whose sequencenumber is less than the specified sequenceNumber
	/// </summary>
	/// <param name="appData">Application data encapsulation class</param>
	/// <param name="beforeSequence">Sequence number before which all jobstops must be completed</param>
	/// <returns>true if all preceding jobstops are completed, else false</returns>
	public virtual bool arePreviousJobstopsCompleted(ApplicationData appData, System.String beforeSequence)
	{
		bool bAllBeforeCompleted = true;
		int beforenum = 0;
		
		try
		{
			beforenum = Integer.parseInt(beforeSequence);
		}
		catch (NumberFormatException nfe)
		{
            nfe.printStackTrace();
		}
		// Nothing precedes sequence 1, so the scan runs only from 2 upward.
		if (beforenum > 1)
		{
			int len = EcUtil.arrayLength((System.Object[]) aJobStops);
			for (int i = len - 1; bAllBeforeCompleted && i >= 0; i--)
			{
				JobStopInfo jobStop = getJobStop(appData, i);
				if (jobStop == null)
				{
					continue;
				}
				try
				{
					// Stops with a non-numeric sequence are skipped; only status "C" counts as
					// completed. For example, with beforeSequence "3", a stop at sequence 2 with
					// status "A" gives false.
					int currentnum = Integer.parseInt(jobStop.JobStopSequence);
					if (currentnum < beforenum && !StringExtensions.equals("C", jobStop.JobStopStatus))
					{
						bAllBeforeCompleted = false;
					}
				}
				catch (NumberFormatException nfe)
				{
                    nfe.printStackTrace();
				}
			}
		}
		
		return bAllBeforeCompleted;
	}

	public virtual void debugPrint()
	{
		EcUtil.println(
				"JobInfo(): JobID=" + JobID + 
				" JobNumber=" + JobNumber + 
				" JobSequence=" + JobSequence +
				" JobStatus=" + JobStatus +
				" OrderID=" + OrderID +
				" OrderNumber=" + OrderNumber + 
				" numJobsInOrder=" + numJobsInOrder +
				" numJobStops=" + numJobStops);
		if (aJobStops != null)
		{
			for (int i = EcUtil.arrayLength((System.Object[])aJobStops), index = 0; index < i; index++)
			{
                EcUtil.print("  aJobStops[" + index + "]: ");
                JobStopInfo jsi = aJobStops[index];
				if (jsi == null)
				{
					EcUtil.println("null");
				}
				else
				{
					jsi.debugPrint();
				}
			}
		}
	}
}
}
