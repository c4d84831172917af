/*
 * Shows a modal-style list picker: the header, one row per Vector element (shown by its string
 * form, with the element kept in the row's Tag) and an optional initial selection. The soft-key
 * menu has a disabled left key and a right Select key; Select passes the selected index and
 * element to the listener, then closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public partial class EcListDialog : Form
	{
		private ListSelectionListener listener;
		private MenuItem menuRight = new MenuItem();
		private MenuItem menuLeft = new MenuItem();

		public EcListDialog(String header, Vector vListItems, int selectedIndex, ListSelectionListener _listener)
		{
			InitializeComponent();

			listener = _listener;
			// The soft-key menu is built off a device too: its Select is the only way to choose.
			{
				// Menu items are added on Load and the Select handler is detached on Closing.
				Load += delegate(Object sender, EventArgs e) {
					// Disable Left Control Button
					menuLeft.Text = "";
					menuLeft.Enabled = false;
					this.Menu.MenuItems.Add(menuLeft);
					// Set up Select button
					menuRight.Text = "Select";
					menuRight.Enabled = true;
					this.menuRight.Click += new System.EventHandler(this.menuRight_Click);
					this.Menu.MenuItems.Add(menuRight);
				};
				Closing += delegate(object sender, CancelEventArgs e) {
					menuRight.Click -= new System.EventHandler(this.menuRight_Click);
				};
			}
			
			listView.View = View.List;
			listView.FullRowSelect = true;

			// configure
			this.Text = " ";
			lblHeader.Text = header;

			// populate list
			for(int i=0 ; i < vListItems.size() ; i++)
			{
				Object itemData = vListItems.elementAt(i);
				ListViewItem lvItem = new ListViewItem();
				// The Tag keeps the original element, which getSelectedObject returns.
				lvItem.Tag = itemData;
				lvItem.Text = JavaObjectExtensions.toString(itemData);
				listView.Items.Add(lvItem);
			}

			// set selectedIndex
			if(0 <= selectedIndex && selectedIndex < listView.Items.Count) 
				listView.Items[selectedIndex].Selected = true;
		}

		public void menuRight_Click(Object sender, EventArgs e)
		{
			// With nothing selected the listener gets -1 and null; the dialog closes either way.
			if(listener != null) 
				listener.Invoke(getSelectedIndex(), getSelectedObject() ); 
			this.Close();
		}	
	

		// accessor
		public Object getSelectedObject()
		{
			Object result = null;
			int selectedIndex = getSelectedIndex();
			if(selectedIndex >= 0) 
			{
				ListViewItem item = listView.Items[selectedIndex];
				if(item != null)
					result = item.Tag;
			}
			return result;
		}
		public int getSelectedIndex()
		{
			if(listView.SelectedIndices.Count <= 0)
				return -1;
			// Only the first selected index counts.
			return listView.SelectedIndices[0];
		}
	}
}
