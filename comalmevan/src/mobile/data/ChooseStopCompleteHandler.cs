using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the "Select Completed Jobs" check list: builds
	/// appData.vJobStopsToSetCompleted from the job stops of the selected stop, and carries the
	/// stop completion on, or back to the POD screen that opened the list.
	/// </summary>
	public class ChooseStopCompleteHandler : StopListHandlerBase
	{
		public ChooseStopCompleteHandler(IApplication app) : base(app)
		{
			overrideFormat = FORMAT_CHOOSE_JOBSTOP;
		}

		/// <summary>
		/// One row per job stop of the selected stop, every row checked or unchecked as bChecked
		/// says. The row's intData is the job stop's index in vJobStops, which is how
		/// ApplicationData.JobStopEnumerator finds the checked job stops.
		/// </summary>
		public override Vector getStopList(bool bChecked)
		{
			Vector v = new Vector();
			int stopIndex = appData.iStopIndex;

			if (stopIndex >= 0)
			{
				AggregateJobStopInfo aggr = new AggregateJobStopInfo();
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == stopIndex)
					{
						// Cleared per job stop, so each row stands for exactly one job stop.
						aggr.clear();
						aggr.add(jsitem);

						EcListItem li = addStop(v, stopIndex, aggr, false, bChecked, SORT_DISPATCH);
						if (li != null)
						{
							li.intData = i;
						}
					}
				}
			}

			return v;
		}

		/// <summary>
		/// Cancel puts the check boxes back as they were when the list was shown. A config means
		/// the POD screen opened the list (its Jobs button), so it goes back there with that same
		/// config; otherwise the stop completion is dropped and the menu is shown.
		/// </summary>
		public virtual void onBackPressed(object stateConfig, Vector vListItems, bool[] aInitialCheckStates)
		{
			EcListItem.restoreCheckStates(vListItems, aInitialCheckStates);

			if (stateConfig != null)
			{
				app.transitionState(StateMachine.POD_STATE, stateConfig);
			}
			else
			{
				app.transitionState(StateMachine.MENU_STATE);
			}
		}

		/// <summary>
		/// At least one job must be checked. From the POD screen the list only changes which jobs
		/// the POD covers, so it goes back there. Otherwise the checks that
		/// checkChooseStopComplete leaves for after the choice are made on the checked job stops,
		/// then the completion goes on: through Depart Location when parameter 50 is on, else
		/// through processStopComplete.
		/// </summary>
		public virtual void onEnterPressed(object stateConfig)
		{
			int numChecked = 0;
			for (int i = 0; i < appData.vJobStopsToSetCompleted.size(); i++)
			{
				object o = appData.vJobStopsToSetCompleted.elementAt(i);
				if (EcUtil.isInstanceOf(EcListItem.type, o) && ((EcListItem)o).bChecked)
				{
					numChecked++;
				}
			}

			if (numChecked == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_NO_JOBSTOPS_SELECTED, null, "Please select at least one job");
				return;
			}

			if (stateConfig != null)
			{
				app.transitionState(StateMachine.POD_STATE, stateConfig);
				return;
			}

			bool bPreviousJobsAreComplete = true;
			if (ParameterSet.getInt(ParameterSet.RequirePriorJobstopsCompleteDelivery) > 0)
			{
				ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
				while (bPreviousJobsAreComplete && e.hasMoreElements())
				{
					JobStopItem jsItem = (JobStopItem)e.nextElement();
					bPreviousJobsAreComplete = jsItem.checkPreviousJobstopsComplete(appData, false);
				}
				e.release();
			}

			if (!bPreviousJobsAreComplete)
			{
				string txt = "You cannot complete this stop until you complete the previous stops for the jobs on this stop.";
				app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Previous stops not done", txt);
			}
			else if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) > 0)
			{
				app.transitionState(StateMachine.DEPART_LOCATION_STATE);
			}
			else
			{
				appData.processStopComplete();
			}
		}
	}
}
