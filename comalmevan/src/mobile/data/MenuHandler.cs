/*
 * Builds the driver's main menu and acts on what is chosen from it. It decides which entries to
 * show from the login, the manifest and stop selection, the platform and ParameterSet switches,
 * and fills count and status text on shared list-item entries. It then turns a chosen entry into a
 * state transition, a dialog or an HTTP request. getMenuItems chooses a builder by whether a
 * manifest and a stop are selected, and stopSelectedMenu uses the nested PieceCountInfo to tally
 * pickup and delivery pieces and containers. The EcListItem entries are static, so every build
 * rewrites the same objects, and selectMenuItem later reads the text and intData the last build
 * left on them.
 */
using System;
using System.Text;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;
using com.almevan.mobile.windowsmobile;

namespace com.almevan.mobile.data
{


	public partial class MenuHandler:DataHandler
	{
		
		/// <summary>
		/// Plain string entries are matched in selectMenuItem through a string-typed variable, so
		/// C# compares them by value, and any string with the same text selects the same action.
		/// </summary>
		public const System.String MENUITEM_ACK_STOP = "Ack Stop";

        /// <summary>
        /// Ad hoc entries come from addAdHocMenuItems according to the AdHocPickup and
        /// AdHocDelivery settings; the submenu entry replaces both single entries when the two
        /// settings are on.
        /// </summary>
        public const System.String MENUITEM_AD_HOC_DELIVERY = "Ad Hoc Delivery";
        public const System.String MENUITEM_AD_HOC_PICKUP = "Ad Hoc Pickup";
        public const System.String MENUITEM_AD_HOC_SUBMENU = "Ad Hoc Pickup/Delivery";

        /// <summary>
        /// selectMenuItem moves straight to ARRIVE_LOCATION_STATE for this entry, with no stop or
        /// pickup check.
        /// </summary>
        public const System.String MENUITEM_ARRIVE_LOCATION = "Arrive Location";
        /// <summary>
        /// Offered only while no manifest is selected; choosing it does nothing offline, and
        /// otherwise GetManifestsMode picks between the manifests-for state and an HTTP request for
        /// the manifest list.
        /// </summary>
        public const System.String MENUITEM_CHOOSE_MANIFEST = "Choose Manifest";
        public const System.String MENUITEM_CLOSE_MANIFEST = "Close Manifest";
        /// <summary>
        /// EcListItem entries are shared static objects whose text slots the menu builders
        /// overwrite on each build, and selectMenuItem matches them by reference, so only these
        /// exact instances trigger their actions. For Deliver Pieces, text[0] holds the label that
        /// may become Scan Off Match, text[1] and text[2] hold count lines, and intData holds the
        /// ScanOnOffHandler prompt mode read when the entry is chosen.
        /// </summary>
        public static readonly EcListItem MENUITEM_DELIVER_PIECES = new EcListItem(new String[]{"Deliver Pieces", "", "", "", }, - 1, null);
        /// <summary>
        /// Matched by reference identity; choosing it opens GPS_INFO_STATE.
        /// </summary>
        public static readonly EcListItem MENUITEM_GPS = new EcListItem(new String[]{"GPS", "", "", }, - 1, null);
        /// <summary>
        /// Matched by reference identity; choosing it opens the message list.
        /// </summary>
        public static readonly EcListItem MENUITEM_MESSAGES = new EcListItem(new String[]{"Messages", "", }, - 1, null);
        /// <summary>
        /// The constructor sets intData to -1, and selectMenuItem passes whatever intData holds at
        /// selection time to appData.selectStop.
        /// </summary>
        public static readonly EcListItem MENUITEM_NEXT_STOP = new EcListItem(new String[]{"Next Stop:", "", "", "", "", "", }, - 1, null);
        /// <summary>
        /// Same slot use as Deliver Pieces but for scanning on: the label may become Scan On Match
        /// and intData carries the pickup prompt mode.
        /// </summary>
        public static readonly EcListItem MENUITEM_PICKUP_PIECES = new EcListItem(new String[]{"Pickup Pieces", "", "", "", }, - 1, null);
        /// <summary>
        /// In detail mode text[1] and text[2] carry the pickup and delivery lines; in compact mode
        /// text[1] alone holds both totals. Choosing it lists every piece.
        /// </summary>
        public static readonly EcListItem MENUITEM_PIECES = new EcListItem(new String[]{"Pieces", "", "", }, - 1, null);
        /// <summary>
        /// Filled like Pieces but from the missing counts; choosing it lists pieces with the
        /// not-completed filter.
        /// </summary>
        public static readonly EcListItem MENUITEM_PIECES_MISSING = new EcListItem(new String[]{"Pieces Missing", "", "", }, - 1, null);
        /// <summary>
        /// Matched by reference identity; choosing it opens the stop list.
        /// </summary>
        public static readonly EcListItem MENUITEM_STOPS = new EcListItem(new String[]{"Stops", "", "", "", }, - 1, null);
        /// <summary>
        /// Its label in text[0] is rewritten on every stop menu build to Delivered, Picked Up,
        /// Depart Location or the default text, and selectMenuItem passes that label to
        /// checkArriveLocation.
        /// </summary>
        public static readonly EcListItem MENUITEM_STOP_COMPLETE = new EcListItem("Stop Complete/Enter POD", - 1, null);
        /// <summary>
        /// setUpdateMenuItem fills slots 1 to 3 with a failure flag, completed counts or a ready
        /// note, and the last download time.
        /// </summary>
        public static readonly EcListItem MENUITEM_UPDATE = new EcListItem(new String[]{"Update", "", "", "", }, - 1, null);
		public const System.String MENUITEM_CREATE_EVENT = "Create Event";
		public const System.String MENUITEM_CREATE_PIECES = "Create Pieces";
		public const System.String MENUITEM_DISABLE_BARCODE = "Disable Barcode";
		public const System.String MENUITEM_ENABLE_BARCODE = "Enable Barcode";
		/// <summary>
		/// Log Off and Quit skip the GPS checks in selectMenuItem; Quit also skips the
		/// forced-logout check and the ForceLogoutStart reset.
		/// </summary>
		public const System.String MENUITEM_LOGOFF = "Log Off";
		/// <summary>
		/// Added only on Android and iOS when MenuQuickDispatch is 1.
		/// </summary>
		public const System.String MENUITEM_QDISPATCH = "QDispatch";
		public const System.String MENUITEM_QUIT = "Quit";
		/// <summary>
		/// The Alert Dispatch entry: it needs a passed arrive-location check and a network
		/// connection, then requests HTTP code 1000003, after a Yes/No confirmation on Android and
		/// iOS.
		/// </summary>
		public const System.String MENUITEM_READY_TO_LEAVE = "Alert Dispatch";
		/// <summary>
		/// Shown when OnDemandJobs is 1; processRejectJob then chooses between a single HTTP
		/// request and a job-choice screen.
		/// </summary>
		public const System.String MENUITEM_REJECT_JOB = "Reject Job";
		/// <summary>
		/// Offered right after Deliver Pieces when the scan-off prompt mode is create-if-not-on; it
		/// opens ADD_PIECE_STATE in PROMPT_MODE_ADD for scanning off.
		/// </summary>
		public const System.String MENUITEM_SCAN_OFF_ADD = "Scan Off Add";
		/// <summary>
		/// Offered right after Pickup Pieces when the scan-on prompt mode is create-if-not-on; it
		/// opens ADD_PIECE_STATE in PROMPT_MODE_ADD for scanning on.
		/// </summary>
		public const System.String MENUITEM_SCAN_ON_ADD = "Scan On Add";
		public const System.String MENUITEM_SELF_ASSIGN = "Self Assign";
		public const System.String MENUITEM_STOP_DETAIL = "Stop Detail";
		public const System.String MENUITEM_ADD_STOPS = "Add Stops";
		public const System.String MENUITEM_MAPS = "Maps";
		/// <summary>
		/// Offered only on Windows Pocket PC with a WindowsMobileDevice and NewVersion set to the
		/// on-demand or auto-reload value.
		/// </summary>
		public const System.String MENUITEM_NEW_VERSION = "Check New Version";
		public const System.String MENUITEM_HELP = "Help";
		public const System.String MENUITEM_SETTINGS = "Settings";

		/// <summary>
		/// Shown only when no ack is pending, an arrive-location is pending and MenuArrivedAtStop
		/// is positive; when RequirePickupComplete is 2, an incomplete pickup blocks it.
		/// </summary>
		public const System.String MENUITEM_ARRIVED_AT_STOP = "Arrived at Stop";
		public const System.String MENUITEM_ABOUT = "About";
		/// <summary>
		/// selectMenuItem tests this entry against the object-typed oMenuItem, so the match is by
		/// reference, which the interned constant satisfies; the request goes out only while no
		/// optimization is pending.
		/// </summary>
		public const System.String MENUITEM_OPTIMIZE_MANIFEST = "Optimize Manifest";
		

		/// <summary>
		/// Dialog callbacks in selectMenuItem and promptForEventFilter set state output through it
		/// before an HTTP transition: -5 for a back-press send, or the trimmed filter text.
		/// </summary>
		protected com.almevan.mobile.ui.IUI ui;
		/// <summary>
		/// Null when the device reports no GPS; every GPS check in selectMenuItem is then skipped.
		/// </summary>
		protected IGPS gps = null;

		/// <summary>
		/// No-button listener used only on Win32, where declining a dialog returns to MENU_STATE;
		/// on other platforms the No buttons get a null listener. It reaches the application
		/// through the static ApplicationData.app, not an instance field.
		/// </summary>
		public static com.almevan.mobile.ui.ButtonListener transitionToMenuState = delegate(System.Object data)
		{
			ApplicationData.app.transitionState(StateMachine.MENU_STATE);
		};
		
		public MenuHandler(IApplication app, com.almevan.mobile.ui.IUI ui):base(app)
		{
			this.ui = ui;
			IDevice device = app.getDevice();
			// The GPS is looked up once here, so a device without GPS leaves gps null for this
			// handler's lifetime.
			gps = (device.hasGPS())?device.getGPS():null;
		}
		
