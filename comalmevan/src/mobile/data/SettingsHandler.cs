/*
 * Fills the settings screen's choice boxes from the stored user preferences, then writes the
 * selections back on save or restores the scanner preference on cancel, and both paths return to
 * the menu state. Each load method does nothing when its box is null, so a screen may leave any of
 * them out. The selected indices depend on the order items were appended, so append order and
 * index values must change together. The scanner choice is written as soon as the selection
 * changes, which is why its starting value is kept for cancel.
 */
using System;
using com.almevan.mobile;
using com.almevan.mobile.ui;
using com.almevan.compatibility.java;
using com.almevan.compatibility;

namespace com.almevan.mobile.data
{
	public class SettingsHandler : DataHandler
	{

		// preferences:
		public const string NAV_APP_GOOGLE = "Google";
		public const string NAV_APP_WAZE = "Waze";

		public const string SCAN_APP_ZXING = "ZXing";
		public const string SCAN_APP_ZXING_AVCAPTUREENGINE = "ZXing for LiDAR devices";
		public const string SCAN_APP_SCANDIT = "Scandit";

		public const string THEME_DEFAULT = "Default";
		public const string THEME_DARK = "Dark";
		public const string THEME_LIGHT = "Light";

		public const string MENU_DETAILS = "Show detail lines";
		public const string MENU_TERSE = "Terse format";

		public IChoiceBox cbNavApp;
		public IChoiceBox cbScanApp;

		/// <summary>
		/// Captured only on the first loadCbScanApp call, so later reloads never replace the value
		/// cancel restores.
		/// </summary>
		private String originalScanApp;
		public IChoiceBox cbTheme;
		public IChoiceBox cbMenuItemFormat;

		public SettingsHandler(IApplication app) : base(app)
		{
		}

		public void loadCbNavApp(bool bWithWaze)
		{
			if (cbNavApp != null)
			{
				// items
				cbNavApp.append(NAV_APP_GOOGLE);
				if (bWithWaze) cbNavApp.append(NAV_APP_WAZE);

				// default
				if (bWithWaze)
				{
					// Waze sits at index 1 only because it is appended second; any other stored
					// value, null included, selects Google.
					cbNavApp.setSelectedIndex(NAV_APP_WAZE.Equals(appData.UserPrefNavigationApp)?1:0);
				}
				else
				{
					cbNavApp.setSelectedIndex(0);
				}
			}
		}

		public void loadCbScanApp()
		{
			// record the original preference
			if (originalScanApp == null)
			{
				originalScanApp = appData.UserPrefScannerApp;
			}

			if (cbScanApp != null)
			{
				// items
				if (app.getPlatform() == ApplicationData.IOS)
				{
					cbScanApp.append(SCAN_APP_ZXING);
					cbScanApp.append(SCAN_APP_ZXING_AVCAPTUREENGINE);
					cbScanApp.append(SCAN_APP_SCANDIT);

					// default
					if (appData.useScandit())
					{
						// Scandit is index 2 in the three-item iOS list but index 1 in the
						// two-item list below.
						cbScanApp.setSelectedIndex(2);
					}
					else
					{
						cbScanApp.setSelectedIndex(SCAN_APP_ZXING_AVCAPTUREENGINE.Equals(appData.UserPrefScannerApp)?1:0);
					}
				}
				else
				{
					cbScanApp.append(SCAN_APP_ZXING);
					cbScanApp.append(SCAN_APP_SCANDIT);

					// default
					cbScanApp.setSelectedIndex(appData.useScandit()?1:0);
				}
				// Without a camera the box is still filled and selected, so saving still writes
				// its selection.
				cbScanApp.setEnabled(app.getDevice().hasCamera());
			}
		}

