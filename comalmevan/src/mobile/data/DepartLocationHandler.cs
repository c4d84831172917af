/*
 * Confirms a departure location, typed into tfLocationCode or scanned, against the selected stop's
 * ship-to code. A match, or a confirmed empty entry, stamps the stop's departure time and source
 * through processDepartLocation, which then calls appData.processStopComplete. A code that fails
 * the pattern or the match plays a warning sound and shows a not-found dialog.
 */
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;
using com.almevan.compatibility.java;
namespace com.almevan.mobile.data
{
	public class DepartLocationHandler : DataHandler
	{
		public ITextField tfLocationCode;
		public DepartLocationHandler(IApplication app) : base(app)
		{
		}

		public virtual bool checkLocation(bool bFromScanner)
		{
			bool result = false;
			if (tfLocationCode != null)
			{
				result = checkLocation(tfLocationCode.getText(), bFromScanner);
				// A rejected code is cleared from the field; an empty entry returns true, so the
				// field is left as is.
				if (!result)
				{
					tfLocationCode.setText("");
				}
			}
			return result;
		}
        
		public virtual bool checkLocation(string locationCode, bool bFromScanner)
		{
			bool result = false;
			if (locationCode.trim().length() == 0)
			{
				// Setting 2 makes a location mandatory; any other value offers to clear the stop
				// without one.
				if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) == 2)
				{
					string sMessage = "You must enter a Location";
					app.showOkDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP_DEPART, "No Location Entered", sMessage);
				}
				else
				{
					// user didn't enter a Location and it's not required
					ButtonListener bl = null;
                    bl = delegate(object data)
                    {
                        // The time is taken when Yes is pressed, and the source becomes "Man1".
                        processDepartLocation(new Date(), false, 1);
                        return;
                    };
                    string message = "No Location entered; Do you want to clear this stop anyway?";
					app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP_DEPART, "Clear Stop?", message, new ButtonSpec.Yes(bl), new ButtonSpec.No(delegate(object data)
					{
						MenuHandler.transitionToMenuState(data);
					}));
				}
				// True here only means a dialog has taken over the empty entry, not that the stop
				// was departed.
				result = true;
			}
			else
			{
				result = matchShipToCode(locationCode, new Date(), bFromScanner);
			}
			return result;
		}
        
		private bool matchShipToCode(string locationCode, Date departDateTime, bool bFromScanner)
		{
			bool result = false;
			locationCode = locationCode.trim();
			
			IRegularExpression regExp = ParameterSet.getCurrent().getDepartLocationRegExp();
			// With a configured pattern the code must match it; capture group 1, when present,
			// replaces the code, and a miss blanks the code so nothing below runs and false is
			// returned.
			if (regExp != null && locationCode.length() > 0)
			{
				IRegularExpressionMatch locationMatch = regExp.match(locationCode);
				if (locationMatch != null)
				{
					string subMatch = locationMatch.getSubMatch(1);
					if (subMatch != null)
					{
						locationCode = subMatch;
					}
				}
				else
				{
					app.getDevice().playSound((string)appData.hNvConfig.get("MobileNvcfgSoundDepartLocationLocationNotFound"), ApplicationData.ALERT_WARNING);
					app.showOkDialog(ApplicationData.DIALOG_LOCATION_NOT_FOUND, null, "Location Code '" + locationCode + "' not found");
					locationCode = "";
				}
			}
			// With no selected stop the method returns false without any message.
			if (locationCode.length() > 0 && appData.isStopSelected())
			{
				StopItem selectedStop = appData.getSelectedStop();
				if (selectedStop.CustomerShipToCode.trim().equalsIgnoreCase(locationCode))
				{
					// Indicator 2 marks a ship-to match, so the source becomes "Scan2" or "Man2".
					processDepartLocation(departDateTime, bFromScanner, 2);
					result = true;
				}
				else
				{
					app.getDevice().playSound((string)appData.hNvConfig.get("MobileNvcfgSoundDepartLocationLocationNotFound"), ApplicationData.ALERT_WARNING);
					app.showOkDialog(ApplicationData.DIALOG_LOCATION_NOT_FOUND, null, "Location Code '" + locationCode + "' not found");
				}
			}
			return result;
		}
        
		private void processDepartLocation(Date departDateTime, bool bFromScanner, int matchIndicator)
		{
			StopItem selectedStop = appData.getSelectedStop();
			if (selectedStop != null)
			{
				string formattedDateTime = EcUtil.getDateTimeStr(departDateTime, true);
				selectedStop.DepartDateTime = formattedDateTime;
				selectedStop.DepartDateTimeSource = bFromScanner?"Scan":"Man";
				if (matchIndicator > 0)
				{
					selectedStop.DepartDateTimeSource += "" + matchIndicator;
				}
				// A blank arrival time is back-filled with the departure time.
				if (selectedStop.ArriveDateTime.trim().length() == 0)
				{
					selectedStop.ArriveDateTime = formattedDateTime;
				}
				appData.processStopComplete();
			}
		}
	}
}
