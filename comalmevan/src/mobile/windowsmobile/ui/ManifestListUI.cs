/*
 * Manifest list screen: rows come from ManifestListHandler, picking a row or pressing the right
 * button hands the item to the handler, and the left button returns to the menu.
 */
using System;
using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class ManifestListUI : ListState
    {
        private ManifestListHandler dataHandler;

        protected override void createDataHandler()
        {
            // Made once; enterState needs it to exist before loadStateInput runs.
            if (dataHandler == null)
            {
                dataHandler = new ManifestListHandler(app, this);
            }
        }

        public override void enterState(object stateInput)
        {
            // Runs before base entry builds the list, so "--New--" carries this entry's target.
            dataHandler.loadStateInput(stateInput);
            base.enterState(stateInput);
        }

        protected override void showUI(bool bSetVisible)
        {
            // The title is refreshed from the handler each time the screen is shown, before the
            // base class displays it.
            if (bSetVisible)
            {
                this.Text = dataHandler.getTitle();
            }

            base.showUI(bSetVisible);
        }

        /**********************************************/
        /*      Logic for handling list rendering.    */
        /**********************************************/
        public override Vector getListItems()
        {
            return dataHandler.getManifestList();
        }

        public override void listItemSelected(
            int index,
            Object item)
        {
            dataHandler.selectManifest(item);
        }

        protected override void btnLeftClicked()
        {
            // Back goes straight to the menu state without consulting the handler.
            app.transitionState(StateMachine.MENU_STATE);
        }

        protected override void btnRightClicked()
        {
            selectListItem();
        }
    }
}
