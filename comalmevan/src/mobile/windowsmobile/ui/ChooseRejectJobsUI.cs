/*
 * A stop list in which the driver checks jobs to reject: the list shows checkboxes, Cancel returns
 * to the menu, and Reject joins the integer IDs of the checked rows and starts an HTTP state
 * transition with them.
 */
using System;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui {
	public class ChooseRejectJobsUI : StopListUI {
		
		/// <summary>
		/// Separate from StopListUI's own handler, which this class never creates because
		/// createDataHandler, createUI and getListItems are all overridden.
		/// </summary>
		private JobStopListHandler dataHandler;
		
		protected override void createDataHandler() {
			
			if(dataHandler == null) {
				dataHandler = new JobStopListHandler(app);
			}
		}
		
		protected override void createUI() {
			setButtonText("Cancel", "Reject");
			Text = "Select Reject Jobs";
			bHighlightFirstItem = false;
			initListView(dataHandler.getOverrideFormat(), "Reject");
		}
		
		public override Vector getListItems() {
			
			// The select/unselect button's current caption decides the second argument passed to
			// getStopList.
			bool bSelect = btnSelectUnselect.Text.Equals("Unselect All");
			return dataHandler.getStopList(false, bSelect);
		}
		
		/// <summary>
		/// Intentionally empty: touching a row here does not select a stop.
		/// </summary>
		public override void listItemSelected(int index, object item) {
		}
		
		protected override void btnLeftClicked() {
			app.transitionState(StateMachine.MENU_STATE);
		}
		
		protected override void btnRightClicked() {
			
			string rejectData = "";
			for(int x = 0; x < listView.Items.Count; x++) {
				object item = listView.Items[x].Tag;
				if(item is EcListItem) {
					EcListItem listItem = (EcListItem)item;
					if(listItem.bChecked) {
						// IDs are separated by '!', e.g. checked rows with intData 12 and 40 give
						// "12!40".
						if(rejectData.length() > 0) {
							rejectData += "!";
						}
						
						rejectData += Integer.toString(listItem.intData);
					}
				}
			}
			
			// stateOutput is set before the transition starts; with nothing checked, the screen
			// stays and a dialog is shown instead.
			if(rejectData.length() > 0) {
				stateOutput = rejectData;
				app.transitionState(StateMachine.HTTP_STATE, new Integer(1000004));
			}
			else {
				app.showOkDialog(ApplicationData.DIALOG_REJECT_JOB, null, "No jobs selected to reject");
			}
		}
	}
}
