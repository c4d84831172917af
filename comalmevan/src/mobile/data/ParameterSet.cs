/*
 * Keeps the driver app's settings as parameter sets, each a sorted list of numbered keys with
 * string values. Sets are read from persistent stores named "paramSet" plus their ID and cached in
 * a static table. getValue looks in the set's own keys first, then walks up through its parents to
 * set 0, and ends at getDefaultValue. Callers use getCurrent, which wraps the stored set in a
 * Constraints object that overrides some keys by platform, device and the driver or default set.
 * save writes server data and refreshes the cache; setCurrent and cleanCache prune it. Loading set
 * 0 also fills the shared piece, package, event type, hub, reason and priority tables.
 */
using System;
using Microsoft.VisualBasic;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
    /// <summary>
    /// Apart from cacheMode and the compiled regular expressions, an instance keeps the keys and
    /// values it parsed from its record for its whole life.
    /// </summary>
    public class ParameterSet
	{
		/// <summary>
		/// The set that get, getInt and getCurrent resolve. While it is INVALID_ID, getCurrent
		/// falls back to the default constraints, because loadParamSet refuses negative IDs.
		/// </summary>
		public static int currentParamSetID = int.MinValue;
		/// <summary>
		/// When this is valid, the driver's set is always cached as PERM_CACHED. Every Constraints
		/// reads its device-level values from it, and getParameterSet falls back to it.
		/// </summary>
		public static int driverParamSetID = int.MinValue;

		/// <summary>
		/// A set read with NO_CACHE is never put in the cache.
		/// </summary>
		public const int NO_CACHE = 0;
		/// <summary>
		/// TEMP_CACHED entries are removed by cleanCache unless they are on the kept inheritance
		/// chain.
		/// </summary>
		public const int TEMP_CACHED = 1;
		/// <summary>
		/// KEEP_CACHED is only a passing mark: cleanCache sets it on the chain it keeps and turns
		/// it back into TEMP_CACHED during the same sweep.
		/// </summary>
		public const int KEEP_CACHED = 2;
		/// <summary>
		/// PERM_CACHED entries outlive cleanCache. Only deleteAll, removeConstraintsFromCache (for
		/// negative IDs) or a NO_CACHE save drop them.
		/// </summary>
		public const int PERM_CACHED = 3;

		/// <summary>
		/// loadConfig gives this key to entries it cannot parse. It is int.MaxValue, so it sorts
		/// last and the key array stays ascending for the binary search.
		/// </summary>
		public const int INVALID_KEY = int.MaxValue;
		/// <summary>
		/// Marks both "no set" and "no parent". Set 0 keeps this as its parent, which ends every
		/// inheritance chain there.
		/// </summary>
		public const int INVALID_ID = int.MinValue;

		/// <summary>
		/// Key numbers. In set 0 the config field holds the values by position, so the value at
		/// index N belongs to key N. Other sets list explicit "key!value" pairs.
		/// </summary>
		public const int UseBarCode = 0;
		public const int UseGPS = 1;
		public const int GPSUpdateInterval = 2;
		public const int GPSSendInterval = 3;
		public const int GPSSendMode = 4;
		public const int UpdateMode = 5;
		public const int MenuCreateManifest = 6;
		public const int MenuMessages = 7;
		public const int MenuOutService = 8;
		public const int MenuInService = 9;
		public const int DisplayAmountCharged = 10;
		public const int DisplayDriverPay = 11;
		public const int DisplayAuth = 12;
		public const int MenuDefaults = 13;
		public const int MenuGPSData = 14;
		public const int ScanOnPromptMode = 15;
		public const int MenuPieces = 16;
		public const int StopComplete = 17;
		public const int StopWaitTime = 18;
		public const int MenuArriveLocation = 19;
		public const int MenuCloseManifest = 20;
		public const int Flash = 21;
		public const int MenuScanOff = 22;
		public const int MenuScanOn = 23;
		public const int PieceType = 24;
		public const int PackageType = 25;
        public const int DisplayJobStop = 26;
		public const int AutoAckPU = 27;
		public const int AutoAckDL = 28;
		public const int NewVersion = 29;
		public const int NewVersionURL = 30;
		public const int Key = 31;
		public const int Keyboard = 32;
		public const int StopView = 33;
		public const int MessagesPollInterval = 34;
		public const int StopConsolidation = 35;
		public const int MessagesTimeout = 36;
		public const int GPSChipsetInterval = 37;
		public const int GPSConnDelay = 38;
		public const int DisplayNotes = 39;
		public const int EditPodDateTime = 40;
		public const int EditPieces = 41;
		public const int EditWeight = 42;
		public const int Unsuspend = 43;
		public const int ChooseComplete = 44;
		public const int MenuCreateEvents = 45;
		public const int DisplayPieceTypePU = 46;
		public const int DisplayPieceTypeDL = 47;
		public const int DisplayPackageTypePU = 48;
		public const int DisplayPackageTypeDL = 49;
		public const int MenuDepartLocation = 50;
		public const int MenuStopDetail = 51;
		public const int OnDemandJobs = 52;
		public const int MenuSelfAssign = 53;
		public const int SelfAssignEvent = 54;
		public const int HttpTimeoutDefault = 55;
		public const int MenuNextStop = 56;
		public const int LoggingConfig = 57;
		public const int AutoGeneratePieces = 58;
		public const int StopConsolidationMinutes = 59;
		public const int RequireSign = 60;
		public const int ScanOffPromptMode = 61;
		public const int RequireShiptoMatch = 62;
		public const int DisplayContainerPickup = 63;
		public const int DisplayNotesDialog = 64;
		public const int AcceptRejectNewJobs = 65;
		public const int CreateEventsPickup = 66;
		public const int CreateEventsDelivery = 67;
		public const int MinSignalStrength = 68;
		public const int SigCaptureHeader = 69;
		public const int SigCaptureFooter = 70;
		public const int MenuAddStop = 71;
		public const int ShiptoMatchRegExp = 72;
		public const int MenuMaps = 73;
		public const int AutoSelectManifest = 74;
		public const int RequirePiecesCompletePickup = 75;
		public const int CreateEventMode = 76;
		public const int ClearStopAutoPodName = 77;
		public const int PieceFormatMatchRegExp = 78;
		public const int ReplaceSystemGeneratedPiece = 79;
		public const int PieceTypeGroupID = 80;
		public const int EventTypeGroupID = 81;
		public const int AutoSendEventInterval = 82;
		public const int CreateEventValidate = 83;
		public const int ShiptoMatchRegExpDL = 84;
		public const int GetManifestsMode = 85;
		public const int MatchContainer = 86;

		public const int ScanFromMenu = 87;
		public const int AdHocPickup = 88;
		public const int AdHocDelivery = 89;
		public const int ArriveLocationMatchRegExp = 90;
		public const int DepartLocationMatchRegExp = 91;
		public const int StopDetailInfoTabExtra = 92;
        public const int ArriveLocationSendEvent = 93;
        public const int ForceLogoutNoManifest = 94;
        public const int ForceLogoutNoStops = 95;
        public const int ForceLogoutWithStops = 96;
        public const int DisplayPhone = 97;
        public const int EarlyStopComplete = 98;
        public const int StopCompleteLocation = 99;
        public const int CreateEventJobsDefault = 100;
        public const int StopResequence = 101;
        public const int GpsEnabledMenuItems = 102;
        public const int PodPhotoSizeMultiplier = 103;
        public const int SigCaptureTabInfo = 104;
        public const int RequirePickupComplete = 105;
        public const int ChooseDelivery = 106;
        public const int ScanOnPieceQuantity = 107;
        public const int UseHTTPS = 108;
        public const int SetClock = 109;
        public const int GpsEnabledMenuItemsProximity = 110;
        public const int MenuArrivedAtStop = 111;
        public const int DisplayContainerDelivery = 112;
        public const int GpsEnabledMenuItemsAge = 113;
        public const int GpsEnabledMenuItemsOverridable = 114;
        public const int GpsEnabledMenuItemsEventAlways = 115;
        public const int EditCOD = 116;
        public const int ScanOffPieceQuantity = 117;
        public const int SupFormEventNote = 118;
        public const int NewContainerRegExp = 119;
        public const int ConsolidationShiptoOptions = 120;
        public const int ConsolidationNameRegExp = 121;
        public const int ConsolidationAddrRegExp = 122;
        public const int RequireContainerPickup = 123;
        public const int RequireContainerDelivery = 124;
        public const int BarcodeLengthMax = 125;
        public const int DisplayPieceAliasPickup = 126;
        public const int DisplayPieceAliasDelivery = 127;
        public const int StopConsolidationNameFlags = 128;
        public const int StopConsolidationAddrFlags = 129;
        public const int PodNames = 130;
        public const int StopDetailNotesTab = 131;
        public const int AddStopAutoReturnShipto = 132;
        public const int OrderPriorities = 133;
        public const int RequirePodPhoto = 134;
        public const int CodStop = 135;
        public const int PhotoForSign = 136;
        public const int SelfAssignReset = 137;
        public const int StopDetailInfoTabButtons = 138;
        public const int PushMessaging = 139;
        public const int MenuMissingPieces = 140;
        public const int CreateEventTypeDefault = 141;
        public const int CreateEventTypeReset = 142;
        public const int ClearStopAutoPodIfPieces = 143;
        public const int MenuAvailableJobs = 144;
        public const int RequirePiecesCompleteDelivery = 145;
        public const int DuplicatePiecesPickup = 146;
        public const int DuplicatePiecesDelivery = 147;
        public const int ScanDriverBadge = 148;
        public const int MenuQuickDispatch = 149;
        public const int SigCaptureTabDocs = 150;
        public const int StopRevertSortOrder = 151;
        public const int MenuStopsPieceCounts = 152;
        public const int AddPickupPieceToAllDeliveryStops = 153;
        public const int CreateEventSetContainerRef = 154;
        public const int SelfAssignSetContainerRef = 155;
        public const int DisplayPodScanButton = 156;
        public const int CamScannerDocType = 157;
        public const int UseStopLatLonInMaps = 158;
        public const int RequirePriorJobstopsCompleteDelivery = 159;
        public const int ConsolidationStopTypeOptions = 160;
        public const int MenuCreatePieces = 161;
        public const int CreateEventShowRoute = 162;
        public const int DetectFakeGPS = 163;
        public const int CreateEventShowManifest = 164;
        public const int CreateEventShowDriver = 165;
        public const int BarcodeStripControlChars = 166;
        public const int EditPodName = 167;
        public const int SelfAssignMatchRegExp = 168;
        public const int CreateEventMatchRegExp = 169;
        public const int NatsEndpoint = 170;
        public const int MenuOptimizeManifest = 171;
        // Keys no parameter set from the server carries yet, so they read the default "0": Quit
        // on Win32, the supplemental forms download after login, sending form info on demand,
        // taking the server time only while the clock flag is armed, and the stop list (1) in
        // place of the menu after the driver badge.
        public const int CONFIG_AllowWin32Quit = 172;
        public const int SUPPLEMENTAL_FORMS_ENABLED = 173;
        public const int SEND_SUPFORM_INFO_ON_DEMAND = 174;
        public const int PARAM_UPDATE_CLOCK = 175;
        public const int STARTUP_SCREEN = 176;

        // There's no real x-platform way to get this at runtime from the WM impl
        private const int numValidKeys = 177;

        // Values of StopView: the stop list formats StopListHandlerBase builds (FORMAT_0 to
        // FORMAT_7), named after their columns.
        public const int SLF_ST_SVC_DATE_TIME_ADDR = 0;
        public const int SLF_TIME_DESC_ADDR_ROOM_DATE = 1;
        public const int SLF_SVC_DATE_TIME_ROOM_ADDR = 2;
        public const int SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR = 3;
        public const int SLF_SEQ_ST_DATE_TIME_SVC_NAME_ADDR_ROOM_CITY = 4;
        public const int SLF_SEQ_ST_TIME_ADDR_ROOM_CITY_ZONE = 5;
        public const int SLF_SEQ_ST_TIME_ADDR_ROOM = 6;
        public const int SLF_SEQ_JOBID_ST_DATE_TIME_SVC_NAME_ADDR_ROOM = 7;

        // Values of MenuScanOn and MenuScanOff: when a stop offers its pickup or delivery scan.
        public const int PARAMETER_PICKUP_STOP_SCAN_ALWAYS = 0;
        public const int PARAMETER_PICKUP_STOP_SCAN_NEVER = 1;
        public const int PARAMETER_PICKUP_STOP_SCAN_ON_PICKUP_PIECES = 2;
        public const int PARAMETER_PICKUP_STOP_SCAN_ON_PICKUP_STOP = 3;
        public const int PARAMETER_DELIVERY_STOP_SCAN_ALWAYS = 0;
        public const int PARAMETER_DELIVERY_STOP_SCAN_NEVER = 1;
        public const int PARAMETER_DELIVERY_STOP_SCAN_ON_DELIVERY_PIECES = 2;
        public const int PARAMETER_DELIVERY_STOP_SCAN_ON_DELIVERY_STOP = 3;

        // Values of ScanOnPromptMode and ScanOffPromptMode (whose "-1" means the scan-on value);
        // 0 offers no scan at all.
        public const int PARAMETER_SET_PICKUP_SCAN_ON_SCAN_MATCH = 1;
        public const int PARAMETER_SET_PICKUP_SCAN_ON_CREATE_IF_NOT_ON = 2;
        public const int PARAMETER_SET_PICKUP_SCAN_ON_CREATE_ALWAYS = 3;
        public const int PARAMETER_SET_PICKUP_SCAN_ON_SUBSTITUTE_IF_NOT_ON = 4;
        public const int PARAMETER_SET_PICKUP_SCAN_ON_CREATE_ALWAYS_PLUS_SEPARATE_SCAN = 5;
        public const int PARAMETER_SET_PICKUP_SCAN_ON_NAME_MATCH_PLUS_CONFIRM_1 = 6;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_SCAN_MATCH = 1;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_IF_NOT_ON = 2;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_ALWAYS = 3;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_SUBSTITUTE_IF_NOT_ON = 4;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_CREATE_ALWAYS_PLUS_SEPARATE_SCAN = 5;
        public const int PARAMETER_SET_DELIVERY_SCAN_ON_NAME_MATCH_PLUS_CONFIRM_1 = 6;

        // Values of NewVersion.
        public const int PARAMETER_NEW_VERSION_AVAILABLE_ONDEMAND = 1;
        public const int PARAMETER_NEW_VERSION_AVAILABLE_AUTO_RELOAD = 2;

        // Values of DetectFakeGPS: any value above 0 refuses fake locations, and these two also
        // require GPS to be on.
        public const int PARAMETER_FORCE_LOCATIONS_ON_DRIVER_PROMPT = 1;
        public const int PARAMETER_FORCE_LOCATIONS_ON_ALERT = 2;

        // Values of CreateEventJobsDefault: whether "All Jobs" is preselected.
        public const int ALL_JOBS_PRELOAD_NO = 0;
        public const int ALL_JOBS_PRELOAD_YES = 1;


        /// <summary>
        /// Gives access to persistent stores, the platform and device queries, the wait cursor and
        /// app data. It must be assigned before any load, save or Constraints build.
        /// </summary>
        public static IApplication app;
		/// <summary>
		/// Stored sets are kept under their decimal ID. Constraints wrappers are kept under
		/// makeKey, the bitwise complement. For example, set 1117 is under "1117" and its wrapper
		/// under "-1118".
		/// </summary>
		private static Hashtable hParamSets = new Hashtable();
		/// <summary>
		/// Built with no parent, so keys outside its constraint list fall straight to
		/// getDefaultValue. It is the last fallback of getParameterSet.
		/// </summary>
		private static ParameterSet.Constraints defaultConstraints = new ParameterSet.Constraints();
		/// <summary>
		/// Holds two kinds of entries: single PieceTypeItems keyed by their ID, and group Vectors
		/// keyed "group"+ID. This is why readers check the type of what they get back.
		/// </summary>
		private static Hashtable hPieceType = new Hashtable();
		/// <summary>
		/// Like hPieceType: single EventTypeItems by eventTypeID, plus "group"+ID Vectors.
		/// </summary>
		private static Hashtable hEventType = new Hashtable();
		/// <summary>
		/// These vectors are shared by all sets. Loading set 0 refills them, and the getters create
		/// empty ones when they are absent.
		/// </summary>
		private static Vector vPackageType;
		private static Vector vHub;
		private static Vector vEventReason;
		private static Vector vOrderPriority;

		/// <summary>
		/// keys and values are parallel arrays. keys must stay ascending because getValue, setValue
		/// and getRegExp use binary search on them.
		/// </summary>
		protected int[] keys;
		protected string[] values;
		/// <summary>
		/// Compiled on first use by getRegExp and kept per instance. One field per pattern key.
		/// </summary>
		private IRegularExpression shiptoRegEx;
		private IRegularExpression shiptoRegExDL;
		private IRegularExpression pieceFormatRegEx;
		private IRegularExpression arriveLocationRegEx;
		private IRegularExpression departLocationRegEx;
		private IRegularExpression newContainerRegEx;
		private IRegularExpression selfAssignRegEx;
		private IRegularExpression createEventRegEx;
		/// <summary>
		/// For a Constraints this is the complement of the wrapped set's ID, which is always
		/// negative for IDs of zero or more.
		/// </summary>
		protected int paramSetID = INVALID_ID;
		protected int parentParamSetID = INVALID_ID;
		/// <summary>
		/// The fourth header field of the stored record. getVersion returns it and isModified
		/// compares it with the server.
		/// </summary>
		protected string version = "";
		protected int cacheMode = TEMP_CACHED;
		/// <summary>
		/// -1 means checkEvents has not run yet. After it runs, each flag holds 0 or 1.
		/// </summary>
		private int driverCreateableEvents = -1;
		private int lateReasonEvents = -1;
		private int sendMessageEvents = -1;
		/// <summary>
		/// Only the record of set 0 fills startZone and startZip; every other set keeps empty
		/// strings.
		/// </summary>
		private string startZone = "";
		private string startZip = "";

		/// <summary>
		/// Holds only the listed keys. Any other key misses the binary search and goes to
		/// getParent. parentParamSetID is the wrapped set, so the lookup continues into the stored
		/// chain.
		/// </summary>
		protected class Constraints : ParameterSet
		{
			/// <summary>
			/// Gives every constraint key its getDefaultValue, with no parent. This alone is what
			/// defaultConstraints holds.
			/// </summary>
			internal Constraints()
			{
			    paramSetID = int.MinValue;
			    cacheMode = NO_CACHE;

                // Must stay in ascending key order for the binary search. setValues also depends
                // on this order, because it reads UseGPS, GPSUpdateInterval and StopConsolidation
                // after they are computed earlier in the same loop.
                keys = new int[]{UseBarCode, UseGPS, GPSUpdateInterval, GPSSendInterval, GPSSendMode, UpdateMode, MenuMessages, DisplayDriverPay, Flash, NewVersion, NewVersionURL, Key, Keyboard, MessagesPollInterval, StopConsolidation, MessagesTimeout, GPSChipsetInterval, GPSConnDelay, Unsuspend, ChooseComplete, OnDemandJobs, HttpTimeoutDefault, LoggingConfig, ScanOffPromptMode, MinSignalStrength, ArriveLocationSendEvent, ForceLogoutNoManifest, ForceLogoutNoStops, ForceLogoutWithStops, StopCompleteLocation, StopResequence, UseHTTPS, SetClock, PushMessaging, SigCaptureTabDocs, NatsEndpoint};
			    int size = EcUtil.arrayLength(keys);
			    values = new string[size];
			    for (int i = 0; i < size; ++i)
			    {
			        values[i] = getDefaultValue(keys[i]);
			    }
			}

			// This constructor builds the constraints for the given parameter set
			internal Constraints(ParameterSet parent)
				: this()
			{
				// Runs after the default constructor, so keys and values already exist. It then
				// replaces each value with its constrained one.
				setValues(parent);
			}

			private void setValues(ParameterSet parent)
			{
				if (parent == null)
				{
					throw new IllegalArgumentException("parent is null");
				}
				// Taking the complement makes the ID the same number as the cache key from
				// makeKey, and makes it negative, which is how removeConstraintsFromCache finds
				// wrappers.
				paramSetID = ~parent.paramSetID;
				parentParamSetID = parent.paramSetID;
				// The wrapper takes the wrapped set's cache mode. A wrapper of set 0 or the driver
				// set is therefore PERM_CACHED, and cleanCache keeps it.
				this.cacheMode = parent.cacheMode;
				// One more level of fallback during initialization...
				ParameterSet ps = null;
				// ps is the device-level source: the driver set, loaded with its parents, or else
				// set 0 alone. When neither can be read it is null, and those keys keep their
				// defaults.
				if (driverParamSetID != INVALID_ID)
				{
					ps = loadParamSet(driverParamSetID, true, PERM_CACHED);
				}
				if (ps == null)
				{
					ps = loadParamSet(0, false, PERM_CACHED);
				}
				// Clean up values from X-platform configurations that can/should not
				// be set this way
				int size = EcUtil.arrayLength(keys);
				// Each key starts from its default before the switch. An exception is logged, and
				// that key keeps what it held when the exception was thrown, while later keys
				// still run.
				for (int i = 0; i < size; ++i)
				{
					string defaultValue = getDefaultValue(keys[i]);
					string sDefaultValue = defaultValue;
					values[i] = defaultValue;
					try
					{
						// Determine restrictiveness of constraints
						switch (keys[i])
						{
                            case UseBarCode:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case UseGPS:
                                // A device without GPS gets "0", whatever the stored sets say.
                                if (app.getDevice().hasGPS())
                                {
                                    if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                }
                                else
                                {
                                    values[i] = "0";
                                }
                                break;
                            case GPSUpdateInterval:
                                // The driver value, with 0 meaning the default 60, is raised to at
                                // least 30 and rounded to a multiple of 30. For example, 45
                                // becomes 60, 100 becomes 90 and 10 becomes 30.
                                if (ps != null) { defaultValue = ps.getValue(keys[i]); }
                                defaultValue = setIntervalValue(EcUtil.intValue(defaultValue),
                                                                EcUtil.intValue(sDefaultValue),
                                                                30, 30);
                                values[i] = defaultValue;
                                break;
                            case GPSSendInterval:
                                if (ps != null) { defaultValue = ps.getValue(keys[i]); }
                                // Both the resolution and the minimum are the update interval just
                                // computed. With an update interval of 60, a send value of 90
                                // becomes 120 and 30 becomes 60.
                                defaultValue = setIntervalValue(EcUtil.intValue(defaultValue),
                                                                EcUtil.intValue(sDefaultValue),
                                                                getIntValue(GPSUpdateInterval),
                                                                getIntValue(GPSUpdateInterval));
                                values[i] = defaultValue;
                                break;
                            case GPSSendMode:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case UpdateMode:
                                // UpdateMode comes from the wrapped set's own chain, not from the
                                // driver or default set.
                                values[i] = parent.getValue(keys[i]);
                                break;
                            case MenuMessages:
                            case DisplayDriverPay:
                            case Flash:
                            case NewVersion:
                            case NewVersionURL:
                            case Key:
                            case Keyboard:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case MessagesPollInterval:
                                if (ps != null) { defaultValue = ps.getValue(keys[i]); }
                                // Resolution 30 with no minimum, so 0 gives the default 30, 50
                                // rounds to 60, and 10 rounds to 0 and is then raised to 30.
                                defaultValue = setIntervalValue(EcUtil.intValue(defaultValue),
                                                                    EcUtil.intValue(sDefaultValue),
                                                                    30);
                                values[i] = defaultValue;
                                break;
                            case StopConsolidation:
                                // On-demand jobs are read from ps, because this wrapper's own
                                // OnDemandJobs key comes later in the loop. When they are on,
                                // consolidation is "0"; otherwise the wrapped set decides.
                                string sOnDemandJobs = ps != null ? ps.getValue(OnDemandJobs) : getDefaultValue(OnDemandJobs);
                                if (sOnDemandJobs.equals("1"))
                                {
                                    values[i] = "0";
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case MessagesTimeout:
                            case GPSChipsetInterval:
                            case GPSConnDelay:
                            case Unsuspend:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case ChooseComplete:
                                // StopConsolidation was already set earlier in this loop. When it
                                // is "0", ChooseComplete is forced to "0" as well.
                                if (getValue(StopConsolidation) == "0")
                                {
                                    values[i] = "0";
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case OnDemandJobs:
                                // MIDP always gets "0"; other platforms take the driver or default
                                // value.
                                if (app.getPlatform() == ApplicationData.MIDP)
                                {
                                    values[i] = "0";
                                }
                                else if (ps != null)
                                {
                                    values[i] = ps.getValue(keys[i]);
                                }
                                break;
                            case HttpTimeoutDefault:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case LoggingConfig:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case ScanOffPromptMode:
                                // "-1", which is also the default, means "use the scan-on mode".
                                // It is replaced by the wrapped set's ScanOnPromptMode.
                                if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                if (values[i].equals("-1"))
                                {
                                    values[i] = parent != null ? parent.getValue(ScanOnPromptMode) : getDefaultValue(ScanOnPromptMode);
                                }
                                break;
                            case MinSignalStrength:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case ArriveLocationSendEvent:
                                // Uses the UseGPS value already worked out above. No GPS forces
                                // this to "0".
                                if (getValue(UseGPS) == "0")
                                {
                                    values[i] = "0";
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case ForceLogoutNoManifest:
                            case ForceLogoutNoStops:
                            case ForceLogoutWithStops:
                                // The value comes from the driver or default set, and an empty one
                                // falls back to the default. Values of 0 or less, and ones that
                                // cannot be parsed, become "0". Positive values below the minimum
                                // are raised to it.
                                string sHttpTimeout = ps != null ? ps.getValue(keys[i]) : defaultValue;
                                //If sHttpTimeout is empty use the default value
                                if (EcUtil.isNullEmpty(sHttpTimeout))
                                {
                                    sHttpTimeout = sDefaultValue;
                                }
                                int httpTimeout = 0;
                                try {
                                    httpTimeout = EcUtil.intValue(sHttpTimeout);
                                } catch (Exception e) {
                                    ExceptionExtensions.printStackTrace(e);
                                    httpTimeout = 0;
                                }
                                // The minimum is 10080 for ForceLogoutWithStops and 240 for the
                                // other two. A stored 100 becomes "240", while 500 is kept as
                                // written.
                                int httpTimeoutMin = (keys[i] == ForceLogoutWithStops) ? 10080 : 240;
                                if (httpTimeout <= 0) {
                                    //if not defined, set default
                                    sHttpTimeout = "0";
                                }
                                else if (httpTimeout < httpTimeoutMin) {
                                    //if less than min, set min
                                    sHttpTimeout = EcUtil.valueOf(httpTimeoutMin);
                                }
                                values[i] = sHttpTimeout;
                                break;
                            case StopCompleteLocation:
                                if (getValue(UseGPS) == "0")
                                {
                                    values[i] = "0";
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case StopResequence:
                                // Only the two Windows platforms take the stored value; MIDP and
                                // any other platform get "0".
                                switch (app.getPlatform())
                                {
                                    case ApplicationData.WIN32:
                                    case ApplicationData.WINDOWS_MOBILE:
                                        if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                        break;
                                    case ApplicationData.MIDP:
                                    default:
                                        values[i] = "0";
                                        break;
                                }
                                break;
                            case UseHTTPS:
                                // Windows Mobile with OS major version 9 or higher, and Win32 with
                                // 28 or higher, are forced to "1". Everything else takes the
                                // wrapped set's value.
                                if (app.getPlatform() == ApplicationData.WINDOWS_MOBILE && (app.getDevice().getOSMajorVersion() >= 9))
                                {
                                    values[i] = "1";
                                }
                                else if (app.getPlatform() == ApplicationData.WIN32 && (app.getDevice().getOSMajorVersion() >= 28))
                                {
                                    values[i] = "1";
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case SetClock:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
                            case PushMessaging:
                                // On the Windows platforms, a positive value also stops any
                                // running messageHandler while the wrapper is being built. Other
                                // platforms get "0".
                                switch (app.getPlatform())
                                {
                                    case ApplicationData.WIN32:
                                    case ApplicationData.WINDOWS_MOBILE:
                                        if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                        try
                                        {
                                            int pushMessaging = EcUtil.intValue(values[i]);
                                            if (pushMessaging > 0)
                                            {
                                                ApplicationData appData = app.getData();
                                                if (appData.messageHandler != null)
                                                {
                                                    appData.messageHandler.stop();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionExtensions.printStackTrace(ex);
                                        }
                                        break;
                                    case ApplicationData.MIDP:
                                    default:
                                        values[i] = "0";
                                        break;
                                }
                                break;
                            case SigCaptureTabDocs:
                                // When the server version number is below this threshold, the
                                // value 2 is ORed into the wrapped set's flags. For example, 1
                                // becomes 3 and 2 stays 2. Otherwise the wrapped set's value is
                                // kept.
                                if (app.getData().ServerVersion < 1911140000L)
                                {
                                    try
                                    {
                                        int tabDocs = EcUtil.intValue(parent.getValue(keys[i]));
                                        values[i] = EcUtil.valueOf(tabDocs | 2);
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionExtensions.printStackTrace(ex);
                                    }
                                }
                                else if (parent != null)
                                {
                                    values[i] = parent.getValue(keys[i]);
                                }
                                break;
                            case NatsEndpoint:
                                // The wrapper always answers with an empty string for this key, so
                                // the value from getDefaultValue never reaches callers of the
                                // current set.
                                values[i] = "";
                                break;
                            case MenuCreateManifest:
                            case MenuOutService:
                            case MenuInService:
                            case DisplayAmountCharged:
                            case MenuScanOff:
                            case MenuScanOn:
                            case PieceType:
                            case PackageType:
                            case DisplayJobStop:
                            case AutoAckPU:
                            case AutoAckDL:
                            case StopView:
                            case MenuNextStop:
                            case DisplayPhone:
                            case EarlyStopComplete:
                            case CreateEventJobsDefault:
                            // Every key that has no case of its own takes the driver or default
                            // set's value. If there is neither, it keeps its default.
                            default:
                                if (ps != null) { values[i] = ps.getValue(keys[i]); }
                                break;
						}
					}
					catch (Exception e)
					{
						ExceptionExtensions.printStackTrace(e);
					}
				}
			}

            /// <summary>
            /// The overload with a minimum of 0.
            /// </summary>
            private string setIntervalValue(int currentValue, int defaultValue, int resolution)
            {
                return setIntervalValue(currentValue, defaultValue, resolution, 0);
            }
            /// <summary>
            /// Returns the value as a string. A current value of 0 takes the default. The value is
            /// raised to minValue, rounded to the nearest multiple of resolution (halves round up),
            /// and finally kept at no less than one resolution. For example, 75 with resolution 30
            /// gives 90.
            /// </summary>
            private string setIntervalValue(int currentValue, int defaultValue, int resolution, int minValue)
            {
                int val = currentValue;
                if (currentValue == 0)
                {
                    val = defaultValue; //defaults to device
                }
                if (val < minValue)
                {
                    val = minValue;
                }
                if (val % resolution != 0)
                {
                    Single fRes = (Single) resolution / 2;
                    val = ((int)(val + fRes) / resolution) * resolution;
                }
                if (val < resolution)
                {
                    val = resolution;
                }
                return Integer.toString(val);                
            }

            /// <summary>
            /// Maps 0 to "-1" and 1117 to "-1118". int.MinValue is left unchanged, so the invalid
            /// ID keeps a key of its own.
            /// </summary>
            public static string makeKey(int parentParamSetID)
			{
			    return Integer.toString(parentParamSetID == int.MinValue ? int.MinValue : ~parentParamSetID);
			}
		}

		// Private constructor to use the default parameter set
		private ParameterSet()
			: base()
		{
            // An empty set with no parent: every getValue on it returns getDefaultValue.
            paramSetID = INVALID_ID;
            parentParamSetID = INVALID_ID;
            keys = new int[0];
            values = new string[0];
            cacheMode = NO_CACHE;
		}

		// Private constructor to make parameter sets given data from persistent store.
		private ParameterSet(string[] paramSetData, int cacheMode)
			: base()
		{
			// The record is split on "~". Field 0 is "paramSet|ID|parent|version" and field 1 is
			// the config. For set 0 only: field 2 is zone|zip, 3 piece types, 4 package types, 6
			// event types, 7 hubs, 8 reasons, 9–10 groups, 11 priorities. With four fields or
			// fewer, nothing is parsed or cached.
			if (EcUtil.arrayLength(paramSetData) > 4)
			{
				string[] firstData = EcUtil.sSplit(paramSetData[0], "|");
				// Determine the type of the passed in data.
				if (!(firstData[0].equals("paramSet")))
				{
					throw new IllegalArgumentException("Not a param set: " + paramSetData[0]);
				}
				try
				{
                    // int.MinValue is rejected below even when it parses, because it is
                    // INVALID_ID.
                    paramSetID = Integer.parseInt(firstData[1]);
                }
				catch (NumberFormatException e)
				{
					ExceptionExtensions.printStackTrace(e);
					paramSetID = INVALID_ID;
					throw new IllegalArgumentException("Invalid param set ID: " + firstData[1]);
				}
				if (paramSetID == INVALID_ID)
				{
					throw new IllegalArgumentException("Invalid param set ID: " + firstData[1]);
				}
				// Only non-zero sets read a parent. Set 0 keeps INVALID_ID, which stops getParent
				// and the parent loading in loadParamSet.
				if (paramSetID != 0)
				{
					try
					{
						parentParamSetID = Integer.parseInt(firstData[2]);
					}
					catch (NumberFormatException e)
					{
						ExceptionExtensions.printStackTrace(e);
						parentParamSetID = INVALID_ID;
						throw new IllegalArgumentException("Invalid parent param set ID: " + firstData[2]);
					}
				}
				if (EcUtil.arrayLength(firstData) > 3)
				{
					version = firstData[3];
				}
				// Set 0 and the driver set always become PERM_CACHED, whatever mode the caller
				// passed.
				if ((paramSetID == 0) || (paramSetID == driverParamSetID))
				{
					// paramSetID == 0 has to be cached, all other cached param sets
					// are tied to the default param set
					this.cacheMode = PERM_CACHED;
				}
				else
				{
					this.cacheMode = cacheMode;
				}
				// Set 0's config is positional; all other sets use key!value pairs.
				loadConfig(EcUtil.sSplit(paramSetData[1], "|"), paramSetID == 0);
				if (paramSetID == 0)
				{
					firstData = EcUtil.sSplit(paramSetData[2], "|");
					if (EcUtil.arrayLength(firstData) > 1)
					{
						startZone = firstData[0];
						startZip = firstData[1];
					}
					if (!EcUtil.isNullEmpty(paramSetData[3]))
					{
						// Clearing removes both the single items and the old groups. The full list
						// is then stored again as "group0".
						hPieceType.clear();
						Vector vData = loadDataVector(PieceTypeItem.type, paramSetData[3]);
						hPieceType.put("group" + 0.ToString(), vData == null ? new Vector() : vData);
					}
					if (!EcUtil.isNullEmpty(paramSetData[4]))
					{
						if (vPackageType != null)
						{
							vPackageType.removeAllElements();
						}
						// The old vector is emptied before it is replaced, so holders of the old
						// reference see it empty.
						vPackageType = loadDataVector(PackageTypeItem.type, paramSetData[4]);
					}
					// Event types and hubs are read only when the record has more than seven
					// fields.
					if (EcUtil.arrayLength(paramSetData) > 7)
					{
						if (!EcUtil.isNullEmpty(paramSetData[6]))
						{
					  		hEventType.clear();
							Vector v = loadDataVector(EventTypeItem.type, paramSetData[6]);
							hEventType.put("group" + 0.ToString(), v == null ? new Vector() : v);
						}
						if (!EcUtil.isNullEmpty(paramSetData[7]))
						{
							if (vHub != null)
							{
								vHub.removeAllElements();
							}
							vHub = loadDataVector(HubItem.type, paramSetData[7]);
						}
					}
					if ((EcUtil.arrayLength(paramSetData) > 8) && !EcUtil.isNullEmpty(paramSetData[8]))
					{
						if (vEventReason != null)
						{
							vEventReason.removeAllElements();
						}
						vEventReason = loadDataVector(EventReason.type, paramSetData[8]);
					}
					if (EcUtil.arrayLength(paramSetData) > 10)
					{
						// The groups name item IDs that loadDataVector has just put into the two
						// tables. This step must therefore come after the piece and event types
						// are loaded, and runs only with more than ten fields.
						loadGroup(hPieceType, paramSetData[9]);
						loadGroup(hEventType, paramSetData[10]);
					}
					if ((EcUtil.arrayLength(paramSetData) > 11) && !EcUtil.isNullEmpty(paramSetData[11]))
					{
						if (vOrderPriority != null)
							vOrderPriority.removeAllElements();
						vOrderPriority = loadDataVector(OrderPriorityItem.type, paramSetData[11]);
					}
				}
				// This tests the argument, not the field. A set read with NO_CACHE is not cached
				// even after set 0 or the driver set has forced its field to PERM_CACHED. A cached
				// set replaces any older object under the same ID.
				if (cacheMode != NO_CACHE)
				{
					hParamSets.put(Integer.toString(paramSetID), this); 
				}
			}
		}

		// Load a new parameter set from the persistent store, and return it, 
		// null if the param set does not exist
		private static ParameterSet loadParamSet(int paramSetID)
		{
			// Loads the parents as well, with TEMP_CACHED.
			return loadParamSet(paramSetID, true);
		}
		private static ParameterSet loadParamSet(int paramSetID, bool bLoadParent)
		{
			return loadParamSet(paramSetID, bLoadParent, TEMP_CACHED);
		}
		/// <summary>
		/// Returns null for negative IDs, which covers INVALID_ID and constraint IDs. It first
		/// tries the cache under the decimal ID, then the store. A bad header or an ID that does
		/// not match is logged and gives null.
		/// </summary>
		private static ParameterSet loadParamSet(int paramSetID, bool bLoadParent, int cacheMode)
		{
			ParameterSet ret = null;
			if (paramSetID >= 0)
			{
				ret = (ParameterSet)hParamSets.get(Integer.toString(paramSetID));
				if (ret == null)
				{
					// The finally block below always turns the wait cursor off again and closes
					// the store.
					app.setWaitCursor(true);
					IPersistenceStore store = null;
					try
					{
						string storeName = "paramSet" + Integer.toString(paramSetID);
						store = app.openPersistenceStore(storeName, ApplicationData.PERSISTENCE_STORE_READ, false);
						string ps = store.readStringRecord(null, "");
						if ((ps != null) && (ps.length() > 0))
						{
							// A number of scenarios can cause the param ser store to actualy contain
							// data for a param set with a different paramSetID. For example, consider
							// the following scenario:
							//     1.) Client connects to the server for the first time ever, current
							//         driver is 1117, driver 1117 inherits from 991
							//     2.) Client will load param sets 1117, 991, and 0
							//     3.) New profile is applied, current driver is changed to 1118 and 
							//         driver settings in 1118's param set are overridden to inherit from 991
							//     4.) Client connects to the server and will find that the parameters are not modified
							//     5.) The previous current driver's param set (1117) is deleted up the
							//         inheritance chain up to 0
							//     6.) The new current driver's param set (1118) is loaded, and the parameter that
							//         indicates its parent param set ID is 991
							//     7.) almeVanCore can't find the server date stamp for parameter set 1118
							//         and, I think, lets it take a chill pill
							//     8.) almeVanMobile sends upload required parameter sets to the server
							//          w/html parameter IDPARAMSET=1118&IDDEPRECATEDPARAMSET=1117-991-0&
							//          IDSERVERPARAMVERSION=91939827149
							//     9.) almeVanCore sets the server date stamp for parameter set 1117, 
							//         but *not* for 1117-991-0 or 1118
							//    10.) When almeVanMobile accumulates data for the 1118, the server date stamp
							//         for 1118 is still missing, and thinks the client has changed the settings
							//		   and forces an upload again, and the whole mess steam rolls downhill
							//
							// The solution is for any code that iterates over persistent stores always check the
							// paramSetID and force adjust if necessary
							string[] data = EcUtil.sSplit(ps, "~");
							// A first field other than "paramSet", a missing ID or a mismatched ID
							// is only logged, and ret stays null.
							string[] firstData = EcUtil.sSplit(data[0], "|");
							if (!(firstData[0].equals("paramSet")))
							{
								EcUtil.println("loadParamSet(): Not a param set: " + data[0]);
							}
							else if (EcUtil.arrayLength(firstData) < 2)
							{
								EcUtil.println("loadParamSet(): No param set ID specified: " + data[0]);
							}
							else if (Integer.parseInt(firstData[1]) != paramSetID)
							{
								EcUtil.println("loadParamSet(): Param set ID mismatch: requested: " + paramSetID + 
										", ID in store " + storeName + ": " + firstData[1]);
							}
							else
							{
								ret = new ParameterSet(data, cacheMode);
							}
						}
					}
					catch (Exception e)
					{
						ExceptionExtensions.printStackTrace(e);
						ret = null;
					}
					finally
					{
					  	if (store != null)
					  	{   
						  	store.close();
						}
						app.setWaitCursor(false);
					}
				}
				// Loading each parent in turn warms the cache up to set 0. If any ancestor cannot
				// be loaded, this set is reported as null too. This check also runs for sets found
				// in the cache.
				if ((ret != null) && bLoadParent & !(paramSetID == 0))
				{
					// Iterate, so recursive caching effects work
					if (loadParamSet(ret.parentParamSetID, bLoadParent, cacheMode) == null)
					{
						// This should never happen
						ret = null;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// The default set reads ["1","0","60"] as keys 0, 1, 2. Another set reads ["5!1","12!0"]
		/// as keys 5 and 12. When an entry fails in a non-default set, it and every entry after it
		/// become INVALID_KEY/"0": for "3!a","7!b","5!c" the keys are 3, 7 and int.MaxValue.
		/// </summary>
		private void loadConfig(string[] data, bool bIsDefaultParamSet)
		{
			int len = EcUtil.arrayLength(data);
			keys = new int[len];
			values = new string[len];
			bool bBreak = false;
			int lastKey = -1;
			for (int i = 0; i < len; i++)
			{
				int key = INVALID_KEY;
				string value = "0";
				try
				{
					if (bIsDefaultParamSet)
					{
						key = i;
						value = data[i];
					}
					else if (!bBreak)
					{
						string[] kv = EcUtil.sSplit(data[i], "!");
						key = Integer.parseInt(kv[0]);
						value = kv[1];
						// Duplicate keys fail this check too, because every key must be greater
						// than the one before it.
						if (key <= lastKey)
						{
							throw new IllegalArgumentException("Keys are not in ascending order: key=" + key + ", lastKey=" + 
									lastKey);
						}
					}
				}
				catch (Exception e)
				{
					ExceptionExtensions.printStackTrace(e);
					EcUtil.println("ParameterSet.loadConfig(): Error setting value for param set \"" + paramSetID +
							"\": data[" + i + "]=\"" + data[i] + "\"");
					// In the default set the key is the position, so only the value falls back to
					// the default.
					if (bIsDefaultParamSet)
					{
						value = getDefaultValue(key);
					}
					else
					{
						bBreak = true;
						key = INVALID_KEY;
						value = "0";
						EcUtil.println("ParameterSet.loadConfig(): Aborting remaining " + (len - i) + " keys");
					}
				}
				keys[i] = key;
                values[i] = value;
				lastKey = key;
			}
		}

		/// <summary>
		/// Does not load further parents. For set 0 the parent is INVALID_ID, so the result is
		/// null.
		/// </summary>
		private ParameterSet getParent()
		{
			return loadParamSet(parentParamSetID, false);
		}

		// Make the param set inheritance chain as a Vector of Integers.
		//   Vectors are used instead of arrays to avoid casting pitfuls in almeVanCore
		public static Vector getInheritanceChain(int paramSetID)
		{
			return getInheritanceChain(paramSetID, (Vector)null);
		}
		private static Vector getInheritanceChain(int paramSetID, Vector vInheritChain)
		{
			if (vInheritChain == null)
			{
				vInheritChain = new Vector();
			}
			vInheritChain.addElement(new Integer(paramSetID));
			if (paramSetID != 0)
			{
				// NO_CACHE only avoids adding new entries; a set already cached is still returned.
				// If a set or any of its ancestors cannot be loaded, the chain ends with that
				// set's ID.
				ParameterSet ps = loadParamSet(paramSetID, true, NO_CACHE);
				if (ps != null)
				{
					getInheritanceChain(ps.parentParamSetID, vInheritChain);
				}
			}
			return vInheritChain;
		}

		// Make a new parameter set from protocol data, save it, and cache it
		public static int save(string data)
		{
			return save(data, TEMP_CACHED);
		}
		/// <summary>
		/// Checks the header and writes the whole raw string to the store "paramSet"+ID. A write
		/// failure is only logged, and the ID is still returned. The cache is then updated by mode.
		/// A constructed ParameterSet puts itself into hParamSets, which is why its result is
		/// discarded here.
		/// </summary>
		public static int save(string data, int cacheMode)
		{
			int ret = INVALID_ID;
			string[] sdata = EcUtil.sSplit(data, "~");
			string[] firstData = EcUtil.sSplit(sdata[0], "|");
			// Determine the type of the passed in data.
			if (!(firstData[0].equals("paramSet")))
			{
				throw new IllegalArgumentException("Not a param set: " + sdata[0]);
			}
			if (EcUtil.arrayLength(firstData) < 2)
			{
				throw new IllegalArgumentException("No param set ID specified: " + sdata[0]);
			}
			try
			{
				ret = Integer.parseInt(firstData[1]);
			}
			catch (NumberFormatException e)
			{
				ExceptionExtensions.printStackTrace(e);
				throw new IllegalArgumentException("Param set ID not a number: " + sdata[0]);
			}
			IPersistenceStore store = null;
			try
			{
				string storeName = "paramSet" + Integer.toString(ret);
				store = app.openPersistenceStore(storeName, ApplicationData.PERSISTENCE_STORE_WRITE, false);
				store.writeStringRecord(null, data);
			}
			catch (Exception e)
			{
				ExceptionExtensions.printStackTrace(e);
			}
			finally
			{
			  	if (store != null)
			  	{   
				  	store.close();
				}
			}
			switch (cacheMode)
			{
				// NO_CACHE drops both the stored set and its Constraints wrapper, so the next
				// lookup reads the store again.
				case NO_CACHE:
					string key = ParameterSet.Constraints.makeKey(ret);
					if (hParamSets.containsKey(key))
					{
						hParamSets.remove(key);
					}
				    key = Integer.toString(ret);
					if (hParamSets.containsKey(key))
					{
						hParamSets.remove(key);
					}
					break;
				case PERM_CACHED:
					new ParameterSet(sdata, PERM_CACHED);
					break;
				default:
					// Set 0 and the driver set are always parsed again. Any other set is refreshed
					// only if it is already cached, and keeps its current mode.
					if ((ret == 0) || (ret == driverParamSetID))
					{
						new ParameterSet(sdata, PERM_CACHED);
					}
					else
					{
						ParameterSet ps = (ParameterSet)hParamSets.get(Integer.toString(ret));
						if (ps != null)
						{
							new ParameterSet(sdata, ps.cacheMode);
						}
					}
					break;
			}
			return ret;
		}

		// Return a vector of persistent param set ID's
		public static Vector getAllSavedIDs()
		{
            // Returns the store names with the prefix removed, as strings rather than numbers; for
            // example "paramSet991" gives "991".
            string[] names = app.listPersistenceStoreNames("paramSet");
            int count = EcUtil.arrayLength(names);
            Vector ret = new Vector(count);
            int prefixLen = "paramSet".length();
			for (int i = 0; i < count; ++i)
			{
				string normalizedName = names[i].substring(prefixLen);
				ret.addElement(normalizedName);
			}
			return ret;
		}

		// Return the version specified with the param set in the persistent store
		public static string getVersion(int paramSetID)
		{
			// A cached set answers from memory. Otherwise the store header is read. The result is
			// "missing" when the store cannot be read, the header is invalid or does not match, or
			// the header has no version field.
			string ret = "missing";
			ParameterSet ps = (ParameterSet)hParamSets.get(Integer.toString(paramSetID));
			if (ps != null)
			{
				ret = ps.version;
			}
			else
			{
				app.setWaitCursor(true);
				IPersistenceStore store = null;
				try
				{
					string storeName = "paramSet" + Integer.toString(paramSetID);
					store = app.openPersistenceStore(storeName, ApplicationData.PERSISTENCE_STORE_READ, false);
					string sps = store.readStringRecord(null, "");
					if ((sps != null) && (sps.length() > 0))
					{
						string[] data = EcUtil.sSplit(sps, "~");
						string[] firstData = EcUtil.sSplit(data[0], "|");
						if (!(firstData[0].equals("paramSet")))
						{
							EcUtil.println("getVersion(): Not a param set: " + data[0]);
						}
						else if (EcUtil.arrayLength(firstData) < 2)
						{
							EcUtil.println("getVersion(): No param set ID specified: " + data[0]);
						}
						else if (Integer.parseInt(firstData[1]) != paramSetID)
						{
							EcUtil.println("getVersion(): Param set ID mismatch: requested: " + paramSetID + 
									", ID in store " + storeName + ": " + firstData[1]);
						}
						else if (EcUtil.arrayLength(firstData) > 3)
						{
							ret = firstData[3];
						}
					}
				}
				catch (Exception e)
				{
					ExceptionExtensions.printStackTrace(e);
				}
				finally
				{
				  	if (store != null)
				  	{   
					  	store.close();
					}
					app.setWaitCursor(false);
				}
			}
			return ret;
		}

		// Return true if the server (version) and local (persistent store) params sets are different.
		public static bool isModified(int paramSetID, string serverVersion)
		{
		   string clientVersion = getVersion(paramSetID);
		   // Both sides are trimmed. A local "missing" therefore counts as modified unless the
		   // server sends the same text.
		   return !(clientVersion.trim().equals(serverVersion.trim()));
		}

		// Remove cached param sets
		public static void cleanCache()
		{
			// With INVALID_ID there is no chain to keep, so every entry that is not PERM_CACHED is
			// removed.
			cleanCache(INVALID_ID);
		}
		public static void cleanCache(int keepCachedID)
		{
			// Starts at the wrapper when it is cached, otherwise at the set itself. A wrapper's
			// parent is the wrapped set, so the walk then follows the stored chain.
			object key = ParameterSet.Constraints.makeKey(keepCachedID);
			if (hParamSets.get(key) == null)
			{
				key = Integer.toString(keepCachedID);
			}
			int setID = keepCachedID;
			while (setID != INVALID_ID)
			{
				ParameterSet ps = (ParameterSet)hParamSets.get(key);
				if (ps == null)
				{
					setID = INVALID_ID;
				}
				else
				{
					// For the chain 1118→991→0, entries "-1119", "1118" and "991" are marked
					// KEEP_CACHED. Set 0 is already permanent.
					if (ps.cacheMode != PERM_CACHED)
					{
						ps.cacheMode = KEEP_CACHED;
					}
					setID = ps.parentParamSetID;
					key = Integer.toString(setID);
				}
			}
			// Keys are collected first and removed after the enumeration, so the table is never
			// changed while it is being walked.
			Vector vrm = new Vector(hParamSets.size());
			Enumeration e = hParamSets.keys();
			while (e.hasMoreElements())
			{
				key = e.nextElement();
				ParameterSet ps = (ParameterSet)hParamSets.get(key);
				if (ps == null)
				{
					vrm.addElement(key);
				}
				else if (ps.cacheMode == KEEP_CACHED)
				{
					ps.cacheMode = TEMP_CACHED;
				}
				else if (ps.cacheMode != PERM_CACHED)
				{
					vrm.addElement(key);
				}
			}
			for (int i = 0; i < vrm.size(); i++)
			{
				hParamSets.remove(vrm.elementAt(i));
			}
		}
		
		//Remove constraints parameter sets from cache.
		public static void removeConstraintsFromCache()
		{
			// Removes every entry with a negative ID, which means every Constraints wrapper,
			// whatever its cache mode. The next getParameterSet builds the wrappers again from
			// current data.
			Vector vrm = new Vector(hParamSets.size());
			Enumeration e = hParamSets.keys();
			while (e.hasMoreElements())
			{
				object key = e.nextElement();
				ParameterSet ps = (ParameterSet)hParamSets.get(key);
				if ((ps == null) || (ps.paramSetID < 0))
				{
					vrm.addElement(key);
				}
			}
			for (int i = 0; i < vrm.size(); i++)
			{
				hParamSets.remove(vrm.elementAt(i));
			}
		}

		// Cleanup and remove all param sets
		public static void deleteAll()
		{
            // Deletes every store the prefix lookup lists and then empties the cache. The shared
            // piece, package, event, hub, reason and priority tables are left as they are.
            string[] psnames = app.listPersistenceStoreNames("paramSet");
            for (int i = 0, n = EcUtil.arrayLength(psnames); i < n; ++i)
            {
                app.deletePersistenceStore(psnames[i]);
            }
            hParamSets.clear();
		}

		/// <summary>
		/// The value any key has when no set in the chain holds it, and the starting value of every
		/// constraint key. Keys not listed here default to "0".
		/// </summary>
		private static string getDefaultValue(int key)
		{
			string ret = "0";
			switch (key) {
                case GPSUpdateInterval:
                    ret = "60";
                    break;
                case GPSSendInterval:
                    ret = "60";
                    break;
                case NewVersionURL:
                    ret = "";
                    break;
                case MessagesPollInterval:
                    ret = "30";
                    break;
                case StopConsolidation:
                    ret = "1";
                    break;
                case MessagesTimeout:
                    ret = "30";
                    break;
                case GPSChipsetInterval:
                    ret = "5";
                    break;
                case Unsuspend:
                    ret = "1";
                    break;
                case DisplayPieceTypePU:
                    ret = "1";
                    break;
                case DisplayPieceTypeDL:
                    ret = "1";
                    break;
                case DisplayPackageTypePU:
                    ret = "1";
                    break;
                case DisplayPackageTypeDL:
                    ret = "1";
                    break;
                case HttpTimeoutDefault:
                    ret = "120";
                    break;
                case ScanOffPromptMode:
                    ret = "-1";
                    break;
                case MinSignalStrength:
                    ret = "10";
                    break;
                case SigCaptureHeader:
                    ret = "Received by: ";
                    break;
                case SigCaptureFooter:
                    ret = "";
                    break;
                case ShiptoMatchRegExp:
                    ret = "";
                    break;
                case MenuMaps:
                    ret = "2";
                    break;
                case ClearStopAutoPodName:
                    ret = "";
                    break;
                case PieceFormatMatchRegExp:
                    ret = "";
                    break;
                case ShiptoMatchRegExpDL:
                    ret = "";
                    break;
                case MatchContainer:
                    ret = "1";
                    break;
                case ArriveLocationMatchRegExp:
                    ret = "";
                    break;
                case DepartLocationMatchRegExp:
                    ret = "";
                    break;
                case DisplayPhone:
                    ret = "1";
                    break;
                case EarlyStopComplete:
                    ret = "1";
                    break;
                case PodPhotoSizeMultiplier:
                    ret = "1";
                    break;
                case UseHTTPS:
                    ret = "1";
                    break;
                case SetClock:
                    ret = "1";
                    break;
                case GpsEnabledMenuItemsProximity:
                    ret = "100";
                    break;
                case GpsEnabledMenuItemsAge:
                    ret = "180";
                    break;
                case NewContainerRegExp:
                    ret = "";
                    break;
                case ConsolidationNameRegExp:
                    ret = "";
                    break;
                case ConsolidationAddrRegExp:
                    ret = "";
                    break;
                case StopConsolidationNameFlags:
                case StopConsolidationAddrFlags:
                    ret = "1";
                    break;
                case PodNames:
                    ret = "";
                    break;
                case AddStopAutoReturnShipto:
                    ret = "";
                    break;
                case OrderPriorities:
                    ret = "";
                    break;
                case CodStop:
                    ret = "999";
                    break;
                case SelfAssignReset:
                    ret = "1";
                    break;
                case StopDetailInfoTabButtons:
                    ret = "3";
                    break;
                case ClearStopAutoPodIfPieces:
                    ret = "1";
                    break;
                case BarcodeStripControlChars:
                    ret = "1";
                    break;
                case EditPodName:
                    ret = "1";
                    break;
                case SelfAssignMatchRegExp:
                case CreateEventMatchRegExp:
                    ret = "";
                    break;
                case NatsEndpoint:
                    ret="nats://messaging.example:4222";
                    break;
            }
			return ret;
		}

		public int getID()
		{
			return paramSetID;
		}

		// Return a value from the current param set (Static), or the provided parameter set
		public static string get(int key)
		{
			// Always goes through the current Constraints wrapper, so platform and device
			// overrides apply.
			return getCurrent().getValue(key);
		}

		// Return an int value from the current param set (Static), or the provided parameter set
		public static int getInt(int key)
		{
			return getCurrent().getIntValue(key);
		}
		/// <summary>
		/// A value that cannot be parsed falls back to the parsed default, and then to 0. A
		/// non-numeric default such as SigCaptureHeader's text therefore yields 0.
		/// </summary>
		public int getIntValue(int key)
		{
			int i = 0;
			try
			{
				i = Integer.parseInt(getValue(key));
			}
			catch (NumberFormatException e)
			{
				ExceptionExtensions.printStackTrace(e);
				try
				{
					i = Integer.parseInt(getDefaultValue(key));
				}
				catch (NumberFormatException e2)
				{
					ExceptionExtensions.printStackTrace(e2);
					i = 0;
				}
			}
			return i;
		}

		// Member functions
		public string getValue(int key)
		{
			// The default is computed first and is only replaced by a hit. A miss walks up the
			// parents. For example, PieceTypeGroupID on the current wrapper misses there, misses
			// in 1118 and 991, and is found at index 80 in set 0.
			string ret = getDefaultValue(key);
			int idx = EcUtil.binarySearch(keys, 0, EcUtil.arrayLength(keys), key);
			if (idx >= 0)
			{
				ret = values[idx];
			}
			else
			{
				ParameterSet ps = getParent();
				if (ps != null)
				{
					ret = ps.getValue(key);
				}
			}
			return ret;
		}

		// Member function
		private void setValue(int key, string value)
		{
			// Only overwrites keys the set already holds; any other key is ignored without notice.
			int idx = EcUtil.binarySearch(keys, 0, EcUtil.arrayLength(keys), key);
			if (idx >= 0)
			{
				values[idx] = value;
			}
		}

		public static ParameterSet getParameterSet(int paramSetID)
		{
			return getParameterSet(paramSetID, false);
		}
		/// <summary>
		/// Returns the cached wrapper, or else loads the set with its parents and caches a new
		/// wrapper. With fallback, INVALID_ID and 0 give defaultConstraints, the driver set gives
		/// set 0's wrapper, and any other set gives the driver's. Without fallback, an unreadable
		/// set gives null.
		/// </summary>
		public static ParameterSet getParameterSet(int paramSetID, bool bFallback)
		{
			string cacheKey = ParameterSet.Constraints.makeKey(paramSetID);
			ParameterSet.Constraints ret = (ParameterSet.Constraints)hParamSets.get(cacheKey);
			if (ret == null)
			{
				ParameterSet ps = loadParamSet(paramSetID, true, TEMP_CACHED);
				if (ps != null)
				{
					ret = new ParameterSet.Constraints(ps);
					hParamSets.put(cacheKey, ret);
				}
				else if (bFallback)
				{
					if (paramSetID == INVALID_ID)
					{
						ret = defaultConstraints;
					}
					else if (paramSetID == 0)
					{
						ret = defaultConstraints;
					}
					else if (paramSetID == driverParamSetID)
					{
						ret = (ParameterSet.Constraints)getParameterSet(0, bFallback);
					}
					else
					{
						ret = (ParameterSet.Constraints)getParameterSet(driverParamSetID, bFallback);
					}
					// Fallback results are not cached under the requested ID, so the next call
					// tries the store again.
					if (ret == null)
					{
						ret = defaultConstraints;
					}
				}
			}
			return ret;
		}

		public static ParameterSet getCurrent()
		{
			// Never returns null, because every fallback path ends at defaultConstraints.
			return getParameterSet(currentParamSetID, true);
		}

		public static void setCurrent(int paramSetID)
		{
			// The new set is loaded and wrapped before it becomes current. The cache is cleaned
			// only when the set being left is neither 0 nor the driver set, since those two are
			// permanently cached. The new set's chain is kept.
			if (currentParamSetID != paramSetID)
			{
				getParameterSet(paramSetID);
				bool bCleanCache = ((currentParamSetID != 0) && !(currentParamSetID == driverParamSetID));
				currentParamSetID = paramSetID;
				if (app.getData().bDebug)
				{
					app.showToast(app.getCurrentState(), "Active param set ID = " + currentParamSetID);
				}
				if (bCleanCache)
				{
					cleanCache(paramSetID);
				}
			}
		}

		public static PieceTypeItem getPieceType(string pieceTypeID)
		{
			// Returns null when the ID is absent, or when it names a group Vector instead of an
			// item.
			object t = hPieceType.get(pieceTypeID);
			if ((t != null) && !EcUtil.isInstanceOf(PieceTypeItem.type, t))
			{
				t = null;
			}
			if (t != null)
			{
				return (PieceTypeItem)t;
			}
			else
			{
				return null;
			}
		}

		// Return the applicable piece types for the current param set.
		public Vector getPieceTypes()
		{
			// The group for the parameter set is given by param PIECETYPEGROUPID
			int groupID = getInt(PieceTypeGroupID);
			return getPieceTypes(groupID, true);
		}
		public static Vector getPieceTypes(int groupID)
		{
			return getPieceTypes(groupID, true);
		}
		/// <summary>
		/// With fallback, the order is the requested group, then the current set's group, then
		/// "group0", then an empty Vector. For example, if group 5 is absent and the current group
		/// "3" exists, group 3 is returned. Without fallback the result is null when the group is
		/// absent.
		/// </summary>
		public static Vector getPieceTypes(int groupID, bool bFallback)
		{
			string sGroupID = EcUtil.valueOf(groupID);
			object t = hPieceType.get("group" + sGroupID);
			if (bFallback)
			{
				if ((t == null) || !EcUtil.isInstanceOf(Types.Vector_t, t))
				{
					string gid = get(PieceTypeGroupID);
					if (!EcUtil.isNullEmpty(gid) && !gid.equals(sGroupID))
					{
						t = hPieceType.get("group" + gid);
					}
					if ((t == null) || !EcUtil.isInstanceOf(Types.Vector_t, t))
					{
						t = hPieceType.get("group0");
					}
					if ((t == null) || !EcUtil.isInstanceOf(Types.Vector_t, t))
					{
						t = new Vector();					
					}
				}
			}
			else if ((t != null) && !EcUtil.isInstanceOf(Types.Vector_t, t))
			{
				t = null;
			}
			if (t != null)
			{
				return (Vector)t;
			}
			else
			{
				return null;
			}
		}

		// Return the applicable package types for the current param set.
		public Vector getPackageTypes()
		{
			// A single vector shared by all sets. It is created empty if set 0 brought no package
			// types.
			if (vPackageType == null)
			{
				vPackageType = new Vector();
			}
			return vPackageType;
		}

		/// <summary>
		/// Linear search; a null or empty ID, or an unknown one, gives null.
		/// </summary>
		public PackageTypeItem getPackageType(string packageTypeID)
		{
			PackageTypeItem ret = null;
			if (!EcUtil.isNullEmpty(packageTypeID))
			{
				Vector v = getPackageTypes();
				for (int i = 0; i < v.size(); i++)
				{
					PackageTypeItem prm = (PackageTypeItem)v.elementAt(i);
					if (packageTypeID.equals(prm.PackageTypeID))
					{
						ret = prm;
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Equal values are returned unchanged. Otherwise 1 wins, then 0, then the pickup value.
		/// For example, (1,2) gives 1, (0,2) gives 0 and (2,3) gives 2. Both values come from the
		/// current set.
		/// </summary>
		public int getRequirePiecesCompleteBoth()
		{
			int ret = 1;
			int reqPU = getInt(ParameterSet.RequirePiecesCompletePickup);
			int reqDL = getInt(ParameterSet.RequirePiecesCompleteDelivery);
			if (reqPU == reqDL)
			{
				ret = reqPU;
			}
			else if ((reqPU == 1) || (reqDL == 1))
			{
				ret = 1;
			}
			else if ((reqPU == 0) || (reqDL == 0))
			{
				ret = 0;
			}
			else
			{
				ret = reqPU;
			}
			return ret;
		}

		// Return the applicable event types for the current param set.
		public Vector getEventTypes()
		{
			// The group ID comes from the current set. It falls back to "group0" and then to an
			// empty Vector, so the result is never null.
			object v = null;
			string groupID = get(EventTypeGroupID);
			if (!EcUtil.isNullEmpty(groupID))
			{
				v = hEventType.get("group" + groupID);
			}
			if ((v == null) || !EcUtil.isInstanceOf(Types.Vector_t, v))
			{
				v = hEventType.get("group0");
			}
			if ((v == null) || !EcUtil.isInstanceOf(Types.Vector_t, v))
			{
				v = new Vector();					
			}
			return (Vector)v;
		}

		public EventTypeItem getEventType(string eventTypeName)
		{
			EventTypeItem ret = null;
			if (!EcUtil.isNullEmpty(eventTypeName))
			{
				Vector v = getEventTypes();
				if (v != null)
				{
					// The first entry in vector order wins. This can be an exact match or a
					// shorter prefix. With entries "gp" then "gpin", asking for "gpin" returns
					// "gp".
					for (int i = 0; (ret == null) && (i < v.size()); i++)
					{
						EventTypeItem eti = (EventTypeItem)v.elementAt(i);
						if (eti.eventType.equals(eventTypeName))
						{
							ret = eti;
							break;
						}
						else
						{
							// Check for a child event: event=gpin:ABC123 and eventTypeName=gpin
							if ((eti.eventType.length() < eventTypeName.length()) && eventTypeName.startsWith(eti.eventType))
							{
								ret = eti;
								break;
							}
						}
					}
				}
			}
			return ret;
		}

		private void checkEvents()
		{
			// Runs only while a flag is still -1. getEventTypes never returns null, so all three
			// flags are set together. Later changes to the event tables are not seen by this
			// instance.
			if ((driverCreateableEvents == -1) || (lateReasonEvents == -1) || (sendMessageEvents == -1))
			{
				Vector v = getEventTypes();
				if (v != null)
				{
					driverCreateableEvents = 0;
					lateReasonEvents = 0;
					sendMessageEvents = 0;
					for (int i = 0; i < v.size(); i++)
					{
						EventTypeItem eti = (EventTypeItem)v.elementAt(i);
						if (eti.driverCreateable.equals("1"))
						{
							driverCreateableEvents = 1;
						}
						if (eti.lateReason.equals("1"))
						{
							lateReasonEvents = 1;
						}
						if (eti.sendMessage > 0)
						{
							sendMessageEvents = 1;
						}
					}
				}
			}
		}

		public bool hasDriverCreateableEvents()
		{
			checkEvents();
			return (driverCreateableEvents == 1) ? true : false;
		}

		public bool hasLateReasonEvents()
		{
			checkEvents();
			return (lateReasonEvents == 1) ? true : false;
		}

		public bool hasSendMessageEvents()
		{
			checkEvents();
			return (sendMessageEvents == 1) ? true : false;
		}

		public bool shouldSendMessage(string eventType)
		{
			bool ret = false;
			// The event lookup is skipped when no event type sends messages at all.
			if (hasSendMessageEvents())
			{
				EventTypeItem eti = getEventType(eventType);
				ret = shouldSendMessage(eti);
			}
			return ret;
		}

		public bool shouldSendMessage(EventTypeItem eventTypeItem)
		{
			return (eventTypeItem != null) && (eventTypeItem.sendMessage > 0);
		}

		// Return the applicable hubs for the current param set
		public Vector getHubs()
		{
			// Shared across sets and created empty when set 0 had no hubs.
			if (vHub == null)
			{
				vHub = new Vector();
			}
			return vHub;
		}

		// Return the applicable event reasons for the current param set
		public Vector getEventReasons()
		{
			// Shared across sets and created empty when set 0 had no reasons.
			if (vEventReason == null)
			{
				vEventReason = new Vector();
			}
			return vEventReason;
		}

		// Return the available order priorites for the current param set
		// If there are none, return a new empty vector for compatibility
		public static Vector getOrderPriorities()
		{
        	// Static and shared, created empty on first call when no priorities were loaded.
        	if (vOrderPriority == null)
            { 
               vOrderPriority = new Vector(); 
            }
        	return vOrderPriority; 
		}

		public string getStartZone()
		{
		    // Only set 0 fills this; on any other set, the wrapper included, it is empty.
		    return startZone;
		}
		public string getStartZip()
		{
		    return startZip;
		}

		// Build a vector of objects of the given type from the inbound server data,
		// e.g. loadDataVector(HubItem.type, paramSetData[7]).
		private Vector loadDataVector(System.Type dataType, string data)
		{
			// Returns null for empty data. Empty items, and types not handled here, are skipped.
			// Piece and event types are also put into the shared tables under their IDs, which
			// loadGroup later resolves.
			Vector v = null;
			if (!EcUtil.isNullEmpty(data))
			{
				string[] items = EcUtil.sSplit(data, "|");
				int count = EcUtil.arrayLength(items);
				v = new Vector(count);
				for (int i = 0; i < count; i++)
				{
					if (items[i].length() > 0)
					{
						// Determine the type of the passed in data
						object o = null;
						if (dataType == PieceTypeItem.type)
						{
							o = new PieceTypeItem(items[i]);
							hPieceType.put(((PieceTypeItem)o).PieceTypeID, o);
						}
						else if (dataType == PackageTypeItem.type)
						{
							o = new PackageTypeItem(items[i]);
						}
						else if (dataType == EventTypeItem.type)
						{
							o = new EventTypeItem(items[i]);
							hEventType.put(((EventTypeItem)o).eventTypeID, o);
						}
						else if (dataType == HubItem.type)
						{
							o = new HubItem(items[i]);
						}
						else if (dataType == EventReason.type)
						{
							o = new EventReason(items[i]);
						}
						else if (dataType == OrderPriorityItem.type)
						{
							o = new OrderPriorityItem(items[i]);
						}
						if (o != null)
						{
							v.addElement(o);
						}
					}
				}
			}
			return v;
		}

		// data := group(1)|...|group(n)
		//       group := groupID+key+key+...
		private void loadGroup(Hashtable ht, string data)
		{
			// "5+A+B|7+C" makes "group5" from items A and B and "group7" from C. IDs not present
			// in the table are skipped. A group whose ID matches an existing one replaces it.
			if ((ht != null) && !EcUtil.isNullEmpty(data))
			{
				string[] groups = EcUtil.sSplit(data, "|");
				int ng = EcUtil.arrayLength(groups);
				for (int group = 0; group < ng; group++)
				{
					if (groups[group].length() > 0)
					{
						string[] items = EcUtil.sSplit(groups[group], "+");
						int count = EcUtil.arrayLength(items);
						if (count > 0)
						{
							Vector v = new Vector(count);
							for (int i = 1; i < count; i++)
							{
								if (items[i].length() > 0)
								{
									object o = ht.get(items[i]);
									if (o != null)
									{
										v.addElement(o);
									}
								}
							}
							ht.put("group" + items[0], v);
						}
					}
				}
			}
		}

		public IRegularExpression getShiptoRegExp()
		{
			return getRegExp(ShiptoMatchRegExp);
		}
		public IRegularExpression getShiptoRegExpDL()
		{
			return getRegExp(ShiptoMatchRegExpDL);
		}
		public IRegularExpression getPieceFormatRegExp()
		{
			return getRegExp(PieceFormatMatchRegExp);
		}
        public IRegularExpression getArriveLocationRegExp()
        {
            return getRegExp(ArriveLocationMatchRegExp);
        }
        public IRegularExpression getDepartLocationRegExp()
        {
            return getRegExp(DepartLocationMatchRegExp);
        }
        public IRegularExpression getNewContainerRegExp()
        {
            return getRegExp(NewContainerRegExp);
        }
        public IRegularExpression getSelfAssignRegExp()
        {
            return getRegExp(SelfAssignMatchRegExp);
        }
        public IRegularExpression getCreateEventRegExp()
        {
            return getRegExp(CreateEventMatchRegExp);
        }

        /// <summary>
        /// A key held by this set is compiled once from its decoded value and kept in the matching
        /// field. If this set does not hold the key, the parent is asked, so the compiled form
        /// stays with the set that holds it. Constraints never holds these keys and always
        /// delegates.
        /// </summary>
        protected IRegularExpression getRegExp(int key)
        {
            IRegularExpression ret = null;
			int idx = EcUtil.binarySearch(keys, 0, EcUtil.arrayLength(keys), key);
			if (idx >= 0)
			{
			    switch (key)
			    {
                    case ShiptoMatchRegExp:
                        { ret = shiptoRegEx; break; }
                    case ShiptoMatchRegExpDL:
                        { ret = shiptoRegExDL; break; }
                    case PieceFormatMatchRegExp:
			            { ret = pieceFormatRegEx; break; }
			        case ArriveLocationMatchRegExp:
			            { ret = arriveLocationRegEx; break; }
			        case DepartLocationMatchRegExp:
			            { ret = departLocationRegEx; break; }
			        case NewContainerRegExp:
			            { ret = newContainerRegEx; break; }
			        case SelfAssignMatchRegExp:
			            { ret = selfAssignRegEx; break; }
			        case CreateEventMatchRegExp:
			            { ret = createEventRegEx; break; }
			    }
				if (ret == null)
				{
					string compare = values[idx];
					compare = EcUtil.MobileDecode(compare);
					// A blank pattern gives null. Null is stored, so each later call decodes and
					// tests the value again.
					if (compare.trim().length() > 0)
					{
						try
						{
							// If the factory fails, the error is logged and null is returned
							// without compiling.
							ret = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
						}
						catch (Exception e)
						{
							EcUtil.printStackTrace(e);
						}
						if (ret != null)
						{
							ret.compile(compare);
						}
					}
                    switch (key)
                    {
                        case ShiptoMatchRegExp:
                            { shiptoRegEx = ret; break; }
                        case ShiptoMatchRegExpDL:
                            { shiptoRegExDL = ret; break; }
                        case PieceFormatMatchRegExp:
                            { pieceFormatRegEx = ret; break; }
                        case ArriveLocationMatchRegExp:
                            { arriveLocationRegEx = ret; break; }
                        case DepartLocationMatchRegExp:
                            { departLocationRegEx = ret; break; }
                        case NewContainerRegExp:
                            { newContainerRegEx = ret; break; }
                        case SelfAssignMatchRegExp:
                            { selfAssignRegEx = ret; break; }
                        case CreateEventMatchRegExp:
                            { createEventRegEx = ret; break; }
                    }
				}
			}
			else
			{
				ParameterSet ps = getParent();
				if (ps != null)
				{
					ret = ps.getRegExp(key);
				}
			}
			return ret;
		}


		/// <summary>
		/// Builds the store name from the ID.
		/// </summary>
		public static string printParamSet(int paramSetID)
		{
			string s = "paramSet" + Integer.toString(paramSetID);
			return printParamSet(s);
		}
		/// <summary>
		/// Returns the raw stored record. On a bad header, a mismatched ID or an exception, the
		/// text starts with "ERROR:". The result is empty for names without the prefix, and "null"
		/// when the read returned null.
		/// </summary>
		public static string printParamSet(string storeName)
		{
			string ret = "";
			if (!EcUtil.isNullEmpty(storeName) && (storeName.startsWith("paramSet")))
			{
				IPersistenceStore store = null;
				try
				{
					store = app.openPersistenceStore(storeName, ApplicationData.PERSISTENCE_STORE_READ, false);
					ret = store.readStringRecord(null, "");
					if ((ret != null) && (ret.length() > 0))
					{
						string[] data = EcUtil.sSplit(ret, "~");
						string[] firstData = EcUtil.sSplit(data[0], "|");
						string pspid = storeName.substring("paramSet".length());
						if (!(firstData[0].equals("paramSet")))
						{
							ret = "ERROR: Not a param set:\n" + ret;
						}
						else if (EcUtil.arrayLength(firstData) < 2)
						{
							ret = "ERROR: No param set ID present:\n" + ret;
						}
						else if (!(firstData[1].equals(pspid)))
						{
							ret = "ERROR: Param set ID mismatch: requested: " + pspid + ", ID in store " + storeName + 
									": " + firstData[1] + ":\n" + ret;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionExtensions.printStackTrace(e);
					ret = "ERROR: Got Exception: " + ExceptionExtensions.toString(e);
				}
				finally
				{ 
					if (store != null)
						store.close();
				}
			}
			if (ret != null)
			{
				return ret;
			}
			else
			{
				return "null";
			}
		}
	}
}
