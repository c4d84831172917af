/*
 * Startup state: on entry it reloads saved application data into ApplicationData, detects a
 * version change and moves on through app.transitionState. If no user GUID is in memory, it loads
 * stops, preferences, app state and the saved version. It then takes a one-time fallback from a
 * "defaults" persistence store when WebSite is still empty, and deletes that store afterwards. For
 * a logged-in user it reloads pending events, photos and form answers, and the manifest data too
 * when a manifest is open. It then picks exactly one next state: EULA popup, login, new-version
 * popup, forced-logout popup or splash. initState must run before enterState, which uses app.
 */
using com.almevan.compatibility.java;
using com.almevan.mobile;
using com.almevan.mobile.data;

namespace com.almevan.mobile
{
    public class InitialState : IState
    {
        /// <summary>
        /// Compared with app.getPlatform() to decide whether the extra records in the "defaults"
        /// store are read.
        /// </summary>
        private const int PLATFORM_CE = 0;
        /// <summary>
        /// POPUP_RETURN_LOGIN goes into the EULA popup input and into stateOutput on upgrade;
        /// POPUP_RETURN_NO_REINIT goes into stateOutput on forced logout.
        /// </summary>
        private const int POPUP_RETURN_LOGIN = 2;
        private const int POPUP_RETURN_NO_REINIT = -2;
        private const int STATE_LOGIN = 2;
        private const int STATE_POPUP_SAVED_DATA_ERROR = 3;
        private const int STATE_SPLASH = 5;
        private const int STATE_POPUP_EULA = 45;
        /// <summary>
        /// Input given to the saved-data-error popup on both the upgrade and forced-logout paths.
        /// </summary>
        private const int INFORMATION_NEW_VERSION = 1000006;
        /// <summary>
        /// First element of the EULA popup's input array.
        /// </summary>
        private const string PATH_EULA_URL = "http://eula.example/MobileEULA.htm";

        protected IApplication app;
        protected int stateID;
        protected System.Object stateConfig;
        protected System.Object stateInput;
        protected System.Object stateOutput;
        /// <summary>
        /// True from enterState until exitState.
        /// </summary>
        protected bool bActive;

        #region IState Members

        /// <summary>
        /// Get the ID of the state
        /// </summary>
        /// <returns>the ID of the state</returns>
        public virtual int getStateID()
        {
            return stateID;
        }

        /// <summary>
        /// Initialize the state with the specified config
        /// </summary>
        /// <param name="config">the configuration of the state</param>
        /// <exception cref="IllegalArgumentException">if the app is null</exception>
        public virtual void initState(IApplication app, int stateID, System.Object stateConfig)
        {
            if (app == null)
            {
                // Thrown before any field is assigned, so a rejected call leaves the earlier
                // values in place.
                throw new IllegalArgumentException("app is null");
            }
            this.app = app;
            this.stateID = stateID;
            this.stateConfig = stateConfig;
        }

