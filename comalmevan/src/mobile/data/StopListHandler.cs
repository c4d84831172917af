using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the stop list screen: one row per stop of the manifest, in dispatch order,
	/// with the job stops at the stop merged into the row.
	/// </summary>
	public class StopListHandler : StopListHandlerBase
	{
		public StopListHandler(IApplication app) : base(app)
		{
		}

		/// <summary>
		/// The manifest and its number of stops, e.g. "M1001 (12 Stops)".
		/// </summary>
		public virtual string getTitle()
		{
			int numStops = appData.vStops.size();
			return appData.ManifestID + " (" + EcUtil.valueOf(numStops) + (numStops == 1 ? " Stop)" : " Stops)");
		}

		/// <summary>
		/// The row's intData is the stop's index in vStops, which the screen hands to selectStop.
		/// A stop with no job stops gets no row; an on-demand job gets one row, at its last stop.
		/// </summary>
		public override Vector getStopList(bool addPunctuation)
		{
			Vector v = new Vector();
			AggregateJobStopInfo aggr = new AggregateJobStopInfo();

			for (int stopIndex = 0; stopIndex < appData.vStops.size(); stopIndex++)
			{
				aggr.clear();
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == stopIndex)
					{
						aggr.add(jsitem);
					}
				}

				if (aggr.numJobStops > 0)
				{
					addStop(v, stopIndex, aggr, addPunctuation);
				}
			}

			return v;
		}
	}
}
