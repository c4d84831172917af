using System;
using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    /// <summary>
    /// Message inbox screen. Row 0 is always the "New" entry, so message counts and checks subtract
    /// or ignore one row.
    /// </summary>
    public class MessageListUI : ListState
    {
        MessageListHandler dataHandler;
        ListViewWrapper lvwMessageList;

        protected override void createDataHandler()
        {
            if (dataHandler == null)
            {
                dataHandler = new MessageListHandler(app);
            }
        }

        protected override void createUI()
        {
            // Set before initListView so the base list creates the Delete button alongside the
            // list.
            bWithDeleteButton = true;
            setButtonText("Back", "View");
            initListView();

            // use listView when user change the selection
            listView.SelectedIndexChanged += delegate(
                object sender,
                EventArgs e)
            {
                // With multi-select the right button keeps its last label; only a single selection
                // decides between Create and View.
                if (listView.SelectedIndices.Count == 1)
                {
                    setButtonText("Back", (listView.SelectedIndices[0] == 0) ? "Create" : "View");
                }
            };

            lvwMessageList = new ListViewWrapper(listView);

            btnDelete.Click += delegate(
                object sender,
                EventArgs e)
            {
                // Deletion reads the check boxes through the wrapper, not the selection, so
                // unchecked selected rows are kept.
                dataHandler.deleteCheckedMessages(lvwMessageList);
            };
        }

        public void initListView()
        {
            // Desktop runs get fixed pixel widths; on the device -2 sizes to the header and -1 to
            // the content.
            bool isMobileDevice = (Environment.OSVersion.Platform == PlatformID.WinCE);

            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.CheckBoxes = true;
            listView.Columns.Add("Del", (isMobileDevice) ? (-2) : 20, HorizontalAlignment.Left);
            listView.Columns.Add("S", (isMobileDevice) ? (-1) : 15, HorizontalAlignment.Left);
            listView.Columns.Add("Date", (isMobileDevice) ? (-1) : 60, HorizontalAlignment.Left);
            // Message column takes half the screen width, e.g. 120 on a 240-pixel-wide device.
            listView.Columns.Add("Message", (isMobileDevice) ? ((Screen.PrimaryScreen.Bounds.Width / 2)) : 137, HorizontalAlignment.Left);
        }

        protected override void showUI(bool bSetVisible)
        {
            base.showUI(bSetVisible);

            if (bSetVisible)
            {
                // Minus one for the "New" row, so an empty inbox shows "0 Messages".
                this.Text = (listView.Items.Count - 1) + " Messages";
                setDefaultSelectedItem();
            }
        }

        private void setDefaultSelectedItem()
        {
            // Prefer the first real message; with only the "New" row present, select it so Create
            // is offered.
            switch (listView.Items.Count)
            {
                case 1:
                {
                    listView.Items[0].Selected = true;
                    break;
                }
                case 0:
                {
                    break;
                }
                default:
                {
                    listView.Items[1].Selected = true;
                    break;
                }
            }
        }

        /************************************************/
        /*      Logic for handling list rendering.      */
        /************************************************/
        public override Vector getListItems()
        {
            return dataHandler.getMessageList();
        }

        protected override void listViewItemChecked(
            Object sender,
            ItemCheckEventArgs e)
        {
            base.listViewItemChecked(sender, e);

            // One when the "New" row counts among checkCount, so that check alone never enables
            // Delete.
            int nIgnoreCount = 0;

            // the first item of the list is the New item
            if ((e != null) && (e.Index == 0))
            {
                // check which state the user did
                // if the user check the first item (the New item),
                // ignore this one the mass checking
                if (e.NewValue == CheckState.Checked)
                {
                    nIgnoreCount = 1;

                    // previously, the behaviour of the new item is also can be select
                    // however, the select mechanism by default did not be able to reach.
                    // therefore, it catches checked event instead.
                    listView.Items[0].Checked = false;
                }
            }
            else
            {
                // if the New item is being checked,
                // ignore this one the mass checking
                if (listView.Items[0].Checked)
                {
                    nIgnoreCount = 1;
                }
            }

            // manage the visibility of the UI buttons, BUT +1 is to ignore the New item
            btnDelete.Enabled = (checkCount > nIgnoreCount);
        }

        public override void listItemSelected(
            int index,
            object item)
        {
            if (item is EcListItem)
            {
                // uses index of listview, hence start with 0
                EcListItem listItem = (EcListItem) item;

                // uses index of the message data, hence start with -1 (a new message)
                stateOutput = new Integer(listItem.intData);

                if (listItem.intData < 0)   // a new message
                {
                    app.transitionState(StateMachine.MESSAGE_SEND_STATE);
                }
                else // view a message
                {
                    app.transitionState(StateMachine.MESSAGE_DETAIL_STATE);
                }
            }
        }

        protected override void btnLeftClicked()
        {
            ApplicationData appData = app.getData();

            // Unsent read or delete status changes go through the send state before returning to
            // the menu.
            if ((appData.messageHandler != null) && 
                (appData.messageHandler.bMessageStatusChanged))
            {
                app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
            }
            else
            {
                app.transitionState(StateMachine.MENU_STATE);
            }
        }

        protected override void btnRightClicked()
        {
            // the view button is now clicked, or
            // the user seleccted one item of the list and enter it.
            selectListItem();
        }
    }
}