		/// <summary>
		/// Returns whether the menu stays shown. A pending forced logout sets state output -2 and
		/// moves to HTTP with code 1000006. Otherwise, if new jobs are due, control goes to
		/// CHECK_SEND_DATA_STATE instead. Only when the menu really stays do the GPS, messages,
		/// barcode and auto-send start checks run.
		/// </summary>
		public virtual bool enterState(IState state)
		{
			bool bStayInMenu = true;
			if (appData.checkForceLogout())
			{
				state.setStateOutput(new com.almevan.compatibility.java.Integer(- 2));
				app.transitionState(state, StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000006));
				bStayInMenu = false;
			}
			else
			{
				// Every menu entry that is not a forced logout records the current time in
				// ForceLogoutStart; selectMenuItem does the same after each choice except Quit.
				appData.ForceLogoutStart = EcUtil.currentTimeMillis();
				if (appData.shouldGetNewJobs())
				{
					app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
					bStayInMenu = false;
				}
				else
				{
                    appData.checkStartGps();
                    appData.checkStartMessages();
                    appData.checkCreateBarcode();
                    appData.checkStartAutoSendEvents();
				}
			}
	 
			return bStayInMenu;
		}
		
		/// <summary>
		/// Returns an empty title until a user is logged in. With a manifest open, a selected
		/// stop's address replaces everything else; otherwise the title is the driver code,
		/// manifest ID and MMDD date. A leading + marks GPS as OK. Example: driver D1 on manifest
		/// 42 with no stop gives "D1 42 (" plus the MMDD text plus ")", and "+D1 42 (...)" when
		/// GPSOK is true.
		/// </summary>
		public virtual System.String getTitle()
		{
			System.String title = "";
			if (appData.UserGUID.length() > 0)
			{
				title = appData.DriverCode;
				if (appData.ManifestID != null && appData.ManifestID.length() > 0)
				{
					// The stop is validated before isStopSelected, as getMenuItems also does, so
					// the test below sees the checked selection.
					appData.checkStopValid(true);
					if (appData.isStopSelected())
					{
						StopItem selectedStop = appData.getSelectedStop();
						title = selectedStop.getAddress();
					}
					else
						title = title + " " + appData.ManifestID + " (" + EcUtil.MMDD(appData.ManifestDate) + ")";
				}
				if (appData.GPSOK())
						title = "+" + title;
			}

			return title.ToString();
		}

        public virtual bool showMenuItemDetails()
        {
            return showMenuItemDetails(app.getPlatform(), appData.UserPrefMenuItemFormat);
        }

        /// <summary>
        /// Detail lines are offered only on Android and iOS, and only when the preference equals
        /// "Show detail lines"; any other platform or preference gives the compact one-line form.
        /// </summary>
        public static bool showMenuItemDetails(int platform, System.String userPrefMenuItemFormat)
        {
            bool bShowMenuItemDetails = false;

            switch (platform)
            {
                default:
                    bShowMenuItemDetails = false;
                    break;
                case ApplicationData.ANDROID:
                case ApplicationData.IOS:
                    bShowMenuItemDetails = "Show detail lines".equals(userPrefMenuItemFormat);
                    break;
            }

            return bShowMenuItemDetails;
        }

