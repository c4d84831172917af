/*
 * Fills a ListView from the objects returned by getListItems and reports the chosen row's object
 * to listItemSelected. In checkbox mode, initCheckboxes shows a Select All/Unselect All button
 * and, if bWithDeleteButton is set, a Delete button. It also wires the ItemCheck handler, which
 * keeps checkCount and each EcListItem.bChecked in step with the boxes. checkCount drives the
 * select button's label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
    public abstract partial class ListState : BarcodeState, IListListener
    {
        /// <summary>
        /// When true, showUI selects row 0 after filling the list, if there is at least one row.
        /// </summary>
        protected Boolean bHighlightFirstItem = true;
        protected Boolean bWithDeleteButton;
        /// <summary>
        /// Check states of the list items when the state is entered, taken with
        /// EcListItem.getCheckStates before any user change.
        /// </summary>
        protected Boolean[] aInitialCheckStates;
        /// <summary>
        /// Running count of checked rows. showUI resets it to 0 and the ItemCheck handler moves it
        /// by one per change. The select button reads "Unselect All" only while it equals the row
        /// count.
        /// </summary>
        protected Int32 checkCount = 0;

        public ListState()
        {
            InitializeComponent();
        }

        public override void enterState(Object stateInput)
        {
            // Sets up the checkbox buttons and the check-state snapshot before the base class
            // handles the input.
            initCheckboxes();
            base.enterState(stateInput);
        }

        protected override void createUI()
        {
            listView.View = System.Windows.Forms.View.List;
            listView.FullRowSelect = true;
            setButtonText("Back", "Select");
        }

        protected override void showUI(Boolean bSetVisible)
        {
            // Clearing the list and zeroing checkCount first means each showUI call rebuilds the
            // rows from scratch, even when hiding.
            listView.Items.Clear();
            checkCount = 0;

            if (bSetVisible)
            {
                // Put the items into the list
                Vector vListItems = getListItems();
                for (Int32 i = 0; i < vListItems.size(); i++)
                {
                    Object item = vListItems.elementAt(i);
                    ListViewItem lvi = new ListViewItem();

                    lvi.Tag = item;

                    if (item is EcListItem)
                    {
                        EcListItem ecItem = (EcListItem)item;
                        if (listView.View == System.Windows.Forms.View.Details)
                        {
                            // Extra texts beyond the column count are dropped. For example, 4
                            // texts with 3 columns give 3 cells.
                            Int32 nColumns = System.Math.Min(ecItem.text.Length, listView.Columns.Count);
                            for (Int32 j = 0; j < nColumns; j++)
                            {
                                if (j == 0)
                                {
                                    if (listView.CheckBoxes)
                                    {
                                        // With checkboxes, the first text goes into a new subitem
                                        // rather than the item's own Text. The first column is
                                        // then left empty except for the box, and the texts start
                                        // in the second column.
                                        lvi.SubItems.Add(ecItem.text[j]);
                                    }
                                    else
                                    {
                                        lvi.Text = ecItem.text[j];
                                    }
                                }
                                else
                                {
                                    lvi.SubItems.Add(ecItem.text[j]);
                                }
                            }
                        }
                        else if ((Object)ecItem == (Object)MenuHandler.MENUITEM_NEXT_STOP)
                        {
                            // Gives each non-blank text its own row, all tagged with the same
                            // item. For texts ["A","B"], row "A" is added inside the loop and row
                            // "  B" is added after it by the null check below. If every text is
                            // blank, the original empty ListViewItem is added.
                            for (Int32 j = 0; j < ecItem.text.Length; j++)
                            {
                                String text = ecItem.text[j].Trim();
                                if (text.Length > 0)
                                {
                                    if (lvi == null)
                                    {
                                        lvi = new ListViewItem();
                                        lvi.Tag = item;
                                    }
                                    lvi.Text = j == 0 ? text : "  " + text;

                                    if (j < ecItem.text.Length - 1)
                                    {
                                        listView.Items.Add(lvi);
                                        lvi = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lvi.Text = ecItem.toString();
                        }

                        if (listView.CheckBoxes)
                        {
                            if (lvi != null)
                            {
                                lvi.Checked = ecItem.bChecked;
                            }
                        }
                    }
                    else
                    {
                        lvi.Text = item.toString();
                    }

                    if (lvi != null)
                    {
                        listView.Items.Add(lvi);
                    }
                }

                // Highlight the first item
                if (bHighlightFirstItem)
                {
                    if (listView.Items.Count > 0)
                    {
                        listView.Items[0].Selected = true;
                    }
                }

                if (listView.CheckBoxes)
                {
                    // A null event only refreshes the button label from checkCount, which is 0
                    // here. Any non-empty list therefore shows "Select All", and an empty list
                    // shows "Unselect All".
                    listViewItemChecked(listView, null);
                }
            }

            base.showUI(bSetVisible);
        }

        public abstract Vector getListItems();

        // Called when user selects an item from the list
        public abstract void listItemSelected(int index, Object item);

        protected virtual void selectListItem()
        {
            if (listView.SelectedIndices.Count > 0)
            {
                // Uses only the first selected row. The index counts rows, so after a split item
                // it can differ from the item's position in getListItems. The Tag still holds the
                // original object.
                Int32 index = listView.SelectedIndices[0];
                ListViewItem item = listView.Items[index];
                if (item != null)
                {
                    listItemSelected(index, item.Tag);
                }
            }
        }

        protected virtual void initCheckboxes()
        {
            if (listView.CheckBoxes)
            {
                aInitialCheckStates = EcListItem.getCheckStates(getListItems());
                // These handlers are detached and attached again each time initCheckboxes runs,
                // so each click or check is handled once however often the state is entered.
                btnSelectUnselect.Click -= new EventHandler(btnSelectUnselectClicked);
                listView.ItemCheck -= new ItemCheckEventHandler(listViewItemChecked);
                btnSelectUnselect.Click += new EventHandler(btnSelectUnselectClicked);
                listView.ItemCheck += new ItemCheckEventHandler(listViewItemChecked);

                // Make room for buttons below selection list
                Rectangle bounds = listView.Bounds;
                // Shrinks the list to stop 15 pixels above the select button. With the designer
                // layout (button Top 235, list Y 3) the height becomes 217.
                listView.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, btnSelectUnselect.Top - 15 - bounds.Y);
                btnSelectUnselect.Visible = true;
                btnSelectUnselect.Enabled = true;
                if (!bWithDeleteButton)
                {
                    bounds = btnSelectUnselect.Bounds;
                    // Centres the select button when there is no Delete button. Off-device the
                    // width is taken as 240, so an 80-wide button gets left 240/2 - 80/2 = 80.
                    int left = (isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : 240) / 2 - bounds.Width / 2;
                    btnSelectUnselect.Bounds = new Rectangle(left, bounds.Y, bounds.Width, bounds.Height);
                }

                btnDelete.Visible = bWithDeleteButton;
            }
            else
            {
                // Hide buttons below selection list
                btnSelectUnselect.Visible = false;
                btnSelectUnselect.Enabled = false;
                btnDelete.Visible = false;
                btnDelete.Enabled = false;
            }
        }

        protected virtual void btnSelectUnselectClicked(object sender, EventArgs e)
        {
            if (listView.CheckBoxes)
            {
                // The button's current label decides the action. This method never changes the
                // label; listViewItemChecked sets it.
                Boolean bCheck = btnSelectUnselect.Text.Equals("Select All");
                for (Int32 i = 0; i < listView.Items.Count; i++)
                {
                    listView.Items[i].Checked = bCheck;
                }
            }
        }

        protected virtual void listViewItemChecked(Object sender, ItemCheckEventArgs e)
        {
            if (listView.CheckBoxes)
            {
                if (e != null)
                {
                    Object item = listView.Items[e.Index].Tag;
                    if (item is EcListItem)
                    {
                        ((EcListItem)item).bChecked = e.NewValue == CheckState.Checked;
                    }

                    // Counts only the change reported by the event. Items already checked when the
                    // list is built are not added here.
                    checkCount += (e.NewValue == CheckState.Checked) ? 1 : -1;
                }

                Boolean bAllChecked = checkCount == listView.Items.Count;
                btnSelectUnselect.Text = (bAllChecked) ? "Unselect All" : "Select All";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
