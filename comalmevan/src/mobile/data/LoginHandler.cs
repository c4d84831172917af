/*
 * Runs the login screen. It reads the username, password, website and server from optional text
 * fields, and falls back to the values stored in ApplicationData when a field is absent. It checks
 * the values, copies them into ApplicationData and starts the HTTP state for login. Saved logins
 * are kept in appData.LoginValues as "|"-separated records. Each record is a "!"-separated triple
 * of site, server and driver code, which LoginValues parses and setLoginValues loads back into the
 * fields. When a field is missing, the OK dialog's listener switches to that field's tab and
 * focuses it. transition then chooses the screen after login from settings and device features.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	public class LoginHandler : DataHandler
	{

		public static Vector vSupForms;

		public ITextField tfUserName;
		public ITextField tfPassword;
		public ITextField tfWebSite;
		public ITextField tfServer;

		/// <summary>
		/// This is optional. When it is null, a missing-field dialog only moves the focus.
		/// </summary>
		public ITabController tabController;

		public LoginHandler(IApplication app)
			: base(app)
		{
		}

		/// <summary>
		/// Returns true, and shows the idle-timeout dialog, only when stateConfig is an Integer
		/// equal to DIALOG_FORCE_LOGOUT. Any other config, including null, returns false.
		/// </summary>
		public bool checkForceLogout(object stateConfig)
		{
			bool bDidForceLogout = false;
			if (EcUtil.isInstanceOf(Types.Integer_t, stateConfig)
				&& ((Integer)stateConfig).intValue() == ApplicationData.DIALOG_FORCE_LOGOUT)
			{
				bDidForceLogout = true;

				app.showOkDialog(ApplicationData.DIALOG_FORCE_LOGOUT, "Idle Timeout",
					"Logout enforced by courier company idle time rules.\n\nPlease log in again.");
			}

			return bDidForceLogout;
		}

		public bool checkWebsiteServer()
		{
			// An absent field falls back to the stored value, so this check also works without a
			// setup tab.
			string site = (tfWebSite != null) ? tfWebSite.getText() : appData.WebSite;
			string server = (tfServer != null) ? tfServer.getText() : appData.Server;
			bool result = !EcUtil.isNullEmpty(site)
				&& !EcUtil.isNullEmpty(server);

			// A missing site or server shows the help dialog and returns false. The compatibility
			// note is considered only when both are present.
			if (!result)
			{
				string text = "Please contact the courier company you are using this app for to get the setup information"
					+ " needed to log in, and for all other support and training issues.";
				app.showOkDialog(ApplicationData.DIALOG_HELP, null, text);
			}
			else if ((app.getPlatform() == ApplicationData.ANDROID))
			{
				string version = appData.getPreviousVersion();
				if (! EcUtil.isNullEmpty(version))
				{
					try
					{
						// A stored previous version that is not a number is logged and skipped. A
						// number below the threshold shows the note.
						long lVersion = Long.parseLong(version);
						if (lVersion < 1607121700L)
						{
							string text = "Please note that the dialog buttons may be reversed compared to older versions."
								+ "  This is due to upgrading lorraLor to a newer version of the Android SDK";
							app.showOkDialog(ApplicationData.DIALOG_HELP, "Compatibility Note", text);
						}
					}
					catch (Exception ex)
					{
						ex.printStackTrace();
					}
				}
			}

			return result;
		}

		public virtual void setDefaults()
		{
			if (tfWebSite != null)
			{
				tfWebSite.setText(appData.WebSite);
			}
			if (tfServer != null)
			{
				tfServer.setText(appData.Server);
			}
			if (tfUserName != null)
			{
				tfUserName.setText(appData.DriverCode);
			}
		}

		public virtual void autoFillServer()
		{
			// Fills the server only when it is empty and a site is present. For example, site
			// "acme" gives server "acme.almevan.com". It never overwrites a server the user
			// typed.
			if (tfServer != null
				&& tfWebSite != null
				&& tfServer.getText().length() == 0
				&& tfWebSite.getText().length() > 0)
			{
				tfServer.setText(tfWebSite.getText() + ".almevan.com");
			}
		}

		public class LoginValues
		{
			public string WebSite = "";
			public string Server = "";
			public string DriverCode = "";

			/// <summary>
			/// This constructor stores the values as given. The string constructor below decodes
			/// them.
			/// </summary>
			public LoginValues(string webSite, string server, string driverCode)
			{
				WebSite = webSite;
				Server = server;
				DriverCode = driverCode;
			}

			public LoginValues(string data)
			{
				// Null, empty or short data with fewer than three parts leaves all three fields as
				// empty strings.
				if (!EcUtil.isNullEmpty(data))
				{
					string[] parts = EcUtil.sSplit(data, "!");
					if (EcUtil.arrayLength(parts) > 2)
					{
						WebSite = EcUtil.MobileDecode(parts[0]);
						Server = EcUtil.MobileDecode(parts[1]);
						DriverCode = EcUtil.MobileDecode(parts[2]);
					}
				}

			}

			public string toString()
			{
				return WebSite;
			}

			public override string ToString()
			{
				return toString();
			}

			/// <summary>
			/// Each field is encoded with MobileEncode here and decoded with MobileDecode by the
			/// string constructor.
			/// </summary>
			public string getPersistenceString()
			{
				return EcUtil.MobileEncode(WebSite, true) + "!" + EcUtil.MobileEncode(Server, true) + "!"
					+ EcUtil.MobileEncode(DriverCode, true);
			}
		}

		public LoginValues[] getLoginValues()
		{
			return getLoginValues(appData);
		}

		/// <summary>
		/// Returns null rather than an empty array when appData is null or has no saved values. For
		/// example, "a!b!c|d!e!f" gives two entries.
		/// </summary>
		public static LoginValues[] getLoginValues(ApplicationData appData)
		{
			LoginValues[] vals = null;
			if (appData != null && !EcUtil.isNullEmpty(appData.LoginValues))
			{
				string[] parts = EcUtil.sSplit(appData.LoginValues, "|");
				int iSize = EcUtil.arrayLength(parts);
				vals = new LoginValues[iSize];
				for (int i = 0; i < iSize; i++)
				{
					vals[i] = new LoginValues(parts[i]);
				}
			}
			return vals;
		}

		public void setLoginValues(LoginValues values)
		{
			if (values != null)
			{
				if (tfWebSite != null)
				{
					tfWebSite.setText(values.WebSite);
				}
				if (tfServer != null)
				{
					tfServer.setText(values.Server);
				}
				if (tfUserName != null)
				{
					tfUserName.setText(values.DriverCode);
				}
			}
		}

		protected virtual IFocusable getFocusable(int dialogID)
		{
			// Unknown dialog IDs give null, and getTabIndex gives -1 for them, so the listener
			// skips those steps.
			IFocusable focusable = null;
			switch (dialogID)
			{
				case ApplicationData.DIALOG_ENTER_USERNAME:
					focusable = tfUserName;
					break;
				case ApplicationData.DIALOG_ENTER_PASSWORD:
					focusable = tfPassword;
					break;
				case ApplicationData.DIALOG_ENTER_WEBSITE:
					focusable = tfWebSite;
					break;
				case ApplicationData.DIALOG_ENTER_SERVER:
					focusable = tfServer;
					break;
			}
			return focusable;
		}

		protected virtual int getTabIndex(int dialogID)
		{
			// Username and password are on tab 0, and website and server are on tab 1.
			int iTab = -1;
			switch (dialogID)
			{
				case ApplicationData.DIALOG_ENTER_USERNAME:
				case ApplicationData.DIALOG_ENTER_PASSWORD:
					iTab = 0;
					break;
				case ApplicationData.DIALOG_ENTER_WEBSITE:
				case ApplicationData.DIALOG_ENTER_SERVER:
					iTab = 1;
					break;
			}
			return iTab;
		}


		public virtual int login(bool bProvisionDevice)
		{
			string username = (tfUserName != null) ? tfUserName.getText() : appData.DriverCode;
			// An absent password field gives an empty password, which login reports as missing.
			string password = (tfPassword != null) ? tfPassword.getText() : "";
			string website = (tfWebSite != null) ? tfWebSite.getText() : appData.WebSite;
			string server = (tfServer != null) ? tfServer.getText() : appData.Server;
			return login(username, password, website, server, bProvisionDevice);
		}

		/// <summary>
		/// Returns -1 when login has started. Otherwise it returns the dialog ID of the first
		/// missing field, or DIALOG_LOGIN_INVALID. Fields are checked in order, so only the first
		/// missing one is reported.
		/// </summary>
		public virtual int login(string username, string password, string website, string server, bool bProvisionDevice)
		{
			int iMissingFieldID = -1;
			try
			{
				// Username and password are only trimmed at the ends. Spaces are removed from
				// anywhere in the website and server.
				username = (username != null) ? username.trim() : null;
				password = (password != null) ? password.trim() : null;
				website = EcUtil.stripAll(website, ' ');
				server = EcUtil.stripAll(server, ' ');

				string message = "Internal Error";
				if (EcUtil.isNullEmpty(username))
				{
					iMissingFieldID = ApplicationData.DIALOG_ENTER_USERNAME;
					message = "Please enter a UserName";
				}
				else if (EcUtil.isNullEmpty(password))
				{
					iMissingFieldID = ApplicationData.DIALOG_ENTER_PASSWORD;
					message = "Please enter a Password";
				}
				else if (EcUtil.isNullEmpty(website))
				{
					iMissingFieldID = ApplicationData.DIALOG_ENTER_WEBSITE;
					message = "Please enter a WebSite";
				}
				else if (EcUtil.isNullEmpty(server))
				{
					iMissingFieldID = ApplicationData.DIALOG_ENTER_SERVER;
					message = "Please enter a Server";
				}

				if (iMissingFieldID != -1)
				{
					IFocusable focusable = getFocusable(iMissingFieldID);
					int iTab = getTabIndex(iMissingFieldID);
					// The listener captures the field and tab found above. When the dialog calls
					// it, it selects that tab and focuses the field.
					ButtonListener listener = new ButtonListener(data => {
						if (tabController != null && iTab != -1)
						{
							tabController.selectTab(iTab);
						}
						if (focusable != null)
						{
							focusable.requestFocus();
						}
					});
					app.showOkDialog(iMissingFieldID, null, message, listener);
				}
				else
				{
					// A "-debug" suffix turns on debug mode and is removed. For example,
					// "driver7-debug" becomes "driver7", dropping the six suffix characters.
					appData.bDebug = username.endsWith("-debug");
					if (appData.bDebug)
					{
						username = username.substring(0, username.length() - 6);
					}
					appData.UserName = username;
					appData.Password = password;
					appData.WebSite = website;
					appData.Server = server;
					appData.bProvisionDevice = bProvisionDevice;
					// Provisioning is forced when there is no previous version or it is below the
					// threshold. A version that fails to parse keeps the caller's value.
					string version = appData.getPreviousVersion();
					if (EcUtil.isNullEmpty(version))
					{
						appData.bProvisionDevice = true;
					}
					else
					{
						try
						{
							long lVersion = Long.parseLong(version);
							if (lVersion < 1609260000L)
							{
								appData.bProvisionDevice = true;
							}
						}
						catch (Exception e)
						{
							e.printStackTrace();
						}
					}

					// The HTTP state gets LOGIN_STATE as its config, so it performs the login
					// request.
					app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.LOGIN_STATE));

					// The idle-timeout clock starts when login begins.
					appData.ForceLogoutStart = EcUtil.currentTimeMillis();
				}
			}
			catch (Exception e)
			{
				e.printStackTrace();
				// Any exception above is reported as DIALOG_LOGIN_INVALID instead of a field ID.
				iMissingFieldID = ApplicationData.DIALOG_LOGIN_INVALID;
			}
			return iMissingFieldID;
		}

		public static void transition(IApplication app)
		{
			IDevice device = Device.getDevice();
			int prefScanLast = ParameterSet.getInt(ParameterSet.ScanDriverBadge);
			// Scanning the driver badge comes first when the setting is positive and the device
			// has a barcode reader or camera. Otherwise supplemental forms are fetched through the
			// HTTP state when enabled with 1, and otherwise the menu is shown.
			if (prefScanLast > 0
				&& (device.hasBarcodeReader() || device.hasCamera()))
			{
				app.transitionState(StateMachine.SCAN_DRIVER_BADGE_STATE);
			}
			else if (ParameterSet.getInt(ParameterSet.SUPPLEMENTAL_FORMS_ENABLED) == 1)
			{
				app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.SUPPLEMENTAL_FORM_STATE));
			}
			else
			{
				app.transitionState(StateMachine.MENU_STATE);
			}
		}
	}
}
