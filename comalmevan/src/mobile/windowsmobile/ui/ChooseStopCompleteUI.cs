/*
 * Screen for picking which jobs to mark completed: it lists app data's vJobStopsToSetCompleted
 * with a "Done" column and hands Cancel and OK to a ChooseStopCompleteHandler along with the state
 * config.
 */
using System;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class ChooseStopCompleteUI : StopListUI
    {
        private ChooseStopCompleteHandler dataHandler;
    
        protected override void createDataHandler()
        {
            // The handler is made once and reused on later calls.
            if (dataHandler == null)
            {
                dataHandler = new ChooseStopCompleteHandler(app);
            }
        }

        protected override void createUI()
        {
            setButtonText("Cancel", "OK");
            this.Text = "Select Completed Jobs";
            bHighlightFirstItem = false;
            initListView(dataHandler.getOverrideFormat(), "Done");
        }

        public override object getStateOutput()
        {
            object result = this.stateOutput;
            // With ChooseComplete set to 2 and a state config present, the state passes its input
            // through as output; otherwise stateOutput is returned.
            if (ParameterSet.getInt(ParameterSet.ChooseComplete) == 2 && this.stateConfig != null)
            {
                result = this.stateInput;
            }
            return result;
        }

        /************************************************/
        /*      Logic for handling list rendering.      */
        /************************************************/
        public override Vector getListItems()
        {
            return app.getData().vJobStopsToSetCompleted;
        }

        /// <summary>
        /// Selecting a row has no action here.
        /// </summary>
        public override void listItemSelected(
            int index,
            Object item)
        {
        }

        protected override void btnLeftClicked()
        {
            // Cancel also passes the current items and aInitialCheckStates to the handler.
            dataHandler.onBackPressed(this.stateConfig, getListItems(), aInitialCheckStates);
        }

        protected override void btnRightClicked()
        {
            dataHandler.onEnterPressed(this.stateConfig);
        }
    }
}
