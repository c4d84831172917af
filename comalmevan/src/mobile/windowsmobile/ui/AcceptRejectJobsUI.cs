using System;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Lists the new jobs (job stops still "N"/"Q") that an update brought in, when parameter 65
	/// (AcceptRejectNewJobs) is set. Accept or Reject acts on every row, as
	/// AcceptRejectJobsHandler.acceptRejectAllJobs does, so the rows carry no checkboxes; the
	/// handler then goes on to the update or the reject request.
	/// </summary>
	public class AcceptRejectJobsUI : StopListUI
	{
		private AcceptRejectJobsHandler dataHandler;

		protected override void createDataHandler()
		{
			if (dataHandler == null)
			{
				dataHandler = new AcceptRejectJobsHandler(app);
			}
		}

		/// <summary>
		/// Nothing is preselected, since a row is not chosen on its own.
		/// </summary>
		protected override void createUI()
		{
			setButtonText("Reject", "Accept");
			Text = "Accept/Reject Jobs";
			bHighlightFirstItem = false;
			initListView(dataHandler.getOverrideFormat(), null);
		}

		public override Vector getListItems()
		{
			return (dataHandler.getStopList(false));
		}

		/// <summary>
		/// Left empty so that tapping a row does not open stop detail before the jobs are answered.
		/// </summary>
		public override void listItemSelected(int index, object item)
		{
		}

		protected override void btnLeftClicked()
		{
			dataHandler.acceptRejectAllJobs(this, new ListViewWrapper(listView), false);
		}

		protected override void btnRightClicked()
		{
			dataHandler.acceptRejectAllJobs(this, new ListViewWrapper(listView), true);
		}
	}
}
