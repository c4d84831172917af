/*
 * Builds list entries for the job stops that belong to one stop index, one entry per job stop,
 * each tagged with its JobStopID parsed as an integer. The shorter overloads default the index to
 * appData.iStopIndex and the checked flag to false.
 */
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
    public class JobStopListHandler : StopListHandlerBase
	{
		public JobStopListHandler(IApplication app): base(app)
		{
			overrideFormat = FORMAT_CHOOSE_JOBSTOP;

        }

		public override Vector getStopList(bool addPunctuation)
		{
			return getStopList(addPunctuation, false);
		}
		
		public virtual Vector getStopList(bool addPunctuation, bool bChecked)
		{
			return getStopList(appData.iStopIndex, addPunctuation, bChecked);
		}
		
		public virtual Vector getStopList(int stopIndex, bool addPunctuation, bool bChecked)
		{
			Vector v = new Vector();
			
			// A negative index skips the scan and returns an empty Vector.
			if (stopIndex >= 0)
			{
				AggregateJobStopInfo aggr = new AggregateJobStopInfo();
				
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
                    JobStopItem ji = (JobStopItem)appData.vJobStops.elementAt(i);
					if (ji.vStopIndex == stopIndex)
					{
						try
						{
							// Parsing comes first, so a non-numeric JobStopID throws before
							// addStop and that job stop gets no entry while the loop goes on.
							int index = Integer.parseInt(ji.JobStopID);
							
							// aggr is reused, so clearing it keeps each entry to exactly one job
							// stop.
							aggr.clear();
							aggr.add(ji);
							
							EcListItem li = addStop(v, stopIndex, aggr, addPunctuation, bChecked, 0);
							if (li != null)
							{
								li.intData = index;
							}
						}
						catch (NumberFormatException e)
						{
							e.printStackTrace();
						}
					}
				}
			}
			
			return v;
		}
	}
}