        /// <summary>
        /// Returns an empty vector when nobody is logged in. With no manifest it builds the
        /// no-manifest menu. Otherwise the Update entry comes first, followed by either the no-stop
        /// entries or the selected-stop entries. Any exception is printed, and the entries added up
        /// to that point are returned.
        /// </summary>
        public virtual Vector getMenuItems()
        {
            Vector vMenuItems = new Vector();
            
            try
            {
                if (appData.UserGUID != null && appData.UserGUID.length() > 0)
                {
                    if (appData.ManifestID == null || appData.ManifestID.length() == 0)
                    {
                        manifestNotSelectedMenu(vMenuItems);
                    }
                    else
                    {
                        // The stop selection is validated before iStopIndex is compared with
                        // NO_STOP_SELECTED, so the branch below follows the checked index.
                        appData.checkStopValid(true);

                        setUpdateMenuItem();
                        vMenuItems.addElement(MENUITEM_UPDATE);

                        if (appData.iStopIndex == ApplicationData.NO_STOP_SELECTED)
                        {
                            stopNotSelectedMenu(vMenuItems);
                        }
                        else
                        {
                            stopSelectedMenu(vMenuItems);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                e.printStackTrace();
            }
            return vMenuItems;
        }

        protected virtual void setUpdateMenuItem()
        {
            // The text is rebuilt on every call. Slot 1 flags a failed send ("Last update failed!"
            // or "!"), slot 2 shows completed counts or a ready note, and slot 3 shows the last
            // stop download time.
            MENUITEM_UPDATE.clearText(false);
            bool bShowMenuDetailsVersion = showMenuItemDetails();
            
            if (appData.sendHttpException.length() > 0)
            {
                if (bShowMenuDetailsVersion)
                    MENUITEM_UPDATE.text[1] = "Last update failed!";
                else
                    MENUITEM_UPDATE.text[1] = "!";
            }
            
            // Completed counts are gathered only when UpdateMode is nonzero. Example: three job
            // stops, two with completed send status, holding five pieces with completed piece send
            // status, give "(2/5)" in compact mode.
            if (ParameterSet.getInt(ParameterSet.UpdateMode) != 0)
            {
                int completedStops = 0;
                int completedPieces = 0;
                for (int s = 0; s < appData.vJobStops.size(); s++)
                {
                    JobStopItem jobStop = (JobStopItem) appData.vJobStops.elementAt(s);
                    if (jobStop.SendStatus.equals(ApplicationData.JOBSTOP_SEND_STATUS_COMPLETED))
                    {
                        completedStops++;
                    }
                    for (int p = 0; p < jobStop.vPieces.size(); p++)
                    {
                        PieceItem piece = (PieceItem) jobStop.vPieces.elementAt(p);
                        if (piece.PieceSendStatus.equals(ApplicationData.PIECE_COMPLETED_SEND_STATUS))
                        {
                            completedPieces++;
                        }
                    }
                }
                
                // In detail mode the counts are not shown; slot 2 gets "Ready to send your
                // changes" only if appData.updateNeeded() is true.
                if (bShowMenuDetailsVersion)
                {
                    if (appData.updateNeeded())
                    {
                        MENUITEM_UPDATE.text[2] = "Ready to send your changes";
                    }
                }
                else
                {
                    MENUITEM_UPDATE.text[2] = "(" + EcUtil.valueOf(completedStops) + "/" + EcUtil.valueOf(completedPieces) + ")";
                }
            }
            
            // Slot 3 stays as clearText left it until stops have been fetched at least once.
            if (appData.LastDateTimeGetStopsByManifest.length() > 0)
            {
                if (bShowMenuDetailsVersion)
                    MENUITEM_UPDATE.text[3] = "Last update: " + EcUtil.MMDDHHNN(appData.LastDateTimeGetStopsByManifest);
                else
                    MENUITEM_UPDATE.text[3] = "(" + EcUtil.MMDDHHNN(appData.LastDateTimeGetStopsByManifest) + ")";
            }
        }

        /// <summary>
        /// Combines the two switches into a mode, with pickup adding 1 and delivery adding 2.
        /// Pickup only gives 1 and the pickup entry, delivery only gives 2 and the delivery entry,
        /// both give 3 and the single submenu entry, and neither gives 0 and adds nothing.
        /// </summary>
        protected virtual void addAdHocMenuItems(Vector vMenuItems)
        {
            int iAdHocMode = 0;

			if (ParameterSet.getInt(ParameterSet.AdHocPickup) == 1)
			{
				iAdHocMode = 1;
			}
			if (ParameterSet.getInt(ParameterSet.AdHocDelivery) == 1)
			{
				iAdHocMode += 2;
			}

            switch (iAdHocMode)
            {
                default:
                    break;
                case 1:
                    vMenuItems.addElement(MENUITEM_AD_HOC_PICKUP);
                    break;
                case 2:
                    vMenuItems.addElement(MENUITEM_AD_HOC_DELIVERY);
                    break;
                case 3:
                    vMenuItems.addElement(MENUITEM_AD_HOC_SUBMENU);
                    break;
            }
        }

        /// <summary>
        /// Windows Mobile and iOS never get Quit. Win32 gets it only when CONFIG_AllowWin32Quit is
        /// 1. Android, enterprise prioritization and any other platform always get it.
        /// </summary>
        private bool includeQuitMenuItem()
        {
            bool includeQuitMenuItem = true;
            switch (app.getPlatform())
            {
                case ApplicationData.WINDOWS_MOBILE:
                case ApplicationData.IOS:
                    includeQuitMenuItem = false;
                    break;
                case ApplicationData.WIN32:
                    includeQuitMenuItem = ParameterSet.getInt(ParameterSet.CONFIG_AllowWin32Quit) == 1;
                    break;
                case ApplicationData.ANDROID:
                case ApplicationData.ENTERPRISE_PRIORITIZATION:
                default:
                    includeQuitMenuItem = true;
                    break;
            }
            return includeQuitMenuItem;
        }

        /// <summary>
        /// Besides adding entries, building this menu deletes the persisted stops store and empties
        /// vJobStopsToSetCompleted each time it runs. Entry order is Choose Manifest, QDispatch,
        /// Create Event with Update, Check New Version, Settings and About by platform, Help, Quit,
        /// and Log Off last.
        /// </summary>
        private void manifestNotSelectedMenu(Vector vMenuItems)
        {
            app.deletePersistenceStore(ApplicationData.PERSISTENCE_STORE_STOPS);
            appData.vJobStopsToSetCompleted.removeAllElements();
            vMenuItems.addElement(MENUITEM_CHOOSE_MANIFEST);
            if (ParameterSet.getInt(ParameterSet.MenuQuickDispatch) == 1 && (app.getPlatform() == ApplicationData.ANDROID || app.getPlatform() == ApplicationData.IOS))
            {
                vMenuItems.addElement(MENUITEM_QDISPATCH);
            }

            if (ParameterSet.getInt(ParameterSet.MenuCreateEvents) == 1)
            {
				if (ParameterSet.getCurrent().hasDriverCreateableEvents())
				{
					vMenuItems.addElement(MENUITEM_CREATE_EVENT);
					// Here Update appears only beside Create Event, with its text cleared rather
					// than filled by setUpdateMenuItem.
					if (ParameterSet.getInt(ParameterSet.UpdateMode) != 0)
					{
						MENUITEM_UPDATE.clearText(false);
						vMenuItems.addElement(MENUITEM_UPDATE);
					}
				}
            }

            if (app.getPlatform() == ApplicationData.WINDOWS_POCKET_PC)
            {
                IDevice device = app.getDevice();
				
                if (device is WindowsMobileDevice)
                {
                    int newVersionAvailable = ParameterSet.getInt(ParameterSet.NewVersion);
                    switch (newVersionAvailable)
                    {
						
                        case ParameterSet.PARAMETER_NEW_VERSION_AVAILABLE_ONDEMAND: 
                        case ParameterSet.PARAMETER_NEW_VERSION_AVAILABLE_AUTO_RELOAD: 
                            vMenuItems.addElement(MENUITEM_NEW_VERSION);
                            break;
						
                    }
                }
            }
			
            // Android gets Settings and About; iOS gets About, plus Settings unless the driver
            // code is "apple"; Pocket PC and Windows Mobile get About only; other platforms get
            // neither.
            switch (app.getPlatform())
            {
                case ApplicationData.ANDROID: 
                    vMenuItems.addElement(MENUITEM_SETTINGS);
                    vMenuItems.addElement(MENUITEM_ABOUT);
                    break;
                case ApplicationData.IOS:
                    if (!appData.DriverCode.equals("apple"))
                    {
                        vMenuItems.addElement(MENUITEM_SETTINGS);
                    }
                    vMenuItems.addElement(MENUITEM_ABOUT);
                    break;
                case ApplicationData.WINDOWS_POCKET_PC: 
                case ApplicationData.WINDOWS_MOBILE:
                    vMenuItems.addElement(MENUITEM_ABOUT);
                    break;
            }
            
            vMenuItems.addElement(MENUITEM_HELP);
			
            if (includeQuitMenuItem())
            {
                vMenuItems.addElement(MENUITEM_QUIT);
            }
            vMenuItems.addElement(MENUITEM_LOGOFF);
        }

        /// <summary>
        /// Tallies of pieces at the selected stop, or at all stops, split into pickup (pu) and
        /// delivery (dl). Items count each loose piece once and each distinct container once. So
        /// items minus containers is the number of loose pieces, and itemsDone minus containersDone
        /// is the number of loose pieces done.
        /// </summary>
        private class PieceCountInfo
        {
			public int puTotalPieces;
			public int puTotalPiecesDone;
			public int puContainers;
			public int puContainersDone;
			public int puItems;
			public int puItemsDone;
			public int puPiecesInContainers;
			public int puPiecesInContainersDone;
			
			public int dlTotalPieces;
			public int dlTotalPiecesDone;
			public int dlContainers;
			public int dlContainersDone;
			public int dlItems;
			public int dlItemsDone;
			public int dlPiecesInContainers;
			public int dlPiecesInContainersDone;
			
			/// <summary>
			/// Count pieces of either action whose status is neither that action's completed status
			/// nor PIECE_COMPLETED_STATUS. itemsNotDone counts such loose pieces plus each
			/// unfinished container.
			/// </summary>
			public int piecesNotDone;
			public int itemsNotDone;
			
			/// <summary>
			/// Number of job stops counted; stopSelectedMenu offers Scan Off Add when it is exactly
			/// 1 under the create-if-not-on mode.
			/// </summary>
			public int numberOfJobStopsAtStop;
			public bool bHaveContainers;
			
			/// <summary>
			/// Starts empty, so the first counted job stop's type is taken as it is.
			/// </summary>
			public System.String stopType = "";
			
			/// <summary>
			/// Leaves every count at zero and stopType empty. stopSelectedMenu keeps this object
			/// when no piece-related setting is on, so options that depend on pieces or stop type
			/// then behave as if there were none.
			/// </summary>
			public PieceCountInfo()
			{
			}

            /// <summary>
            /// Walks every job stop when bAllStops is true, or only those whose vStopIndex equals
            /// appData.iStopIndex. It merges their stop types and counts their pieces, then settles
            /// container completion in a second pass over the container table.
            /// </summary>
            public PieceCountInfo(ApplicationData appData, bool bAllStops)
            {
				Hashtable containerRefTable = new Hashtable();
				
                for (int j = 0; j < appData.vJobStops.size(); j++)
                {
					JobStopItem jobstop = (JobStopItem) appData.vJobStops.elementAt(j);
                    if (bAllStops || jobstop.vStopIndex == appData.iStopIndex)
                    {
                        numberOfJobStopsAtStop++;
						
                        // A pickup stop mixed with a delivery stop, or any BOTH stop, yields BOTH;
                        // otherwise the first type stays. Example: DELIVERY then PICKUP gives
                        // BOTH, and PICKUP then PICKUP stays PICKUP.
                        if (stopType.length() == 0)
                        {
                            stopType = jobstop.StopType;
                        }
                        else if (jobstop.StopType.equals(ApplicationData.STOPTYPE_BOTH))
                        {
                            stopType = ApplicationData.STOPTYPE_BOTH;
                        }
                        else if (jobstop.StopType.equals(ApplicationData.STOPTYPE_PICKUP)) 
						{
							if (stopType.equals(ApplicationData.STOPTYPE_DELIVERY))
								stopType = ApplicationData.STOPTYPE_BOTH;
						}
                        else if (jobstop.StopType.equals(ApplicationData.STOPTYPE_DELIVERY)) 
						{
							if (stopType.equals(ApplicationData.STOPTYPE_PICKUP))
								stopType = ApplicationData.STOPTYPE_BOTH;
						}
						
                        for (int k = 0; k < jobstop.vPieces.size(); k++)
                        {
                            PieceItem piece = (PieceItem) jobstop.vPieces.elementAt(k);
							
							bool isContainer = false;
							bool bPieceContainer = !EcUtil.isNullEmpty(piece.ContainerReference);
							if (bPieceContainer)
							{
								// Keys join the piece action with the container reference, so the
								// same container ID is tracked separately for pickup and delivery.
								// The first piece seen for a key counts as an item and the rest do
								// not. The stored flag starts true, and any incomplete piece sets
								// it false for good, since later pieces never store true.
								System.String containerKey = piece.PieceAction + ":[" + piece.ContainerReference + "]";
								if (containerRefTable.containsKey(containerKey))
								{
									isContainer = true;
								}
								else
								{
									containerRefTable.put(containerKey, true);
								}
								if (!piece.isCompleted())
								{
									containerRefTable.put(containerKey, false);
								}
							}
							
                            // Pickup example: container A holds three pieces, two completed, and
                            // there are two loose pieces, one completed. This gives puTotalPieces
                            // 5, puItems 3 (two loose plus one for A), puPiecesInContainers 3,
                            // puTotalPiecesDone 3 and puPiecesInContainersDone 2. puItemsDone is 1
                            // before the container pass.
                            if (piece.PieceAction.equals(ApplicationData.PIECEACTION_PICKUP))
                            {
                                puTotalPieces++;
                                if (!isContainer)
								{
									puItems++;
								}
								if (bPieceContainer)
									puPiecesInContainers++;
								
								if (piece.PieceActionStatus.equals(ApplicationData.PIECE_COMPLETED_PICKUP))
								{
									puTotalPiecesDone++;
									if (bPieceContainer)
									{
										puPiecesInContainersDone++;
									}
									else						
									{
										puItemsDone++;
									}
								}
								else if (!piece.PieceActionStatus.equals(ApplicationData.PIECE_COMPLETED_STATUS))
								{
									piecesNotDone++;
									if (!bPieceContainer)
									{
										itemsNotDone++;
									}
								}
                            }
                            else if (piece.PieceAction.equals(ApplicationData.PIECEACTION_DELIVERY))
                            {
                                dlTotalPieces++;
								if (!isContainer)
								{
									dlItems++;
								}
								if (bPieceContainer)
									dlPiecesInContainers++;
								
								if (piece.PieceActionStatus.equals(ApplicationData.PIECE_COMPLETED_DELIVERY))
								{
									dlTotalPiecesDone++;
									if (bPieceContainer)
									{
										dlPiecesInContainersDone++;
									}
									else						
									{
										dlItemsDone++;
									}
								}
								else if (!piece.PieceActionStatus.equals(ApplicationData.PIECE_COMPLETED_STATUS))
								{
									piecesNotDone++;
									if (!bPieceContainer)
									{
										itemsNotDone++;
									}
								}
                            }
                        }
                    }
                }

				// Each container adds to its side's containers, and when all its pieces were
				// completed it also adds one to containersDone and one to itemsDone. Only keys
				// starting "P:[" or "D:[" are sorted by side, but an unfinished container of any
				// action raises itemsNotDone. In the example A is unfinished: puContainers 1,
				// puContainersDone 0, and puItemsDone stays 1.
				for (Enumeration e = containerRefTable.keys(); e.hasMoreElements(); )
				{
					System.String key = e.nextElement().toString();
					
					System.Object item = containerRefTable.get(key);
					if (item != null)
					{
						// A value that is not a bool counts as a finished container.
						bool bContainerDone = item is bool ? (bool) item : true;
					
						if (key.startsWith("P:["))
						{
							puContainers++;
							if (bContainerDone)
							{
								puContainersDone++;
								puItemsDone++;
							}
						}
						else if (key.startsWith("D:["))
						{
							dlContainers++;
							if (bContainerDone)
							{
								dlContainersDone++;
								dlItemsDone++;
							}
						}
						if (!bContainerDone)
						{
							itemsNotDone++;
						}
					}
				}
				
				// True if any piece of any action had a container reference; the compact strings
				// add their bracketed item counts only then.
				bHaveContainers = containerRefTable.size() > 0;
				containerRefTable.clear();
            }

            /// <summary>
            /// Returns null when the chosen side has no pieces, one line when it has pieces but no
            /// containers, and two lines when it has containers. For the pickup example the lines
            /// are "0 of 1 containers done" and "1 of 2 loose pieces done", the loose figures being
            /// itemsDone - containersDone = 1 and items - containers = 2.
            /// </summary>
            public System.String[] getScanOnOffDetail(bool bScanOn)
            {
				System.String[] retString = null;
				
				int containers;
				int containersDone;
				int items;
				int itemsDone;
				int totalPieces;
				int totalPiecesDone;
				
				if (bScanOn)
				{
					containers = puContainers;
					containersDone = puContainersDone;
					items = puItems;
					itemsDone = puItemsDone;
					totalPieces = puTotalPieces;
					totalPiecesDone = puTotalPiecesDone;
				}
				else
				{
					containers = dlContainers;
					containersDone = dlContainersDone;
					items = dlItems;
					itemsDone = dlItemsDone;
					totalPieces = dlTotalPieces;
					totalPiecesDone = dlTotalPiecesDone;
				}

				System.Text.StringBuilder tempStringBuffer = new System.Text.StringBuilder(60);

				if (containers > 0)
				{
					retString = new System.String[]{"", ""};
             
					tempStringBuffer.Append(containersDone);
					tempStringBuffer.Append(" of ");
					tempStringBuffer.Append(containers);
					tempStringBuffer.Append(" containers done");
					retString[0] = tempStringBuffer.ToString();
             
					tempStringBuffer.Length = 0;
					tempStringBuffer.Append(itemsDone - containersDone);
					tempStringBuffer.Append(" of ");
					tempStringBuffer.Append(items - containers);
					tempStringBuffer.Append(" loose pieces done");
					retString[1] = tempStringBuffer.ToString();
				}
				else if (totalPieces > 0)
				{
					tempStringBuffer.Append(totalPiecesDone);
					tempStringBuffer.Append(" of ");
					tempStringBuffer.Append(totalPieces);
					tempStringBuffer.Append(" pieces done");
					
					retString = new System.String[]{tempStringBuffer.ToString(), };
				}
			
				return retString;
			}
			
			/// <summary>
			/// Compact form "(done/total)", with " [itemsDone/items]" inserted when any container
			/// exists; the pickup example gives "(3/5 [1/3])".
			/// </summary>
			public System.String getScanOnOffStringOld(bool bScanOn)
			{
				int items;
				int itemsDone;
				int totalPieces;
				int totalPiecesDone;
				
				if (bScanOn)
				{
					items = puItems;
					itemsDone = puItemsDone;
					totalPieces = puTotalPieces;
					totalPiecesDone = puTotalPiecesDone;
				}
				else
				{
					items = dlItems;
					itemsDone = dlItemsDone;
					totalPieces = dlTotalPieces;
					totalPiecesDone = dlTotalPiecesDone;
				}

				System.Text.StringBuilder tempStringBuffer = new System.Text.StringBuilder(20);
				tempStringBuffer.Append("(");
				tempStringBuffer.Append(totalPiecesDone);
				tempStringBuffer.Append("/");
				tempStringBuffer.Append(totalPieces);
				if (bHaveContainers)
				{
					tempStringBuffer.Append(" [");
					tempStringBuffer.Append(itemsDone);
					tempStringBuffer.Append("/");
					tempStringBuffer.Append(items);
					tempStringBuffer.Append("]");
				}
				tempStringBuffer.Append(")");
				return tempStringBuffer.ToString();
			}
			
            /// <summary>
            /// Prefixes "PU: " or "DL: ". Without containers it states the total, or total minus
            /// done for missing pieces, or None at zero. With containers it lists pieces in
            /// containers and then any loose pieces. Pickup example: "PU: 3 pieces in 1 container,
            /// 2 loose pieces", and for missing pieces "PU: 1 piece in 1 container, 1 loose piece".
            /// </summary>
            public System.String getPiecesDetail(bool bPickup, bool bMissingPieces)
            {
				int containers;
				int containersDone;
				int piecesInContainers;
				int piecesInContainersDone;
				int items;
				int itemsDone;
				int totalPieces;
				int totalPiecesDone;
				
				if (bPickup)
				{
					containers = puContainers;
					containersDone = puContainersDone;
					piecesInContainers = puPiecesInContainers;
					piecesInContainersDone = puPiecesInContainersDone;
					items = puItems;
					itemsDone = puItemsDone;
					totalPieces = puTotalPieces;
					totalPiecesDone = puTotalPiecesDone;
				}
				else
				{
					containers = dlContainers;
					containersDone = dlContainersDone;
					piecesInContainers = dlPiecesInContainers;
					piecesInContainersDone = dlPiecesInContainersDone;
					items = dlItems;
					itemsDone = dlItemsDone;
					totalPieces = dlTotalPieces;
					totalPiecesDone = dlTotalPiecesDone;
				}

				System.Text.StringBuilder tempStringBuffer = new System.Text.StringBuilder(50);
				tempStringBuffer.Append(bPickup ? "PU: " : "DL: ");
				if (containers > 0)
				{
					bool bUsedPieceAndContainerCounts = false;
					// When listing all pieces the container part is always written, even when the
					// count is zero. When listing missing ones it is written only if some
					// contained piece is left, and the container figure is then containers minus
					// containersDone.
					int count = bMissingPieces ? piecesInContainers - piecesInContainersDone : piecesInContainers; 
					if (count > 0 || !bMissingPieces)
					{
						bUsedPieceAndContainerCounts = true;
						
						tempStringBuffer.Append(count);
						tempStringBuffer.Append(count == 1 ? " piece in " : " pieces in ");
						
						count = bMissingPieces ? containers - containersDone : containers; 
						tempStringBuffer.Append(count);
						tempStringBuffer.Append(count == 1 ? " container" : " containers");
					}
					
					// Loose counts come from subtracting the one-per-container items: in the
					// example 3 - 1 = 2 loose pieces and 1 - 0 = 1 loose piece done.
					int loosePieces = items - containers;
					int loosePiecesDone = itemsDone - containersDone;
					count = bMissingPieces ? loosePieces - loosePiecesDone : loosePieces; 
					if (count > 0)
					{
						if (bUsedPieceAndContainerCounts)
						{
							tempStringBuffer.Append(", ");
						}
						bUsedPieceAndContainerCounts = true;
						
						tempStringBuffer.Append(count);
						tempStringBuffer.Append(count == 1 ? " loose piece" : " loose pieces");
					}
					
					// "None" is written when neither the container part nor the loose part was
					// written.
					if (!bUsedPieceAndContainerCounts)
					{
						tempStringBuffer.Append("None");
					}
				}
				else
				{
					int count = bMissingPieces ? totalPieces - totalPiecesDone : totalPieces;
					if (count == 0)
					{
						tempStringBuffer.Append("None");
					}
					else
					{
						tempStringBuffer.Append(count);
						tempStringBuffer.Append(count == 1 ? " piece" : " pieces");
					}
				}
				return tempStringBuffer.ToString();
            }

            /// <summary>
            /// Pickup and delivery totals side by side, each followed by its item count in brackets
            /// when containers exist; the pickup example with no delivery pieces gives
            /// "(5[3]/0[0])".
            /// </summary>
            public System.String getPiecesStringOld()
            {
				System.Text.StringBuilder tempStringBuffer = new System.Text.StringBuilder(20);
				tempStringBuffer.Append("(");
				tempStringBuffer.Append(puTotalPieces);
				if (bHaveContainers)
				{
					tempStringBuffer.Append("[");
					tempStringBuffer.Append(puItems);
					tempStringBuffer.Append("]");
				}
				tempStringBuffer.Append("/");
				tempStringBuffer.Append(dlTotalPieces);
				if (bHaveContainers)
				{
					tempStringBuffer.Append("[");
					tempStringBuffer.Append(dlItems);
					tempStringBuffer.Append("]");
				}
				tempStringBuffer.Append(")");
				return tempStringBuffer.ToString();
			}
			
			/// <summary>
			/// Missing pieces of both actions together, with unfinished items in brackets when
			/// containers exist. In the example one container piece and one loose piece are
			/// unfinished, and items are one loose piece plus container A, giving "(2[2])".
			/// </summary>
			public System.String getMissingPiecesStringOld()
			{
				System.Text.StringBuilder tempStringBuffer = new System.Text.StringBuilder(20);
				tempStringBuffer.Append("(");
				tempStringBuffer.Append(piecesNotDone);
				if (bHaveContainers)
				{
					tempStringBuffer.Append("[");
					tempStringBuffer.Append(itemsNotDone);
					tempStringBuffer.Append("]");
				}
				tempStringBuffer.Append(")");
				return tempStringBuffer.ToString();
			}
        }

        /// <summary>
        /// Builds the selected-stop entries in a fixed order. Reject Job comes first, then Ack Stop
        /// or Arrived at Stop, Stop Detail, Maps and Create Pieces. After those come Deliver Pieces
        /// with Scan Off Add, then Pickup Pieces with Scan On Add. The list ends with Add Stops,
        /// the ad hoc entries, the stop-complete entry, Pieces, Pieces Missing and Create Event.
        /// </summary>
        private void stopSelectedMenu(Vector vMenuItems)
        {
            StopItem selectedStop = appData.getSelectedStop();
            bool bShowMenuDetailsVersion = showMenuItemDetails();
            
            if (ParameterSet.getInt(ParameterSet.OnDemandJobs) == 1)
            {
                vMenuItems.addElement(MENUITEM_REJECT_JOB);
            }

            // The result is a set of flags. A pending ack takes precedence, so Arrived at Stop
            // never appears together with Ack Stop, and ackStopPending also hides the
            // stop-complete entry for an on-demand job further down.
            int ackStopAndArriveLocation = selectedStop.checkAckStopAndArriveLocation();
            bool ackStopPending = (ackStopAndArriveLocation & ApplicationData.ACK_STOP_PENDING) > 0;
            if (ackStopPending)
            {
                vMenuItems.addElement(MENUITEM_ACK_STOP);
            }
            else if ((ackStopAndArriveLocation & ApplicationData.ARRIVE_LOCATION_PENDING) > 0
                && ParameterSet.getInt(ParameterSet.MenuArrivedAtStop) > 0)
            {
                vMenuItems.addElement(MENUITEM_ARRIVED_AT_STOP);
            }

            if (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 1)
            {
                vMenuItems.addElement(MENUITEM_STOP_DETAIL);
            }

			// MenuMaps must be at least 2. Android, iOS and Windows Mobile then need mapAddressOK,
			// Pocket PC also needs a WindowsMobileDevice, and other platforms get no Maps entry.
			if (ParameterSet.getInt(ParameterSet.MenuMaps) >= 2)
			{
				switch (app.getPlatform())
				{
					case ApplicationData.ANDROID:
					case ApplicationData.IOS:
					case ApplicationData.WINDOWS_MOBILE:
					{
						if (appData.mapAddressOK(selectedStop))
						{
							vMenuItems.addElement(MENUITEM_MAPS);
						}
						break;
					}
					case ApplicationData.WINDOWS_POCKET_PC:
						if (app.getDevice() is WindowsMobileDevice && appData.mapAddressOK(selectedStop))
						{
							vMenuItems.addElement(MENUITEM_MAPS);
						}
						break;
				}
			}

			if (ParameterSet.getInt(ParameterSet.MenuCreatePieces) > 0)
			{
				// Create Pieces is offered only when the selected stop's own type is pickup or
				// both.
				if (selectedStop.StopType.equals(ApplicationData.STOPTYPE_PICKUP) || selectedStop.StopType.equals(ApplicationData.STOPTYPE_BOTH))
				{
					vMenuItems.addElement(MENUITEM_CREATE_PIECES);
				}
			}
			
			// Counting is skipped unless a scan or pieces option is enabled, which leaves the
			// zeroed default object.
			PieceCountInfo pieceCounts = new PieceCountInfo();
			if (ParameterSet.getInt(ParameterSet.ScanOnPromptMode) > 0
				|| ParameterSet.getInt(ParameterSet.ScanOffPromptMode) > 0
				|| ParameterSet.getInt(ParameterSet.MenuPieces) > 0
				|| ParameterSet.getInt(ParameterSet.MenuMissingPieces) > 0)
			{
				pieceCounts = new PieceCountInfo(appData, false);
			}
			
			if (ParameterSet.getInt(ParameterSet.ScanOffPromptMode) > 0)
			{
				bool bShowDeliverOption = false;
				
				// MenuScanOff decides when delivery scanning is offered: always, never, only when
				// delivery pieces exist, or only when the merged stop type includes delivery. Any
				// other value leaves the option off.
				switch (ParameterSet.getInt(ParameterSet.MenuScanOff))
				{
					case ParameterSet.PARAMETER_DELIVERY_STOP_SCAN_ALWAYS: 
						bShowDeliverOption = true; 
						break;
					case ParameterSet.PARAMETER_DELIVERY_STOP_SCAN_NEVER: 
						bShowDeliverOption = false; 
						break;
					case ParameterSet.PARAMETER_DELIVERY_STOP_SCAN_ON_DELIVERY_PIECES: 
						bShowDeliverOption = pieceCounts.dlTotalPieces > 0; 
						break;
					case ParameterSet.PARAMETER_DELIVERY_STOP_SCAN_ON_DELIVERY_STOP: 
						bShowDeliverOption = pieceCounts.stopType.equals(ApplicationData.STOPTYPE_DELIVERY) 
							|| pieceCounts.stopType.equals(ApplicationData.STOPTYPE_BOTH);
						break;
				}
				
				if (bShowDeliverOption)
				{
					// The shared entry is cleared and relabelled before the details are written,
					// so lines from a previous stop do not survive.
					MENUITEM_DELIVER_PIECES.clearText(true);
					
					MENUITEM_DELIVER_PIECES.text[0] = "Deliver Pieces";
					if (bShowMenuDetailsVersion)
					{
						System.String[] detailInfo = pieceCounts.getScanOnOffDetail(false);
						if (EcUtil.arrayLength(detailInfo) > 0)
						{
							MENUITEM_DELIVER_PIECES.text[1] = detailInfo[0];
							if (EcUtil.arrayLength(detailInfo) > 1)
							{
								MENUITEM_DELIVER_PIECES.text[2] = detailInfo[1];
							}
						}
					}
					else
					{
						MENUITEM_DELIVER_PIECES.text[1] = pieceCounts.getScanOnOffStringOld(false);
					}
					
					// Only the match and create-if-not-on settings rename the label to Scan Off
					// Match. The stored intData later sends PROMPT_MODE_MATCH and
					// PROMPT_MODE_MATCH_AUTO_ADD to SCAN_MATCH_STATE and every other mode to
					// ADD_PIECE_STATE. Unlisted settings fall back to
					// PROMPT_MODE_MATCH_ALWAYS_ADD.
					switch (ParameterSet.getInt(ParameterSet.ScanOffPromptMode))
					{
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_SCAN_MATCH: 
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_IF_NOT_ON: 
							MENUITEM_DELIVER_PIECES.text[0] = "Scan Off Match";
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH;
							break;
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_ALWAYS: 
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ALWAYS_ADD;
							break;
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_SUBSTITUTE_IF_NOT_ON: 
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ASK_ADD;
							break;
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_ALWAYS_PLUS_SEPARATE_SCAN: 
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_CREATE;
							break;
						case ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_NAME_MATCH_PLUS_CONFIRM_1: 
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_AUTO_ADD;
							break;
						default: 
							MENUITEM_DELIVER_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ALWAYS_ADD;
							break;
					}
					
					vMenuItems.addElement(MENUITEM_DELIVER_PIECES);
					
					// Scan Off Add needs the create-if-not-on mode plus either the delivery-pieces
					// scan setting or exactly one job stop at this stop.
					if (ParameterSet.getInt(ParameterSet.ScanOffPromptMode) == ParameterSet.PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_IF_NOT_ON)
					{
						if (ParameterSet.getInt(ParameterSet.MenuScanOff) == ParameterSet.PARAMETER_DELIVERY_STOP_SCAN_ON_DELIVERY_PIECES
							|| pieceCounts.numberOfJobStopsAtStop == 1)
						{
							vMenuItems.addElement(MENUITEM_SCAN_OFF_ADD);
						}
					}
				}
			}
			
			if (ParameterSet.getInt(ParameterSet.ScanOnPromptMode) > 0)
			{
				bool bShowPickupOption = false;
				
				// Mirrors the delivery rules for pickup, using MenuScanOn, the pickup totals and a
				// merged type that includes pickup.
				switch (ParameterSet.getInt(ParameterSet.MenuScanOn))
				{
					case ParameterSet.PARAMETER_PICKUP_STOP_SCAN_ALWAYS: 
						bShowPickupOption = true; 
						break;
					case ParameterSet.PARAMETER_PICKUP_STOP_SCAN_NEVER: 
						bShowPickupOption = false; 
						break;
					case ParameterSet.PARAMETER_PICKUP_STOP_SCAN_ON_PICKUP_PIECES: 
						bShowPickupOption = pieceCounts.puTotalPieces > 0; 
						break;
					case ParameterSet.PARAMETER_PICKUP_STOP_SCAN_ON_PICKUP_STOP: 
						bShowPickupOption = pieceCounts.stopType.equals(ApplicationData.STOPTYPE_PICKUP) || pieceCounts.stopType.equals(ApplicationData.STOPTYPE_BOTH);
						break;
				}
				
				if (bShowPickupOption)
				{
					MENUITEM_PICKUP_PIECES.clearText(true);
					
					MENUITEM_PICKUP_PIECES.text[0] = "Pickup Pieces";
					if (bShowMenuDetailsVersion)
					{
						System.String[] detailInfo = pieceCounts.getScanOnOffDetail(true);
						if (EcUtil.arrayLength(detailInfo) > 0)
						{
							MENUITEM_PICKUP_PIECES.text[1] = detailInfo[0];
							if (EcUtil.arrayLength(detailInfo) > 1)
							{
								MENUITEM_PICKUP_PIECES.text[2] = detailInfo[1];
							}
						}
					}
					else
					{
						MENUITEM_PICKUP_PIECES.text[1] = pieceCounts.getScanOnOffStringOld(true);
					}

					// Same mapping as for delivery, except that the renamed label is Scan On
					// Match.
					switch (ParameterSet.getInt(ParameterSet.ScanOnPromptMode))
					{
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_SCAN_MATCH: 
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_CREATE_IF_NOT_ON: 
							MENUITEM_PICKUP_PIECES.text[0] = "Scan On Match";
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH;
							break;
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_CREATE_ALWAYS: 
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ALWAYS_ADD;
							break;
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_SUBSTITUTE_IF_NOT_ON: 
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ASK_ADD;
							break;
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_CREATE_ALWAYS_PLUS_SEPARATE_SCAN: 
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_CREATE;
							break;
						case ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_NAME_MATCH_PLUS_CONFIRM_1: 
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_AUTO_ADD;
							break;
						default: 
							MENUITEM_PICKUP_PIECES.intData = ScanOnOffHandler.PROMPT_MODE_MATCH_ALWAYS_ADD;
							break;
					}
					
					vMenuItems.addElement(MENUITEM_PICKUP_PIECES);
					
					// Unlike Scan Off Add, Scan On Add needs only the create-if-not-on mode, with
					// no job stop count condition.
					if (ParameterSet.getInt(ParameterSet.ScanOnPromptMode) == ParameterSet.PARAMETER_SET_PICKUP_SCAN_ON_CREATE_IF_NOT_ON)
					{
						vMenuItems.addElement(MENUITEM_SCAN_ON_ADD);
					}
				}
			}

			
			if (ParameterSet.getInt(ParameterSet.MenuAddStop) == 1)
			{
				vMenuItems.addElement(MENUITEM_ADD_STOPS);
			}
			
			addAdHocMenuItems(vMenuItems);
			
			// For an on-demand job the entry is left out while an ack is pending. Otherwise its
			// label becomes Delivered when the first job stop's status equals the completed send
			// status, Picked Up when it does not, and keeps the default if there is no first job
			// stop. Without an on-demand job, MenuDepartLocation above 0 renames it Depart
			// Location.
			MENUITEM_STOP_COMPLETE.clearText(true);
			MENUITEM_STOP_COMPLETE.text[0] = "Stop Complete/Enter POD";
			JobInfo onDemandJob = appData.getOnDemandJob();
			if (onDemandJob != null)
			{
                if (!ackStopPending)
                {
                    JobStopInfo firstJobStop = onDemandJob.getFirstJobStop(appData);
                    if (firstJobStop != null)
                    {
                        MENUITEM_STOP_COMPLETE.text[0] = firstJobStop.JobStopStatus.equals(ApplicationData.JOBSTOP_SEND_STATUS_COMPLETED) ? "Delivered" : "Picked Up";
                    }
                    vMenuItems.addElement(MENUITEM_STOP_COMPLETE);
                }
			}
            else if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) > 0)
            {
                MENUITEM_STOP_COMPLETE.text[0] = "Depart Location";
                vMenuItems.addElement(MENUITEM_STOP_COMPLETE);
            }
			else
			{
				vMenuItems.addElement(MENUITEM_STOP_COMPLETE);
			}
			
			// The pieces entries need at least one counted piece, and their counts come from the
			// object built above, which is filled whenever MenuPieces or MenuMissingPieces is on.
			if (pieceCounts.puTotalPieces + pieceCounts.dlTotalPieces > 0)
			{
				if (ParameterSet.getInt(ParameterSet.MenuPieces) > 0)
				{
					MENUITEM_PIECES.clearText(false);
					if (bShowMenuDetailsVersion)
					{
						MENUITEM_PIECES.text[1] = pieceCounts.getPiecesDetail(true, false);
						MENUITEM_PIECES.text[2] = pieceCounts.getPiecesDetail(false, false);
					}
					else
					{ 
						MENUITEM_PIECES.text[1] = pieceCounts.getPiecesStringOld();
					}
					
					vMenuItems.addElement(MENUITEM_PIECES);
				}
				if (ParameterSet.getInt(ParameterSet.MenuMissingPieces) > 0)
				{
					MENUITEM_PIECES_MISSING.clearText(false);
					if (bShowMenuDetailsVersion)
					{
						MENUITEM_PIECES_MISSING.text[1] = pieceCounts.getPiecesDetail(true, true);
						MENUITEM_PIECES_MISSING.text[2] = pieceCounts.getPiecesDetail(false, true);
					}
					else
					{ 
						MENUITEM_PIECES_MISSING.text[1] = pieceCounts.getMissingPiecesStringOld();
					}
					
					vMenuItems.addElement(MENUITEM_PIECES_MISSING);
				}
			}
			
			// Create Event also needs at least one driver-creatable event type in the current
			// parameter set.
			if (ParameterSet.getInt(ParameterSet.MenuCreateEvents) == 1)
			{
				if (ParameterSet.getCurrent().hasDriverCreateableEvents())
				{
					vMenuItems.addElement(MENUITEM_CREATE_EVENT);
				}
			}
		}

        /// <summary>
        /// With no manifest, back asks to log off. With a pending forced logout it takes the
        /// forced-logout route. With a manifest but no stop it offers to send unsent data or
        /// abandon the manifest. With a stop it returns to the stop list or the stop detail.
        /// bButtonOneIsYes puts Yes first in the logoff and erase dialogs.
        /// </summary>
        public virtual void onBackPressed(IState state, bool bButtonOneIsYes)
        {
            if (appData.ManifestID.length() == 0)
            {
                ButtonListener yesButtonListener = delegate(System.Object data)
                {
                    // Yes requests HTTP code 1000008 from this state, the same code the Log Off
                    // entry uses.
                    app.transitionState(state, StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000008));
                };
                ButtonListener noButtonListener = app.getPlatform() == ApplicationData.WIN32 ? transitionToMenuState : null;
                ButtonSpec yesButton = new ButtonSpec.Yes(yesButtonListener);
                ButtonSpec noButton = new ButtonSpec.No(noButtonListener);
                app.showDialog(ApplicationData.DIALOG_CONFIRM_LOGOFF, null, "Do you want to Log Off?", bButtonOneIsYes ? yesButton : noButton, bButtonOneIsYes ? noButton : yesButton);

            }
            else if (appData.checkForceLogout())
            {
                state.setStateOutput(new com.almevan.compatibility.java.Integer(- 2));
                app.transitionState(state, StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000006));
            }
            else
            {
                if (appData.iStopIndex == ApplicationData.NO_STOP_SELECTED)
                {
                    // Unsent data starts a two-step flow. Yes sends only when connected, setting
                    // output -5 and requesting 1000006. No plays a warning sound and opens an
                    // erase dialog whose Yes abandons the manifest and rebuilds the menu. With
                    // nothing unsent the manifest is abandoned at once. The send prompt keeps Yes
                    // first whatever bButtonOneIsYes says.
                    if (appData.updateNeeded())
                    {
                        ButtonListener sendUpdateListener = delegate(System.Object data)
                        {
                            if (HttpHandler.connectedToNetwork(app))
                            {
                                ui.setStateOutput(new com.almevan.compatibility.java.Integer(- 5));
                                app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000006));
                            }
                        };

                        ButtonListener noButtonListener = delegate(System.Object data)
                        {
                            ButtonListener yesButtonListener = delegate(System.Object data2)
                            {
                                appData.abandonManifest();
                                app.transitionState(StateMachine.MENU_STATE);
                            };
                            ButtonListener noButtonListener2 = app.getPlatform() == ApplicationData.WIN32 ? transitionToMenuState : null;
                            ButtonSpec eraseYesButton = new ButtonSpec.Yes(yesButtonListener);
                            ButtonSpec eraseNoButton = new ButtonSpec.No(noButtonListener2);
                            System.String warningMsg = "WARNING: If you exit this manifest, your data will be permanently lost.\n\nDO YOU WANT TO ERASE THIS DATA?";
                            app.getDevice().playSound(null, ApplicationData.ALERT_WARNING);
                            app.showDialog(ApplicationData.DIALOG_LOSE_MANIFEST, "Data will be lost!", warningMsg, bButtonOneIsYes ? eraseYesButton : eraseNoButton, bButtonOneIsYes ? eraseNoButton : eraseYesButton);
                        };

                        ButtonSpec yesButton = new ButtonSpec.Yes(sendUpdateListener);
                        ButtonSpec noButton = new ButtonSpec.No(noButtonListener);
                        System.String msg = "You have entered data that has not been sent to the server yet.\n\nDo you want to send it now?";
                        app.showDialog(ApplicationData.DIALOG_PROMPT_UPDATE, "Update needed", msg, yesButton, noButton);
                    }
                    else
                    {
                        appData.abandonManifest();
                        app.transitionState(StateMachine.MENU_STATE);
                    }
                }
                else if (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 1)
                {
                    app.transitionState(StateMachine.LIST_STOPS_STATE);
                }
                else
                {
                    if (appData.isStopSelected())
                    {
                        if (app.getPlatform() == ApplicationData.WIN32)
                        {
                            StopItem selectedStop = appData.getSelectedStop();
                            if (selectedStop != null && selectedStop.numJobStops > 1)
                            {
                                app.transitionState(StateMachine.LIST_STOP_DETAIL_STATE);
                            }
                            else
                            {
                                app.transitionState(StateMachine.STOP_DETAIL_STATE);
                            }
                        }
                        else
                        {
                            app.transitionState(StateMachine.STOP_DETAIL_STATE);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// With CreateEventValidate 2 and no stop selected, a filter dialog appears; OK passes
		/// trimmed non-empty text as state output, and both buttons request HTTP code 1000002. Any
		/// other positive value without a stop requests 1000002 directly. Otherwise the
		/// create-event screen opens.
		/// </summary>
		private void promptForEventFilter()
		{
			if (ParameterSet.getInt(ParameterSet.CreateEventValidate) == 2 && !appData.isStopSelected())
			{
				ButtonListener okButtonListener = delegate(System.Object data)
				{
					if (data is System.String && !EcUtil.isNullEmpty((System.String) data))
					{
						System.String result = ((System.String) data).trim();
						
						ui.setStateOutput(result);
					}
					app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000002)); 
				};
				ButtonListener noButtonListener = delegate(System.Object data)
				{
					app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000002)); 
				};
				
				app.showDialog(ApplicationData.DIALOG_EDIT, null, "Enter Filter Value", new ButtonSpec.Ok(okButtonListener), new ButtonSpec("No Filter", noButtonListener));
			}
			else if (ParameterSet.getInt(ParameterSet.CreateEventValidate) > 0 && !appData.isStopSelected())
			{
				app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000002)); 
			}
			else
			{
				app.transitionState(StateMachine.CREATE_EVENT_STATE);
			}
		}
		
		/// <summary> Common method for handling a 'scan' result from scanning any kind of barcode.  Scan can result form a real scan, a manual entry,
		/// bumbox button push, or hyperlink button push.
		/// </summary>
		public bool processScan(System.String scanData, bool bFromScanner)
		{
			// Returns false without any dialog when scanData is null or empty. Otherwise
			// ScanFromMenu is a bit mask: the location-match bit tries ArriveLocationHandler
			// first, and the self-assign bit is tried only if that failed. A scan matched by
			// neither plays the not-found sound and shows a dialog quoting the scan.
			bool bMatched = false;
			if (!EcUtil.isNullEmpty(scanData))
			{
				int scanningMode = ParameterSet.getInt(ParameterSet.ScanFromMenu);

				if (EcUtil.isBitSetAtPosition(ArriveLocationHandler.MATCH_LOCATION, scanningMode))
				{
					app.getData();
				
					ArriveLocationHandler arriveHandler = new ArriveLocationHandler(app);
					bMatched = arriveHandler.matchLocation(scanData, new com.almevan.compatibility.java.Date(), bFromScanner, true);
				}
				if (!bMatched && EcUtil.isBitSetAtPosition(ArriveLocationHandler.SELF_ASSIGN_ON_UNMATCHED, scanningMode))
				{
					SelfAssignHandler selfAssignHandler = new SelfAssignHandler(app);
					// The setting is an event type ID, as the screen's default event; the event
					// carries the type's name, as the screen's events do.
					System.String type = null;
					Vector vEventTypes = ParameterSet.getCurrent().getEventTypes();
					// The loop does not stop at a match, so if several event types share the
					// configured ID the last one wins; if none matches, type stays null.
					for (int i = 0; i < vEventTypes.size(); i++)
					{
						EventTypeItem eventType = (EventTypeItem) vEventTypes.elementAt(i);
						if (eventType.eventTypeID.equals(ParameterSet.get(ParameterSet.SelfAssignEvent)))
						{
							type = eventType.eventType;
						}
					}
					bMatched = selfAssignHandler.addEvent(scanData, type, "", "", "", null, bFromScanner);
					if (bMatched)
					{
						// A successful self-assign is confirmed with a dialog naming the scanned
						// value, and the result is returned as matched.
						app.showOkDialog(ApplicationData.DIALOG_SELF_ASSIGNED, "Self-Assign", "Assigned '"+scanData+"' to you");
					}
				}
				if (!bMatched)
				{
					app.getDevice().playSound((System.String) appData.hNvConfig.get("MobileNvcfgSoundArriveLocationLocationNotFound"), ApplicationData.ALERT_CONFIRMATION);
					app.showOkDialog(ApplicationData.DIALOG_LOCATION_NOT_FOUND, null, "'"+scanData+"' not found");
				}
			}
			return bMatched;
		}

		/// <summary>
		/// A stop with exactly one job stop is rejected by HTTP request 1000004, and a stop with
		/// several opens the job-choice screen. With no selected stop only Win32 goes back to the
		/// menu; other platforms stay where they are.
		/// </summary>
		private void processRejectJob()
		{
			StopItem selectedStop = appData.getSelectedStop();
			if (selectedStop != null)
			{
				if (selectedStop.numJobStops == 1)
				{
					app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000004));
				}
				else
				{
					app.transitionState(StateMachine.CHOOSE_REJECT_JOBS_STATE);
				}
			}
			else if (app.getPlatform() == ApplicationData.WIN32)
			{
				app.transitionState(StateMachine.MENU_STATE);
			}
		}

		/// <summary>
		/// Confirmations are shown only on Android and iOS; every other platform acts at once.
		/// </summary>
		private bool shouldShowConfirmationDialog()
		{
			bool bShouldShowConfirmationDialog = false;
			
			switch (app.getPlatform())
			{
				case ApplicationData.ANDROID: 
				case ApplicationData.IOS: 
					bShouldShowConfirmationDialog = true;
					break;
				case ApplicationData.WIN32: 
				case ApplicationData.WINDOWS_POCKET_PC: 
				case ApplicationData.WINDOWS_MOBILE: 
				case ApplicationData.ENTERPRISE_PRIORITIZATION: 
					break;
			}
			
			return bShouldShowConfirmationDialog;
		}

		/// <summary>
		/// Plain string entries are compared through menuItem, a string, so by value; EcListItem
		/// entries are compared through oMenuItem, by reference. Returns false only for an entry no
		/// branch recognizes, and true even when a check stops the action. A forced logout (except
		/// on Quit), GPS turned off under a force-locations setting, or a fake location takes
		/// priority, and then the chosen action does not run.
		/// </summary>
		public virtual bool selectMenuItem(IState state, System.Object oMenuItem)
		{
			bool bProcessedChoice = true;
			
			EcUtil.println("MenuHandler.selectMenuItem(): Menu selection=" + oMenuItem);
			appData.logHistory("MenuHandler.selectMenuItem(): Menu selection=" + oMenuItem);
			System.String menuItem = oMenuItem is System.String ? (System.String)oMenuItem : null;
			
			bool bForceLocationsOn = false;
			bool bIsFakeLocation = false;
			// GPS checks run only when a manifest is open, a GPS exists and the choice is neither
			// Log Off nor Quit. Force-locations applies only when the GPS is disabled.
			if (!(menuItem == MENUITEM_LOGOFF || menuItem == MENUITEM_QUIT) && !EcUtil.isNullEmpty(appData.ManifestID) && gps != null)
			{
				int gpsMode = ParameterSet.getInt(ParameterSet.DetectFakeGPS);
				bForceLocationsOn = (gpsMode == ParameterSet.PARAMETER_FORCE_LOCATIONS_ON_DRIVER_PROMPT
					|| gpsMode == ParameterSet.PARAMETER_FORCE_LOCATIONS_ON_ALERT)
					&& !gps.isEnabled();
				// Fake detection runs only when DetectFakeGPS is nonzero, the GPS is on and fake
				// locations are not allowed. It relies on the last known fix, so with no fix
				// nothing is detected.
				if (gpsMode > 0 && gps.isEnabled() && ! gps.allowFakeLocations())
				{
					GPSFix fix = gps.getLastKnownLocation();
					bIsFakeLocation = fix != null && fix.bIsFakeLocation;
				}
			}
			
			if (!(menuItem == MENUITEM_QUIT) && appData.checkForceLogout())
			{
				state.setStateOutput(new com.almevan.compatibility.java.Integer(- 2));
				app.transitionState(state, StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000006));
			}
			else if (bForceLocationsOn)
			{
				gps.promptToEnable();
			}
			else if (bIsFakeLocation)
			{
                app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", gps.getFakeLocationMessage());
			}
			else if (menuItem == MENUITEM_LOGOFF)
			{
				// Android, Pocket PC and unlisted platforms confirm the logoff and, on Yes, set
				// output 0 and request 1000008. iOS and Windows Mobile go through
				// onBackPressed(state, true), which shows the logoff dialog only when no manifest
				// is open; otherwise it follows the back-press manifest or stop route.
				switch (app.getPlatform())
				{
					case ApplicationData.ANDROID: 
					case ApplicationData.WINDOWS_POCKET_PC: 
					default:
					{
						ButtonListener yesButtonListener = delegate(System.Object data)
						{
							state.setStateOutput(new com.almevan.compatibility.java.Integer(0));
							app.transitionState(state, StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000008));
						};
						ButtonListener noButtonListener = app.getPlatform() == ApplicationData.WIN32 ? transitionToMenuState : null;
						app.showDialog(ApplicationData.DIALOG_CONFIRM_LOGOFF, null, "Do you want to Log Off?", new ButtonSpec.Yes(yesButtonListener), new ButtonSpec.No(noButtonListener));
						break;
					}
					case ApplicationData.IOS:
					case ApplicationData.WINDOWS_MOBILE: 
						onBackPressed(state, true);
						break;
				}
			}
			else if (menuItem == MENUITEM_QUIT)
			{
				app.transitionState(StateMachine.SHUTDOWN_STATE);
			}
			else if (oMenuItem == MENUITEM_UPDATE)
			{
				// Nothing happens offline; otherwise the same HTTP code 1000006 as a forced logout
				// or a back-press send is requested.
				if (HttpHandler.connectedToNetwork(app))
				{
					app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000006));
				}
			}
			else if (menuItem == MENUITEM_CHOOSE_MANIFEST)
			{
				if (HttpHandler.connectedToNetwork(app))
				{
					if (ParameterSet.getInt(ParameterSet.GetManifestsMode) == 1)
					{
						app.transitionState(StateMachine.GET_MANIFESTS_FOR_STATE);
					}
					else
					{
						app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(StateMachine.LIST_MANIFESTS_STATE));
					}
				}
			}
			else if (oMenuItem == MENUITEM_STOPS)
			{
				app.transitionState(StateMachine.LIST_STOPS_STATE);
			}
			else if (menuItem == MENUITEM_STOP_DETAIL)
			{
				// With no stop selected the menu is simply re-entered. On Win32 a stop with
				// several job stops opens the job stop list first.
				if (appData.isStopSelected())
				{
					if (app.getPlatform() == ApplicationData.WIN32)
					{
						StopItem selectedStop = appData.getSelectedStop();
						if (selectedStop.numJobStops > 1)
						{
							app.transitionState(StateMachine.LIST_STOP_DETAIL_STATE);
						}
						else
						{
							app.transitionState(StateMachine.STOP_DETAIL_STATE);
						}
					}
					else
					{
						app.transitionState(StateMachine.STOP_DETAIL_STATE);
					}
				}
				else
				{
					app.transitionState(StateMachine.MENU_STATE);
				}
			}
			else if (oMenuItem == MENUITEM_PICKUP_PIECES)
			{
				StopItem selectedStop = appData.getSelectedStop();
				// The label actually shown, taken from text[0], goes to checkArriveLocation. The
				// proximity check gets 2 for scan-on choices. Its listener reads intData when it
				// runs, chooses SCAN_MATCH_STATE for the match modes or ADD_PIECE_STATE otherwise,
				// and passes {MODE_SCAN_ON, mode}.
				if (appData.checkArriveLocation(selectedStop, MENUITEM_PICKUP_PIECES.text[0]))
				{
					ButtonListener nextListener = delegate(System.Object data)
					{
						int scanFlag = MENUITEM_PICKUP_PIECES.intData;
						int nextState = StateMachine.ADD_PIECE_STATE;
						int[] oScanOp;
						switch (scanFlag)
						{
                            case ScanOnOffHandler.PROMPT_MODE_MATCH: 
                            case ScanOnOffHandler.PROMPT_MODE_MATCH_AUTO_ADD: 
								nextState = StateMachine.SCAN_MATCH_STATE;
								break;
						}
						oScanOp = new int[]{ScanOnOffHandler.MODE_SCAN_ON, scanFlag};
						app.transitionState(nextState, oScanOp);
					};
					appData.checkProximity(2, selectedStop, nextListener, null);
				}
			}
			else if (menuItem == MENUITEM_SCAN_ON_ADD)
			{
				StopItem selectedStop = appData.getSelectedStop();
				// Always opens ADD_PIECE_STATE in PROMPT_MODE_ADD, after the same arrive and
				// proximity checks as Pickup Pieces.
				if (appData.checkArriveLocation(selectedStop, MENUITEM_SCAN_ON_ADD))
				{
					ButtonListener nextListener = delegate(System.Object data)
					{
						int[] oScanOp = new int[]{ScanOnOffHandler.MODE_SCAN_ON, ScanOnOffHandler.PROMPT_MODE_ADD};
						app.transitionState(StateMachine.ADD_PIECE_STATE, oScanOp);
					};
					appData.checkProximity(2, selectedStop, nextListener, null);
				}
			}
			else if (oMenuItem == MENUITEM_CREATE_PIECES)
			{
				StopItem selectedStop = appData.getSelectedStop();
				// Always opens ADD_PIECE_STATE in PROMPT_MODE_CREATE, after the same arrive and
				// proximity checks as Pickup Pieces.
				if (appData.checkArriveLocation(selectedStop, MENUITEM_CREATE_PIECES))
				{
					ButtonListener nextListener = delegate(System.Object data)
					{
						int[] oScanOp = new int[]{ScanOnOffHandler.MODE_SCAN_ON, ScanOnOffHandler.PROMPT_MODE_CREATE};
						app.transitionState(StateMachine.ADD_PIECE_STATE, oScanOp);
					};
					appData.checkProximity(2, selectedStop, nextListener, null);
				}
			}
			else if (oMenuItem == MENUITEM_DELIVER_PIECES)
			{
				StopItem selectedStop = appData.getSelectedStop();
				if (appData.checkArriveLocation(selectedStop, MENUITEM_DELIVER_PIECES.text[0]))
				{
					// With RequirePickupComplete above 0, scanning off is refused until the
					// related pickup is complete. The proximity check gets 3 here, and the
					// listener passes MODE_SCAN_OFF.
					if (ParameterSet.getInt(ParameterSet.RequirePickupComplete) > 0 && !selectedStop.isPickupCompleted(app))
					{
						System.String errMsg = "The corresponding pickup stop has not been completed yet.  You cannot do " + MENUITEM_DELIVER_PIECES.text[0] + " until you complete the pickup.";
						app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Pickup not done", errMsg);
					}
					else
					{
						ButtonListener nextListener = delegate(System.Object data)
						{
							int scanFlag = MENUITEM_DELIVER_PIECES.intData;
							int nextState = StateMachine.ADD_PIECE_STATE;
							int[] oScanOp;
							switch (scanFlag)
							{
                                case ScanOnOffHandler.PROMPT_MODE_MATCH: 
                                case ScanOnOffHandler.PROMPT_MODE_MATCH_AUTO_ADD: 
									nextState = StateMachine.SCAN_MATCH_STATE;
									break;
							}
							oScanOp = new int[]{ScanOnOffHandler.MODE_SCAN_OFF, scanFlag};
							app.transitionState(nextState, oScanOp);
						};
						appData.checkProximity(3, selectedStop, nextListener, null);
					}
				}
			}
			else if (menuItem == MENUITEM_SCAN_OFF_ADD)
			{
				StopItem selectedStop = appData.getSelectedStop();
				if (appData.checkArriveLocation(selectedStop, MENUITEM_SCAN_OFF_ADD))
				{
					// Applies the same pickup-complete rule and proximity value 3 as Deliver
					// Pieces, but always uses PROMPT_MODE_ADD.
					if (ParameterSet.getInt(ParameterSet.RequirePickupComplete) > 0 && !selectedStop.isPickupCompleted(app))
					{
						System.String errMsg = "The corresponding pickup stop has not been completed yet.  You cannot do Scan Off Add until you complete the pickup.";
						app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Pickup not done", errMsg);
					}
					else
					{
						ButtonListener nextListener = delegate(System.Object data)
						{
							int[] oScanOp = new int[]{ScanOnOffHandler.MODE_SCAN_OFF, ScanOnOffHandler.PROMPT_MODE_ADD};
							app.transitionState(StateMachine.ADD_PIECE_STATE, oScanOp);
						};
						appData.checkProximity(3, selectedStop, nextListener, null);
					}
				}
			}
			else if (menuItem == MENUITEM_ACK_STOP)
			{
                appData.processAckStop();
            }
            else if (oMenuItem == MENUITEM_STOP_COMPLETE)
			{
				StopItem selectedStop = appData.getSelectedStop();
				// After the arrive check passes, the proximity check, given 4 here, runs
				// checkChooseStopComplete when it proceeds.
				if (appData.checkArriveLocation(selectedStop, MENUITEM_STOP_COMPLETE.text[0]))
				{
					ButtonListener nextListener = delegate(System.Object data)
					{
						appData.checkChooseStopComplete();
					};
					appData.checkProximity(4, selectedStop, nextListener, null);
				}
			}
			else if (oMenuItem == MENUITEM_PIECES)
			{
				System.Object scanListType = new com.almevan.compatibility.java.Integer(PieceListHandler.FILTER_ALL);
				app.transitionState(StateMachine.LIST_PIECES_STATE, scanListType);
			}
			else if (oMenuItem == MENUITEM_PIECES_MISSING)
			{
				System.Object scanListType = new com.almevan.compatibility.java.Integer(PieceListHandler.FILTER_NOT_COMPLETED);
				app.transitionState(StateMachine.LIST_PIECES_STATE, scanListType);
			}
			else if (menuItem == MENUITEM_AD_HOC_PICKUP)
			{
				StopItem selectedStop = appData.getSelectedStop();
				// Ad hoc entries work without a selected stop; the arrive check applies only when
				// a stop is selected.
				if (selectedStop == null || appData.checkArriveLocation(selectedStop, MENUITEM_AD_HOC_PICKUP))
				{
					app.transitionState(StateMachine.AD_HOC_PICKUP_STATE);
				}
			}
			else if (menuItem == MENUITEM_AD_HOC_DELIVERY)
			{
				StopItem selectedStop = appData.getSelectedStop();
				if (selectedStop == null || appData.checkArriveLocation(selectedStop, MENUITEM_AD_HOC_DELIVERY))
				{
					app.transitionState(StateMachine.AD_HOC_DELIVERY_STATE);
				}
			}
			else if (menuItem == MENUITEM_AD_HOC_SUBMENU)
			{
				StopItem selectedStop = appData.getSelectedStop();
				if (selectedStop == null || appData.checkArriveLocation(selectedStop, MENUITEM_AD_HOC_SUBMENU))
				{
					app.transitionState(StateMachine.AD_HOC_MENU_STATE);
				}
			}
			else if (oMenuItem == MENUITEM_NEXT_STOP)
			{
				appData.selectStop(((EcListItem) oMenuItem).intData);
			}
			else if (oMenuItem == MENUITEM_MESSAGES)
			{
				app.transitionState(StateMachine.LIST_MESSAGES_STATE);
			}
			else if (menuItem == MENUITEM_ARRIVE_LOCATION)
			{
				app.transitionState(StateMachine.ARRIVE_LOCATION_STATE);
			}
			else if (menuItem == MENUITEM_ARRIVED_AT_STOP)
            {
				StopItem selectedStop = appData.getSelectedStop();
                // Only RequirePickupComplete 2 blocks arrival; lower values let the driver arrive
                // before the pickup is done.
                if (ParameterSet.getInt(ParameterSet.RequirePickupComplete) == 2 && selectedStop != null && !selectedStop.isPickupCompleted(app))
                {
                    System.String errMsg = "The corresponding pickup stop has not been completed yet.  You cannot arrive at this stop until you complete the pickup stop.";
					app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Pickup not done", errMsg);
                }
                else
                {
					ArriveLocationHandler arriveHandler = new ArriveLocationHandler(app);
					arriveHandler.processArriveLocation(appData.iStopIndex, ApplicationData.ARRIVE_LOCATION_FROM_MENU_BUTTON, new com.almevan.compatibility.java.Date(), false, false);
				}
            }
            else if (menuItem == MENUITEM_CREATE_EVENT)
			{
				promptForEventFilter();
			}
			else if (menuItem == MENUITEM_SELF_ASSIGN)
			{
				app.transitionState(StateMachine.SELF_ASSIGN_STATE);
			}
			else if (menuItem == MENUITEM_QDISPATCH)
			{
			}
			else if (menuItem == MENUITEM_ADD_STOPS)
			{
				if (appData.checkArriveLocation(appData.getSelectedStop(), MENUITEM_ADD_STOPS))
				{
					app.transitionState(StateMachine.ADD_STOPS_STATE);
				}
			}
			else if (menuItem == MENUITEM_CLOSE_MANIFEST)
			{
				app.transitionState(StateMachine.CLOSE_MANIFEST_STATE);
			}
			else if (menuItem == MENUITEM_READY_TO_LEAVE)
			{
				// The arrive check is evaluated before the network test, so it runs even when
				// offline.
				if (appData.checkArriveLocation(appData.getSelectedStop(), MENUITEM_READY_TO_LEAVE) && HttpHandler.connectedToNetwork(app))
				{
					if (shouldShowConfirmationDialog())
					{
						ButtonListener yesButtonListener = delegate(System.Object data)
						{
							app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000003));
						};
						ButtonListener noButtonListener = app.getPlatform() == ApplicationData.WIN32 ? transitionToMenuState : null;
						app.showDialog(ApplicationData.DIALOG_READY_TO_LEAVE, null, "Alert Dispatch?", new ButtonSpec.Yes(yesButtonListener), new ButtonSpec.No(noButtonListener));
					}
					else
					{
						app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000003));
					}
				}
			}
			else if (menuItem == MENUITEM_REJECT_JOB)
			{
				if (HttpHandler.connectedToNetwork(app))
				{
					// On Android and iOS Yes rejects the job; on other platforms the job is
					// rejected immediately once online.
					if (shouldShowConfirmationDialog())
					{
						ButtonListener yesButtonListener = delegate(System.Object data)
						{
							processRejectJob();
						};
						ButtonListener noButtonListener = app.getPlatform() == ApplicationData.WIN32 ? transitionToMenuState : null;
						app.showDialog(ApplicationData.DIALOG_REJECT_JOB, null, "Reject Job?", new ButtonSpec.Yes(yesButtonListener), new ButtonSpec.No(noButtonListener));
					}
					else
					{
						processRejectJob();
					}
				}
			}
			else if (oMenuItem == MENUITEM_OPTIMIZE_MANIFEST)
			{
				// While an optimization is pending, choosing the entry again does nothing.
				if (!appData.bManifestOptimizationPending)
				{
					app.transitionState(StateMachine.HTTP_STATE, new com.almevan.compatibility.java.Integer(1000009));
				}
			}
			else if (oMenuItem == MENUITEM_GPS)
			{
				app.transitionState(StateMachine.GPS_INFO_STATE);
			}
			else if (menuItem == MENUITEM_SETTINGS)
			{
				app.transitionState(StateMachine.SETTINGS_STATE);
			}
			else if (menuItem == MENUITEM_ABOUT)
			{
				app.transitionState(StateMachine.ABOUT_STATE);
			}
			else if (menuItem == MENUITEM_HELP)
			{
				System.String msg = "For all support and training issues, please contact the courier company you are working for.  If they cannot resolve the problem for you, they will escalate it to the app developers.";
				app.showOkDialog(ApplicationData.DIALOG_HELP, null, msg);
			}
			else if (menuItem == MENUITEM_ENABLE_BARCODE)
			{
				// Only Win32 acts on this entry. A failure is printed and the choice still counts
				// as processed.
				if (app.getPlatform() == ApplicationData.WIN32)
				{
					try
					{
						app.getDevice().getBarcodeReader().enable();
					}
					catch (System.Exception e)
					{
						e.printStackTrace();
					}
				}
			}
			else if (menuItem == MENUITEM_DISABLE_BARCODE)
			{
				// Only Win32 acts on this entry. A failure is printed and the choice still counts
				// as processed.
				if (app.getPlatform() == ApplicationData.WIN32)
				{
					try
					{
						app.getDevice().getBarcodeReader().disable();
					}
					catch (System.Exception e)
					{
						e.printStackTrace();
					}
				}
			}
			else
			{
				bProcessedChoice = false;
			}
			
			// Runs after every branch except Quit, including the forced-logout branch and an
			// unrecognized entry.
			if (!(menuItem == MENUITEM_QUIT))
			{
				appData.ForceLogoutStart = EcUtil.currentTimeMillis();
			}
			
			return bProcessedChoice;
		}
	}
}
