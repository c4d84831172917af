/*
 * Main menu screen. Menu rows come from MenuHandler, which can also refuse entry to the state.
 * When ScanFromMenu is positive, a manifest is loaded and no stop is selected, a scan box sits
 * above the list: focusing it relabels the right button "Search", focusing the list relabels it
 * "Select", and barcodes or Search send the box text to the handler's processScan. "Maps" and
 * "Check New Version" are handled here rather than by the handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class MenuUI : ListState
    {
        private MenuHandler dataHandler;
        private TextBox scanField; 

        public override void enterState(object stateInput)
        {
            // When the handler returns false, base entry is skipped entirely.
            if (dataHandler.enterState(this))
            {
                base.enterState(stateInput);
            }
        }

        protected override void createDataHandler()
        {
            if (dataHandler == null)
            {
                dataHandler = new MenuHandler(app, this);
            }
        }

        protected override void createUI()
        {
            base.createUI();
            
            // is a multi-functional scanner
            if (ParameterSet.getInt(ParameterSet.ScanFromMenu) > 0)
            {
                ApplicationData appData = app.getData();

                // there is a valid manifest; and, no any selected stop
                if ((!EcUtil.isNullEmpty(appData.ManifestID)) &&
                    (appData.iStopIndex == ApplicationData.NO_STOP_SELECTED))
                {
                    scanField = new TextBox();
                    treatCarriageReturnAsScan(scanField);
                    // The box takes the top 21 pixels of the list's area and the list is moved
                    // down and shortened by the same amount; e.g. a list at Y 40 with height 200
                    // ends at Y 61 with height 179.
                    scanField.Bounds = new Rectangle(
                        listView.Bounds.X,
                        listView.Bounds.Y,
                        listView.Bounds.Width,
                        21);
                    listView.Top += scanField.Bounds.Height;
                    listView.Height -= scanField.Bounds.Height;
                    this.Controls.Add(scanField);

                     scanField.GotFocus += delegate(
                        object sender,
                        EventArgs e)
                    {
                        // Clears any highlighted menu row while the box has focus, and switches
                        // the right button to Search, which btnRightClicked checks by its text.
                        ListView.SelectedIndexCollection selected = listView.SelectedIndices;
                        for (int i = 0; i < selected.Count; i++)
                        {
                            listView.Items[selected[i]].Selected = false;
                        }

                        setButtonText(btnLeft.Text, "Search");
                    };

                    listView.GotFocus += delegate(
                        object sender,
                        EventArgs e)
                    {
                        setButtonText(btnLeft.Text, "Select");
                    };
                }
            }
        }

        protected override void showUI(bool bSetVisible)
        {
            base.showUI(bSetVisible);

            if (bSetVisible)
            {
                this.Text = dataHandler.getTitle();

                // User stopped entering update at stop level & chose stop.
                // Allow user to view updates before entering
                ApplicationData appData = app.getData();
                // Notes are shown only when returning with a stop already chosen.
                if (appData.iStopIndex != ApplicationData.NO_STOP_SELECTED)
                {
                    appData.checkShowNotesDialog();
                }

                if (scanField != null)
                {
                    // Focusing the box fires its GotFocus handler, so the right button reads
                    // "Search" on arrival.
                    scanField.Focus();
                }
            }
        }
        
        /************************************************/
        /*      Logic for handling list rendering.      */
        /************************************************/
        public override Vector getListItems()
        {
            return dataHandler.getMenuItems();
        }

        public override void listItemSelected(
            int index,
            Object item)
        {
            // The (object) casts make these reference comparisons: they match only when the item
            // is the very string instance of the literal, not merely equal text.
            if (item == (object)"Maps")
            {
                var status = app.getDevice().checkNetworkStatus();

                if (status == HttpResult.RESULT_CONNECTED)
                {
                    app.getData().mapAddress(ApplicationData.MAP_TYPE_MAP);
                }
                else
                {
                    var msg = "You are not currently connected to the internet";
                    // Any status other than connected shows a failure dialog; a weak signal gets
                    // its own message.
                    if (status == HttpResult.RESULT_WEAK_SIGNAL)
                    {
                        msg = "Signal is weak, please try again later";
                    }
                    app.showOkDialog(ApplicationData.DIALOG_HTTP_FAIL, null, msg);
                }
            }
            else if (item == (object)"Check New Version")
            {
              ((EcMobileWindowsMobile)app).upgradeVersion(false);
            }
            else dataHandler.selectMenuItem(this, item);
        }

        public override void onReadBarcode(String barcodeData)
        {
            // is a multi-functional scanner, and its scan box is shown
            if ((ParameterSet.getInt(ParameterSet.ScanFromMenu) > 0) && (scanField != null) &&
                 canAcceptBarcode())
            {
                // The box shows the scan while the handler processes it with the scanner flag set.
                scanField.Text = barcodeData;
                dataHandler.processScan(barcodeData, true);
                // The box can be disposed by the time processScan returns, so it is cleared only
                // if still alive.
                if (!scanField.IsDisposed)
                {
                    scanField.Text = "";
                }
            }
        }

        protected override void btnLeftClicked()
        {
            dataHandler.onBackPressed(this, true);
        }

        protected override void btnRightClicked()
        {
            // When isMobileDevice() is true the label is read from menuRight, otherwise from
            // btnRight.
            string btnRightText = (isMobileDevice()) ? menuRight.Text : btnRight.Text;

            // this is ok to compare against the real text
            if (btnRightText.Equals("Search"))
            {
                // Typed text goes through the same processScan path as a barcode, with the scanner
                // flag false.
                dataHandler.processScan(scanField.Text, false);
                if (!scanField.IsDisposed)
                {
                    scanField.Text = "";
                }
            }
            else selectListItem();
        }
    }
}
