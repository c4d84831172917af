using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// The other half of MenuHandler: the menu of an open manifest while no stop is selected.
	/// Every item added here is one that selectMenuItem handles.
	/// </summary>
	public partial class MenuHandler
	{
		/// <summary>
		/// Update is already in place. Stops comes first, then the ways to reach a stop, messages
		/// and events, the dispatch and GPS items, and Close Manifest last.
		/// </summary>
		private void stopNotSelectedMenu(Vector vMenuItems)
		{
			bool bShowMenuDetailsVersion = showMenuItemDetails();

			setStopsMenuItem(bShowMenuDetailsVersion);
			vMenuItems.addElement(MENUITEM_STOPS);

			// Offered only while some stop is still open.
			if (ParameterSet.getInt(ParameterSet.MenuNextStop) > 0 && setNextStopMenuItem(bShowMenuDetailsVersion))
			{
				vMenuItems.addElement(MENUITEM_NEXT_STOP);
			}

			if (ParameterSet.getInt(ParameterSet.MenuArriveLocation) > 0)
			{
				vMenuItems.addElement(MENUITEM_ARRIVE_LOCATION);
			}

			if (ParameterSet.getInt(ParameterSet.MenuMessages) > 0)
			{
				// The counts are those of the last poll; entering the menu creates the handler.
				MENUITEM_MESSAGES.clearText(false);
				if (appData.messageHandler != null)
				{
					MENUITEM_MESSAGES.text[1] = appData.messageHandler.getMenuText();
				}
				vMenuItems.addElement(MENUITEM_MESSAGES);
			}

			if (ParameterSet.getInt(ParameterSet.MenuCreateEvents) == 1)
			{
				if (ParameterSet.getCurrent().hasDriverCreateableEvents())
				{
					vMenuItems.addElement(MENUITEM_CREATE_EVENT);
				}
			}

			if (ParameterSet.getInt(ParameterSet.MenuSelfAssign) > 0)
			{
				vMenuItems.addElement(MENUITEM_SELF_ASSIGN);
			}

			// selectMenuItem skips the arrival check for the ad hoc items when no stop is selected.
			addAdHocMenuItems(vMenuItems);

			// No setting gates Alert Dispatch; the network is checked when it is chosen.
			vMenuItems.addElement(MENUITEM_READY_TO_LEAVE);

			// While an optimization is pending the choice does nothing, so it is left out.
			if (ParameterSet.getInt(ParameterSet.MenuOptimizeManifest) > 0 && !appData.bManifestOptimizationPending)
			{
				vMenuItems.addElement(MENUITEM_OPTIMIZE_MANIFEST);
			}

			// The GPS screen reads the device's GPS, so the item needs one.
			if (ParameterSet.getInt(ParameterSet.MenuGPSData) > 0 && gps != null)
			{
				setGPSMenuItem(bShowMenuDetailsVersion);
				vMenuItems.addElement(MENUITEM_GPS);
			}

			// selectMenuItem switches the reader only on Win32, where checkCreateBarcode makes one
			// when UseBarCode is 1. The item offered is the opposite of the reader's state.
			if (app.getPlatform() == ApplicationData.WIN32 && ParameterSet.getInt(ParameterSet.UseBarCode) == 1 && app.getDevice().hasBarcodeReader())
			{
				IBarcodeReader reader = app.getDevice().getBarcodeReader();
				vMenuItems.addElement((reader != null && reader.isEnabled()) ? MENUITEM_DISABLE_BARCODE : MENUITEM_ENABLE_BARCODE);
			}

			if (ParameterSet.getInt(ParameterSet.MenuCloseManifest) > 0)
			{
				vMenuItems.addElement(MENUITEM_CLOSE_MANIFEST);
			}
		}

		/// <summary>
		/// Slot 1 counts the completed stops, for example "(2/5)". With MenuStopsPieceCounts on,
		/// the next slots tally the pickup and delivery pieces of every job stop.
		/// </summary>
		protected virtual void setStopsMenuItem(bool bShowMenuDetailsVersion)
		{
			MENUITEM_STOPS.clearText(false);

			int completedStops = 0;
			for (int i = 0; i < appData.vStops.size(); i++)
			{
				StopItem stop = (StopItem) appData.vStops.elementAt(i);
				if (stop.isCompleted())
				{
					completedStops++;
				}
			}
			if (bShowMenuDetailsVersion)
			{
				MENUITEM_STOPS.text[1] = EcUtil.valueOf(completedStops) + " of " + EcUtil.valueOf(appData.vStops.size()) + " stops done";
			}
			else
			{
				MENUITEM_STOPS.text[1] = "(" + EcUtil.valueOf(completedStops) + "/" + EcUtil.valueOf(appData.vStops.size()) + ")";
			}

			if (ParameterSet.getInt(ParameterSet.MenuStopsPieceCounts) > 0)
			{
				PieceCountInfo pieceCounts = new PieceCountInfo(appData, true);
				if (bShowMenuDetailsVersion)
				{
					MENUITEM_STOPS.text[2] = pieceCounts.getPiecesDetail(true, false);
					MENUITEM_STOPS.text[3] = pieceCounts.getPiecesDetail(false, false);
				}
				else
				{
					MENUITEM_STOPS.text[2] = pieceCounts.getPiecesStringOld();
				}
			}
		}

		/// <summary>
		/// The next stop is the first one in list order that is not completed; its index goes in
		/// intData, which selectMenuItem selects. Returns false when every stop is done.
		/// </summary>
		protected virtual bool setNextStopMenuItem(bool bShowMenuDetailsVersion)
		{
			MENUITEM_NEXT_STOP.clearText(false);

			int nextStopIndex = ApplicationData.NO_STOP_SELECTED;
			for (int i = 0; i < appData.vStops.size() && nextStopIndex == ApplicationData.NO_STOP_SELECTED; i++)
			{
				StopItem stop = (StopItem) appData.vStops.elementAt(i);
				if (!stop.isCompleted())
				{
					nextStopIndex = i;
				}
			}
			MENUITEM_NEXT_STOP.intData = nextStopIndex;

			if (nextStopIndex != ApplicationData.NO_STOP_SELECTED)
			{
				StopItem nextStop = (StopItem) appData.vStops.elementAt(nextStopIndex);
				Date scheduled = nextStop.getScheduledDateTime();
				System.String time = (scheduled != null) ? EcUtil.getTimeStr(scheduled, false) : "";
				if (bShowMenuDetailsVersion)
				{
					MENUITEM_NEXT_STOP.text[1] = nextStop.StopType;
					MENUITEM_NEXT_STOP.text[2] = time;
					MENUITEM_NEXT_STOP.text[3] = nextStop.getName();
					MENUITEM_NEXT_STOP.text[4] = nextStop.getAddress();
					MENUITEM_NEXT_STOP.text[5] = nextStop.getCity();
				}
				else
				{
					MENUITEM_NEXT_STOP.text[1] = nextStop.getAddress();
					if (time.length() > 0)
					{
						MENUITEM_NEXT_STOP.text[2] = "(" + time + ")";
					}
				}
			}
			return nextStopIndex != ApplicationData.NO_STOP_SELECTED;
		}

		/// <summary>
		/// Shows the GPS connection state, and in the detail version the GPS debug line, which is
		/// only filled when UseGPS is 2.
		/// </summary>
		protected virtual void setGPSMenuItem(bool bShowMenuDetailsVersion)
		{
			MENUITEM_GPS.clearText(false);
			if (gps is GPS)
			{
				System.String status = ((GPS) gps).ConnectionStatusString;
				if (bShowMenuDetailsVersion)
				{
					MENUITEM_GPS.text[1] = status;
					MENUITEM_GPS.text[2] = appData.GPSDebug;
				}
				else if (!EcUtil.isNullEmpty(status))
				{
					MENUITEM_GPS.text[1] = "(" + status + ")";
				}
			}
		}
	}
}
