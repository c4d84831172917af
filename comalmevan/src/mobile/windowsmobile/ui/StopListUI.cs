/*
 * Shows the stop list as a details-mode ListView whose columns depend on a stop-view format
 * number. createUI titles the form and calls initListView, which builds the column set for either
 * an override format or the StopView parameter and remembers it in defaultFormat. showUI later
 * fills the rows from getListItems, spreading each EcListItem's text fields over those columns by
 * a per-format rule that can skip fields or join several into one cell. Selecting a row selects
 * that stop in the application data; Back clears the selection and returns to the menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui {
	public class StopListUI : ListState {
		
		private StopListHandler dataHandler;
		private int defaultFormat;
		
		protected override void createDataHandler() {
			
			// Created once and reused by later calls.
			if(dataHandler == null) {
				dataHandler = new StopListHandler(app);
			}
		}

		protected override void createUI() {

			app.getData();	// force reloading
			Text = dataHandler.getTitle();
			setButtonText("Back", "Select");
			initListView();
			
		}
		
		/// <summary>
		/// Plain list: no checkbox column, and the column set comes from the StopView parameter.
		/// </summary>
		public void initListView() {
			initListView(null, null);
		}
		
		public void initListView(Integer overrideFormat, string checkboxHeader) {
			
			// On Windows CE most widths are -1 or -2, which a ListView treats as auto-size to
			// content or to header; elsewhere fixed pixel widths are used.
			bool bIsCE = Environment.OSVersion.Platform == PlatformID.WinCE;

			listView.View = View.Details;
			listView.FullRowSelect = true;
			
			// The checkbox column comes first; an empty header gets a fixed 25-pixel column,
			// otherwise -2 sizes it to its header text.
			if(checkboxHeader != null) {
				listView.CheckBoxes = true;
				listView.Columns.Add(checkboxHeader, (checkboxHeader.Length > 0? -2 : 25), 
					HorizontalAlignment.Left);
			}
			
			int screenWidth = Screen.PrimaryScreen.Bounds.Width / 20;
			
			// An override format wins over the StopView parameter, e.g. ChooseRejectJobsUI passes
			// its handler's override format; null falls back to the parameter.
			defaultFormat = (overrideFormat != null? 
				overrideFormat.intValue() : ParameterSet.getInt(ParameterSet.StopView));

			// Each case adds columns in the order showUI fills them; a format with no case adds no
			// data columns.
			switch(defaultFormat) {
				case -2:
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("City", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Zip", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Customer", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_ST_SVC_DATE_TIME_ADDR:
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Zone", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_TIME_DESC_ADDR_ROOM_DATE:
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_SVC_DATE_TIME_ROOM_ADDR:
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR:
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR_ROOM_CITY:
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Svc", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					break;
				case ParameterSet.SLF_SEQ_ST_TIME_ADDR_ROOM_CITY_ZONE: 
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("City", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Zone", (bIsCE? -1 : 40), HorizontalAlignment.Left);					
					break;
				case ParameterSet.SLF_SEQ_ST_TIME_ADDR_ROOM:
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("ETA", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Svc", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					break;
					
				// -1 shares its column set with SLF_SEQ_JOBID_ST_DATE_TIME_SVC_NAME_ADDR_ROOM.
				case -1:
				case ParameterSet.SLF_SEQ_JOBID_ST_DATE_TIME_SVC_NAME_ADDR_ROOM:
					listView.Columns.Add("Job", (bIsCE? -1 : 60), HorizontalAlignment.Left);
					listView.Columns.Add("st", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Date", (bIsCE? -2 : 40), HorizontalAlignment.Left);
					listView.Columns.Add("Time", (bIsCE? -1 : 45), HorizontalAlignment.Left);
					listView.Columns.Add("Svc", (bIsCE? -1 : 25), HorizontalAlignment.Left);
					listView.Columns.Add("Name", (bIsCE? -1 : 75), HorizontalAlignment.Left);
					listView.Columns.Add("Address", (bIsCE? -1 : 100), HorizontalAlignment.Left);
					listView.Columns.Add("Room", (bIsCE? -1 : 40), HorizontalAlignment.Left);
					break;
				default:
					break;
			}		
		}
		
		protected override void showUI(bool bSetVisible) {
			
			// Rows are rebuilt from scratch on every call; hiding leaves the list empty.
			listView.Items.Clear();
			if(bSetVisible) {
				
				Vector listItems = getListItems();
				for(int i = 0; i < listItems.size(); i++) {
					object listItem = listItems.elementAt(i);
					ListViewItem viewItem = new ListViewItem();
					viewItem.Tag = listItem;
					
					if(listItem is EcListItem) {
						EcListItem item = (EcListItem)listItem;
						
						// In details view the text fields are mapped to columns; in any other view
						// the item's toString is the row text.
						if(listView.View == View.Details) {							
							// j walks columns and k walks item.text; they start together, but a
							// format rule can push k ahead by joining fields or hold j back by
							// skipping one, and the loop stops at whichever runs out first.
							for(int j = 0, k = 0; j < listView.Columns.Count && k < item.text.Length; j++, k++) {
								string itemText = item.text[k];
								
								// An item carrying an Integer in objData uses it as its own
								// format, so a row can be laid out differently from the column set
								// chosen in initListView.
								int format = (item.objData is Integer? ((Integer)item.objData).intValue() : defaultFormat);
								switch(format) {

									// Joins text[5] and text[6] into one cell with a space
									// between.
									case -2:
										if(k == 5) {
											itemText += " " + item.text[++k];
										}
										break;
									case -1:
										// Fields 2, 4, 6, 10, 11 and 15 are dropped, and 7 and 12
										// each absorb the next field. Trace: fields 0, 1, 3 and 5
										// fill columns 0 to 3, field 7 plus 8 fills column 4, then
										// 9, 12 plus 13, 14 and 16 fill columns 5 to 8 as long as
										// columns remain.
										switch(k) {
											case 2:
											case 4:
											case 6:
											case 10:
											case 11:
											case 15:
												// j is stepped back so only k advances, and the
												// next field goes into the column the skipped field
												// would have used.
												j--;
												continue;
											case 7:
											case 12:
												itemText += " " + item.text[++k];
												break;
										}
										break;
									case ParameterSet.SLF_ST_SVC_DATE_TIME_ADDR:
										if(k == 3) {
											itemText += " " + item.text[++k];
										}
										break;
									case ParameterSet.SLF_TIME_DESC_ADDR_ROOM_DATE:
										// Two-field joins put a space only after the first field:
										// text[3] + " " + text[4] + text[5].
										if(k == 3) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;
									case ParameterSet.SLF_SVC_DATE_TIME_ROOM_ADDR:
										if(k == 4) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;
									case ParameterSet.SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR:
										if(k == 5) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;								
									case ParameterSet.SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR_ROOM_CITY:
										if(k == 6) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;
									case ParameterSet.SLF_SEQ_ST_TIME_ADDR_ROOM_CITY_ZONE:
										if(k == 4) {
											itemText += " " + item.text[++k];
										}
										break;
									case ParameterSet.SLF_SEQ_ST_TIME_ADDR_ROOM:
										if(k == 6) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;
									case ParameterSet.SLF_SEQ_JOBID_ST_DATE_TIME_SVC_NAME_ADDR_ROOM:
										if(k == 6) {
											itemText += " " + item.text[++k] + item.text[++k];
										}
										break;
								}
								
								// With checkboxes, the row's own text sits in the checkbox column,
								// so the first field is added as a subitem and lands in the next
								// column; without checkboxes it becomes the row text in column 0.
								if(j == 0) {
									if(listView.CheckBoxes) {
										viewItem.SubItems.Add(itemText);									
									}
									else {
										viewItem.Text = itemText;
									}
								}
								else {
									viewItem.SubItems.Add(itemText);
								}
							}
						}
						else {
							viewItem.Text = item.toString();
						}
						
						// The checkbox state comes from the item's bChecked flag.
						if(listView.CheckBoxes && viewItem != null) {
							viewItem.Checked = item.bChecked;
						}
						
						// Stop items flagged bHasOrderPriority get a light blue background.
						if(item is StopListHandlerBase.StopListItem && ((StopListHandlerBase.StopListItem)item).bHasOrderPriority) {
							viewItem.BackColor = Color.LightBlue;
						}
					}
					else {
						viewItem.Text = listItem.toString();
					}
					if(viewItem != null) {
						listView.Items.Add(viewItem);					
					}
				}
				
				// Subclasses can clear bHighlightFirstItem to skip preselecting the first row, as
				// ChooseRejectJobsUI does.
				if(bHighlightFirstItem && listView.Items.Count > 0) {
					listView.Items[0].Selected = true;
				}
				
				// Calls the check handler once with a null event argument after all rows have been
				// added.
				if(listView.CheckBoxes) {
					listViewItemChecked(listView, null);
				}
			}
			// Runs for both showing and hiding, after the rows are in place.
			showUIRoot(bSetVisible);
		}
		public override Vector getListItems() {
			return(dataHandler.getStopList(false));
		}

		/// <summary>
		/// Rows that are not EcListItem are ignored; for EcListItem rows intData is the stop passed
		/// to selectStop.
		/// </summary>
		public override void listItemSelected(int index, object item) {
			if(item is EcListItem) {
				app.getData().selectStop(((EcListItem)item).intData);
			}
		}
		
		protected override void btnLeftClicked() {
			// Clears the selected stop before returning to the menu.
			app.getData().setSelectedStop(ApplicationData.NO_STOP_SELECTED);
			app.transitionState(StateMachine.MENU_STATE);
		}
		
		protected override void btnRightClicked() {
			// Select acts on the highlighted row through the inherited selectListItem.
			selectListItem();
		}
	}
}