        public virtual void enterState(System.Object stateInput)
        {
            bActive = true;
            this.stateInput = stateInput;

            // Sets the static ParameterSet.app, shared by every user of ParameterSet, before any
            // data is loaded below.
            ParameterSet.app = app;

            ApplicationData appData = app.getData();

            string sSavedVersion = "";
            bool bUpgrade = false;

            // If a GUID is already in memory this block is skipped and sSavedVersion stays empty,
            // which sends control to the EULA popup further down.
            if (EcUtil.isNullEmpty(appData.UserGUID) == true)
            {
                try
                {
                    // Stops are loaded here only when the in-memory list is empty.
                    if (appData.vJobStops.size() == 0)
                    {
                        appData.getStops();
                    }
                    appData.getUserPrefs();
                    appData.getAppState();
                    sSavedVersion = appData.getPreviousVersion();

                    // An empty WebSite after loading means the saved config is unusable. The GUID
                    // is cleared and settings are taken from the "defaults" store if one exists.
                    if (EcUtil.isNullEmpty(appData.WebSite) == true)
                    {
                        appData.UserGUID = "";
                        if (app.persistenceStoreExists("defaults") == true)
                        {
                            IPersistenceStore ps = app.openPersistenceStore("defaults", 0, true);
                            if (ps != null)
                            {
                                try
                                {

                                    // On PLATFORM_CE the extra records are read but their values
                                    // are discarded; only DriverCode, URL, WebSite and EC_VERSION
                                    // are kept.
                                    int platform = app.getPlatform();
                                    if (platform == PLATFORM_CE)
                                    {
                                        ps.readStringRecord("UserGUID", "");
                                        ps.readStringRecord("DriverID", "");
                                    }
                                    appData.DriverCode = ps.readStringRecord("DriverCode", "");
                                    if (platform == PLATFORM_CE)
                                    {
                                        ps.readStringRecord("ManifestID", "");
                                        ps.readStringRecord("ManifestDate", "");
                                        ps.readStringRecord("ManifestOutServiceDateTime", "");
                                        ps.readStringRecord("ManifestEndMileage", "");
                                        ps.readIntRecord("StopIndex", -1);
                                    }
                                    string sServerURL = ps.readStringRecord("URL", "");
                                    appData.WebSite = ps.readStringRecord("WebSite", "");

                                    sSavedVersion = ps.readStringRecord("EC_VERSION", "");
                                    // Server is derived from the stored URL only when it is not
                                    // already set.
                                    if (appData.Server.length() == 0)
                                        appData.Server = appData.parseServerFromURL(sServerURL);
                                }
                                catch (System.Exception E)
                                {
                                    E.printStackTrace();
                                }
                                finally
                                {
                                    try
                                    {
                                        // Runs whether or not reading succeeded, so the defaults
                                        // store is used at most once; delete errors are only
                                        // printed.
                                        ps.delete();
                                    }
                                    catch (System.Exception E)
                                    {
                                        E.printStackTrace();
                                    }
                                }
                            }
                        }
                    }
                    // True whenever the saved version differs from the current one, including an
                    // empty saved version; in that case the EULA check below wins first.
                    bUpgrade = ApplicationData.getVersion().equals(sSavedVersion) == false;
                }
                catch (System.Exception E)
                {
                    E.printStackTrace();

                    // Existing saved app state is messed up, just overwrite.
                    EcUtil.println("Error reading saved appState or config; Forcing login");
                    // Any load failure clears the GUID, which leads to the login branch unless the
                    // EULA branch comes first.
                    appData.UserGUID = "";
                }
            }

            if (EcUtil.isNullEmpty(appData.UserGUID) == false)
            {
                // An important subtlety here is that for these calls to have good
                // error logging, error settings need to be read before this, so
                // this better not throw exceptions even if it cannot read the
                // settings (which will, in turn, force a login attempt to ultimately
                // capture the error and report it).

                appData.getEvents();

                appData.getSelfAssign();
                appData.getPhotos();
                appData.getSupFormAnswers();

                // Now catch up on anything waiting for the servers.
                if (EcUtil.isNullEmpty(appData.ManifestID) == false)
                {
                    // Manifest data is loaded only when ManifestID is set, and getStops runs again
                    // here even if it already ran above.
                    appData.getStops();
                    appData.getJobs();
                    appData.getMiscData();
                    appData.getSupForms();
                    appData.getSupFormElements();
                    appData.getSupFormEvents();
                    appData.getOrderDocsToSend();
                }
            }
            // Runs on every path, logged in or not.
            appData.getNvConfig();

            appData.InSuspend = 0;

            // Reset first poll flag
            if (appData.messageHandler != null)
            {
                // Makes the next poll count as the first one.
                appData.messageHandler.bFirstPoll = true;
            }

            // The checks run in a fixed order, each ending in a return: EULA, login, upgrade,
            // forced logout, splash. For example, a first start with nothing saved has an empty
            // sSavedVersion, so it goes to the EULA popup with the input {url, Integer(2)}.
            if (EcUtil.isNullEmpty(sSavedVersion) ||
                EcUtil.isNullEmpty(appData.Server) ||
                EcUtil.isNullEmpty(appData.WebSite))
            {
                app.transitionState(this, STATE_POPUP_EULA, new System.Object[] { PATH_EULA_URL, new com.almevan.compatibility.java.Integer(POPUP_RETURN_LOGIN) });
                return;
            }

            if (EcUtil.isNullEmpty(appData.UserGUID) == true)
            {
                // Clears the selected stop before login.
                appData.setSelectedStop(-1); // Paranoid: force start.
                app.transitionState(this, STATE_LOGIN);
                return;
            }

            if (bUpgrade)
            {
                EcUtil.println("New version detected: " + ApplicationData.getVersion() + " (old version: " + sSavedVersion + ")");
                EcUtil.println("Forcing login to read any new config params from server");
                // stateOutput is set before the transition so it is already in place whenever
                // exitState is called.
                stateOutput = new com.almevan.compatibility.java.Integer(POPUP_RETURN_LOGIN);
                app.transitionState(this, STATE_POPUP_SAVED_DATA_ERROR, new com.almevan.compatibility.java.Integer(INFORMATION_NEW_VERSION));
                return;
            }

            // Reached only for a logged-in user with an unchanged version; it shows the same popup
            // input as an upgrade but a different return code.
            if (appData.checkForceLogout())
            {
                stateOutput = new com.almevan.compatibility.java.Integer(POPUP_RETURN_NO_REINIT);
                app.transitionState(this, STATE_POPUP_SAVED_DATA_ERROR, new com.almevan.compatibility.java.Integer(INFORMATION_NEW_VERSION));
                return;
            }

            // Reached only when every check above has passed.
            app.transitionState(this, STATE_SPLASH);
        }

        public virtual System.Object exitState()
        {
            bActive = false;
            // Returns stateOutput without clearing it.
            return getStateOutput();
        }

        public virtual void deinitState()
        {
        }

        public virtual bool isActive()
        {
            return bActive;
        }

        public virtual System.Object getStateOutput()
        {
            return stateOutput;
        }

        public virtual void setStateOutput(System.Object output)
        {
            // Replaces whatever enterState stored, so later exitState calls return this value.
            stateOutput = output;
        }

        #endregion

    }
}
