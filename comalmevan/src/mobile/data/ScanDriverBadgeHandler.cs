using System;
using com.almevan.mobile;
using com.almevan.mobile.ui;
using com.almevan.compatibility.java;
using com.almevan.compatibility;

namespace com.almevan.mobile.data
{
	public class ScanDriverBadgeHandler : DataHandler
	{

		protected String savedUserGUID = "";

		public ScanDriverBadgeHandler(IApplication app) : base(app)
		{
		}

		virtual public void enterState()
		{
			// save user guid if we have not already already
			if (EcUtil.isNullEmpty(savedUserGUID)) savedUserGUID = appData.UserGUID;

			// clear user guid while we are not logged in
			appData.UserGUID = "";

			// save app state
			appData.saveAppState();
		}

		virtual public void showOverrideDialog()
		{
			// create dialog
			ButtonListener onDialogOverrideCodeEntered = delegate(Object data)
			{
				// user entered override code
				if (EcUtil.isInstanceOf(Types.String_t, data))
				{
					try
					{
						// get override code and stop if no override code entered
						long new_badge = Long.parseLong((String)data);

						// create override code (same as driver tree)
						String hash = EcUtil.sha1sum(appData.DriverCode + EcUtil.getDateStr(new Date(), false, false), true);
						int len = hash.Length;
						hash = hash.Substring(len > 14 ? len - 14 : 0);
						long badge = Long.parseLong(hash, 16) % 10000L;

						// check badge
						if (new_badge == badge)
						{
							// ok, badge matches. proceed
							badgeOK();
						}
						else
						{
							// bad badge
							app.getDevice().playSound(null, ApplicationData.ALERT_ERROR);
						}
					}
					catch (Exception ex)
					{
						ex.printStackTrace();

						// ignore, bad data
						app.getDevice().playSound(null, ApplicationData.ALERT_CONFIRMATION);
					}
				}
			};
			
			String message = "Contact the courier company you are working for to get an override code, and enter it here";
			app.showDialog(ApplicationData.DIALOG_EDIT, "Enter Override Code", message, new ButtonSpec.Ok(onDialogOverrideCodeEntered), new ButtonSpec.Cancel(), "");
		}

		private void badgeOK()
		{
			// re-enable user account
			appData.UserGUID = savedUserGUID;

			// save app state
			appData.saveAppState();

			// restart event scheduler
			appData.checkStartAutoSendEvents();

			if (ParameterSet.getInt(ParameterSet.STARTUP_SCREEN) == 1)
			{
				app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.LIST_STOPS_STATE));	// gets the stops, sends nothing
			}
			else
			{
				// back to previous screen
				app.transitionState(StateMachine.MENU_STATE);
			}
		}

		virtual public void onReadBarcode(String barcodeData)
		{
	 		if ( !EcUtil.isNullEmpty(barcodeData) && barcodeData.equalsIgnoreCase(appData.DriverCode))
			{
				// create new driver tree if we have not already
				if (EcUtil.isNullEmpty(savedUserGUID))
				{
					// new user
					app.transitionState(StateMachine.HTTP_STATE, new Integer(1000008));
				}
				else
				{
					// badge matches. proceed
					badgeOK();
				}
			}
			else
			{
				String info = "Incorrect badge for user \"" + appData.DriverCode + "\".\n\n" + "Please scan the badge for user \"" + appData.DriverCode + "\" or log in as a different user.";
				app.getDevice().playSound(null, ApplicationData.ALERT_ERROR);
				app.showOkDialog(ApplicationData.DIALOG_LOGIN_INVALID, null, info);
			}
		}

		virtual public void onBackPressed()
		{
			// create account
			app.transitionState(StateMachine.HTTP_STATE, new Integer(1000008));
		}

	}
}