		public void loadCbTheme()
		{
			if (cbTheme != null)
			{
				// force consistent order in the choicebox
				cbTheme.append(SettingsHandler.THEME_LIGHT);
				cbTheme.append(SettingsHandler.THEME_DARK);

				// set default theme
				switch (app.getPlatform()) 
				{
				case ApplicationData.ANDROID:
				case ApplicationData.WINDOWS_PHONE:
					// Light is appended first, so index 0; here only a stored "Light" selects it
					// and anything else shows Dark, while other platforms show Light unless "Dark"
					// is stored, matching getDefaultTheme.
					cbTheme.setSelectedIndex(SettingsHandler.THEME_LIGHT.Equals(appData.UserPrefTheme)?0:1);
					break;
				default:
					cbTheme.setSelectedIndex(SettingsHandler.THEME_DARK.Equals(appData.UserPrefTheme)?1:0);
					break;
				}
			}
		}

		public void loadCbMenuItemFormat()
		{
			if (cbMenuItemFormat != null)
			{
				cbMenuItemFormat.append(SettingsHandler.MENU_DETAILS);
				cbMenuItemFormat.append(SettingsHandler.MENU_TERSE);
				cbMenuItemFormat.setSelectedIndex(SettingsHandler.MENU_DETAILS.Equals(appData.UserPrefMenuItemFormat)?0:1);
			}
		}

		public static String getDefaultScanApp()
		{
			return SettingsHandler.SCAN_APP_ZXING;
		}

		/** some defaults based on device **/
		public static String getDefaultTheme(int platform)
		{
			String ret = "";
			switch (platform)
			{
				case ApplicationData.ANDROID:
				case ApplicationData.WINDOWS_PHONE:
					ret = SettingsHandler.THEME_DARK;
					break;
				default:
					ret = SettingsHandler.THEME_LIGHT;
					break;
			}
			return ret;
		}

		/** some defaults based on device **/
		public static String getDefaultMenuItemFormat(int platform)
		{
			// Every branch of the switch overwrites this initial value.
			String ret = SettingsHandler.MENU_TERSE;
			switch (platform)
			{
				case ApplicationData.ANDROID:
				case ApplicationData.IOS:
					ret = SettingsHandler.MENU_DETAILS;
					break;
				case ApplicationData.WINDOWS_MOBILE:
				default:
					ret = SettingsHandler.MENU_TERSE;
					break;
			}
			return ret;
		}

		public void cbScanAppSelectedIndexChanged(IState state)
		{
			if (cbScanApp != null)
			{
				String sel = cbScanApp.getSelectedString();
				if (SCAN_APP_SCANDIT.Equals(sel))
				{
					this.appData.UserPrefScannerApp = SCAN_APP_SCANDIT;
					if (!this.appData.bUseScandit)
					{
						// Index 0 is passed along; it is ZXing in both platform lists.
						this.appData.enableScandit(state, cbScanApp, 0);
					}
				}
				else
				{
					// Any non-Scandit selection other than the LiDAR label, null included, stores
					// plain ZXing.
					this.appData.UserPrefScannerApp = (SCAN_APP_ZXING_AVCAPTUREENGINE.Equals(sel)?SCAN_APP_ZXING_AVCAPTUREENGINE:SCAN_APP_ZXING);
					this.appData.bUseScandit = false;
				}
			}
		}

		public void saveButtonPressed()
		{
			// set navigation app on app user prefs
			if (cbNavApp != null)
			{
				appData.UserPrefNavigationApp = cbNavApp.getSelectedString();
			}

			// set scanner app on app user prefs
			if (cbScanApp != null)
			{
				// Overwrites whatever the selection-change handler stored with the box's current
				// label.
				appData.UserPrefScannerApp = cbScanApp.getSelectedString();
			}

			// set theme on app user prefs
			if (cbTheme != null)
			{
				appData.UserPrefTheme = cbTheme.getSelectedString();
			}

			// set menu item format on app user prefs
			if (cbMenuItemFormat != null)
			{
				appData.UserPrefMenuItemFormat = cbMenuItemFormat.getSelectedString();
			}

			// save settings
			appData.saveUserPrefs();

			// back to menu
			app.transitionState(StateMachine.MENU_STATE);
		}

		public void cancelButtonPressed()
		{
			// set back to original scan app (may have changed on enable scan and scan)
			app.getData().UserPrefScannerApp = (EcUtil.isNullEmpty(originalScanApp)?getDefaultScanApp():originalScanApp);

			// back to menu
			app.transitionState(StateMachine.MENU_STATE);
		}

	}
}
