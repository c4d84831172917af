using System;
using System.Text;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	public class ApplicationData
	{
#region constants
		/// <summary>
		/// Returned by getVersion and written as the "EC_VERSION" record by saveAppState;
		/// getAppState reads the stored record back into ecVersionPrevious, so comparing the two
		/// tells whether the build changed since the last save.
		/// </summary>
		private const String EC_VERSION = "2105100800";
		public const bool USE_TRANSFER_QUEUE = true;

		/// <summary>
		/// Sent in every sendMessage request, followed by the platform name in brackets, so each
		/// server-side log line names the client and its platform.
		/// </summary>
		public const String APP_NAME = "ecMobile";

		public const String EULA_URL  = "http://dev-master.almevan.com/ecMobileEULA.htm";

		/// <summary>
		/// Platform codes compared with app.getPlatform(). getPlatformName names only MIDP,
		/// Android, Windows Mobile, iOS and Windows Phone, and several methods branch on ANDROID,
		/// IOS, MIDP or WINDOWS_MOBILE to change behaviour, such as the sound extension,
		/// preferences or scanner use.
		/// </summary>
		public const int MIDP = 0x00;
		public const int ANDROID = 0x01;
		public const int WINDOWS_MOBILE = 0x02;
		public const int IOS = 0x03;
		public const int WINDOWS_PHONE = 0x04;
		// Platforms MenuHandler and ParameterSet tell apart; no device here reports them.
		public const int WIN32 = 0x05;
		public const int WINDOWS_POCKET_PC = 0x06;
		public const int ENTERPRISE_PRIORITIZATION = 0x07;

		/// <summary>
		/// Value of iStopIndex when nothing is selected; setSelectedStop turns every negative or
		/// out-of-range index into it, and getAppState uses it as the default when no index was
		/// stored.
		/// </summary>
		public const int NO_STOP_SELECTED = -1;

		public const String SELECTION_NONE = "--None--";
		public const String SELECTION_NEW = "--New--";
		public const String SELECTION_OTHER = "--Other--";
		public const String SELECTION_SELECT = "--Please Select--";
		public const String SELECTION_SCAN_DOC = "--Scan Document--";

		/// <summary>
		/// Alert levels read by getAlertFallback, which turns each into a bundled sound file name;
		/// ALERT_NONE and any other unlisted value fall back to the info sound.
		/// </summary>
		public const int ALERT_NONE         = -1;
		public const int ALERT_INFO         = 0;
		public const int ALERT_CONFIRMATION = 1;
		public const int ALERT_WARNING      = 2;
		public const int ALERT_ERROR        = 3;
		public const int ALERT_ALARM        = 4;

		/// <summary>
		/// Dialog IDs passed as the first argument of showOkDialog and showDialog. They run from 0
		/// to 62 without gaps, which is what lets NUM_DIALOGS count them. Some IDs serve several
		/// messages, for example DIALOG_PICKUP_NOT_DONE for both completion blocks in
		/// checkChooseStopComplete and DIALOG_CONFIRM_CLEAR_STOP for every pieces prompt.
		/// </summary>
		public const int DIALOG_LOCATION_NOT_FOUND = 0;
		public const int DIALOG_NO_JOBSTOPS_SELECTED = 1;
		public const int DIALOG_SELECT_JOB = 2;
		public const int DIALOG_HTTP_FAIL = 3;
		public const int DIALOG_MANIFEST_NOT_CLOSED = 4;
		public const int DIALOG_READY_TO_LEAVE = 5;
		public const int DIALOG_REJECT_JOB = 6;
		public const int DIALOG_ENTER_USERNAME = 7;
		public const int DIALOG_ENTER_PASSWORD = 8;
		public const int DIALOG_ENTER_WEBSITE = 9;
		public const int DIALOG_ENTER_SERVER = 10;
		public const int DIALOG_LOGIN_INVALID = 11;
		public const int DIALOG_LOSE_MANIFEST = 12;
		public const int DIALOG_CONFIRM_LOGOFF = 13;
		public const int DIALOG_STOP_NOT_EXIST = 14;
		public const int DIALOG_ABANDON_POD = 15;
		public const int DIALOG_NO_POD_ENTERED = 16;
		public const int DIALOG_PIECES_NOT_NUMBER = 17;
		public const int DIALOG_WEIGHT_NOT_NUMBER = 18;
		public const int DIALOG_ASK_ADD_PIECE = 19;
		public const int DIALOG_ASK_REPLACE_PIECE = 20;
		public const int DIALOG_PIECE_NOT_FOUND = 21;
		public const int DIALOG_REQUIRES_RETURN = 22;
		public const int DIALOG_PIECE_ALREADY_PROCESSED = 23;
		public const int DIALOG_PIECE_FORMAT_INVALID = 24;
		public const int DIALOG_PIECE_NO_DUPLICATES = 25;
		public const int DIALOG_NOT_ALL_PIECES_SCANNED = 26;
		public const int DIALOG_DIFF_DL_STOP_SELECTED = 27;
		public const int DIALOG_NO_MATCHING_SHIPTO = 28;
		public const int DIALOG_EDIT = 29;
		public const int DIALOG_CANNOT_OVERRIDE_CONTAINER = 30;
		public const int DIALOG_CONFIRM_CLEAR_STOP = 31;
		public const int DIALOG_CONFIRM_CLEAR_STOP_DEPART = 32;
		public const int DIALOG_SHOW_NOTES = 33;
		public const int DIALOG_NEW_MESSAGES = 34;
		public const int DIALOG_BARCODE_ERROR = 35;
		public const int DIALOG_ACTIVITY_NOT_FOUND = 36;
		public const int DIALOG_PENDING_TRANSFERS = 37;
		public const int DIALOG_CONFIRM_CLEAR_SIG = 38;
		public const int DIALOG_NEW_VERSION = 39;
		public const int DIALOG_SELF_ASSIGNED = 40;
		public const int DIALOG_FORCE_LOGOUT = 41;
		public const int DIALOG_INPUT_REQUIRED = 42;
		public const int DIALOG_TOO_EARLY = 43;
		public const int DIALOG_PROXIMITY_EXCEEDED = 44;
		public const int DIALOG_HELP = 45;
		public const int DIALOG_PICKUP_NOT_DONE = 46;
		public const int DIALOG_CONFIRM_REJECT_JOBS = 47;
		public const int DIALOG_LIST = 48;
		public const int DIALOG_ENABLE_GPS = 49;
		public const int DIALOG_UNVIEWED_DOCS = 50;
		public const int DIALOG_PROMPT_UPDATE = 51;
		public const int DIALOG_ARRIVE_LOCATION_REQUIRED = 52;
		public const int DIALOG_INVALID_CONTAINER = 53;
		public const int DIALOG_EDIT2 = 54;
		public const int DIALOG_CONTAINER_REQUIRED = 55;
		public const int DIALOG_LICENSE_ACTIVATION = 56;
		public const int DIALOG_PERMISSION_RATIONALE = 57;
		public const int DIALOG_CONFIRM_DELETE_PHOTO = 58;
		public const int DIALOG_SAVE_CHANGES = 59;
		public const int DIALOG_MUST_COMPLETE = 60;
		public const int DIALOG_SUPFORM_FAIL = 61;
		public const int DIALOG_SERVER_PROCESS_INITIATED = 62;

		/// <summary>
		/// This must equal the number of DIALOG_ constants.
		/// </summary>
		public const int NUM_DIALOGS = 63; //Just a count of the dialogs available.  If adding, remove, or re-arranging elements of the DIALOG_ list, be sure to update this value.

		/// <summary>
		/// Map modes for mapAddress, whose switch handles only MAP_TYPE_MAP and
		/// MAP_TYPE_DIRECTIONS; MAP_TYPE_NONE and MAP_TYPE_NAVIGATION pass through it without
		/// opening anything.
		/// </summary>
		public const int MAP_TYPE_NONE = 0;
		public const int MAP_TYPE_MAP = 1;
		public const int MAP_TYPE_DIRECTIONS = 2;
		public const int MAP_TYPE_NAVIGATION = 3;

		/// <summary>
		/// Colors as 0xRRGGBB integers, returned by getJobColor for stop types and by getTimeColor
		/// and getTimeColors for schedule status.
		/// </summary>
		public const int COLOR_BLUE   = 0x8888FF;
		public const int COLOR_GREEN  = 0x22DD22;
		public const int COLOR_RED    = 0xFF5555;
		public const int COLOR_YELLOW = 0xDDDD22;
		/// <summary>
		/// Int32.MinValue lies outside the 24-bit color range, so it serves as the "no color"
		/// result; the color methods return it whenever no rule applies. consolidateStops also
		/// reuses it as an unparsable-number marker.
		/// </summary>
		public const int COLOR_DEFAULT = Int32.MinValue;

		public const String DATA_DIR_PERSISTENCE_STORES = "persistenceStores";
		public const String DATA_DIR_PROVISION = "provision";

		/// <summary>
		/// Store names passed to app.openPersistenceStore and app.deletePersistenceStore; the names
		/// that are backed by an in-memory vector are also mapped to that vector in selectVector.
		/// </summary>
		public const String PERSISTENCE_STORE_APP_STATE = "appState";
		public const String PERSISTENCE_STORE_JOBS = "jobs";
		public const String PERSISTENCE_STORE_STOPS = "stops";
		public const String PERSISTENCE_STORE_USER_PREFS = "userprefs";
		public const String PERSISTENCE_STORE_PARAM_SET = "paramSet";
		public const String PERSISTENCE_STORE_SUP_FORMS = "supForms";
		public const String PERSISTENCE_STORE_SUP_FORM_ELEMENTS = "supFormElements";
		public const String PERSISTENCE_STORE_SUP_FORM_EVENTS = "supFormEvents";
		public const String PERSISTENCE_STORE_SUP_FORM_ANSWERS = "supFormAnswers";
		public const String PERSISTENCE_STORE_ORDER_DOCS = "orderDocs";
		public const String PERSISTENCE_STORE_ORDER_DOCS_SEND = "orderDocsToSend";
		public const String PERSISTENCE_STORE_MISC_DATA = "miscData";
		public const String PERSISTENCE_STORE_EVENTS = "events";
		public const String PERSISTENCE_STORE_SELF_ASSIGN = "selfAssign";
		public const String PERSISTENCE_STORE_AD_HOC = "adHoc";
		public const String PERSISTENCE_STORE_PHOTOS = "photos";

		/// <summary>
		/// Open modes for app.openPersistenceStore; this class opens stores only with READ or WRITE
		/// and removes whole stores through deletePersistenceStore.
		/// </summary>
		public const int PERSISTENCE_STORE_DELETE = -1;
		public const int PERSISTENCE_STORE_READ = 0;
		public const int PERSISTENCE_STORE_WRITE = 1;
		
		/// <summary>
		/// Logging facilities. shouldLog shifts by four times the facility number, so each facility
		/// owns its own 4-bit group of the logging parameter; LOG_DEFAULT uses bits 0 to 3 and
		/// LOG_GPS bits 20 to 23.
		/// </summary>
		public const int LOG_DEFAULT = 0;
		public const int LOG_HTTP = 1;
		public const int LOG_DATA = 2;
		public const int LOG_EVENTS = 3;
		public const int LOG_MESSAGES = 4;
		public const int LOG_GPS = 5;
		
		/// <summary>
		/// Levels compared with the 3-bit maximum of a facility's group in shouldLog. The level is
		/// masked to 0..7 there, so LEVEL_DEBUG_VERBOSE is the highest that can pass and
		/// LEVEL_DISABLED never logs.
		/// </summary>
		public const int LEVEL_DISABLED = 0;
		public const int LEVEL_CRITICAL = 1;
		public const int LEVEL_ERROR = 2;
		public const int LEVEL_WARNING = 3;
		public const int LEVEL_INFO = 4;
		public const int LEVEL_DEBUG = 5;
		public const int LEVEL_DEBUG_DETAILED = 6;
		public const int LEVEL_DEBUG_VERBOSE = 7;

		/// <summary>
		/// Steps of processStopComplete, which moves on by calling itself with step + 1, so these
		/// values must stay consecutive and in this order; any value past SET_COMPLETE reaches the
		/// switch's default branch.
		/// </summary>
		public const int STOP_COMPLETE_STEP_CHECK_EARLY = 0;
		public const int STOP_COMPLETE_STEP_CHECK_PIECES = 1;
		public const int STOP_COMPLETE_STEP_CHECK_LATE = 2;
		public const int STOP_COMPLETE_STEP_CHECK_COD = 3;
		public const int STOP_COMPLETE_STEP_CHECK_SUP_FORMS = 4;
		public const int STOP_COMPLETE_STEP_SET_COMPLETE = 5;

		// StopType of a job stop or stop: pickup, delivery, or both.
		public const String STOPTYPE_PICKUP = "P";
		public const String STOPTYPE_DELIVERY = "D";
		public const String STOPTYPE_BOTH = "B";

		// PieceAction, and the PieceActionStatus that completes it: a pickup piece is scanned on
		// ("+") and a delivery piece scanned off ("-"). "C" counts as done for either.
		public const String PIECEACTION_PICKUP = "P";
		public const String PIECEACTION_DELIVERY = "D";
		public const String PIECE_COMPLETED_PICKUP = "+";
		public const String PIECE_COMPLETED_DELIVERY = "-";
		public const String PIECE_COMPLETED_STATUS = "C";

		// SendStatus "C" marks a piece or job stop changed and waiting to be sent; "C" is also the
		// JobStopStatus of a completed job stop.
		public const String PIECE_COMPLETED_SEND_STATUS = "C";
		public const String JOBSTOP_SEND_STATUS_COMPLETED = "C";

		// Bits of StopItem.checkAckStopAndArriveLocation.
		public const int ACK_STOP_PENDING = 1;
		public const int ARRIVE_LOCATION_PENDING = 2;

		// The match kind of Arrived at Stop on the menu: no code was matched, so the arrival
		// source is plain "Man".
		public const int ARRIVE_LOCATION_FROM_MENU_BUTTON = 0;
		
		public const int MANIFESTS_FOR_DRIVER_ID = 0;
		public const int MANIFESTS_FOR_DRIVER_CODE = 1;
		public const int MANIFESTS_FOR_ROUTE_NAME = 2;

		public const int PROXIMITY_ARRIVE_LOCATION = 1;
		public const int PROXIMITY_PICKUP_PIECES = 2;
		public const int PROXIMITY_DELIVER_PIECES = 3;
		public const int PROXIMITY_STOP_COMPLETE = 4;
		public const int PROXIMITY_STOP_COMPLETE_PU = 5;
		public const int PROXIMITY_STOP_COMPLETE_DL = 6;
		public const int PROXIMITY_ARRIVE_LOCATION_PU = 7;
		public const int PROXIMITY_ARRIVE_LOCATION_DL = 8;

		/// <summary>
		/// Bit tested in the name and address regex flags in consolidateStops; when set, the
		/// captured groups of two stops are compared without regard to case.
		/// </summary>
		public const int FLAG_IGNORE_CASE = 0x01;

		public const int FILETYPE_UNSPECIFIED = 0;
		public const int FILETYPE_URL = 1;
		public const int FILETYPE_KEY_VALUE_PAIRS = 2;
		public const int FILETYPE_IMAGE_TABLE = 3;
		/// <summary>
		/// Sent as the file type in each "getfile" request that downloadOrderDocuments issues for
		/// an order document.
		/// </summary>
		public const int FILETYPE_ORDERFILE_TABLE = 4;

		/// <summary>
		/// Server version 1.8.12.0 in the yyMMddHHmm form of ServerVersion: from it on, events
		/// carry a photo count and their photos are sent apart.
		/// </summary>
		public const long VERSION_1_8_12_0 = 1812000000L;

		public static bool bDebugMemory = false;

		/// <summary>
		/// Capacity of the logHistory ring buffer. It sizes the history array of each instance and
		/// is also the modulus used by logHistory and printHistory, so all three must agree.
		/// </summary>
		private static int historySize = 50;
		private String[] history  = new String[historySize];
		/// <summary>
		/// Slot the next logHistory entry will use. Once the buffer has wrapped, this slot also
		/// holds the oldest entry, which is why printHistory starts reading here.
		/// </summary>
		private int historyPointer = 0;

		public long totalBytesSent = 0;
		public long totalBytesReceived = 0;
		public long totalHttpTimeouts = 0;
#endregion constants

		/// <summary>
		/// Static and set by the constructor, so creating a second ApplicationData replaces the app
		/// seen through every instance; the nested enumerator reaches its owner through its own
		/// appData field instead.
		/// </summary>
		public static IApplication app = null;

		public int InSuspend = 0;
		
		/// <summary>
		/// Set when data should go out soon, by setStopComplete and ackStop according to the
		/// UpdateMode bits; updateNeeded treats it as pending work on its own.
		/// </summary>
		public bool bSendData = false;
		/// <summary>
		/// Required by shouldGetNewJobs before new jobs are fetched; getStopsByManifest clears it
		/// after every call that does not throw, including an "Error" response.
		/// </summary>
		public bool bNewJobsPending = false;
		/// <summary>
		/// Set by selectStop after a successful selection, read by getStateForNewlySelectedStop and
		/// checkShowNotesDialog, and cleared by checkShowNotesDialog so the notes dialog appears
		/// once per selection.
		/// </summary>
		public bool bNewStopSelected = false;
		public bool bManifestOptimizationPending = false;
		
		/// <summary>
		/// Whether the add-on scanner is in use. setUseScandit, getAppState and the license methods
		/// change it, and useScandit still rechecks the platform and the expiry before reporting
		/// true.
		/// </summary>
		public bool bUseScandit = false;
		/// <summary>
		/// License expiry in epoch milliseconds, compared with EcUtil.currentTimeMillis(); 0 means
		/// no license. setLicenseExpirationDate stores whole seconds, and saveAppState persists
		/// this value as a decimal string.
		/// </summary>
		public long scanditExpirationDate = 0;
		public long scanditLastUsedDate = 0;
		public long scanditLastSentDate = 0;
		
		/// <summary>
		/// Expiry for the second add-on license, in the same form; set by setLicenseExpirationDate
		/// and zeroed by getLicense once it has run out.
		/// </summary>
		public long camscannerExpirationDate = 0;
		public long camscannerLastUsedDate = 0;
		public long camscannerLastSentDate = 0;
		
		// data containers
		public String[] aManifest = null;
		/// <summary>
		/// Transfers still awaiting the server. getStops clears the selection while any remain, and
		/// abandonManifest and logout empty the table.
		/// </summary>
		public Hashtable hPendingTransfers;
		/// <summary>
		/// Jobs of the manifest, searched linearly by JobID in getJob; getStopsByManifest replaces
		/// entries with an equal JobID in place and appends the rest.
		/// </summary>
		public Vector vJobInfo;
		/// <summary>
		/// Stops built from vJobStops by consolidateStops, which clears and refills it. iStopIndex
		/// and every JobStopItem.vStopIndex are positions in this vector and stay meaningful only
		/// until the next rebuild.
		/// </summary>
		public Vector vStops;
		/// <summary>
		/// All job stops of the manifest, kept sorted so findJobStopInsertIndex can binary-search
		/// it. Its order is also the order job stops are saved, grouped into stops and walked by
		/// the enumerators.
		/// </summary>
		public Vector vJobStops;
		/// <summary>
		/// Rows built by setDefaultCompletedJobStops: EcListItem entries whose bChecked marks a
		/// chosen job stop and whose intData is that job stop's position in vJobStops.
		/// </summary>
		public Vector vJobStopsToSetCompleted;
		/// <summary>
		/// Events waiting to be sent. addEvent appends under vEventsLock; the constructor creates
		/// the lock objects before any method can use them.
		/// </summary>
		public Vector vEvents;
		public Object vEventsLock = null;
		public Vector vSelfAssign = null;
		public Object vSelfAssignLock = null;
		/// <summary>
		/// Committed form events and answers, guarded by vSupplementalFormsLock together with the
		/// two pending form vectors below.
		/// </summary>
		public Vector vSupplementalFormEvents;
		public Vector vSupplementalFormAnswers;
		public Object vSupplementalFormsLock = null;
		/// <summary>
		/// Form events and messages held back until the stop is completed. These start null, and
		/// the commit and remove methods test for null before touching them.
		/// </summary>
		public Vector vPendingSupplementalFormEvents;
		public Vector vPendingSupplementalFormMessages;
		/// <summary>
		/// Committed order documents to send, guarded by vDocsToSendLock; vPendingDocsToSend below
		/// stays null until addToPendingDocsToSend first creates it.
		/// </summary>
		public Vector vDocsToSend;
		public Object vDocsToSendLock = null;
		public Vector vPendingDocsToSend;
		/// <summary>
		/// Guards PhotoDataHandler.vPhotosToSend, the photo queue that this class loads, saves and
		/// trims in several places.
		/// </summary>
		public Object vPhotosLock = null;
		public Vector vAdHoc;
		/// <summary>
		/// Name/value configuration filled by getNvConfig. Sound entries hold absolute file paths
		/// and are left out when the file is missing, so a containsKey test tells whether that
		/// sound can be played.
		/// </summary>
		public Hashtable hNvConfig;
		
		/// <summary>
		/// Cached enumerators handed out by getJobStopsAtStop and getJobStopsToSetCompleted while
		/// they are released, so the common single walk reuses one object; a busy one causes a
		/// fresh instance instead.
		/// </summary>
		private JobStopEnumerator jobStopsEnum = null;
		private JobStopEnumerator jobStopsToSetCompletedEnum = null;
		
		// stuff to remember between sessions
		internal String addStops = "";
		/// <summary>
		/// Periodic event sender, created and disposed by checkStartAutoSendEvents; logout disposes
		/// it as well.
		/// </summary>
		public System.Threading.Timer autoSendEventTimer;
		/// <summary>
		/// Like addStops above, a pending change for the server: updateNeeded reports work while
		/// either string is non-empty, and addStops is also saved in the misc data store.
		/// </summary>
		internal String stopResequence = "";

		/// <summary>
		/// Login and manifest state written by saveAppState and read by getAppState. An empty
		/// UserGUID means no one is logged in, which getStops, checkStartMessages and
		/// checkStartAutoSendEvents test.
		/// </summary>
		public String UserName = "";
		public String Password = "";
		public String UserGUID = "";
		public String ManifestID = "";
		public String ManifestDate = "";
		public String ManifestOutServiceDateTime = "";
		public String ManifestEndMileage = "";
		/// <summary>
		/// Index into vStops of the selected stop, or NO_STOP_SELECTED. It is set through
		/// setSelectedStop, which also switches the current parameter set, except in logout, which
		/// writes it directly.
		/// </summary>
		public int iStopIndex = NO_STOP_SELECTED;
		public String WebSite = "";
		public String Server = "";
		public String DriverCode = "";
		public String DriverID = "";
		public String SiteName = "";
		public String ecVersionPrevious = "";
		public String LoginValues = "";
		/// <summary>
		/// User preferences, saved and loaded by saveUserPrefs and getUserPrefs only where
		/// userPrefsEnabled is true; on other platforms these initial values stay in force.
		/// </summary>
		public String UserPrefNavigationApp = "Google";
		public String UserPrefScannerApp = SettingsHandler.getDefaultScanApp();
		public String UserPrefTheme = "Default";
		public String UserPrefMenuItemFormat = "Show detail lines";
		/// <summary>
		/// Local time of the last getStopsByManifest call, stamped for every response that does not
		/// throw, "Error" included.
		/// </summary>
		public String LastDateTimeGetStopsByManifest = "";

		// non state stuff
		internal int GetStopsByManifestFlag = 0;
		public bool bDebug = false;
		public bool bProvisionDevice = false;
		/// <summary>
		/// Set whenever a job stop changes here; saveAllStops and getStops clear it, and
		/// updateNeeded treats it as data waiting to be sent.
		/// </summary>
		public bool bStopDataChanged = false;

		/// <summary>
		/// Queued GPS points; updateNeeded counts them only when GPSSendMode is 2.
		/// </summary>
		public Vector vGPS;
		public int GPSCount = 0;
		/// <summary>
		/// Epoch milliseconds from which checkForceLogout counts; 0 turns that check off. Persisted
		/// as a decimal string and reset to 0 when unreadable.
		/// </summary>
		public long ForceLogoutStart = 0;
		public String LastDateTimeGPS = "";
		public String GPSDebug = "";
		public String GPSDebugPrev = "";
		/// <summary>
		/// Server version as a number in the same form as VERSION_1_8_12_0; persisted as a decimal
		/// string and reset to 0 when the stored text does not parse.
		/// </summary>
		public long ServerVersion = 0;
		public int UserPrefLoginAlphaNumeric = 0;
		/// <summary>
		/// Device GPS, fetched lazily by setGPS and left null on devices that report none.
		/// </summary>
		public IGPS gps = null;

		/// <summary>
		/// Created on first need by several methods, for example when a GPS or form message must be
		/// queued; null until then, so every user tests it first.
		/// </summary>
		public MessageHandler messageHandler = null;
		/// <summary>
		/// Set by setDeferMessageAlert; checkShowMessageAlert shows nothing while it is true.
		/// </summary>
		public bool bDeferMessageAlert = false;

		/// <summary>
		/// Outgoing message text, saved and loaded as the "messagesToSend" misc data record.
		/// </summary>
		public String sMessagesToSend = "";

		/// <summary>
		/// Lets checkCreateBarcode enable the reader only once per instance.
		/// </summary>
		public bool bFirstTimeBarCodeReader = true;
		public String sendHttpException = "";
		
		/// <summary>
		/// Requires a non-null app, publishes it in the static field, creates every always-present
		/// container and lock, and loads user preferences last, since that step asks app for the
		/// platform and the store.
		/// </summary>
		public ApplicationData(IApplication app)
		{
			if (app == null)
			{
				throw new IllegalArgumentException("app is null");
			}

			ApplicationData.app = app;
						
			//data containers
			hPendingTransfers = new Hashtable();
			hNvConfig = new Hashtable();

			// Job stop, stop, event and queue vectors start empty; the pending form and document
			// vectors are not created here and stay null until other code sets them.
			vJobInfo = new Vector();
			vStops = new Vector();
			vJobStops = new Vector();
			vJobStopsToSetCompleted = new Vector();
			vEvents = new Vector();
			vEventsLock = new Object();
			vSelfAssign = new Vector();
			vSelfAssignLock = new Object();
			vSupplementalFormEvents = new Vector();
			vSupplementalFormAnswers = new Vector();
			vSupplementalFormsLock = new Object();
			vDocsToSend = new Vector();
			vDocsToSendLock = new Object();
			vPhotosLock = new Object();
			vAdHoc = new Vector();
			// User preferences load after this, and they overwrite the preference defaults given
			// in the field initialisers.
			vGPS = new Vector();
			
			getUserPrefs();
		}

		public static String getVersion()
		{
			return EC_VERSION;
		}

		public String getPreviousVersion()
		{
			return ecVersionPrevious;
		}

		/// <summary>
		/// When encoding is asked for, strips braces and wraps the value in percent-encoded braces,
		/// so "{ab}" becomes "%7Bab%7D".
		/// </summary>
		public String getUserGUID(bool bURIPercentEncode)
		{
			// Works on a copy, so UserGUID itself keeps whatever braces it has.
			String ug = UserGUID;
			
			// Without encoding, or with an empty GUID, the value comes back unchanged.
			if (bURIPercentEncode && (!EcUtil.isNullEmpty(ug)))
			{
				if (ug.StartsWith("{") && ug.EndsWith("}"))
				{
					ug = ug.Substring(1, ug.Length - 2);
				}
				else
				{
					// Unbalanced braces are stripped one side at a time, so "{ab" and "ab}" also
					// end up as "%7Bab%7D".
					if (ug.StartsWith("{"))
					{
						ug = ug.Substring(1);
					}
					if (ug.EndsWith("}"))
					{
						ug = ug.Substring(0, ug.Length - 1);
					}
				}
				
				ug = "%7B" + ug + "%7D";
			}
			return ug;
		}

		/// <summary>
		/// Returns "" until both Server and WebSite are non-empty; otherwise the scheme follows
		/// UseHTTPS.
		/// </summary>
		public String getURL()
		{
			String url = "";
			
			if ((Server.Length > 0) && (WebSite.Length > 0))
			{
				String protocol = "http://";
				// With HTTPS on, the "cms." prefix is permanently removed from Server, so the next
				// save stores the shortened host.
				if (ParameterSet.getInt(ParameterSet.UseHTTPS) > 0)
				{
					protocol = "https://";
					if (Server.StartsWith("cms.") && Server.EndsWith(".almevan.com"))
					{
						Server = Server.Substring(4);
					}
				}
				url = protocol + Server + "/" + WebSite + "/software/xml/mobile.asp";
			}
			return url;
		}			

		/// <summary>
		/// A ring buffer of the last 50 entries. printHistory prints from the oldest slot.
		/// </summary>
		public void logHistory(String entry)
		{
			// Locks on the array itself, the same lock printHistory takes, so a print never sees
			// an entry written without its pointer move.
			lock (history)
			{
				history[historyPointer] = EcUtil.debugTime(true) + entry;
				historyPointer = (historyPointer + 1) % historySize;
			}
		}

		public String printHistory()
		{
			StringBuilder sb;
			lock (history)
			{
				// Sized as one character per slot for the newline plus the text of every filled
				// slot, so the builder does not need to grow while copying.
				int totalSize = historySize;
				for (int i = 0; i < historySize; i++)
				{
					if (history[i] != null)
					{
						totalSize += history[i].Length;
					}
				}

				sb = new StringBuilder(totalSize);
				
				// Reads from the oldest slot forward. Example: after three entries the pointer is
				// 3, slots 3 to 49 are null and skipped, then slots 0, 1 and 2 print in that
				// order.
				int pointer = historyPointer;
				for (int i = 0; i < historySize; i++)
				{
					if (history[pointer] != null)
					{
						sb.append(history[pointer]);
						sb.append("\n");
					}
					pointer = (pointer + 1) % historySize;
				}
			}
			return sb.toString();
		}

		public static void runGC()
		{
			GC.Collect();
		}

		public String getPlatformName()
		{
			return getPlatformName(app.getPlatform());
		}

		/// <summary>
		/// Unlisted codes, including WIN32, WINDOWS_POCKET_PC and ENTERPRISE_PRIORITIZATION, return
		/// "Unknown".
		/// </summary>
		public static String getPlatformName(int platform)
		{
			String s = "Unknown";
			switch (platform)
			{
			case ANDROID:
				s = "Android";
				break;
			case IOS:
				s = "iOS";
				break;
			case MIDP:
				s = "MIDP";
				break;
			case WINDOWS_MOBILE:
				s = "WindowsMobile";
				break;
			case WINDOWS_PHONE:
				s = "WindowsPhone";
				break;
			default:
				s = "Unknown";
				break;
			}
			return s;
		}

		/// <summary>
		/// Caches the device GPS on first success and asks again on each call while it is still
		/// null; returns whether one is available. Most GPS users call this first and then use gps
		/// directly.
		/// </summary>
		protected bool setGPS()
		{
			if (gps == null)
			{
				gps = app.getDevice().getGPS();
			}

			return (gps != null);
		}

		/// <summary>
		/// Sums piece counts and weights of one job stop into aPcsWt as [puPcs, dlPcs, puWt, dlWt,
		/// hasPieces, hasAggregated]. The first four slots accumulate across calls when an array is
		/// passed; the last two are overwritten. Example: two "P" pieces of Pieces "3" and Weight
		/// "1.5" add 6 and 3.0.
		/// </summary>
		public float[] getPiecesWeight(JobStopItem jsitem, float[] aPcsWt, int[] aDLStopPieceCount, bool bScannedOnly)
		{
			// Totals for this one job stop only; they are merged into aPcsWt after both branches
			// have run.
			float pu_pcs = 0, dl_pcs = 0;
			float pu_wt = 0, dl_wt = 0;
			bool bHasPieces = false;
			bool bHasAggregatedPieces = false;

			// A null job stop adds zeros and reports neither pieces nor aggregated pieces.
			if (jsitem != null)
			{
				if (jsitem.vPieces.size() > 0)
				{
					bHasPieces = true;
					for (int p = 0; p < jsitem.vPieces.size(); p++)
					{
						PieceItem pitem = (PieceItem)jsitem.vPieces.elementAt(p);
						// A piece with no or bad count counts as 1, while the stop-level estimate
						// below defaults to 0.
						int pcs = 1;
						// An empty or unparsable count is logged and counted as 1, and an
						// unparsable weight counts as 0, so one bad field does not drop the piece.
						if (!EcUtil.isNullEmpty(pitem.Pieces))
						{
							try
							{
								pcs = Integer.parseInt(pitem.Pieces);
							}
							catch (NumberFormatException nfe)
							{
								nfe.printStackTrace();
								pcs = 1;
							}
						}
						float wt = 0.0f;
						if (!EcUtil.isNullEmpty(pitem.Weight))
						{
							try
							{
								wt = Float.parseFloat(pitem.Weight);
							}
							catch (NumberFormatException nfe)
							{
								nfe.printStackTrace();
								wt = 0.0f;
							}
						}
						// Pieces whose action is neither "P" nor "D" add nothing to either side.
						if (pitem.PieceAction.Equals("P"))
						{
							// With bScannedOnly, pickups count only if status is "+", deliveries
							// only if "-".
							if (!bScannedOnly || pitem.PieceActionStatus.Equals("+"))
							{
								pu_pcs += pcs;
								pu_wt += wt;
								
								// Only pickup pieces feed the delivery-stop counters, and only
								// when the caller passes an array indexed by stop position.
								if (aDLStopPieceCount != null)
								{
									if (pitem.linkedJobStopIDs.Length > 0)
									{
										// linkedJobStopIDs is a ":"-separated list; each ID is
										// looked up linearly in vJobStops and only its first match
										// is counted.
										String[] aJobStopIDs = EcUtil.sSplit(pitem.linkedJobStopIDs, ":");
										for (int i = 0, len = EcUtil.arrayLength(aJobStopIDs); i < len; i++)
										{
											for (int j = 0; j < vJobStops.size(); j++)
											{
												JobStopItem jsitem2 = (JobStopItem)vJobStops.elementAt(j);
												if (jsitem2.JobStopID.Equals(aJobStopIDs[i]))
												{
													try
													{
														// Counts each scanned pickup piece toward every
														// linked delivery stop. A vStopIndex past the
														// array's end throws, which is caught so that the
														// total for this stop is still returned.
														aDLStopPieceCount[jsitem2.vStopIndex] += 1;
														bHasAggregatedPieces = true;
													}
													catch (Exception e)
													{
														e.printStackTrace();
													}
													break;
												}
											}
										}
									}
								}
							}
						}
						else if (pitem.PieceAction.Equals("D"))
						{
							if (!bScannedOnly || pitem.PieceActionStatus.Equals("-"))
							{
								dl_pcs += pcs;
								dl_wt += wt;
							}
						}
					}
				}
				else
				{
					// estimate the piece weights/counts from the stop level data
					String strPieces = null;
					String strWeight = null;
					// For two-stop orders the order-level totals are used rather than this stop's
					// own fields.
					if (jsitem.numOrderStops.Equals("2"))
					{
						strPieces = jsitem.OrderPieces;
						strWeight = jsitem.OrderWeight;
					}
					else
					{
						strPieces = jsitem.Pieces;
						strWeight = jsitem.Weight;
					}
					int pcs = 0;
					if (!EcUtil.isNullEmpty(strPieces))
					{
						try
						{
							pcs = Integer.parseInt(strPieces);
						}
						catch (NumberFormatException nfe)
						{
							nfe.printStackTrace();
							pcs = 0;
						}
					}
					float wt = 0.0f;
					if (!EcUtil.isNullEmpty(strWeight))
					{
						try
						{
							wt = Float.parseFloat(strWeight);
						}
						catch (NumberFormatException nfe)
						{
							nfe.printStackTrace();
							wt = 0.0f;
						}
					}

					// Only "P" and "D" stop types are summed here, so a "B" job stop without
					// pieces contributes nothing to either side.
					if (jsitem.StopType.Equals("P"))
					{
						pu_pcs += pcs;
						pu_wt += wt;
					}
					else if (jsitem.StopType.Equals("D"))
					{
						dl_pcs += pcs;
						dl_wt += wt;
					}
				}
			}

			// A null array gets a fresh six-slot result. Example: passing {2, 0, 1.0, 0} with one
			// "P" piece of Pieces "3" and Weight "0.5" returns {5, 0, 1.5, 0}, since weight is
			// taken per piece record, not multiplied by the count.
			if (aPcsWt == null)
			{
				aPcsWt = new float[] {pu_pcs, dl_pcs, pu_wt, dl_wt, (bHasPieces) ? 1 : 0, (bHasAggregatedPieces) ? 1 : 0};
			}
			else
			{
				int arrLen = EcUtil.arrayLength(aPcsWt);
				// Arrays shorter than four slots come back untouched, and a four-slot array gets
				// totals but no flag slots.
				if (arrLen > 3)
				{
					aPcsWt[0] += pu_pcs;
					aPcsWt[1] += dl_pcs;
					aPcsWt[2] += pu_wt;
					aPcsWt[3] += dl_wt;
				}
				if (arrLen > 4)
				{
					aPcsWt[4] = (bHasPieces) ? 1 : 0;
				}
				if (arrLen > 5)
				{
					aPcsWt[5] = (bHasAggregatedPieces) ? 1 : 0;
				}
			}
			return aPcsWt;				
		}
			
		public JobInfo getJob(String JobID)
		{
			JobInfo ji = null;
			// Returns the first job with an equal JobID, or null when none matches.
			for (int j = 0; j < vJobInfo.size(); j++)
			{
				JobInfo tmp_ji = (JobInfo)vJobInfo.elementAt(j);
				if (tmp_ji.JobID.Equals(JobID))
				{
					ji = tmp_ji;
					break;
				}
			}
			return ji;
		}

		/// <summary>
		/// Uses the currently selected stop.
		/// </summary>
		public JobInfo getOnDemandJob()
		{
			return getOnDemandJob(iStopIndex);
		}

		/// <summary>
		/// A job counts as on-demand only when parameter 52 is 1, the stop holds exactly one job
		/// stop, and that job has exactly two job stops. The loop stops at the second match, since
		/// more than one already rules it out.
		/// </summary>
		public JobInfo getOnDemandJob(int stopIndex)
		{
			JobInfo onDemandJob = null;
			if ((ParameterSet.getInt(ParameterSet.OnDemandJobs) == 1) && (0 <= stopIndex) && (stopIndex < vStops.size()))
			{
				int numJobStopsAtStop = 0;
				JobInfo tmpJob = null;
				for (int i = 0; i < vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem)vJobStops.elementAt(i);
					if (jsItem.vStopIndex == stopIndex)
					{
						// tmpJob ends as the job of the last matching job stop, which is the only
						// one whenever the count stays at 1.
						tmpJob = getJob(jsItem.JobID);
						if (++numJobStopsAtStop > 1)
						{
							break;
						}
					}
				}
				
				// A job stop whose JobID is not in vJobInfo gives a null job, which also rules the
				// stop out.
				if ((numJobStopsAtStop == 1) && (tmpJob != null) && (tmpJob.numJobStops == 2))
				{
					onDemandJob = tmpJob;
				}
			}
			
			return onDemandJob;
		}

		public String getOnDemandJobStatus()
		{
			return getOnDemandJobStatus(iStopIndex);
		}

		public String getOnDemandJobStatus(int stopIndex)
		{
			// Stays "" when the stop holds no on-demand job.
			String jobColor = "";

			JobInfo onDemandJob = getOnDemandJob(stopIndex);
			if (onDemandJob != null)
			{
				JobStopInfo puJobStop = onDemandJob.getFirstJobStop(this);
				JobStopInfo dlJobStop = onDemandJob.getLastJobStop(this);
				
				// Status codes: "Q" on either end wins. Both ends "C" becomes "D" and pickup alone
				// "C" becomes "P"; otherwise the pickup status is returned as is.
				if (puJobStop.JobStopStatus.Equals("Q") || (dlJobStop.JobStopStatus.Equals("Q")))
				{
					jobColor = "Q";
				}
				else if (puJobStop.JobStopStatus.Equals("C") && (dlJobStop.JobStopStatus.Equals("C")))
				{
					jobColor = "D";
				}
				else if (puJobStop.JobStopStatus.Equals("C"))
				{
					jobColor = "P";
				}
				else
				{
					jobColor = puJobStop.JobStopStatus;
				}
			}
			
			return jobColor;
		}

		/// <summary>
		/// For an on-demand job the color follows progress rather than this job stop: green while
		/// the pickup end is open and red once it is "C". Without a job it uses the job stop's
		/// StopType, and with neither it passes "" and gets COLOR_DEFAULT.
		/// </summary>
		public int getJobColor(JobStopItem jsItem, JobInfo onDemandJob)
		{
			String stopType = "";
			if (onDemandJob != null)
			{
				JobStopInfo firstJobStop = onDemandJob.getFirstJobStop(app.getData());
				stopType = "P";
				if (firstJobStop.JobStopStatus.Equals("C"))
				{
					stopType = "D";
				}
			}
			else if (jsItem != null)
			{
				stopType = jsItem.StopType;
			}
			
			return getJobColor(stopType);
		}

		public int getJobColor(String stopType)
		{
			// Null, or any type other than "P", "D" or "B", keeps COLOR_DEFAULT.
			int color = COLOR_DEFAULT;
			if (stopType != null)
			{
				if (stopType.Equals("P"))
				{
					color = COLOR_GREEN;
				}
				else if (stopType.Equals("D"))
				{
					color = COLOR_RED;
				}
				else if (stopType.Equals("B"))
				{
					color = COLOR_YELLOW;
				}
			}
			return color;
		}

		public int[] getTimeColors(JobInfo onDemandJob)
		{
			// Slot 0 is the pickup end and slot 1 the delivery end; each stays COLOR_DEFAULT when
			// there is no job, no end or no parsable date.
			int[] timeColors = new int[] {COLOR_DEFAULT, COLOR_DEFAULT};
			
			if (onDemandJob != null)
			{
				for (int i = 0; i < 2; i++)
				{
					JobStopInfo jsInfo = null;
					if (i == 0)
					{
						// A completed pickup end keeps its default color, so only the delivery
						// time is judged once pickup is done.
						jsInfo = onDemandJob.getFirstJobStop(this);
						if ((jsInfo != null) && jsInfo.JobStopStatus.Equals("C"))
						{
							continue;
						}
					}
					else
					{
						jsInfo = onDemandJob.getLastJobStop(this);
					}
					
					if (jsInfo != null)
					{
						Date scheduledDate = EcUtil.parseDateTimeStr(jsInfo.ScheduledDate + " " + jsInfo.ScheduledTime);
						if (scheduledDate != null)
						{
							// Green while the scheduled time is still ahead, red once it is
							// reached. Example: scheduled 10:00 with now 10:01 gives a negative
							// difference and red; exactly 10:00 is also red, since the test is >
							// 0.
							if ((scheduledDate.getTime() - EcUtil.currentTimeMillis()) > 0)
							{
								timeColors[i] = ApplicationData.COLOR_GREEN;
							}
							else
							{
								timeColors[i] = ApplicationData.COLOR_RED;
							}
						}
					}
				}
			}

			return timeColors;
		}

		public int getTimeColor(StopItem stop)
		{
			// Same rule as getTimeColors for a whole stop; a null stop or an unparsable date gives
			// COLOR_DEFAULT.
			int color = COLOR_DEFAULT;
			if (stop != null)
			{
				Date scheduledDate = EcUtil.parseDateTimeStr(stop.ScheduledDate + " " + stop.ScheduledTime);
				if (scheduledDate != null)
				{
					if ((scheduledDate.getTime() - EcUtil.currentTimeMillis()) > 0)
					{
						color = COLOR_GREEN;
					}
					else
					{
						color = COLOR_RED;
					}
				}
			}
			return color;
		}
		
		public String getAlertFallback(int fallback)
		{
			// Android gets ".mp3" and every other platform ".wav". Example: ALERT_ERROR on iOS
			// gives "error.wav".
			String suffix = (app.getPlatform() == ApplicationData.ANDROID) ? ".mp3" : ".wav";
			
			String embedded;
			switch (fallback)
			{
			case ApplicationData.ALERT_INFO:
				embedded = "info";
				break;
			case ApplicationData.ALERT_CONFIRMATION:
				embedded = "confirmation";
				break;
			case ApplicationData.ALERT_WARNING:
				embedded = "warning";
				break;
			case ApplicationData.ALERT_ERROR:
				embedded = "error";
				break;
			case ApplicationData.ALERT_ALARM:
				embedded = "alarm";
				break;
			default:
				embedded = "info";
				break;
			}
			
			return embedded + suffix;
		}

		public void checkChooseStopComplete()
		{
			// The completion list is emptied first, so a stop that cannot be completed keeps
			// nothing chosen from an earlier attempt.
			this.vJobStopsToSetCompleted.removeAllElements();
			// Nothing else happens when no stop is selected.
			StopItem stop = this.getSelectedStop();
			if (stop != null)
			{
				bool doJobStopSelection = false;
				// ChooseComplete above 0 lets the driver pick which job stops to complete;
				// RequirePriorJobstopsCompleteDelivery also makes the default list get built.
				int eventRequired = ParameterSet.getInt(ParameterSet.ChooseComplete);
				if ((eventRequired > 0) || (ParameterSet.getInt(ParameterSet.RequirePriorJobstopsCompleteDelivery) > 0))
				{
					// Builds vJobStopsToSetCompleted and counts checked rows. With nothing checked
					// by default the driver must choose, and with ChooseComplete 1 a stop holding
					// several job stops also goes to the chooser.
					int numToSetCompleted = this.setDefaultCompletedJobStops();
					if (numToSetCompleted == 0)
					{
						doJobStopSelection = true;				
					}
					else if ((eventRequired == 1) && (stop.numJobStops > 1))
					{
						doJobStopSelection = true;
					}
				}

				bool bPreviousJobsAreComplete = true;
				// Prior-stop checks run only when no selection screen follows; the loop ends at
				// the first job stop whose earlier job stops are not complete.
				if (!doJobStopSelection && (ParameterSet.getInt(ParameterSet.RequirePriorJobstopsCompleteDelivery) > 0))
				{
					for (int i = 0; bPreviousJobsAreComplete && i < stop.vJobStops.size(); i++)
					{
						JobStopItem jsItem = (JobStopItem)stop.vJobStops.elementAt(i);
						bPreviousJobsAreComplete = jsItem.checkPreviousJobstopsComplete(this, false);
					}
				}

				// Branch order matters: the chooser wins, then the pickup and prior-stop blocks,
				// which apply only when ChooseComplete is 0, then the depart-location screen, and
				// only then the completion chain.
				if (doJobStopSelection)
				{
					app.transitionState(StateMachine.CHOOSE_STOP_COMPLETE_STATE);
				}
				else if ((eventRequired == 0) && (ParameterSet.getInt(ParameterSet.RequirePickupComplete) > 0) && !stop.isPickupCompleted(app))
				{
					// Both blocking messages reuse DIALOG_PICKUP_NOT_DONE as their dialog ID and
					// do not continue the chain.
					String txt = "The corresponding pickup stop has not been completed yet.  You cannot complete this stop until you complete the pickup.";
					app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Pickup not done", txt);
				}
				else if ((eventRequired == 0) && !bPreviousJobsAreComplete)
				{
					String txt = "You cannot complete this stop until you complete the previous stops for the jobs on this stop.";
					app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Previous stops not done", txt);
				}
				else if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) > 0)
				{
					app.transitionState(StateMachine.DEPART_LOCATION_STATE);
				}
				else
				{
					// No screen or block applies, so the chain starts from its first step.
					processStopComplete();
				}
			}
		}
		
		public void processStopComplete()
		{
			// Starts at the early-departure check.
			processStopComplete(ApplicationData.STOP_COMPLETE_STEP_CHECK_EARLY);
		}
		
		/// <summary>
		/// Stop completion runs as a chain of steps. Each step either shows a dialog or state that
		/// later resumes the chain, or calls the next step directly. The steps are numbered by the
		/// STOP_COMPLETE_STEP_ constants, and their order is the order of the checks.
		/// </summary>
		public void processStopComplete(int step)
		{
			switch (step)
			{
				case ApplicationData.STOP_COMPLETE_STEP_CHECK_EARLY:
					{
						String msg = null;
						int departPreventionType = ParameterSet.getInt(ParameterSet.EarlyStopComplete);
						// Parameter 98 selects the early-departure rule. 1 turns the check off, 2
						// uses the early time and falls back to the scheduled time when there is
						// none, and any other value uses the scheduled time.
						if (departPreventionType != 1)
						{
							StopItem stop = getSelectedStop();
							if (stop != null)
							{
								Date startDate = (departPreventionType == 2) ? stop.getEarlyDateTime() : stop.getScheduledDateTime();
								String preventionDateTimeString = "Please wait until the scheduled departure time: ";
								if (departPreventionType == 2)
								{
									if (startDate != null)
									{
										preventionDateTimeString = "Please wait until at least the early departure time: ";
									}
									else
									{
										startDate = stop.getScheduledDateTime();
									}
								}
						
								// Early only while now is before the chosen time; a stop with no
								// usable time passes the check.
								if ((startDate != null) && (EcUtil.currentTimeMillis() < startDate.getTime()))
								{
									msg = "You are departing too early.  " + preventionDateTimeString + EcUtil.getDateTimeStr(startDate);
									
									// Clear the depart time
									stop.DepartDateTime = "";
									// Depart times are cleared on the stop and on every job stop
									// about to be completed, so setJobStopComplete, which fills
									// only empty fields, records fresh ones on the next attempt.
									stop.DepartDateTimeSource = "";
									ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
									while (jobStops.hasMoreElements())
									{
										JobStopItem js = (JobStopItem)jobStops.nextElement();
										js.DepartDateTime = "";
										js.DepartDateTimeSource = "";
									}
									// release frees the cached enumerator for the next caller;
									// without it later callers would get new instances each time.
									jobStops.release();
								}
							}
						}

						if (msg != null)
						{
							// The too-early dialog returns to the menu and does not resume the
							// chain.
							app.showOkDialog(ApplicationData.DIALOG_TOO_EARLY, null, msg, MenuHandler.transitionToMenuState);
						}
						else
						{
							// Not early, so the pieces check runs at once.
							processStopComplete(step + 1);
						}
					}
					break;
				case ApplicationData.STOP_COMPLETE_STEP_CHECK_PIECES:
					{
						// Each flag clears when a job stop of that type has an unfinished piece;
						// job stops of any other type leave all three flags set.
						bool bAllPickupsCompleted   = true;
						bool bAllDeliveriesCompleted = true;
						bool bAllBThrusCompleted    = true;
						ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
						while (jobStops.hasMoreElements())
						{
							JobStopItem jsItem = (JobStopItem)jobStops.nextElement();
							for (int j = 0; j < jsItem.vPieces.size(); j++)
							{
								PieceItem pItem = (PieceItem)jsItem.vPieces.elementAt(j);
								// The break ends the piece loop at the first unfinished piece of a
								// job stop; the outer loop still visits every job stop.
								if (!pItem.isCompleted())
								{
									if (jsItem.StopType.Equals("P"))
									{
										bAllPickupsCompleted = false;
										break;
									}
									if (jsItem.StopType.Equals("D"))
									{
										bAllDeliveriesCompleted = false;
										break;
									}
									if (jsItem.StopType.Equals("B"))
									{
										bAllBThrusCompleted = false;
										break;
									}
								}
							}
						}
						jobStops.release();
							
						// Yes resumes at step + 1; the delegate captures step, so the chain
						// continues correctly when the dialog answers later.
						ButtonListener passButtonListener = 
							new ButtonListener(
							delegate(object data)
							{
								processStopComplete(step + 1);
							}
						);
						
						// Only MIDP returns to the menu when the driver declines. Other platforms
						// pass null and leave the dialog's default behaviour.
						ButtonListener failButtonListener = 
							(app.getPlatform() == ApplicationData.MIDP) ? MenuHandler.transitionToMenuState : null;
						
						if (!bAllPickupsCompleted || !bAllDeliveriesCompleted || !bAllBThrusCompleted)
						{
							// With pickups and deliveries both incomplete, or any B stop
							// incomplete, the combined rule decides. Otherwise the pickup rule
							// (75) or the delivery rule (145) decides. Outcomes: 0 asks the
							// driver, 2 proceeds silently, 1 or anything else blocks.
							int requireType = 1;
							// Example: one open pickup piece and no open deliveries uses
							// RequirePiecesCompletePickup; an open piece on a "B" job stop uses
							// the combined rule.
							if (!bAllBThrusCompleted || (!bAllPickupsCompleted && !bAllDeliveriesCompleted))
							{
								requireType = ParameterSet.getCurrent().getRequirePiecesCompleteBoth();
							}
							else if (!bAllPickupsCompleted)
							{
								requireType = ParameterSet.getInt(ParameterSet.RequirePiecesCompletePickup);
							}
							else if (!bAllDeliveriesCompleted)
							{
								requireType = ParameterSet.getInt(ParameterSet.RequirePiecesCompleteDelivery);
							}

							switch (requireType)
							{
							case 0:
								{
									String strNotAllCompleted = "Not all pieces are completed, Do you want to clear this stop anyway?"; 
				
									// Yes continues the chain, and No uses the platform's fail
									// listener.
									app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP, null, strNotAllCompleted,
										new ButtonSpec.Yes(passButtonListener),
										new ButtonSpec.No(failButtonListener));
								}
								break;
							// The chain goes on without asking.
							case 2:
								processStopComplete(step + 1);
								break;
							// 1 and any unknown value block completion with a plain message.
							case 1:
							default:
								app.showOkDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP, "Cannot complete stop", "Not all pieces are completed", failButtonListener);
								break;
							}
						}
						else
						{
							// All pieces complete still asks once before continuing.
							String title = null;
							String msg = "Clear Stop / Enter POD?";
				
							app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP, title, msg,
								new ButtonSpec.Yes(passButtonListener),
								new ButtonSpec.No(failButtonListener));
						}
					}
					break;
				case ApplicationData.STOP_COMPLETE_STEP_CHECK_LATE:
					{
						bool bLateExists = false;
						// The late check runs only when the parameter set defines late reason
						// events; otherwise late job stops pass.
						if (ParameterSet.getCurrent().hasLateReasonEvents())
						{
							ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
							// Stops scanning at the first late job stop, since one is enough to
							// show the late reason screen.
							while (!bLateExists && jobStops.hasMoreElements())
							{
								JobStopItem jsItem = (JobStopItem)jobStops.nextElement();
								bLateExists = jsItem.isLate(LateReasonHandler.TRIGGER_STOP_COMPLETE);
							}
							jobStops.release();
						}

						if (bLateExists)
						{
							// The stop-complete trigger is passed as the late reason state's
							// input.
							app.transitionState(StateMachine.LATE_REASON_STATE, new Integer(LateReasonHandler.TRIGGER_STOP_COMPLETE));
						}
						else
						{
							processStopComplete(step + 1);
						}
					}
					break;
				case ApplicationData.STOP_COMPLETE_STEP_CHECK_COD:
					{
						bool bError = false;
						float driverCODCollected = 0;
						// EditCOD 2 makes every delivery-side job stop a candidate even with no
						// amount; otherwise only those with CodAmount above 0 are.
						int requireCOD = ParameterSet.getInt(ParameterSet.EditCOD);
						int interceptStop = ParameterSet.getInt(ParameterSet.CodStop);
						
						ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
						while (jobStops.hasMoreElements())
						{
							bool bForceCODCheckRequired = false;
							JobStopItem jsItem = (JobStopItem)jobStops.nextElement();
							// Only "D" and "B" job stops are checked, so pickups never lead to the
							// COD screen.
							if ((jsItem.StopType.Equals("D")) || (jsItem.StopType.Equals("B")))
							{
								if ((requireCOD == 2) || (jsItem.CodAmount > 0))
								{
									// Interception value 999 forces the COD check only on the last
									// job stop of the last job in the order. Value 2 forces it on
									// job stop sequence 2. Other values never force it.
									if (interceptStop == 999)
									{
										JobInfo job = this.getJob(jsItem.JobID);
										if (job != null)
										{
											// COLOR_DEFAULT (Int32.MinValue) serves here only as a
											// sentinel for "unparsable", so it can never equal
											// numJobsInOrder.
											int jobSequence = COLOR_DEFAULT;
											try
											{
												jobSequence = Integer.parseInt(job.JobSequence);
											}
											catch (NumberFormatException nfe)
											{
												nfe.printStackTrace();
												jobSequence = COLOR_DEFAULT;
											}
											// jobSequence must parse and equal numJobsInOrder
											// before the last-job-stop test runs.
											if (jobSequence == job.numJobsInOrder)
											{
												JobStopInfo tmp_jsItem = job.getLastJobStop(this);
												if ((tmp_jsItem != null) && (jsItem.JobStopID.Equals(tmp_jsItem.JobStopID)))
												{
													bForceCODCheckRequired = true;
												}
											}
										}
									}
									else if (interceptStop == 2)
									{
										// A string comparison, so only exactly "2" matches.
										if ("2".Equals(jsItem.JobStopSequence))
										{
											bForceCODCheckRequired = true;
										}
									}

									if (bForceCODCheckRequired)
									{
										// Example: forced job stops of 12.50 and 0.00 with EditCOD
										// not 2 give a total of 12.50, and bError is true after
										// both.
										driverCODCollected += jsItem.CodAmount;
										// bError stays true once set unless a later forced stop
										// recomputes it. The collected total keeps adding up
										// across all forced job stops.
										bError = (requireCOD == 2) || (driverCODCollected > 0);
									}
								}
							}
						}
						jobStops.release();

						if (bError)
						{
							// The formatted total becomes the current state's output before the
							// COD state is entered.
							String totalCODCollected = EcUtil.formatCurrency(driverCODCollected);
							app.getCurrentState().setStateOutput(totalCODCollected);
							app.transitionState(StateMachine.COD_STATE);
						}
						else
						{
							processStopComplete(step + 1);
						}
					}
					break;
				case ApplicationData.STOP_COMPLETE_STEP_CHECK_SUP_FORMS:
					{
						// A form configured for the stop-complete trigger interrupts the chain in
						// the form state.
						Object supFormConfig = SupplementalFormHandler.getConfig(SupplementalForm.TRIGGER_STOP_COMPLETE);
						if (supFormConfig != null)
						{
							app.transitionState(StateMachine.SUPPLEMENTAL_FORM_STATE, supFormConfig);
						}
						else
						{
							processStopComplete(step + 1);
						}
					}
					break;
				case ApplicationData.STOP_COMPLETE_STEP_SET_COMPLETE:
					// Every check has passed; setStopComplete can still divert to the POD state.
					setStopComplete();
					break;
				// Any step past SET_COMPLETE ends the chain by moving to state 4.
				default:
					app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);
					break;
			}
		}
		
		/// <summary>
		/// Builds a bitmask of the input still needed before the selected job stops can be closed.
		/// 0x01 is POD, 0x02 and 0x04 come from the pieces-complete setting (17), and 0x08 from
		/// setting 41. Any nonzero mask goes to the prompt state and nothing is completed. Example:
		/// POD required plus setting 17 = 0 gives 0x03.
		/// </summary>
		private void setStopComplete()
		{
			int requiredAction = 0;
			int requirePiecesComplete = ParameterSet.getInt(ParameterSet.StopComplete);
			// StopComplete 0 or 3 asks for pieces whatever the job stops are. Example: 3 sets 0x02
			// even when no stop is selected.
			if ((requirePiecesComplete == 0) || (requirePiecesComplete == 3))
			{
				requiredAction |= 0x02;
			}
			if (iStopIndex >= 0)
			{
				ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
				while (jobStops.hasMoreElements())
				{
					JobStopItem js = (JobStopItem)jobStops.nextElement();
					// StopComplete 2 adds 0x04 for any job stop that is not a pickup.
					if (!js.StopType.Equals("P") && (requirePiecesComplete == 2))
					{
						requiredAction |= 0x04;
					}
					// Only a case-insensitive "true" makes POD required.
					if (js.PodRequired.equalsIgnoreCase("true"))
					{
				        requiredAction |= PodHandler.REQUIRE_POD;
			        }
			        // With EditPieces 2, pickups always require pieces and other job stops require
			        // them only when their count is empty or "0". Example: a delivery with Pieces
			        // "5" adds nothing.
			        if (ParameterSet.getInt(ParameterSet.EditPieces) == 2)
			        {
				        if ((js.Pieces.trim().length() == 0) || (js.Pieces.trim().Equals("0")))
				        {
					        requiredAction |= PodHandler.REQUIRE_PIECES;
				        }
				        else if (js.StopType.Equals("P"))
				        {
					        requiredAction |= PodHandler.REQUIRE_PIECES;
				        }
			        }
				}
				jobStops.release();
			}
			
			if (requiredAction == 0)
			{
				// The location is read once and handed to every setJobStopComplete call, so all
				// job stops of the stop share it.
				GPSFix currentLocation = (setGPS()) ? gps.getLastKnownLocation() : null;
	
				// A fake fix blocks completion when fakes are not allowed. Without a fix,
				// completion still goes ahead.
				if ((currentLocation != null) && currentLocation.bIsFakeLocation && !gps.allowFakeLocations())
				{
					//show error dialog
					String msg = gps.getFakeLocationMessage();
					app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", msg);
				}
				else
				{
					ApplicationData.JobStopEnumerator jobStops = getJobStopsToSetCompleted();
					while (jobStops.hasMoreElements())
					{
						JobStopItem js = (JobStopItem)jobStops.nextElement();
						// Each selected job stop is marked complete and filled with times and
						// sources in turn.
						setJobStopComplete(js, currentLocation);
					}
					jobStops.release();

					// Parameter 5 is a bit field. 0, or bit position 2 set, flags data to be sent
					// right after completion.
					int ackSetting = ParameterSet.getInt(ParameterSet.UpdateMode);
					if (ackSetting == 0)
					{
						bSendData = true;
					}
					else if (EcUtil.isBitSetAtPosition(2, ackSetting))
					{
						bSendData = true;
					}
					
					// Pending forms and documents become committed only once the stop is actually
					// completed. The remove* methods discard them on cancel.
					commitPendingSupplementalForms();
					commitPendingDocsToSend();
	
					app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);					
				}
			}
			else
			{
				Integer intAction = new Integer(requiredAction);
				app.transitionState(StateMachine.POD_STATE, intAction);
			}
		}

		public void setJobStopComplete(JobStopItem jsitem)
		{
			// No location given; the full overload reads one only if a GPS event is needed.
			setJobStopComplete(jsitem, null);
		}

		/// <summary>
		/// Fills any arrive or depart time and source the job stop lacks from its stop, then from
		/// now/"Man". The "0" suffix is appended when the related manual-entry parameter is on.
		/// </summary>
		public void setJobStopComplete(JobStopItem jsitem, GPSFix currentLocation)
		{
			// One timestamp serves both arrive and depart defaults, so missing arrive and depart
			// times end up equal.
			String now = EcUtil.getDateTimeStr(new Date(), true);
			// Relies on jsitem.vStopIndex pointing at the job stop's own stop in vStops, which
			// consolidateStops sets for every job stop it groups.
			StopItem curStop = (StopItem)vStops.elementAt(jsitem.vStopIndex);
			// Status "C" completes the job stop and SendStatus "C" marks it for sending, which
			// updateNeeded detects.
			jsitem.JobStopStatus = "C";
			jsitem.SendStatus = "C";
			
			// Each field is filled only if empty, so times recorded earlier, such as on arrival,
			// are kept.
			if (EcUtil.isNullEmpty(jsitem.ArriveDateTime))
			{
				if (EcUtil.isNullEmpty(curStop.ArriveDateTime))
				{
					jsitem.ArriveDateTime = now;
				}
				else
				{
					jsitem.ArriveDateTime = curStop.ArriveDateTime;
				}
			}
			if (EcUtil.isNullEmpty(jsitem.ArriveDateTimeSource))
			{
				if (EcUtil.isNullEmpty(curStop.ArriveDateTimeSource))
				{
					jsitem.ArriveDateTimeSource = "Man";
					if (ParameterSet.getInt(ParameterSet.MenuArriveLocation) > 0)
					{
						jsitem.ArriveDateTimeSource = jsitem.ArriveDateTimeSource + "0";
					}
				}
				else
				{
					jsitem.ArriveDateTimeSource = curStop.ArriveDateTimeSource;
				}
			}
			if (EcUtil.isNullEmpty(jsitem.DepartDateTime))
			{
				if (EcUtil.isNullEmpty(curStop.DepartDateTime))
				{
					jsitem.DepartDateTime = now;
				}
				else
				{
					jsitem.DepartDateTime = curStop.DepartDateTime;
				}
			}
			if (EcUtil.isNullEmpty(jsitem.DepartDateTimeSource))
			{
				if (EcUtil.isNullEmpty(curStop.DepartDateTimeSource))
				{
					jsitem.DepartDateTimeSource = "Man";
					if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) > 0)
					{
						jsitem.DepartDateTimeSource = jsitem.DepartDateTimeSource + "0";
					}
				}
				else
				{
					jsitem.DepartDateTimeSource = curStop.DepartDateTimeSource;
				}
			}
			
			int gpsArriveStopComplete = ParameterSet.getInt(ParameterSet.GpsEnabledMenuItems);
			int gpsStopComplete = ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsEventAlways);
			// Bit 4 of each setting applies to every stop type. Bits 5 and 6 are consulted only
			// when bit 4 is clear in both settings, and they apply to pickups and deliveries; a B
			// stop accepts either bit.
			bool doSetCompleteGPS = EcUtil.isBitSetAtPosition(4, gpsArriveStopComplete);
			bool doSetCompleteGPSEvent = EcUtil.isBitSetAtPosition(4, gpsStopComplete);
			if (!doSetCompleteGPS && !doSetCompleteGPSEvent)
			{
				if (jsitem.StopType.Equals("P"))
				{
					doSetCompleteGPS = EcUtil.isBitSetAtPosition(5, gpsArriveStopComplete);
					doSetCompleteGPSEvent = EcUtil.isBitSetAtPosition(5, gpsStopComplete);
				}
				else if (jsitem.StopType.Equals("D"))
				{
					doSetCompleteGPS = EcUtil.isBitSetAtPosition(6, gpsArriveStopComplete);
					doSetCompleteGPSEvent = EcUtil.isBitSetAtPosition(6, gpsStopComplete);
				}
				else if (jsitem.StopType.Equals("B"))
				{
					doSetCompleteGPS = EcUtil.isBitSetAtPosition(5, gpsArriveStopComplete) || EcUtil.isBitSetAtPosition(6, gpsArriveStopComplete);
					doSetCompleteGPSEvent = EcUtil.isBitSetAtPosition(5, gpsStopComplete) || EcUtil.isBitSetAtPosition(6, gpsStopComplete);
				}
			}

			// With no GPS flag set no location is read and no event is written.
			if (doSetCompleteGPS || doSetCompleteGPSEvent)
			{
				if (currentLocation == null)
				{
					// Read here only when the caller passed none.
					currentLocation = (setGPS()) ? gps.getLastKnownLocation() : null;
				}
				
				// A fix older than parameter 113 seconds is ignored, so no GPS event is written.
				if ((currentLocation != null) && (EcUtil.currentTimeMillis() - currentLocation.FixReceivedTimeStamp) <= (ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsAge) * 1000))
				{
					// A fake fix always produces an event, even when only the plain GPS flag is
					// set. Being beyond the parameter 110 distance upgrades the event to the alert
					// type.
					String eventType = (doSetCompleteGPSEvent || currentLocation.bIsFakeLocation) ? "GPSStopComplete" : null;
					// A NaN distance never upgrades the event type.
					double proximity = jsitem.proximityTo(currentLocation);
					if (!double.IsNaN(proximity) && (proximity >= ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsProximity)))
					{
						eventType = "GPSAlertStopComplete";
					}
					if (eventType != null)
					{
						String note = "Lat=" + EcUtil.valueOf(currentLocation.getLatitude()) + ", Long=" + EcUtil.valueOf(currentLocation.getLongitude());
						if (currentLocation.bIsFakeLocation)
						{
							note += " [Fake]";
						}
						// The event is saved right away, and a message follows only if the
						// parameter set asks for this event type.
						CreateEventItem eventItem = new CreateEventItem(jsitem.JobStopID, null, eventType, jsitem.getAddress(), note, jsitem.JobStopID, null, true, "StopComplete");
						addEvent(eventItem);
						saveEvents();
						ParameterSet ps = ParameterSet.getCurrent();
						if (ps.shouldSendMessage(eventType))
						{
							if (messageHandler == null) 
							{
								messageHandler = new MessageHandler(app);
							}
							messageHandler.queueMessageToSend(eventType + ": " + note + "\n" + jsitem.getAddress());
						}
					}
				}
			}				
			
			// Marked changed even when no event was written, since status and times were updated.
			bStopDataChanged = true;
		}
		
		/// <summary>
		/// Moves pending items to the committed vector in order and empties the pending list, all
		/// under one lock. The call does nothing if any argument is null.
		/// </summary>
		private void commitPendingItems(Vector vPendingItems, Vector vItems, Object syncLock)
		{
			if (vPendingItems != null && vItems != null && syncLock != null)
			{
				lock(syncLock)
				{
					for (int i = 0; i < vPendingItems.size(); i++)
					{
						vItems.addElement(vPendingItems.elementAt(i));
					}
					vPendingItems.removeAllElements();
				}
			}
			
		}

		/// <summary>
		/// Empties the pending list under its lock; a null vector or lock makes this a no-op.
		/// </summary>
		private void removeAllPendingItems(Vector vPendingItems, Object syncLock)
		{
			if (vPendingItems != null && syncLock != null)
			{
				lock(syncLock)
				{
					vPendingItems.removeAllElements();
				}
			}
		}
		
		public void commitPendingDocsToSend()
		{
			// Moves pending documents into vDocsToSend and then writes that store, so committed
			// documents survive a restart.
			commitPendingItems(this.vPendingDocsToSend, this.vDocsToSend, this.vDocsToSendLock);
			saveOrderDocsToSend();
		}

		/// <summary>
		/// Before dropping the pending documents, deletes their files, except files whose path is
		/// also used by a committed document, since that file is still needed for sending.
		/// </summary>
		public void removeAllPendingDocsToSend()
		{
			if (vPendingDocsToSend != null && vPendingDocsToSend.size() > 0)
			{
				// Paths of committed documents; a pending file whose path appears here is kept on
				// disk.
				Hashtable scans = new Hashtable();
				if (vDocsToSend != null)
				{
					for (int i = 0; i < vDocsToSend.size(); i++)
					{
						OrderDocItem od = (OrderDocItem)vDocsToSend.elementAt(i);
						// Scanned documents live at getUri and others at getEditedUri; the pending
						// loop below makes the same choice, so paths compare like with like.
						Uri u = (od.wasScannedFromDevice()) ? od.getUri() : od.getEditedUri();
						scans.put(u.getPath(), od);
					}
				}
				
				IDevice dev = Device.getDevice();
				for (int i = 0; i < vPendingDocsToSend.size(); i++)
				{
					OrderDocItem od = (OrderDocItem)vPendingDocsToSend.elementAt(i);
					Uri u = (od.wasScannedFromDevice()) ? od.getUri() : od.getEditedUri();
					if (!scans.containsKey(u.getPath()))
					{
						dev.deleteFile(u);
					}
				}
				scans.clear();
			}
			
			// The pending list is emptied after the file pass, under vDocsToSendLock.
			removeAllPendingItems(this.vPendingDocsToSend, this.vDocsToSendLock);
		}
				
		public void commitPendingSupplementalForms()
		{
			// Events are moved under vSupplementalFormsLock inside commitPendingItems, then
			// messages are handled in a second hold of the same lock.
			commitPendingItems(this.vPendingSupplementalFormEvents, this.vSupplementalFormEvents, this.vSupplementalFormsLock);
			
			lock (this.vSupplementalFormsLock)
			{
				if (vPendingSupplementalFormMessages != null && vPendingSupplementalFormMessages.size() > 0)
				{
					if (messageHandler == null) 
					{
						messageHandler = new MessageHandler(app);
					}
	
					// Messages are queued in order through their toString and then cleared, so a
					// later commit does not queue them again.
					for (int i = 0; i < vPendingSupplementalFormMessages.size(); i++)
					{
						messageHandler.queueMessageToSend(vPendingSupplementalFormMessages.elementAt(i).toString());
					}
					
					vPendingSupplementalFormMessages.removeAllElements();
				}
			}
			
		}
		
		public void removeAllPendingSupplementalForms()
		{
			// Nothing to do when both pending vectors are null.
			if (vPendingSupplementalFormEvents != null || vPendingSupplementalFormMessages != null)
			{
				lock (this.vSupplementalFormsLock)
				{
					if (this.vPendingSupplementalFormEvents != null)
					{
						// Iterates backwards for consistency with the removal loops; only photos
						// belonging to forms that still count photos are touched.
						for (int i = this.vPendingSupplementalFormEvents.size() - 1; i >= 0; i--)
						{
							SupplementalFormEventItem supFormItem = (SupplementalFormEventItem)this.vPendingSupplementalFormEvents.elementAt(i);
							if (supFormItem.numPhotos > 0)
							{
								removePendingSupplementalFormPhotos(supFormItem);
							}
						}
						
						this.vPendingSupplementalFormEvents.removeAllElements();
					}

					if (vPendingSupplementalFormMessages != null)
					{
						this.vPendingSupplementalFormMessages.removeAllElements();
					}
				}
			}
		}

		public void removePendingSupplementalForm(String formID)
		{
			if (!EcUtil.isNullEmpty(formID) && this.vPendingSupplementalFormEvents != null)
			{
				// Walks backwards so a removal does not shift elements still to be checked; every
				// event with the ID goes, not just the first.
				lock (this.vSupplementalFormsLock)
				{
					for (int i = this.vPendingSupplementalFormEvents.size() - 1; i >= 0; i--)
					{ 
						SupplementalFormEventItem supFormItem = (SupplementalFormEventItem)this.vPendingSupplementalFormEvents.elementAt(i);
						if (formID.Equals(supFormItem.getFormID()))
						{
							// vSupplementalFormsLock is held while
							// removePendingSupplementalFormPhotos takes vPhotosLock, so here those
							// locks nest in that order.
							removePendingSupplementalFormPhotos(supFormItem);
							this.vPendingSupplementalFormEvents.removeElementAt(i);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Detaches the form's temp ID from every queued photo. A photo left with no IDs is
		/// dequeued and its file deleted. numPhotos never goes below 0.
		/// </summary>
		private void removePendingSupplementalFormPhotos(SupplementalFormEventItem supFormItem)
		{
			if (supFormItem != null && PhotoDataHandler.vPhotosToSend != null)
			{
				IDevice dev = Device.getDevice();

				// Walks backwards because photos may be removed during the loop.
				lock (this.vPhotosLock)
				{
					for (int i = PhotoDataHandler.vPhotosToSend.size() - 1; i >= 0; i--)
					{
						PhotoInfo photoInfo = (PhotoInfo)PhotoDataHandler.vPhotosToSend.elementAt(i);
						if (photoInfo.removeID(7, supFormItem.getTempID()) && supFormItem.numPhotos > 0)
						{
							supFormItem.numPhotos--;
						}
						// A photo still carrying another ID stays queued with its file.
						if (EcUtil.isNullEmpty(photoInfo.IDs))
						{
							PhotoDataHandler.vPhotosToSend.removeElementAt(i);
							dev.deleteFile(photoInfo.photoURI);
						}
					}
				}
			}
		}
		
		public void processAckStop()
		{
			ackStop(iStopIndex);
			// The prompt flag is true only when MenuStopDetail is 1.
			bool bPromptUpdate = (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 1);
			app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, bPromptUpdate);
		}

		/// <summary>
		/// Acknowledges new or queued ("N"/"Q") job stops at the stop. For an on-demand job it also
		/// acknowledges the job's other end, which may sit at another stop.
		/// </summary>
		public void ackStop(int stopIndex)
		{
			if (stopIndex >= 0)
			{
				// Tracks whether anything changed, so the send flag is touched only then.
				bool bChanged = false;

				for (int i = 0; i < vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem)vJobStops.elementAt(i);
					if (jsitem.vStopIndex == stopIndex)
					{
						// SendStatus "C" marks the job stop as changed, so updateNeeded reports it
						// until it is sent.
						if (jsitem.JobStopStatus.Equals("N") || jsitem.JobStopStatus.Equals("Q"))
						{
							jsitem.JobStopStatus = "A";
							jsitem.SendStatus = "C";
							bStopDataChanged = true;
							bChanged = true;
						}
						
						// An on-demand job requires exactly one job stop at the stop, so this
						// block can act only on that single job stop.
						JobInfo onDemandJob = getOnDemandJob(stopIndex);
						if (onDemandJob != null)
						{
							JobStopInfo puJobStop = onDemandJob.getFirstJobStop(this);
							// Only JobStopItem ends carry SendStatus, so other JobStopInfo kinds
							// are left as they are.
							if (puJobStop is JobStopItem)
							{
								if (puJobStop.JobStopStatus.Equals("N") || puJobStop.JobStopStatus.Equals("Q"))
								{
									puJobStop.JobStopStatus = "A";
									((JobStopItem)puJobStop).SendStatus = "C";
									bStopDataChanged = true;
									bChanged = true;
								}
							}

							JobStopInfo dlJobStop = onDemandJob.getLastJobStop(this);
							if (dlJobStop is JobStopItem)
							{
								if (dlJobStop.JobStopStatus.Equals("N") || dlJobStop.JobStopStatus.Equals("Q"))
								{
									dlJobStop.JobStopStatus = "A";
									((JobStopItem)dlJobStop).SendStatus = "C";
									bStopDataChanged = true;
									bChanged = true;
								}
							}
						}
					}
				}				
				
				if (bChanged)
				{
					// Unlike setStopComplete, UpdateMode 0 alone does not set bSendData here; only
					// bit 2 does.
					int ackSetting = ParameterSet.getInt(ParameterSet.UpdateMode);
					if (EcUtil.isBitSetAtPosition(2, ackSetting))
					{
						bSendData = true;
					}
				}
			}
		}

		protected void processAutoAck()
		{
			if (iStopIndex > -1)
			{
				for (int i = 0; i < vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem)vJobStops.elementAt(i);
					if (jsitem.vStopIndex == iStopIndex)
					{
						bool doAutoAck = false;
						// Pickups follow AutoAckPU and every other type, "D" and "B" alike,
						// follows AutoAckDL. No send flag is set here.
						if (jsitem.StopType.Equals("P"))
						{
							doAutoAck = (ParameterSet.getInt(ParameterSet.AutoAckPU) == 1);
						}
						else
						{
							doAutoAck = (ParameterSet.getInt(ParameterSet.AutoAckDL) == 1);
						}
						if (doAutoAck)
						{
							// Auto-acknowledge also accepts status "T", which a manual acknowledge
							// in ackStop does not.
							if (jsitem.JobStopStatus.Equals("N") || jsitem.JobStopStatus.Equals("Q") || jsitem.JobStopStatus.Equals("T"))
							{
								jsitem.JobStopStatus = "A";
								jsitem.SendStatus = "C";
								bStopDataChanged = true;
							}
						}
					}
				}
			}
		}
		
		public bool haveNewJobs()
		{
			bool bNewJobs = false;
			// Stops at the first "N" or "Q" job stop; status "T" does not count as new.
			for (int i = vJobStops.size() - 1; i >= 0; i--)
			{
				JobStopItem jsitem = (JobStopItem)vJobStops.elementAt(i);
				if (jsitem.JobStopStatus.Equals("N") || jsitem.JobStopStatus.Equals("Q"))
				{
					bNewJobs = true;
					break;
				}
			}

			return bNewJobs;
		}

		/// <summary>
		/// Only an index past the end is caught; -1 passes as valid and means no selection.
		/// </summary>
		public bool checkStopValid(bool bShowDialog)
		{
			bool bStopValid = true;

			if (iStopIndex >= vStops.size())
			{
				// Clearing the selection this way also saves app state and rechecks the auto-send
				// timer through setSelectedStop.
				setSelectedStop(-1);
				bStopValid = false;
				if (bShowDialog)
				{
					//show ok dialog
					String message = "Stop does not exist. Perhaps the stop was cleared through dispatch.";
					app.showOkDialog(ApplicationData.DIALOG_STOP_NOT_EXIST, null, message);
				}
			}

			return bStopValid;
		}

		public bool isStopSelected()
		{
			// Validates first, so a stale index left by a rebuild is cleared as a side effect of
			// asking.
			checkStopValid(false);
			return (iStopIndex >= 0);
		}
		
		/// <summary>
		/// Returns null when nothing valid is selected.
		/// </summary>
		public StopItem getSelectedStop()
		{
			StopItem stop = null;
			if (isStopSelected())
			{
				stop = (StopItem)vStops.elementAt(iStopIndex);
			}
			return stop;
		}
		
		/// <summary>
		/// The range check compares against vJobStops.size(), not vStops. A stop is "being
		/// processed" while any job stop or piece on it still carries transfer IDs.
		/// </summary>
		public bool isStopDataBeingProcessed(int stopIndex)
		{
			bool bStopDataProcessing = false;
			if ((0 <= stopIndex) && (stopIndex < vJobStops.size()))
			{
				for (int i = 0; !bStopDataProcessing && (i < vJobStops.size()); i++)
				{
					JobStopItem js = (JobStopItem)vJobStops.elementAt(i);
					if (js.vStopIndex == stopIndex)
					{
						// Any non-empty transfer ID list, on a job stop or on one of its pieces,
						// counts.
						if (js.transferIDs.Length > 0)
						{
							bStopDataProcessing = true;
							break;
						}
						for (int j = 0; !bStopDataProcessing && (j < js.vPieces.size()); j++)
						{
							PieceItem ps = (PieceItem)js.vPieces.elementAt(j);
							if (ps.transferIDs.Length > 0)
							{
								bStopDataProcessing = true;
								break;
							}
						}
					}
				}
			}
			return bStopDataProcessing;
		}

		/// <summary>
		/// Rebuilds vStops from vJobStops, grouping job stops into shared stops by the
		/// consolidation settings (35 bits, 59 minutes, optional name/address regexes), per
		/// customer parameter set when one exists. After that it re-finds the selected stop.
		/// </summary>
		public void consolidateStops()
		{
			// The 3x3 grid holds one bit per pair of stop types (P, D, B): row = this job stop's
			// type, column = the candidate stop's type. Parameter 160 permits a pair when that
			// pair's bit is set. Example: a 160 value of 2 lets a P join a stop whose type is D.
			int[,] aMinDistance = new int[,]
			{
				{ 1, 2, 4 },
				{ 8, 16, 32 },
				{ 64, 128, 256 },
			};
			
			// The old selected stop is kept so that after the rebuild the selection can follow its
			// job stops to their new stop.
			StopItem curStop = (iStopIndex >= 0 && iStopIndex < vStops.size()) ? (StopItem)vStops.elementAt(iStopIndex) : null;
			int stopIndex = -1;
			// vStops is cleared before the loop, so every stop index is reassigned and all cached
			// indexes become stale until vStopIndex is set again below.
			vStops.removeAllElements();

			// Keys are "stopIndex:paramSetID" and values count job stops; they decide each stop's
			// parameter set below.
			Hashtable stopCount = new Hashtable();
			// The regex objects live for the whole call and are reused across job stops.
			IRegularExpression regExpName = null;
			IRegularExpression regExpAddr = null;
			IRegularExpression regExpAddrStrNumber = null;
			IRegularExpression regExpRoomExtraneous = null;
			for (int i = 0; i < vJobStops.size(); i++)
			{
				bool bAddStopToVector = false;
				JobStopItem js = (JobStopItem)vJobStops.elementAt(i);
				// Settings are read per job stop because a customer parameter set can override
				// them for that job stop alone.
				int consolidationBits = ParameterSet.getInt(ParameterSet.StopConsolidation);
				int consolidationMinutes = ParameterSet.getInt(ParameterSet.StopConsolidationMinutes);
				String name_regexp = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.ConsolidationNameRegExp));
				String addr_regexp = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.ConsolidationAddrRegExp));
				int name_regexp_flags = ParameterSet.getInt(ParameterSet.StopConsolidationNameFlags);
				int addr_regexp_flags = ParameterSet.getInt(ParameterSet.StopConsolidationAddrFlags);
				ParameterSet ps = null;
				if (js.customerParamSetID >= 0)
				{
					ps = ParameterSet.getParameterSet(js.customerParamSetID);
					if (ps != null)
					{
						consolidationBits = ps.getIntValue(ParameterSet.StopConsolidation);
						consolidationMinutes = ps.getIntValue(ParameterSet.StopConsolidationMinutes);
						name_regexp = EcUtil.MobileDecode(ps.getValue(ParameterSet.ConsolidationNameRegExp));
						addr_regexp = EcUtil.MobileDecode(ps.getValue(ParameterSet.ConsolidationAddrRegExp));
						name_regexp_flags = ps.getIntValue(ParameterSet.StopConsolidationNameFlags);
						addr_regexp_flags = ps.getIntValue(ParameterSet.StopConsolidationAddrFlags);
					}
				}

				if (EcUtil.isNullEmpty(name_regexp))
				{
					regExpName = null;
				}
				else
				{
					try
					{
						// The regex objects are reused across job stops and recompiled only when
						// the pattern or flags change. A compile failure disables that regex for
						// this job stop only.
						if (regExpName == null) 
						{
							regExpName = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
						}
						if ((!name_regexp.Equals(regExpName.getPattern())) || name_regexp_flags != regExpName.getFlags())
						{
							regExpName.compile(name_regexp, name_regexp_flags);
						}
					}
					catch (Exception e)
					{
						EcUtil.printStackTrace(e);
						regExpName = null;
					}
				}

				if (EcUtil.isNullEmpty(addr_regexp))
				{
					regExpAddr = null;
				}
				else
				{
					try
					{
						if (regExpAddr == null) 
						{
							regExpAddr = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
						}
						if ((!addr_regexp.Equals(regExpAddr.getPattern())) || addr_regexp_flags != regExpAddr.getFlags())
						{
							regExpAddr.compile(addr_regexp, addr_regexp_flags);
						}
					}
					catch (Exception e)
					{
						EcUtil.printStackTrace(e);
						regExpAddr = null;
					}
				}
				
				// Keys for the fuzzy mode; they stay null unless the low three bits equal 6.
				String keyAddrStrNumber = null;
				String keyAddrStrName = null;
				String keyNormalizedName = null;
				String keyRoom = null;
				// Low bits equal to 6 select fuzzy matching on normalized name or room plus street
				// number and a 10-character street name key.
				if ((consolidationBits & 0x07) == 6)
				{
					if (regExpAddrStrNumber == null)
					{
						try
						{
							regExpAddrStrNumber = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
							if (regExpAddrStrNumber != null)
							{
								String suffixes = "STREET|ST|AVENUE|AVE|ROAD|RD|DRIVE|DR|BOULEVARD|BLVD|LANE|LN|LOOP|LP|COURT|CT|CIRCLE|CIR|PARKWAY|PKWY|WAY";
								// Group 1 is the leading street number and group 3 the rest of the
								// street, cut back so it does not end on one of the listed suffix
								// words. Example: "123 MAIN ST" gives "123" and "MAIN ", which
								// becomes "MAIN" once spaces are stripped.
								regExpAddrStrNumber.compile(@"\b(\d+)+(\s+\d/\d|\s*[A-DF-MO-RT-VX-Za-df-mo-rt-vx-z]?\s+)?\s*(.+)\b(?<!" + suffixes + ")");
							}
						}
						catch (Exception e)
						{
							e.printStackTrace();
						}
					}
					
					if (regExpAddrStrNumber != null)
					{
						IRegularExpressionMatch regExpMatch = regExpAddrStrNumber.match(js.getAddress().toUpperCase());
						if (regExpMatch != null)
						{
							// Street name key: spaces removed, then cut to 10 characters, so long
							// names compare by their start.
							keyAddrStrNumber = regExpMatch.getSubMatch(1);
							keyAddrStrName = regExpMatch.getSubMatch(3);
							if (keyAddrStrName != null)
							{
								keyAddrStrName = EcUtil.stripAll(keyAddrStrName, ' ');
								if (keyAddrStrName.Length > 10)
								{
									keyAddrStrName = keyAddrStrName.Substring(0, 10);
								}
							}
						}
					}

					// The normalized name gets the same 10-character, space-free form.
					keyNormalizedName = EcUtil.stripAll(js.getNormalizedName(app), ' ');
					if (keyNormalizedName.Length > 10)
					{
						keyNormalizedName = keyNormalizedName.Substring(0, 10);
					}
					
					if (regExpRoomExtraneous == null)
					{
						try
						{
							regExpRoomExtraneous = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
							if (regExpRoomExtraneous != null)
							{
								// Captures the first run of digits. Example: room "Suite 200B"
								// gives key "200".
								regExpRoomExtraneous.compile(@"\D*(\d+)\D*");
							}
						}
						catch (Exception e)
						{
							e.printStackTrace();
						}
					}
					
					if (regExpRoomExtraneous != null)
					{
						IRegularExpressionMatch regExpMatch = regExpRoomExtraneous.match(js.Room);
						if (regExpMatch != null)
						{
							keyRoom = regExpMatch.getSubMatch(1);
						}
					}
				}
				
				// The following always start their own stop: consolidation off, first stop,
				// piece-type groups, and any COD amount.
				if (consolidationBits == 0)
				{
					// The new stop is also closed to later merges below.
					bAddStopToVector = true;
				}
				else if (vStops.size() == 0)
				{
					bAddStopToVector = true;
				}
				else if (js.pieceTypeGroupID > 0)
				{
					// Job stops in a piece-type group get a stop of their own, also closed to
					// later merges.
					bAddStopToVector = true;
				}
				else if (js.CodAmount != 0)
				{
					bAddStopToVector = true;
				}
				else
				{
					bool isConsolidatable = false;
					long jsScheduledTimestamp = 0;
					// The job stop's timestamp is needed only for a minutes window; otherwise it
					// stays 0 and the date and time strings are compared instead.
					if (consolidationMinutes > 0)
					{
						Date stopDate = js.getScheduledDateTime();
						if (stopDate != null)
						{
							jsScheduledTimestamp = stopDate.getTime();
						}
					}
					
					// Candidates are tried from the newest stop backwards, and the first match
					// wins.
					for (int j = vStops.size() - 1; j >= 0; j--)
					{
						StopItem tmpStop = (StopItem)vStops.elementAt(j);
						
						// stopIndex follows the candidate under test; after a merge it holds that
						// stop's index, and when none happens it is replaced by the new stop's
						// index.
						isConsolidatable = true;
						stopIndex = j;
						// Closed stops are skipped without any other check.
						if (!tmpStop.bAllowConsolidation)
						{
							isConsolidatable = false;
							continue;
						}
						else
						{
							if ((consolidationBits & 0x07) == 6)
							{
								// Mode 6: the name key or the room key must match, and both the
								// street number and street name keys must match; an empty key
								// never matches.
								if (EcUtil.isNullEmpty(keyNormalizedName) || !keyNormalizedName.Equals(tmpStop.consolidationName))
								{
									if (EcUtil.isNullEmpty(keyRoom) || !keyRoom.Equals(tmpStop.consolidationRoom))
									{
										isConsolidatable = false;
									}
								}
								if (isConsolidatable)
								{
									if (EcUtil.isNullEmpty(keyAddrStrNumber) || !keyAddrStrNumber.Equals(tmpStop.consolidationStreetNumber))
									{
										isConsolidatable = false;
									}
								}
								if (isConsolidatable)
								{
									if (EcUtil.isNullEmpty(keyAddrStrName) || !keyAddrStrName.Equals(tmpStop.consolidationStreetName))
									{
										isConsolidatable = false;
									}
								}
							}
							else if ((consolidationBits > 7))
							{
								// With bits above 7, each set bit from 16 upward is one further
								// required match. Each check overwrites isConsolidatable, and the
								// loop ends at the first failure.
								for (int checkBit = 16; isConsolidatable && checkBit <= consolidationBits; checkBit *= 2)
								{
									IRegularExpressionMatch regMatchJs = null;
									IRegularExpressionMatch regMatchTmp = null;
									int regExpFlags = 0;
									// Only bits set in the setting are checked; clear bits are
									// skipped.
									if ((consolidationBits & checkBit) != 0)
									{
										switch (checkBit)
										{
										case 16:
											// Equal pointers count as the same name without
											// consulting the regex.
											if (js.namePointer == tmpStop.namePointer)
											{
												isConsolidatable = true;
											}
											else
											{
												isConsolidatable = false;
												if (regExpName != null)
												{
													regMatchJs = regExpName.match(js.getName());
													regMatchTmp = regExpName.match(tmpStop.getName());
													regExpFlags = name_regexp_flags;
												}
											}
											break;
										case 32:
											if (js.addressPointer == tmpStop.addressPointer)
											{
												isConsolidatable = true;
											}
											else
											{
												isConsolidatable = false;
												if (regExpAddr != null)
												{
													regMatchJs = regExpAddr.match(js.getAddress());
													regMatchTmp = regExpAddr.match(tmpStop.getAddress());
													regExpFlags = addr_regexp_flags;
												}
											}
											break;
										case 64:
											// City and zip compare pointers; room, See and
											// customer code compare trimmed text ignoring case.
											isConsolidatable = js.cityPointer == tmpStop.cityPointer;
											break;
										case 128:
											isConsolidatable = js.zipPointer == tmpStop.zipPointer;
											break;
										case 256:
											isConsolidatable = js.Room.trim().equalsIgnoreCase(tmpStop.Room.trim());
											break;
										case 512:
											isConsolidatable = js.See.trim().equalsIgnoreCase(tmpStop.See.trim());
											break;
										case 1024:
											isConsolidatable = js.CustomerCode.trim().equalsIgnoreCase(tmpStop.CustomerCode.trim());
											break;
										case 2048:
											// handled after the loop
											break;
										case 4096:
											// handled after the loop
											break;
										}
										
										// When the pointers differ, the name or address may still
										// match by the regex's first capture group; empty captures
										// never match.
										if (regMatchJs != null && regMatchTmp != null)
										{
											String subMatchJs = regMatchJs.getSubMatch(1);
											String subMatchTmp = regMatchTmp.getSubMatch(1);
											if ((regExpFlags & FLAG_IGNORE_CASE) > 0)
											{
												isConsolidatable = !EcUtil.isNullEmpty(subMatchJs) && !EcUtil.isNullEmpty(subMatchTmp) && subMatchJs.equalsIgnoreCase(subMatchTmp);
											}
											else
											{
												isConsolidatable = !EcUtil.isNullEmpty(subMatchJs) && !EcUtil.isNullEmpty(subMatchTmp) && subMatchJs.Equals(subMatchTmp);
											}
										}
									}
								}
							}
							else
							{
								// address and city are always checked
								if (js.addressPointer != tmpStop.addressPointer)
								{
									isConsolidatable = false;
								}
								else if (js.cityPointer != tmpStop.cityPointer)
								{
									isConsolidatable = false;
								}
								else
								{
									// 4, 5 and 7 ignore name and zip while the other values need
									// both, and room must match for every value except 4. Example:
									// 5 requires address, city and room.
									switch (consolidationBits)
									{
									case 4:
									case 5:
									case 7:
										// no name consideration 
										break;
									default:
										if (js.namePointer != tmpStop.namePointer)
										{
											isConsolidatable = false;
										}
										else if (js.zipPointer != tmpStop.zipPointer)
										{
											isConsolidatable = false;
										}
										break;
									}
	
									if (isConsolidatable && (consolidationBits != 4) && !js.Room.trim().equalsIgnoreCase(tmpStop.Room.trim()))
									{
										isConsolidatable = false;
									}
								}
								
								// Value 2 additionally requires the See field to match.
								if (isConsolidatable && (consolidationBits == 2))
								{
									if (!js.See.trim().equalsIgnoreCase(tmpStop.See.trim()))
									{
										isConsolidatable = false;
									}
								}
							}
							
							if (consolidationBits > 7)
							{
								if (isConsolidatable)
								{
									// The customer parameter set's stop-type option wins when
									// there is one.
									int typeCheck = ParameterSet.getInt(ParameterSet.ConsolidationStopTypeOptions);
									if (ps != null)
									{
										typeCheck = ps.getIntValue(ParameterSet.ConsolidationStopTypeOptions);
									}
									if (typeCheck != 0)
									{
										String[] types = new String[] {"P", "D", "B"};
										for (int i1 = 0; isConsolidatable && i1 < 3; i1++)
										{
											// allowIfType is the OR of this job stop's row, so
											// when no pair for its type is enabled its type
											// imposes no limit. Example: a grid value of 2 for a P
											// job stop gives row OR 7, so the row applies, and a B
											// candidate is refused because 2 & 4 is 0.
											int allowIfType = EcUtil.arrayVal(aMinDistance, i1, 0) | EcUtil.arrayVal(aMinDistance, i1, 1) | EcUtil.arrayVal(aMinDistance, i1, 2);
											if (((typeCheck & allowIfType) != 0) && types[i1].equalsIgnoreCase(js.StopType))
											{
												for (int i2 = 0; isConsolidatable && i2 < 3; i2++)
												{
													if (types[i2].equalsIgnoreCase(tmpStop.StopType))
													{
														isConsolidatable = (typeCheck & EcUtil.arrayVal(aMinDistance, i1, i2)) != 0;
														break;
													}
												}
												break;
											}
										}
									}
									else if ((consolidationBits & 4096) != 0)
									{
										// Used only when the grid option is 0: the stop types must
										// then be equal.
										isConsolidatable = js.StopType.equalsIgnoreCase(tmpStop.StopType);
									}
								}
								
								// Bit 2048 settles ship-to codes after the other checks. Parameter
								// 120 bit 1 forces a merge on equal codes, and bit 2 forbids one
								// on different codes.
								if ((consolidationBits & 2048) != 0 && 
									((js.CustomerShipToCode.trim().length() > 0) || (tmpStop.CustomerShipToCode.trim().length() > 0)))
								{
									// The customer parameter set overrides the ship-to option as
									// well.
									int requireCustShip = ParameterSet.getInt(ParameterSet.ConsolidationShiptoOptions);
									if (ps != null)
									{
										requireCustShip = ps.getIntValue(ParameterSet.ConsolidationShiptoOptions);
									}
									if (js.CustomerShipToCode.trim().Equals(tmpStop.CustomerShipToCode.trim()))
									{
										if ((requireCustShip & 1) != 0)
										{
											isConsolidatable = true;
										}
									}
									else if ((requireCustShip & 2) != 0)
									{
										isConsolidatable = false;
									}
								}
							}
							else if (consolidationBits != 7)
							{
								// For values other than 7, equal ship-to codes force a merge even
								// after earlier checks failed; different codes refuse values such
								// as 1 and 2, while 3 to 6 keep the earlier result.
								if (js.CustomerShipToCode.trim().length() > 0 || tmpStop.CustomerShipToCode.trim().length() > 0)
								{
									if (js.CustomerShipToCode.trim().Equals(tmpStop.CustomerShipToCode.trim()))
									{
										isConsolidatable = true;
									}
									else if (consolidationBits != 3 &&
											consolidationBits != 4 &&
											consolidationBits != 5 &&
											consolidationBits != 6)
									{
										isConsolidatable = false;
										// Different ship-to codes leave this candidate without
										// running the time check.
										continue;
									}
								}
							}
							
							if (isConsolidatable)
							{
								// if consolidation minutes isn't specified, time is not a factor in considering a stop
								long tlScheduledTimestamp = 0;
								// A minutes setting of 0 skips timestamps, so only the exact date
								// and time strings decide.
								if (consolidationMinutes > 0)
								{
									Date stopDate = tmpStop.getScheduledDateTime();
									if (stopDate != null)
									{
										tlScheduledTimestamp = stopDate.getTime();
									}
								}
								
								// With both timestamps, the stops merge when they are at most
								// consolidationMinutes apart. Example: 15 minutes allows a gap of
								// 900000 ms. Otherwise the date and time strings must match
								// exactly.
								if (jsScheduledTimestamp > 0 && tlScheduledTimestamp > 0)
								{
									isConsolidatable = System.Math.Abs(jsScheduledTimestamp - tlScheduledTimestamp) <= consolidationMinutes * 60000; 
								}
								else if (!js.ScheduledDate.trim().Equals(tmpStop.ScheduledDate.trim()))
								{
									isConsolidatable = false;
								}
								else if (!js.ScheduledTime.trim().Equals(tmpStop.ScheduledTime.trim()))
								{
									isConsolidatable = false;
								}
								
								if (isConsolidatable)
								{
									// The first accepted candidate takes the job stop and the
									// search ends there.
									tmpStop.addJobStop(js);
									break;
								}
							}
						}
					}
					
					// Holds only the last candidate's result. A successful merge has already
					// broken out of the loop with it true.
					bAddStopToVector = !isConsolidatable;
				}
				if (bAddStopToVector)
				{
					StopItem newStopItem = new StopItem(js);
					// Stops opened because consolidation is off, or for a piece-type group, refuse
					// later merges.
					if (consolidationBits == 0)
					{
						newStopItem.bAllowConsolidation = false;
					}
					else if (js.pieceTypeGroupID > 0)
					{
						newStopItem.bAllowConsolidation = false;
					}
					// Mode 6 keys are stored on the new stop so later job stops compare against
					// them.
					if ((consolidationBits & 0x07) == 6)
					{
						newStopItem.consolidationStreetNumber = keyAddrStrNumber;
						newStopItem.consolidationStreetName = keyAddrStrName;
						newStopItem.consolidationName = keyNormalizedName;
						newStopItem.consolidationRoom = keyRoom;
					}
					vStops.addElement(newStopItem);
					// The new stop sits at the last position.
					stopIndex = (vStops.size() - 1);
				}
				
				// Every job stop gets its vStopIndex refreshed here, keeping it in step with the
				// rebuilt vStops.
				js.vStopIndex = stopIndex;
				
				// Tracks how many job stops each customer parameter set contributes to each stop.
				// The stop takes the set with the most, and on a tie it keeps the one it has.
				if (js.customerParamSetID >= 0)
				{
					String customerKey = stopIndex + ":" + js.customerParamSetID;
						
					Integer jobStopCount = (Integer)stopCount.get(customerKey);
					
					if (jobStopCount == null)
					{
						jobStopCount = new Integer(1);
					}
					else
					{
						jobStopCount = new Integer(jobStopCount.intValue() + 1);
					}
					
					stopCount.put(customerKey, jobStopCount);
					
					StopItem stop = (StopItem)vStops.elementAt(stopIndex);
					
					// ParameterSet.INVALID_ID serves here as the "no parameter set yet" sentinel, the same
					// value getAppState uses as its default.
					if (stop.paramSetID == ParameterSet.INVALID_ID)
					{
						// The first job stop with a parameter set claims a stop that has none yet.
						stop.paramSetID = js.customerParamSetID;
					}
					else if (stop.paramSetID != js.customerParamSetID)
					{
						customerKey = stopIndex + ":" + stop.paramSetID;
						Integer currentSetCount = (Integer)stopCount.get(customerKey);
						
						// Example: with set A at 2 job stops, set B takes over only when its count
						// reaches 3; at 2 each, A stays.
						if ((currentSetCount == null) || (jobStopCount.intValue() > currentSetCount.intValue()))
						{
							stop.paramSetID = js.customerParamSetID;
						}
					}
				}
			}
			
			// determine whether the selected stop has been completed or moved by consolidation
			if (iStopIndex >= 0)
			{
				// Keeps the selection on the same physical stop. It clears it when the stop is
				// gone or completed, and otherwise moves to whichever new stop contains all its
				// job stops.
				if (curStop == null || (vStops.size() <= iStopIndex))
				{
					// The selection is cleared without saving app state.
					setSelectedStop(ApplicationData.NO_STOP_SELECTED, false);
				}
				else if (curStop.isCompleted())
				{
					setSelectedStop(ApplicationData.NO_STOP_SELECTED, false);
				}
				else
				{
					StopItem newStop = (StopItem)vStops.elementAt(iStopIndex);
					// The same index is tried first; only if it no longer holds every old job stop
					// is the whole list searched for one that does.
					if (!newStop.containsAllJobStopsIn(curStop, false))
					{	
						bool isNewStopIndexSet = false;
						for (int i = 0; i < vStops.size(); i++)
						{
							newStop = (StopItem)vStops.elementAt(i);
							if (newStop.containsAllJobStopsIn(curStop, false))
							{
								setSelectedStop(i, false);
								isNewStopIndexSet = true;
								break;
							}
						}
						if (!isNewStopIndexSet)
						{
							setSelectedStop(ApplicationData.NO_STOP_SELECTED, false);
						}
					}
				}
			}
			
			stopCount.clear();
		}
				
		/// <summary>
		/// vJobStops is kept sorted, so the insert point comes from a binary search. A miss is
		/// returned as the complement of the insertion point.
		/// </summary>
		private int findJobStopInsertIndex(JobStopItem jsItem)
		{
			int insertIndex = EcUtil.binarySearch(vJobStops, 0, vJobStops.size(), jsItem);
			if (insertIndex < 0)
			{
				insertIndex = ~insertIndex;
			}
			return insertIndex;
		}
		
		/// <summary>
		/// Merges a dispatch response split on "^": 0 added job stops (first six fields are
		/// dictionary heads), 1 removed job stop IDs, 2/3 added/removed jobs, 4 parameter set
		/// versions, 5/6 forms, 7 order documents, 8 extra dictionary entries. Every store is saved
		/// even when parsing throws.
		/// </summary>
		internal void getStopsByManifest(String response)
		{
			try
			{
				// An "Error" response skips the merge but still clears bNewJobsPending, stamps the
				// time and saves every store below.
				if ((response.Length >= 0) && (!response.equalsIgnoreCase("Error")))
				{
					// A shared singleton; its slots are filled before the job stop records are
					// parsed.
					Dictionary dict = Dictionary.getInstance();
					// The first call with the flag at 0 replaces all data. Later calls only merge,
					// until something resets the flag.
					if (GetStopsByManifestFlag == 0)
					{
						GetStopsByManifestFlag = 1;
						dict.clear();
						this.vJobStops.removeAllElements();
						this.vJobInfo.removeAllElements();
					}
				
					// Sections are "^"-separated and records within a section "~"-separated.
					String[] stopSplit = EcUtil.sSplit(response, "^");
					
					String[] aParts = EcUtil.sSplit(stopSplit[0], "~");
					
					// Head fields 0 to 5 fill slots 0, 1, 2, 4, 5 and 6; slots 3, 7 and 8 come
					// from section 8 when it is present.
					dict.add(0, aParts[0]);
					dict.add(1, aParts[1]);
					dict.add(2, aParts[2]);
					dict.add(4, aParts[3]);
					dict.add(5, aParts[4]);
					dict.add(6, aParts[5]);
					
					String[] aS = null, aParamSetVersion;
					int arrayLen;
					
					if (EcUtil.arrayLength(stopSplit) > 8)
					{
						aS = EcUtil.sSplit(stopSplit[8], "~");
						arrayLen = EcUtil.arrayLength(aS);
						if (arrayLen > 0)
						{
							dict.add(3, aS[0]);
						}
						if (arrayLen > 1)
						{
							dict.add(7, aS[1]);
						}
						if (arrayLen > 2)
						{
							dict.add(8, aS[2]);
						}
					}
					
					runGC();
					
					aS = EcUtil.sSplit(stopSplit[0], "~");
					arrayLen = EcUtil.arrayLength(aS);
					// Records from index 6 on are job stops; empty records are skipped.
					for (int i = 6; i < arrayLen; i++)
					{
						if (aS[i].Length > 0)
						{
							JobStopItem newJSItem = new JobStopItem(this, aS[i]);
							bool addNewJSItem = true;
							for (int j = 0; j < vJobStops.size(); j++)
							{
								JobStopItem jsTmp = (JobStopItem)vJobStops.elementAt(j);
								if (jsTmp.JobStopID.Equals(newJSItem.JobStopID))
								{
									// The same ID with a new manifest sequence is removed and
									// inserted again, so that the sorted position stays correct.
									if (jsTmp.ManifestSequence.Equals(newJSItem.ManifestSequence))
									{
										// Same ID and same manifest sequence: replaced in place,
										// since its sorted position is unchanged.
										vJobStops.setElementAt(newJSItem, j);
										addNewJSItem = false;
									}
									else
									{
										vJobStops.removeElementAt(j);
										addNewJSItem = true;
									}
									break;
								}
							}
							if (addNewJSItem)
							{
								int insertIndex = findJobStopInsertIndex(newJSItem);
								// The index is clamped into 0..size before inserting.
								if (insertIndex > vJobStops.size())
								{
									insertIndex = vJobStops.size();
								}
								if (insertIndex < 0)
								{
									insertIndex = 0;
								}
								vJobStops.insertElementAt(newJSItem, insertIndex);
							}
						}
					}

					aS = EcUtil.sSplit(stopSplit[1], "~");
					arrayLen = EcUtil.arrayLength(aS);
					for (int i = 0; i < arrayLen; i++)
					{
						if (aS[i].Length > 0)
						{
							// The j-- after a removal keeps the next element from being skipped,
							// so every duplicate ID goes.
							for (int j = 0; j < vJobStops.size(); j++)
							{
								JobStopItem jsTmp = (JobStopItem)vJobStops.elementAt(j);
								if (jsTmp.JobStopID.Equals(aS[i]))
								{
									vJobStops.removeElementAt(j);
									j--;
								}
							}

							// The selected stop's own job stop list is trimmed too, so it shows no
							// removed job stop before consolidateStops rebuilds the stops.
							if ((0 <= iStopIndex) && (iStopIndex < vStops.size()))
							{
								StopItem curStop = (StopItem)vStops.elementAt(iStopIndex);
								for (int j = 0; j < curStop.vJobStops.size(); j++)
								{
									JobStopItem jsTmp = (JobStopItem)curStop.vJobStops.elementAt(j);
									if (jsTmp.JobStopID.Equals(aS[i]))
									{
										curStop.vJobStops.removeElementAt(j);
										j--;
									}
								}
							}
						}
					}

					runGC();

					// Job sections 2 and 3 are read only when the response has more than three
					// sections.
					if (EcUtil.arrayLength(stopSplit) > 3)
					{
						aS = EcUtil.sSplit(stopSplit[2], "~");
						arrayLen = EcUtil.arrayLength(aS);
						for (int i = 0; i < arrayLen; i++)
						{
							if (aS[i].Length > 0)
							{
								// A job with a known JobID replaces the old entry in place; others
								// are appended.
								JobInfo ji = new JobInfo(aS[i]);
								bool addNewJI = true;
								for (int j = 0; j < vJobInfo.size(); j++)
								{
									JobInfo jiTmp = (JobInfo)vJobInfo.elementAt(j);
									if (jiTmp.JobID.Equals(ji.JobID))
									{
										vJobInfo.setElementAt(ji, j);
										addNewJI = false;
										break;
									}
								}
								if (addNewJI)
								{
									vJobInfo.addElement(ji);
								}
							}
						}

						aS = EcUtil.sSplit(stopSplit[3], "~");
						arrayLen = EcUtil.arrayLength(aS);
						for (int i = 0; i < arrayLen; i++)
						{
							if (aS[i].Length > 0)
							{
								for (int j = 0; j < vJobInfo.size(); j++)
								{
									JobInfo jiTmp = (JobInfo)vJobInfo.elementAt(j);
									if (jiTmp.JobID.Equals(aS[i]))
									{
										// No index decrement after removal, so a duplicate that
										// directly follows is skipped.
										vJobInfo.removeElementAt(j);
									}
								}
							}
						}

						runGC();
					}

					if (EcUtil.arrayLength(stopSplit) > 4)
					{
						String deltaParamSets = "";
						// Section 4 records are "ID|version"; a non-numeric ID is logged and
						// skipped.
						aS = EcUtil.sSplit(stopSplit[4], "~");
						arrayLen = EcUtil.arrayLength(aS);
						for (int i = 0; i < arrayLen; i++)
						{
							if (aS[i].Length == 0)
							{
								continue;
							}
							aParamSetVersion = EcUtil.sSplit(aS[i], "|");

							try
							{
								int paramSetID = Integer.parseInt(aParamSetVersion[0]);

								// Only parameter sets whose version differs are requested again,
								// in one batched call.
								if (ParameterSet.isModified(paramSetID, aParamSetVersion[1]))
								{
									if (deltaParamSets.Length > 0)
									{
										deltaParamSets += "|";
									}
									deltaParamSets += Integer.toString(paramSetID);
								}
							}
							catch (NumberFormatException nfe)
							{
								nfe.printStackTrace();
							}
						}
						if (deltaParamSets.Length > 0)
						{
							// One request covers all changed sets, their IDs joined with "|".
							String req = "getparamsets|" + UserGUID + '|' + DriverID + "|" + deltaParamSets;
							HttpResult httpResult = app.getDevice().sendHttp(getURL(), req);
							if (httpResult.httpOK())
							{
								aS = EcUtil.sSplit(httpResult.response, "^");
								arrayLen = EcUtil.arrayLength(aS);
								for (int i = 0; i < arrayLen; i++)
								{
									// Each "^" section of the reply is saved as a parameter set,
									// and the constraint cache is cleared afterwards.
									ParameterSet.save(aS[i]);
								}
								ParameterSet.removeConstraintsFromCache();
							}					
						}
					}
										
					if (EcUtil.arrayLength(stopSplit) > 6)
					{
						// Section 5 lists forms; IDs listed without a definition and unknown
						// locally come back in newFormIDs and are fetched in one "getsupforms"
						// request.
						String newFormIDs = this.parseSupplementalForms(stopSplit[5]);
						this.parseSupplementalFormElements(stopSplit[6]);
						if (newFormIDs.Length > 0)
						{
							String req = "getsupforms|" + UserGUID + '|' + newFormIDs;
							HttpResult httpResult = app.getDevice().sendHttp(getURL(), req);
							if (httpResult.httpOK())
							{
								aS = EcUtil.sSplit(httpResult.response, "^");

								if (EcUtil.arrayLength(aS) > 0)
								{
									// The reply's first section holds form definitions and the
									// second their elements, parsed like the original sections.
									parseSupplementalForms(aS[0]);
								}

								if (EcUtil.arrayLength(aS) > 1)
								{
									parseSupplementalFormElements(aS[1]);
								}
							}
						}
					}
					
					if (EcUtil.arrayLength(stopSplit) > 7)
					{
						// Section 7 is the order document listing.
						this.downloadOrderDocuments(stopSplit[7]);
					}
					
					// The data has changed, so stop grouping and the selected stop must be
					// recomputed before anything reads vStops.
					consolidateStops();
					
				}

				bNewJobsPending = false;
				
				LastDateTimeGetStopsByManifest = EcUtil.getDateTimeStr(new Date(), true);

			}
			catch (Exception e)
			{
				e.printStackTrace();
			}
			
			saveAppState();
			saveAllStops();
			saveJobs();
			saveSupForms();
			saveSupFormElements();
			
			// NOTE : Perform the GC at all cases.
			runGC();
		}				
		
		/// <summary>
		/// Drops the manifest and its local files. When parameter 82 is 0, forms and form photos go
		/// too; otherwise they are kept for later sending. Type 5 photos are always deleted.
		/// </summary>
		public void abandonManifest()
		{
			IDevice dev = Device.getDevice();
			// GPS tracking stops together with the manifest.
			if (setGPS())
			{
				gps.stop();
			}

			//clear data
			ManifestID = "";
			// ManifestID is already cleared when the selection is saved, so the stored state
			// carries no manifest.
			bManifestOptimizationPending = false;
			hPendingTransfers.clear();

			setSelectedStop(ApplicationData.NO_STOP_SELECTED, true);

			if (ParameterSet.getInt(ParameterSet.AutoSendEventInterval) == 0)
			{
				lock (vSupplementalFormsLock)
				{
					if (vPendingSupplementalFormEvents != null)
					{
						vPendingSupplementalFormEvents.removeAllElements();
					}
					if (vSupplementalFormEvents != null)
					{
						vSupplementalFormEvents.removeAllElements();
					}
					if (vPendingSupplementalFormMessages != null)
					{
						vPendingSupplementalFormMessages.removeAllElements();
					}
				}
			}

			lock (vPhotosLock)
			{
				if (PhotoDataHandler.vPhotosToSend != null)
				{
					for (int i = PhotoDataHandler.vPhotosToSend.size() - 1; i >= 0; i--)
					{
						PhotoInfo photoInfo = (PhotoInfo)PhotoDataHandler.vPhotosToSend.elementAt(i);

						// Photo types other than 5 and 7 stay queued.
						switch (photoInfo.photoType)
						{
							case 5:
								dev.deleteFile(photoInfo.photoURI);
								PhotoDataHandler.vPhotosToSend.removeElementAt(i);
								break;
							case 7:
								if (ParameterSet.getInt(ParameterSet.AutoSendEventInterval) == 0)
								{
									dev.deleteFile(photoInfo.photoURI);
									PhotoDataHandler.vPhotosToSend.removeElementAt(i);
								}
								break;
						}
					}
				}
			}

			// All order documents, pending or committed, lose their files as well as their
			// entries.
			lock (vDocsToSendLock)
			{
				if (vPendingDocsToSend != null)
				{
					for (int i = 0; i < vPendingDocsToSend.size(); i++)
					{
						OrderDocItem orderDoc = (OrderDocItem)vPendingDocsToSend.elementAt(i);
						Uri u = (orderDoc.wasScannedFromDevice()) ? orderDoc.getUri() : orderDoc.getEditedUri();
						dev.deleteFile(u);
					}
					vPendingDocsToSend.removeAllElements();
				}
				if (vDocsToSend != null)
				{
					for (int i = 0; i < vDocsToSend.size(); i++)
					{
						OrderDocItem orderDoc = (OrderDocItem)vDocsToSend.elementAt(i);
						Uri u = (orderDoc.wasScannedFromDevice()) ? orderDoc.getUri() : orderDoc.getEditedUri();
						dev.deleteFile(u);
					}
					vDocsToSend.removeAllElements();
				}
			}
			
			// Stores tied to the manifest are deleted; app state, events and the other stores
			// remain.
			app.deletePersistenceStore(PERSISTENCE_STORE_STOPS);
			app.deletePersistenceStore(PERSISTENCE_STORE_JOBS);
			app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS);
			app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS_SEND);
			app.deletePersistenceStore(PERSISTENCE_STORE_SUP_FORM_EVENTS);
		}

		public String parseSupplementalForms(String s)
		{
			String retval = "";
			// Blank input returns "".
			if (!EcUtil.isNullEmpty(s.trim()))
			{
				String[] newForms = EcUtil.sSplit(s, "~");
				for (int i = 0, len = EcUtil.arrayLength(newForms); i < len; i++)
				{
					if (newForms[i].Length > 0)
					{
						// A record with one field is only an ID; more fields make a full
						// definition. Example: "12~13|x" with form 12 unknown returns "12" and
						// passes "13|x" to addOrReplace.
						String[] rArr = EcUtil.sSplit(newForms[i], "|");
						if (EcUtil.arrayLength(rArr) == 0)
						{
							continue;
						}
						else if (EcUtil.arrayLength(rArr) == 1)
						{
							if (SupplementalForm.getForm(rArr[0]) != null)
							{
								continue;
							}
							if (retval.Length > 0)
							{
								retval += "|";
							}
							retval += rArr[0];
						}
						else
						{
							SupplementalForm.addOrReplace(newForms[i]);
						}
					}
				}
			}
			return retval;
		}
		
		public void parseSupplementalFormElements(String s)
		{
			// Each non-empty "~" record is handed to SupplementalFormElement.addOrReplace.
			String[] newEls = EcUtil.sSplit(s, "~");
			
			for (int i = 0, len = EcUtil.arrayLength(newEls); i < len; i++)
			{
				if (newEls[i].Length > 0)
				{
					SupplementalFormElement.addOrReplace(newEls[i]);
				}
			}
		}

		/// <summary>
		/// Stores the listing first, then downloads only documents that are missing locally or
		/// whose MD5 differs. Each record holds at least five "|" fields.
		/// </summary>
		private void downloadOrderDocuments(String s)
		{
			if (!EcUtil.isNullEmpty(s))
			{
				//save the listing to persistence store with file name too, so we don't have to read it twice
				IPersistenceStore odStore = null;
				try
				{ 
					// The old listing is deleted first so the store holds only this one.
					app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS);
					odStore = app.openPersistenceStore(PERSISTENCE_STORE_ORDER_DOCS, PERSISTENCE_STORE_WRITE, true);
					odStore.writeStringRecord("DownloadedOrderDocs", s);
				}
				catch (Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					if (odStore != null)
					{
						odStore.close();
					}
				}
				
				String[] odDownload = EcUtil.sSplit(s, "~");
				
				for (int i = 0, len = EcUtil.arrayLength(odDownload); i < len; i++)
				{
					String[] rArr = EcUtil.sSplit(odDownload[i], "|");
					//orderFileID orderFileName md5 date/time
					if (EcUtil.arrayLength(rArr) >= 5)
					{
						String remoteFile = null;
						try
						{
							// Field 1 is the encoded file name, field 2 its MD5 and field 0 the
							// file ID used in the request.
							IFile localFile = OrderDocItem.getDocFile(EcUtil.MobileDecode(rArr[1]));
							if (localFile != null && localFile.exists())
							{
								String localMD5 = EcUtil.md5sum(localFile);
								// The MD5 comparison ignores case, and an empty local checksum
								// means no download.
								if (!EcUtil.isNullEmpty(localMD5) && !localMD5.toLowerCase().Equals(rArr[2].toLowerCase()))
								{
									remoteFile = localFile.getAbsolutePath();
								}
							}
							else if (localFile != null)
							{
								// A missing local file is downloaded to the path it would have.
								remoteFile = localFile.getAbsolutePath();
							}
						}
						catch (Exception e)
						{
							e.printStackTrace();
						}
						
						if (!EcUtil.isNullEmpty(remoteFile))
						{
							try
							{
								String request = "getfile|" + UserGUID + "|" + rArr[0] + "|" + EcUtil.valueOf(FILETYPE_ORDERFILE_TABLE);
								// remoteFile holds the local path, passed as the third argument.
								app.getDevice().sendHttp(getURL(), (Object)request, remoteFile);
							}
							catch (Exception e)
							{
								e.printStackTrace();
							}
						}
					}
				}
			}
		}
			
		/// <summary>
		/// Returns true when the document was added. A duplicate is the same object, or the same
		/// file name with either a matching ID and MD5 (downloaded) or a matching order ID
		/// (scanned).
		/// </summary>
		public virtual bool addToPendingDocsToSend(OrderDocItem orderDoc)
		{
			bool retval = false;
			if (orderDoc != null)
			{
				// The pending vector is created on first use.
				if (this.vPendingDocsToSend == null)
				{
					vPendingDocsToSend = new Vector();
				}

				lock(this.vDocsToSendLock)
				{
					for (int i = 0; !retval && i < vPendingDocsToSend.size(); i++)
					{
						OrderDocItem odItem = (OrderDocItem)vPendingDocsToSend.elementAt(i);
						if (odItem == orderDoc)
						{
							retval = true;
						}
						else if (odItem.filename.Equals(orderDoc.filename))
						{
							// Downloaded documents match on file ID and MD5 and scanned ones on
							// order ID, both only after the file names are equal.
							bool isScannedDoc = orderDoc.wasScannedFromDevice();

							if (!isScannedDoc && odItem.orderFileID.Equals(orderDoc.orderFileID) && odItem.md5sum.equalsIgnoreCase(orderDoc.md5sum))
							{
								retval = true;
							}
							else if (isScannedDoc && odItem.orderID.Equals(orderDoc.orderID))
							{
								retval = true;
							}
						}
					}
					
					if (!retval)
					{
						vPendingDocsToSend.addElement(orderDoc);
					}
				}
			}
			
			// retval means the document was already present, so the result is its negation.
			return !retval;
		}

		
		public void deleteOldDocuments()
		{
			IRegularExpression regExp = null;
			try
			{
				// Without a regex object nothing is deleted.
				regExp = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
			}
			catch (Exception e)
			{
				e.printStackTrace();
			}
			if (regExp != null)
			{
				// Matches names ending in .pdf in any letter case.
				regExp.compile(".+\\.[Pp][Dd][Ff]$");
				IFile docsDir = Device.getDevice().getDocsDir(false);
				if (docsDir != null)
				{	
					IFile[] docFiles = docsDir.getFilesInDirectory(regExp);
					if (docFiles != null)
					{
						// Example: 2 x 7 x 24 x 60 x 60 x 1000 = 1209600000 ms.
						long twoWeeks = 2L * 7 * 24 * 60 * 60 * 1000; 
						for (int i = 0, len = EcUtil.arrayLength(docFiles); i < len; i++)
						{
							// Files modified more than two weeks ago are deleted.
							if (EcUtil.currentTimeMillis() - docFiles[i].modTime() > twoWeeks)
							{
								docFiles[i].delete();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// License types 1000001 and 1000007 map to the two add-ons. An unexpired license returns
		/// at once. Otherwise the stored date is cleared and the activation dialog is shown, and
		/// its Enter button moves to state 3 with the type.
		/// </summary>
		protected void getLicense(int licenseType, IState state, com.almevan.mobile.ui.IChoiceBox cb, int previousSelectedIndex)
		{
			String licenseName = null;
			long expirationDate = 0;
			// The device ID is only tested for being present.
			String serial = app.getDevice().getDeviceID();
			switch (licenseType)
			{
			case 1000001:
				licenseName = "Scandit";
				expirationDate = scanditExpirationDate;
				break;
			case 1000007:
				licenseName = "CamScanner";
				expirationDate = camscannerExpirationDate;
				break;
			}

			if (EcUtil.isNullEmpty(licenseName))
			{
				app.showOkDialog(ApplicationData.DIALOG_LICENSE_ACTIVATION, null, "Error: Unknown license type: " + licenseType);
				return;
			}

			// Both stored dates are epoch milliseconds, and a date of 0 counts as expired.
			if (EcUtil.currentTimeMillis() < expirationDate)
			{
				// Only the scanner license has a flag to set; the other license simply returns.
				if (licenseType == 1000001)
				{
					bUseScandit = true;
				}
				return;
			}
			else
			{
				if (EcUtil.isNullEmpty(UserGUID))
				{
					app.showOkDialog(ApplicationData.DIALOG_LICENSE_ACTIVATION, null, "Error: UserGUID is not set");
					return;
				}
				if (EcUtil.isNullEmpty(serial))
				{
					app.showOkDialog(ApplicationData.DIALOG_LICENSE_ACTIVATION, null, "Error: DeviceID is not available");
					return;
				}
				// The stored expiry is zeroed before asking, so a cancelled entry leaves the
				// license off.
				switch (licenseType)
				{
				case 1000001:
					bUseScandit = false;
					scanditExpirationDate = 0;
					break;
				case 1000007:
					camscannerExpirationDate = 0;
					break;
				}
				
				ButtonListener buttonListener_Enter = new ButtonListener(
					delegate(Object data)
					{
						state.setStateOutput(data);
						// The entered data becomes the current state's output before state 3
						// receives the license type.
						app.transitionState(3, new Integer(licenseType));
					}
				);

				// Cancel restores the choice box only when one was given; otherwise the button
				// gets a null listener.
				ButtonListener buttonListener_Cancel = null;
				if (cb != null)
				{
					buttonListener_Cancel = new ButtonListener(
						delegate(Object data)
						{
							if (cb != null)
							{
								// Restores the previous selection when still in range, else the
								// first entry.
								if (0 <= previousSelectedIndex && previousSelectedIndex < cb.size())
								{
									cb.setSelectedIndex(previousSelectedIndex);
								}
								else if (cb.size() > 0)
								{
									cb.setSelectedIndex(0);
								}
							}
						}
					);
				}
				
				app.showDialog(ApplicationData.DIALOG_EDIT, "Get " + licenseName + " License", "Enter activation key for " + licenseName,
						new ButtonSpec("Enter", buttonListener_Enter),
						new ButtonSpec.Cancel(null, buttonListener_Cancel)
				);
			}
		}
		
		public bool setLicenseExpirationDate(int licenseType, String dateString)
		{
			Date dt = null;
			if (!EcUtil.isNullEmpty(dateString))
			{
				dt = EcUtil.parseDateTimeStr(dateString);
			}

			// Truncates to whole seconds, matching how the value is persisted. An unknown type or
			// unparsable date returns false.
			long expirationDate = (dt == null) ? 0 : dt.getTime() / 1000 * 1000;
			switch (licenseType)
			{	
			case 1000001:
				scanditExpirationDate = expirationDate;
				break;
			case 1000007:
				camscannerExpirationDate = expirationDate;
				break;
			default:
				expirationDate = 0;
				break;
			}
			
			// True only for a known type with a date that parsed.
			return (expirationDate > 0);
		}

		public void getScanditLicense(IState state, com.almevan.mobile.ui.IChoiceBox cb, int previousSelectedIndex)
		{
			this.getLicense(1000001, state, cb, previousSelectedIndex);
		}

		public void enableScandit(IState state, com.almevan.mobile.ui.IChoiceBox cb, int previousSelectedIndex)
		{
			// Same flow as getLicense for the scanner license, except that Cancel always gets a
			// listener, which tests cb itself.
			String serial = app.getDevice().getDeviceID();

			if (EcUtil.currentTimeMillis() < this.scanditExpirationDate)
			{
				bUseScandit = true;
				return;
			}
			else
			{
				if (EcUtil.isNullEmpty(UserGUID))
				{
					app.showOkDialog(ApplicationData.DIALOG_LICENSE_ACTIVATION, null, "Error: UserGUID is not set");
					return;
				}
				if (EcUtil.isNullEmpty(serial))
				{
					app.showOkDialog(ApplicationData.DIALOG_LICENSE_ACTIVATION, null, "Error: DeviceID is not available");
					return;
				}
				scanditExpirationDate = 0;
				bUseScandit = false;
				
				ButtonListener buttonListener_Enter = new ButtonListener(
						delegate(Object data)
						{
							state.setStateOutput(data);
							app.transitionState(3, new Integer(1000001));
						}
					);

				ButtonListener buttonListener_Cancel = new ButtonListener(
						delegate(Object data)
						{
							if (cb != null)
							{
								if (0 <= previousSelectedIndex && previousSelectedIndex < cb.size())
								{
									cb.setSelectedIndex(previousSelectedIndex);
								}
								else if (cb.size() > 0)
								{
									cb.setSelectedIndex(0);
								}
							}
						}
					);
				
				app.showDialog(ApplicationData.DIALOG_EDIT, "Get Scandit License", "Enter activation key for Scandit",
						new ButtonSpec("Enter", buttonListener_Enter),		
						new ButtonSpec.Cancel(null, buttonListener_Cancel)
				);
			}
		}

		public bool setScanditExpirationDate(String dateString)
		{
			return this.setLicenseExpirationDate(1000001, dateString);
		}

		/// <summary>
		/// The add-on scanner is used only on Android and iOS with an unexpired license. Otherwise
		/// the preference falls back to the platform default scanner.
		/// </summary>
		public void setUseScandit()
		{
			bUseScandit = false;
			// An exact, case-sensitive comparison with the stored preference.
			bool bScandit = "Scandit".Equals(UserPrefScannerApp);
			
			switch (app.getPlatform())
			{
				case ApplicationData.ANDROID:
				case ApplicationData.IOS:
					bUseScandit = (bScandit && (EcUtil.currentTimeMillis() < this.scanditExpirationDate));
					break;
			}
			if (bUseScandit == false)
			{
				// Example: the scanner preference on Windows Mobile is reset to the default scan
				// app, as is an empty preference.
				if (bScandit || EcUtil.isNullEmpty(UserPrefScannerApp))
				{
					UserPrefScannerApp = SettingsHandler.getDefaultScanApp();
				}
			}
		}

		public bool useScandit()
		{
			bool useScandit = false;
			switch (app.getPlatform())
			{
				case ApplicationData.ANDROID:
				case ApplicationData.IOS:
					// Both the flag and an unexpired license are needed, and only on Android and
					// iOS.
					useScandit = bUseScandit && (EcUtil.currentTimeMillis() < this.scanditExpirationDate);
					break;
			}
			return useScandit;
		}
		
		public void getCamScannerLicense(IState state)
		{
			this.getLicense(1000007, state, null, 0);
		}

		public bool setCamScannerExpirationDate(String dateString)
		{
			return setLicenseExpirationDate(1000007, dateString);
		}


		public bool useCamScanner()
		{
			bool useScanner = false;

			// Needs a camera, Android or iOS, and parameter 157 above 0.
			if (Device.getDevice().hasCamera())
			{
				switch (app.getPlatform())
				{
					case ApplicationData.ANDROID:
					case ApplicationData.IOS:
						useScanner = (ParameterSet.getInt(157) > 0);
						break;
				}
			}
			return useScanner;
		}

		/// <summary>
		/// Rebuilds the completion list from the stop-complete handler and returns how many rows
		/// are checked. On Windows Mobile rows start unchecked.
		/// </summary>
		public int setDefaultCompletedJobStops()
		{
			int numChecked = 0;
			// The old list is cleared even when no stop is selected, so the result is then 0.
			this.vJobStopsToSetCompleted.removeAllElements();
			if (isStopSelected())
			{
				ChooseStopCompleteHandler h = new ChooseStopCompleteHandler(app);
				bool bSelect = (app.getPlatform() == ApplicationData.WINDOWS_MOBILE) ? false : true;
				// getStopList returns a new vector that replaces the field; the enumerators read
				// the field on each step, so they see the new list.
				vJobStopsToSetCompleted = h.getStopList(bSelect);
				for (int i = 0; i < vJobStopsToSetCompleted.size(); i++)
				{
					EcListItem listItem = (EcListItem)vJobStopsToSetCompleted.elementAt(i);
					if (listItem.bChecked)
					{
						numChecked++;
					}
				}
			}
			return numChecked;
		}

		/// <summary>
		/// Loads name/value pairs from "nvconfig". Sound entries are kept only if the file exists
		/// in the sounds directory, stored as absolute paths.
		/// </summary>
		public void getNvConfig()
		{
			if (hNvConfig == null)
			{
				hNvConfig = new Hashtable();
			}
			// Old entries are dropped before reloading.
			hNvConfig.clear();
			
			app.initSounds();
			IPersistenceStore ps = null;
			try
			{
				ps = app.openPersistenceStore("nvconfig", PERSISTENCE_STORE_READ, true);
				if (ps != null)
				{
					int platform = app.getPlatform();
					IDevice dev = app.getDevice();

					// iterate over the record IDs in the store
					Enumeration rids = ps.getEnumeration();
					while (rids.hasMoreElements())
					{
						Object ridHashObj = rids.nextElement();
						// Records are arrays of name and value; anything else, or a pair with a
						// null, is skipped.
						if (ridHashObj != null && ridHashObj.GetType().IsArray)
						{
							// convert the object to item name/value pair array
							object[] ridHashArr = (object[])ridHashObj;
							if (EcUtil.arrayLength(ridHashArr) > 1 && ridHashArr[0] != null && ridHashArr[1] != null)
							{
								if (EcUtil.isInstanceOf(Types.StringArray_t, ridHashArr) && ((String)ridHashArr[0]).StartsWith("MobileNvcfgSound"))
								{
									// The stored value is a file name resolved against the sounds
									// directory.
									IFile f = (IFile)Factory.getInstance(platform, Types.IFile_t, 
										new String[] { dev.getSoundsDir().getAbsolutePath(), (String)ridHashArr[1]});
									if (f != null && f.exists())
									{
										hNvConfig.put(ridHashArr[0], f.getAbsolutePath());
									}
								}
								else
								{
									hNvConfig.put(ridHashArr[0], ridHashArr[1]);
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				ex.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}
		
		public void setSelectedStop()
		{
			setSelectedStop(iStopIndex);
		}
		
		public void setSelectedStop(int stopIndex)
		{
			setSelectedStop(stopIndex, true);
		}

		/// <summary>
		/// An invalid index or a stop still being processed by the server ends as no selection. The
		/// current parameter set switches to the stop's own set, or to the driver's.
		/// </summary>
		public void setSelectedStop(int stopIndex, bool bSaveAppState)
		{
			int paramSetID = ParameterSet.driverParamSetID;
			// Negative and past-the-end indexes both become no selection, without a dialog.
			if ((stopIndex < 0) || (vStops.size() <= stopIndex))
			{
				stopIndex = NO_STOP_SELECTED;
			}
			else if (isStopDataBeingProcessed(stopIndex))
			{
				// A stop with pending transfers cannot be selected; the driver is told and the
				// selection cleared.
				String message = "The server is currently processing your changes to this stop.  You will not be able to access this stop until the server has finished processing it.\n\nSelect Update to check if the server is done processing.";
				app.showOkDialog(ApplicationData.DIALOG_PENDING_TRANSFERS, "Update Pending", message);
				stopIndex = ApplicationData.NO_STOP_SELECTED;
			}
			if (stopIndex < 0)
			{
				iStopIndex = NO_STOP_SELECTED;
			}
			else
			{
				iStopIndex = stopIndex;
				StopItem stop = (StopItem)vStops.elementAt(stopIndex);
				if (stop.paramSetID >= 0)
				{
					paramSetID = stop.paramSetID;
				}
			}
			
			// The current parameter set is switched on every call, even when the selection does
			// not change.
			ParameterSet.setCurrent(paramSetID);
			
			if (bSaveAppState)
			{
				saveAppState();
			}

			// The auto-send timer is rechecked because the new parameter set may change the
			// interval.
			checkStartAutoSendEvents();
		}
		
		/// <summary>
		/// Selecting runs auto-acknowledge, an optional arrival GPS event (parameter 93: value 2
		/// for all, else bit 3 pickup / bit 4 delivery), then either the late prompt or the stop's
		/// next state.
		/// </summary>
		public void selectStop(int stopIndex)
		{
			GPSFix currentLocation = (setGPS()) ? gps.getLastKnownLocation() : null;

			// A fake location blocks selecting the stop when fakes are not allowed.
			if ((currentLocation != null) && currentLocation.bIsFakeLocation && !gps.allowFakeLocations())
			{
				//show error dialog
				String msg = gps.getFakeLocationMessage();
				app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", msg);
				return;
			}

			if ((-1 < stopIndex) && (stopIndex < vStops.size()))
			{
				setSelectedStop(stopIndex);

				// setSelectedStop can refuse a stop that is still being processed, so the index is
				// checked again.
				if (iStopIndex > -1)
				{
					processAutoAck();
					bNewStopSelected = true;

					StopItem curStop = getSelectedStop();

					int gpsSetting = ParameterSet.getInt(ParameterSet.ArriveLocationSendEvent);
					
					bool gpsCheckProceed = false;
					// A GPS arrival event is considered only with ArriveLocationSendEvent at least
					// 2 and MenuStopDetail above 0.
					if (gpsSetting >= 2 && ParameterSet.getInt(ParameterSet.MenuStopDetail) > 0)
					{
						gpsCheckProceed = (gpsSetting == 2);
						if (!gpsCheckProceed)
						{
							if (curStop.StopType.Equals("P"))
							{
								gpsCheckProceed = EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_PICKUP, gpsSetting);
							}
							else if (curStop.StopType.Equals("D"))
							{
								gpsCheckProceed = EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_DELIVERY, gpsSetting);
							}
							else if (curStop.StopType.Equals("B"))
							{
								gpsCheckProceed = (EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_PICKUP, gpsSetting) ||
									EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_DELIVERY, gpsSetting));
							}
						}
						if (gpsCheckProceed)
						{
							// The last argument false lets a missing or stale location still write
							// an event with zero coordinates.
							sendGPSEvent(curStop, "GPSArriveLocation", null, true, "StopSelected", false);
						}
					}
					
					bool bLateJobFound = false;

					// Late checks on selection run only when MenuStopDetail is not 0.
					if (ParameterSet.getInt(ParameterSet.MenuStopDetail) != 0)
					{
						for (int i = 0; !bLateJobFound && i < curStop.vJobStops.size(); i++)
						{
							JobStopItem jsItem = (JobStopItem)curStop.vJobStops.elementAt(i);
							bLateJobFound = jsItem.isLate(LateReasonHandler.TRIGGER_STOP_SELECTED);
						}
					}
					if (bLateJobFound)
					{
						app.transitionState(StateMachine.LATE_REASON_STATE, new Integer(LateReasonHandler.TRIGGER_STOP_SELECTED));
					}
					else
					{
						int stateID = getStateForNewlySelectedStop();
						app.transitionState(stateID);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns MENU_STATE unless a new stop has just been selected with parameter 51 off. On MIDP a
		/// multi-job stop picks a different state.
		/// </summary>
		public int getStateForNewlySelectedStop()
		{
			int stateID = StateMachine.MENU_STATE;
			if (bNewStopSelected && (-1 < iStopIndex) && (iStopIndex < vStops.size()) && (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 0))
			{
				stateID = StateMachine.STOP_DETAIL_STATE;
				if (app.getPlatform() == ApplicationData.MIDP)
				{
					StopItem stop = getSelectedStop();
					if (stop != null)
					{
						if (stop.numJobStops > 1)
						{
							stateID = StateMachine.LIST_STOP_DETAIL_STATE;
						}
					}
				}
			}
			return stateID;
		}

		/// <summary>
		/// Shows priority notes, then stop or on-demand pickup/delivery notes, then order and
		/// customer notes. Texts are de-duplicated by type and text. Parameter 39 picks which notes
		/// are shared (1 both, 2 order, 3 driver).
		/// </summary>
		public void showNotesDialog()
		{
			if (iStopIndex != NO_STOP_SELECTED)
			{
				bool notesExists = false;
				// Keys carry a type prefix, so the same text under different note types is shown
				// in each section.
				Hashtable dups = new Hashtable();
				System.Text.StringBuilder priorityNotes = new System.Text.StringBuilder();
				System.Text.StringBuilder stopNotes = new System.Text.StringBuilder();
				System.Text.StringBuilder orderNotes = new System.Text.StringBuilder();
				System.Text.StringBuilder driverNotes = new System.Text.StringBuilder();
				int shareNotes = ParameterSet.getInt(ParameterSet.DisplayNotes);
				JobInfo onDemandJob = getOnDemandJob();
				for (int i = 0; i < vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem)vJobStops.elementAt(i);
					if (jsItem.vStopIndex == iStopIndex)
					{
						if (!EcUtil.isNullEmpty(jsItem.OrderPriorityID))
						{
							String key = "orderPriority:" + jsItem.OrderPriorityID;
							if (dups.get(key) == null)
							{
								if (priorityNotes.Length > 0)
								{
									priorityNotes.append("\n");
								}
								priorityNotes.append(jsItem.getOrderPriorityDescription(true));
								dups.put(key, jsItem.OrderPriorityID);
							}
						}
						if (ParameterSet.getInt(ParameterSet.DisplayNotesDialog) > 0)
						{
							// Stop notes are collected only without an on-demand job; the job's
							// pickup and delivery notes replace them below.
							if (onDemandJob == null)
							{
								if (!EcUtil.isNullEmpty(jsItem.Note))
								{
									String key = "stopNote:" + jsItem.Note;
									if (dups.get(key) == null)
									{
										if (stopNotes.Length > 0)
										{
											stopNotes.append("\n");
										}
										stopNotes.append(jsItem.Note);
										dups.put(key, jsItem.Note);
									}
								}
							}
							if (shareNotes == 1 || shareNotes == 2)
							{
								if (!EcUtil.isNullEmpty(jsItem.OrderNotes))
								{
									String key = "orderNote:" + jsItem.OrderNotes;
									if (dups.get(key) == null)
									{
										if (orderNotes.Length > 0)
										{
											orderNotes.append("\n");
										}
										orderNotes.append(jsItem.OrderNotes);
										dups.put(key, jsItem.OrderNotes);
										notesExists = true;
									}
								}
							}
							if (shareNotes == 1 || shareNotes == 3)
							{
								if (!EcUtil.isNullEmpty(jsItem.DriverNotes))
								{
									String key = "driverNote:" + jsItem.DriverNotes;
									if (dups.get(key) == null)
									{
										if (driverNotes.Length > 0)
										{
											driverNotes.append("\n");
										}
										driverNotes.append(jsItem.DriverNotes);
										dups.put(key, jsItem.DriverNotes);
										notesExists = true;
									}
								}
							}
						}
					}
				}
				dups.clear();
				
				// Capacity covers all collected notes plus room for headers.
				System.Text.StringBuilder sb = new System.Text.StringBuilder(priorityNotes.Length + stopNotes.Length + orderNotes.Length + driverNotes.Length + 100);
				if (priorityNotes.Length > 0)
				{
					sb.append(priorityNotes.toString());
					notesExists = true;
				}
				if (ParameterSet.getInt(ParameterSet.DisplayNotesDialog) > 0)
				{
					if (onDemandJob != null)
					{
						JobStopInfo jsInfoPU = onDemandJob.getFirstJobStop(this);
						JobStopInfo jsInfoDL = onDemandJob.getLastJobStop(this);
						// Completed ends and ends without a note are left out.
						if ((jsInfoPU is JobStopItem) && !jsInfoPU.JobStopStatus.Equals("C") && !EcUtil.isNullEmpty(((JobStopItem)jsInfoPU).Note))
						{
							String header = "Pickup Notes:\n";
							
							// Grows the builder for the header, note and separator before
							// appending.
							sb.ensureCapacity(sb.capacity() + header.Length + ((JobStopItem)jsInfoPU).Note.Length + 2);
							if (sb.Length > 0)
							{
								sb.append("\n\n");
							}
							sb.append(header);
							sb.append(((JobStopItem)jsInfoPU).Note);
							notesExists = true;
						}
						if ((jsInfoDL is JobStopItem) && !jsInfoDL.JobStopStatus.Equals("C") && !EcUtil.isNullEmpty(((JobStopItem)jsInfoDL).Note))
						{
							String header = "Delivery Notes:\n";
							
							sb.ensureCapacity(sb.capacity() + header.Length + ((JobStopItem)jsInfoDL).Note.Length + 2);
							if (sb.Length > 0)
							{
								sb.append("\n\n");
							}
							sb.append(header);
							sb.append(((JobStopItem)jsInfoDL).Note);
							notesExists = true;
						}
					}
					else if (stopNotes.Length > 0)
					{
						if (sb.Length > 0)
						{
							sb.append("\n\n");
						}
						sb.append("Stop Notes:\n");
						sb.append(stopNotes.toString());
						notesExists = true;
					}
				}
				
				// Priority notes alone set notesExists, but order and customer notes show only
				// when parameter 64 is on.
				if (notesExists)
				{
					if (ParameterSet.getInt(ParameterSet.DisplayNotesDialog) > 0)
					{
						if (orderNotes.Length > 0)
						{
							if (sb.Length > 0)
							{
								sb.append("\n\n");
							}
							sb.append("Order Notes:\n");
							sb.append(orderNotes.toString());
						}
					
						if (driverNotes.Length > 0)
						{
							if (sb.Length > 0)
							{
								sb.append("\n\n");
							}
							sb.append("Customer Notes:\n");
							sb.append(driverNotes.toString());
						}
					}
					
					app.showOkDialog(ApplicationData.DIALOG_SHOW_NOTES, null, sb.toString());
				}
			}
		}

		public String parseServerFromURL(String url)
		{
			String server = "";
			if (!EcUtil.isNullEmpty(url))
			{
				int serverIndex = -1;

				if (url.StartsWith("http://"))
				{
					serverIndex = 7;
				}
				else if (url.StartsWith("https://"))
				{
					serverIndex = 8;
				}
				
				if (serverIndex > 0)
				{
					int siteIndex = url.IndexOf('/', serverIndex);
					server = (siteIndex == -1) ? url.Substring(serverIndex) : url.Substring(serverIndex, siteIndex - serverIndex);
				}
			}
			return server;
		}

		public void getAppState()
		{
			IPersistenceStore ps = null;
			try
			{
				// Every record has a default, so a missing one leaves an empty string, 0 or
				// NO_STOP_SELECTED rather than failing.
				ps = app.openPersistenceStore(PERSISTENCE_STORE_APP_STATE, PERSISTENCE_STORE_READ, true);
				UserGUID = ps.readStringRecord("UserGUID", "");
				DriverID = ps.readStringRecord("DriverID", "");
				DriverCode = ps.readStringRecord("DriverCode", "");
				ManifestID = ps.readStringRecord("ManifestID", "");
				ManifestDate = ps.readStringRecord("ManifestDate", "");
				ManifestOutServiceDateTime = ps.readStringRecord("ManifestOutServiceDateTime", "");
				ManifestEndMileage = ps.readStringRecord("ManifestEndMileage", "");
				int curStop = ps.readIntRecord("iStopIndex", ApplicationData.NO_STOP_SELECTED);
				// Older state stored only the full URL. The server is recovered from it when no
				// "Server" record exists.
				String old_server = ps.readStringRecord("URL", "");
				WebSite = ps.readStringRecord("WebSite", "");
				ecVersionPrevious = ps.readStringRecord("EC_VERSION", "");
				LastDateTimeGetStopsByManifest = ps.readStringRecord("LastDateTimeGetStopsByManifest", "");
				// Restores the static driver parameter set, which setSelectedStop falls back to.
				ParameterSet.driverParamSetID = ps.readIntRecord("DriverParamSetID", ParameterSet.INVALID_ID);
				this.Server = ps.readStringRecord("Server", "");
				String s_ForceLogoutStart = ps.readStringRecord("ForceLogoutStart", "0");
				String s_ScanditExpirationDate = ps.readStringRecord("ScanditExpirationDate", "0");
				String s_ServerVersion = ps.readStringRecord("ServerVersion", "0");
				LoginValues = ps.readStringRecord("LoginValues", "");
				SiteName = ps.readStringRecord("SiteName", "");
				
				if (this.Server.Length == 0)
				{
					this.Server = parseServerFromURL(old_server);
				}
				
				// Unparsable numbers fall back to 0 rather than aborting the load.
				try
				{
					ForceLogoutStart = Long.parseLong(s_ForceLogoutStart);
				}
				catch (Exception)
				{
					ForceLogoutStart = 0;
				}
				
				try
				{
					scanditExpirationDate = Long.parseLong(s_ScanditExpirationDate);
				}
				catch (Exception)
				{
					scanditExpirationDate = 0;
				}
				
				// An empty preference, or the scanner preference with an expired license, is reset
				// to the default scan app before bUseScandit is derived.
				if (EcUtil.isNullEmpty(UserPrefScannerApp) || 
					((EcUtil.currentTimeMillis() >= this.scanditExpirationDate) && ("Scandit".Equals(UserPrefScannerApp))))
				{
					UserPrefScannerApp = SettingsHandler.getDefaultScanApp();
				}
				
				// Only the preference decides here; useScandit still checks platform and expiry
				// later.
				bUseScandit = "Scandit".Equals(UserPrefScannerApp);
				
				try
				{
					ServerVersion = Long.parseLong(s_ServerVersion);
				}
				catch (Exception)
				{
					ServerVersion = 0;
				}
					
				// Runs after the stops are loaded by others, and does not save, since this is a
				// read.
				setSelectedStop(curStop, false);
				
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}

		public void saveAppState()
		{
			IPersistenceStore ps = null;
			try
			{
				// All records are written while the store is open, and close runs in finally even
				// after a failure.
				ps = app.openPersistenceStore(PERSISTENCE_STORE_APP_STATE, PERSISTENCE_STORE_WRITE, true);
				ps.writeStringRecord("UserGUID", UserGUID);
				ps.writeStringRecord("DriverID", DriverID);
				ps.writeStringRecord("DriverCode", DriverCode);
				ps.writeStringRecord("ManifestID", ManifestID);
				ps.writeStringRecord("ManifestDate", ManifestDate);
				ps.writeStringRecord("ManifestOutServiceDateTime", ManifestOutServiceDateTime);
				ps.writeStringRecord("ManifestEndMileage", ManifestEndMileage);
				ps.writeIntRecord("iStopIndex", iStopIndex);
				ps.writeStringRecord("URL", getURL());
				ps.writeStringRecord("WebSite", WebSite);
				ps.writeStringRecord("EC_VERSION", getVersion());
				ps.writeStringRecord("LastDateTimeGetStopsByManifest", LastDateTimeGetStopsByManifest);
				ps.writeIntRecord("DriverParamSetID", ParameterSet.driverParamSetID);
				ps.writeStringRecord("Server", this.Server);
				ps.writeStringRecord("ForceLogoutStart", EcUtil.valueOf(ForceLogoutStart));
				ps.writeStringRecord("ScanditExpirationDate", EcUtil.valueOf(this.scanditExpirationDate));
				ps.writeStringRecord("ServerVersion", EcUtil.valueOf(ServerVersion));
				ps.writeStringRecord("LoginValues", LoginValues);
				ps.writeStringRecord("SiteName", SiteName);
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}

		public String printAppState()
		{
			return printAppState(null);
		}
		
		public String printAppState(System.Text.StringBuilder sb)
		{
			if (sb == null)
			{
				sb = new System.Text.StringBuilder();
			}

			// Tab-separated name and value lines; LoginValues and SiteName are not printed.
			sb.append("UserGUID\t");
			sb.append(UserGUID);
			sb.append("\n");
			sb.append("DriverID\t");
			sb.append(DriverID);
			sb.append("\n");
			sb.append("DriverCode\t");
			sb.append(DriverCode);
			sb.append("\n");
			sb.append("ManifestID\t");
			sb.append(ManifestID);
			sb.append("\n");
			sb.append("ManifestDate\t");
			sb.append(ManifestDate);
			sb.append("\n");
			
			sb.append("ManifestOutServiceDateTime\t");
			sb.append(ManifestOutServiceDateTime);
			sb.append("\n");
			sb.append("ManifestEndMileage\t");
			sb.append(ManifestEndMileage);
			sb.append("\n");

			sb.append("iStopIndex\t");
			sb.append(iStopIndex);
			sb.append("\n");
			sb.append("URL\t");
			sb.append(getURL());
			sb.append("\n");
			sb.append("WebSite\t");
			sb.append(WebSite);
			sb.append("\n");
			sb.append("EC_VERSION\t");
			sb.append(getVersion());
			sb.append("\n");
			sb.append("LastDateTimeGetStopsByManifest\t");
			sb.append(LastDateTimeGetStopsByManifest);
			sb.append("\n");
			sb.append("DriverParamSetID\t");
			sb.append(ParameterSet.driverParamSetID);
			sb.append("\n");
			sb.append("Server\t");
			sb.append(this.Server);
			sb.append("\n");
			sb.append("ForceLogoutStart\t");
			sb.append(EcUtil.valueOf(ForceLogoutStart));
			sb.append("\n");
			sb.append("scanditExpirationDate\t");
			sb.append(EcUtil.valueOf(this.scanditExpirationDate));
			sb.append("\n");
			
			sb.append("ServerVersion\t");
			sb.append(EcUtil.valueOf(ServerVersion));
			sb.append("\n");
			
			return sb.toString();
		}

		public bool userPrefsEnabled()
		{
			// Preferences are stored only on MIDP, Android and iOS.
			bool prefsEnabled = false;
			switch (app.getPlatform())
			{
				case ApplicationData.MIDP:
				case ApplicationData.ANDROID:
				case ApplicationData.IOS: 
					prefsEnabled = true;
					break;
			}
			return prefsEnabled;
		}

		public void getUserPrefs()
		{
			if (userPrefsEnabled())
			{
				IPersistenceStore ps = null;
				try
				{
					ps = app.openPersistenceStore(PERSISTENCE_STORE_USER_PREFS, PERSISTENCE_STORE_READ, true);
					UserPrefLoginAlphaNumeric = ps.readIntRecord("UserPrefLoginAlphaNumeric", 0);
					UserPrefNavigationApp = ps.readStringRecord("UserPrefNavigationApp", "Google");
					// Defaults come from SettingsHandler, some of them per platform.
					UserPrefScannerApp = ps.readStringRecord("UserPrefScannerApp", SettingsHandler.getDefaultScanApp());
					UserPrefTheme = ps.readStringRecord("UserPrefTheme", SettingsHandler.getDefaultTheme(app.getPlatform()));
					UserPrefMenuItemFormat = ps.readStringRecord("UserPrefMenuItemFormat", SettingsHandler.getDefaultMenuItemFormat(app.getPlatform()));
				}
				catch (Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					if (ps != null)
					{
						ps.close();
					}
				}
			}
		}

		public void saveUserPrefs()
		{
			if (userPrefsEnabled())
			{
				IPersistenceStore ps = null;
				try
				{
					ps = app.openPersistenceStore(PERSISTENCE_STORE_USER_PREFS, PERSISTENCE_STORE_WRITE, true);
					ps.writeIntRecord("UserPrefLoginAlphaNumeric", UserPrefLoginAlphaNumeric);
					ps.writeStringRecord("UserPrefNavigationApp", UserPrefNavigationApp);
					// An empty scanner preference is saved as the default scan app.
					ps.writeStringRecord("UserPrefScannerApp", (EcUtil.isNullEmpty(UserPrefScannerApp)) ? SettingsHandler.getDefaultScanApp() : UserPrefScannerApp);
					ps.writeStringRecord("UserPrefTheme", UserPrefTheme);
					ps.writeStringRecord("UserPrefMenuItemFormat", UserPrefMenuItemFormat);
				}
				catch (Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					if (ps != null)
					{
						ps.close();
					}
				}
			}
		}

		public String printUserPrefs()
		{
			return printUserPrefs(null);
		}

		public String printUserPrefs(System.Text.StringBuilder sb)
		{
			if (sb == null)
			{
				sb = new System.Text.StringBuilder();
			}
			
			if (userPrefsEnabled())
			{
				sb.append("UserPrefLoginAlphaNumeric\t");
				sb.append(UserPrefLoginAlphaNumeric);
				sb.append("\n");
				sb.append("UserPrefNavigationApp\t");
				sb.append(UserPrefNavigationApp);
				sb.append("\n");
				sb.append("UserPrefScannerApp\t");
				sb.append(UserPrefScannerApp);
				sb.append("\n");
				sb.append("UserPrefTheme\t");
				sb.append(UserPrefTheme);
				sb.append("\n");
				sb.append("UserPrefMenuItemFormat\t");
				sb.append(UserPrefMenuItemFormat);
				sb.append("\n");
			}
			return sb.toString();
		}

		public void getStops()
		{
			IPersistenceStore ps = null;
			try
			{
				// Job stops and dictionary slots 0 to 6 are cleared, so nothing stale survives a
				// failed read.
				this.vJobStops.removeAllElements();
				Dictionary dict = Dictionary.getInstance();
				int[] dictRecords = new int[] { 0, 1, 2, 3, 4, 5, 6 };
				dict.clear(dictRecords);
				// A null store leaves the cleared data empty.
				ps = app.openPersistenceStore(PERSISTENCE_STORE_STOPS, PERSISTENCE_STORE_READ, false);
				if (ps != null)
				{
					// iterate over the record IDs in the store
					Enumeration rids = ps.getEnumeration();
					// Records are positional. The first six fill dictionary slots 0,1,2,4,5,6 and
					// the rest are job stops. This must mirror the order written by saveAllStops.
					for (int recordID = 1; rids.hasMoreElements(); recordID++)
					{
						String s = (String)rids.nextElement();
						switch (recordID)
						{
							case 1:
								dict.add(0, s);
								break;
							case 2:
								dict.add(1, s);
								break;
							case 3:
								dict.add(2, s);
								break;
							case 4:
								dict.add(4, s);
								break;
							case 5:
								dict.add(5, s);
								break;
							case 6:
								dict.add(6, s);
								break;
							default:
								// Empty job stop records are skipped, but recordID still counts
								// them.
								if (s != null && s.Length > 0)
								{
									JobStopItem js = new JobStopItem(this, s);
									// Each job stop keeps its record position.
									js.recordID = recordID;
									vJobStops.addElement(js);
								}
								break;
						}
					}
				}
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}

			// The misc data holds dictionary slot 3, which must be loaded before consolidateStops
			// reads the stops.
			getMiscData(1);
			
			// Stops are rebuilt from the loaded job stops, which also re-finds the selection.
			consolidateStops();
			
			// Logged in means a UserGUID exists.
			bool initialized = !EcUtil.isNullEmpty(UserGUID);
			
			// With nothing to select, or transfers still pending, the selection is cleared. It is
			// saved only once logged in.
			if (this.vStops.size() == 0)
			{
				setSelectedStop(NO_STOP_SELECTED, initialized);
			}
			else if (hPendingTransfers.size() > 0)
			{
				setSelectedStop(NO_STOP_SELECTED, initialized);
			}
			
			// Freshly loaded data matches the store, so nothing is marked changed.
			bStopDataChanged = false;
		}

		public void saveStops()
		{
			this.saveAllStops();
		}
		
		public void saveAllStops()
		{
			EcUtil.println("Enter saveAllStops()");
			long start = EcUtil.currentTimeMillis();
			
			IPersistenceStore ps = null;
			try
			{
				ps = app.openPersistenceStore(PERSISTENCE_STORE_STOPS, PERSISTENCE_STORE_WRITE, false);
				if (ps != null)
				{
					// Slots 0, 1, 2, 4, 5 and 6 come first, then every job stop, the order
					// getStops reads them back.
					int[] dictRecordIDs = new int[] { 0, 1, 2, 4, 5, 6 };
					ps.save(Dictionary.getInstance(), dictRecordIDs, this.vJobStops);
					// Cleared only when the store opened.
					bStopDataChanged = false;
				}
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
				// Misc data, which holds slot 3, is saved in finally, so it is written even when
				// saving the stops fails.
				saveMiscData();
			}
			EcUtil.println("saveAllStops(): delta=" + (EcUtil.currentTimeMillis() - start));
		}

		public void saveChangedStops()
		{
			this.saveAllStops();
		}

		public String printStops()
		{
			return printStops(null);
		}
		
		public String printStops(System.Text.StringBuilder sb)
		{
			if (sb == null)
			{
				sb = new System.Text.StringBuilder();
			}
			Dictionary dict = Dictionary.getInstance();

			sb.append(dict.persist(0));
			sb.append("\n");
			sb.append(dict.persist(1));
			sb.append("\n");
			sb.append(dict.persist(2));
			sb.append("\n");
			sb.append(dict.persist(3));
			sb.append("\n");
			sb.append(dict.persist(4));
			sb.append("\n");
			sb.append(dict.persist(5));
			sb.append("\n");
			sb.append(dict.persist(6));
			sb.append("\n");
			// Printed in slot order, then one job stop per line.
			printVector(this.vJobStops, sb);

			return sb.toString();
		}

		public void getMiscData()
		{
			getMiscData(false);
		}
		public void getMiscData(bool bForceLoad)
		{
			IPersistenceStore ps = null;
			try
			{
				ps = app.openPersistenceStore(PERSISTENCE_STORE_MISC_DATA, PERSISTENCE_STORE_READ, true);
				if (ps != null)
				{
					Dictionary dict = Dictionary.getInstance();
					
					String persistedData = ps.readStringRecord("states", "");
					// Without force, each slot or field is filled only when empty. Example:
					// addStops already holding text keeps it and ignores the stored record.
					if (bForceLoad || !dict.hasItems(3))
					{
						dict.clear(3);
						if (persistedData.Length > 0)
						{
							dict.add(3, persistedData);
						}
					}
					
					persistedData = ps.readStringRecord("addStops", "");
					if (bForceLoad || EcUtil.isNullEmpty(addStops))
					{
						addStops = persistedData;
					}
					
					persistedData = ps.readStringRecord("messagesToSend", "");
					if (bForceLoad || EcUtil.isNullEmpty(sMessagesToSend))
					{
						sMessagesToSend = persistedData;
					}

					persistedData = ps.readStringRecord("labelAuth", "");
					if (bForceLoad || !dict.hasItems(7))
					{
						dict.clear(7);
						if (persistedData.Length > 0)
						{
							dict.add(7, persistedData);
						}
					}

					persistedData = ps.readStringRecord("labelAlias", "");
					if (bForceLoad || !dict.hasItems(8))
					{
						dict.clear(8);
						if (persistedData.Length > 0)
						{
							dict.add(8, persistedData);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}

		private void getMiscData(int item)
		{
			IPersistenceStore ps = null;
			try
			{
				ps = app.openPersistenceStore(PERSISTENCE_STORE_MISC_DATA, PERSISTENCE_STORE_READ, true);
				if (ps != null)
				{
					// Reads records up to the requested item, but applies only the last one.
					for (int i = 1; i <= item; i++)
					{
						// Item numbers 1 to 5 map to the records states, addStops, messagesToSend,
						// labelAuth and labelAlias.
						String recordName = null;
						String dfltValue = "";
						switch (i)
						{
							case 1:
								recordName = "states";
								break;
							case 2:
								recordName = "addStops";
								break;
							case 3:
								recordName = "messagesToSend";
								break;
							case 4:
								recordName = "labelAuth";
								break;
							case 5:
								recordName = "labelAlias";
								break;
						}
						
						String persistedData = ps.readStringRecord(recordName, dfltValue);
						// Unlike getMiscData(bool), the chosen item always replaces what is in
						// memory.
						if (i == item)
						{
							Dictionary dict = Dictionary.getInstance();
							
							switch (item)
							{
								case 1:
									dict.clear(3);
									dict.add(3, persistedData);
									break;
								case 2:
									addStops = persistedData;
									break;
								case 3:
									sMessagesToSend = persistedData;
									break;
								case 4:
									dict.clear(7);
									dict.add(7, persistedData);
									break;
								case 5:
									dict.clear(8);
									dict.add(8, persistedData);
									break;
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}

		public void saveMiscData()
		{
			IPersistenceStore ps = null;
			try
			{
				ps = app.openPersistenceStore(PERSISTENCE_STORE_MISC_DATA, PERSISTENCE_STORE_WRITE, true);
				if (ps != null)
				{
					Dictionary dict = Dictionary.getInstance();
					
					// All five records are rewritten on each save.
					String toPersist = dict.persist(3);
					ps.writeStringRecord("states", toPersist);
					
					ps.writeStringRecord("addStops", addStops);
					
					ps.writeStringRecord("messagesToSend", sMessagesToSend);
					
					toPersist = dict.persist(7);
					ps.writeStringRecord("labelAuth", toPersist);

					toPersist = dict.persist(8);
					ps.writeStringRecord("labelAlias", toPersist);
				}
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}
			finally
			{
				if (ps != null)
				{
					ps.close();
				}
			}
		}

		public String printMiscData(System.Text.StringBuilder sb)
		{
			if (sb == null)
			{
				sb = new System.Text.StringBuilder();
			}
			Dictionary dict = Dictionary.getInstance();

			// Prints only slot 3.
			sb.append(dict.persist(3));
			sb.append("\n");

			return sb.toString();
		}
		
		/// <summary>
		/// Store names are matched by reference. Callers must pass the PERSISTENCE_STORE_
		/// constants, not equal strings built elsewhere.
		/// </summary>
		private Vector selectVector(String storeName)
		{
			Vector v = null;
			if (storeName == PERSISTENCE_STORE_JOBS)
			{
				v = this.vJobInfo;
			}
			else if (storeName == PERSISTENCE_STORE_EVENTS)
			{
				v = this.vEvents;
			}
			else if (storeName == PERSISTENCE_STORE_SELF_ASSIGN)
			{
				v = this.vSelfAssign;
			}
			else if (storeName == PERSISTENCE_STORE_SUP_FORMS)
			{
				v = SupplementalForm.vAllForms;
			}
			else if (storeName == PERSISTENCE_STORE_SUP_FORM_ELEMENTS)
			{
				v = SupplementalFormElement.vAllElements;
			}
			else if (storeName == PERSISTENCE_STORE_SUP_FORM_EVENTS)
			{
				v = this.vSupplementalFormEvents;
			}
			else if (storeName == PERSISTENCE_STORE_SUP_FORM_ANSWERS)
			{
				v = vSupplementalFormAnswers;
			}
			else if (storeName == PERSISTENCE_STORE_AD_HOC)
			{
				v = this.vAdHoc;
			}
			else if (storeName == PERSISTENCE_STORE_PHOTOS)
			{
				v = PhotoDataHandler.vPhotosToSend;
			}
			else if (storeName == PERSISTENCE_STORE_ORDER_DOCS_SEND)
			{
				v = this.vDocsToSend;
			}
			return v;
		}
		
		private void loadVector(String storeName)
		{
			Vector v = selectVector(storeName);
			
			// Unknown store names map to no vector and do nothing.
			if ((v != null) && storeName != null)
			{
				// The vector is emptied before reading, so a missing store leaves it empty.
				v.removeAllElements();
				IPersistenceStore ps = null;
				try
				{
					ps = app.openPersistenceStore(storeName, PERSISTENCE_STORE_READ, false);

					if (ps != null)
					{
						// iterate over the record IDs in the store
						Enumeration rids = ps.getEnumeration();
						while (rids.hasMoreElements())
						{
							String s = (String)rids.nextElement();
							if (s != null && s.Length > 0)
							{
								if (storeName == PERSISTENCE_STORE_JOBS)
								{
									JobInfo jobInfo = new JobInfo(s);
									vJobInfo.addElement(jobInfo);
								}
								else if (storeName == PERSISTENCE_STORE_EVENTS)
								{
									CreateEventItem eventItem = new CreateEventItem(s);
									// Events, self-assign items, form events and answers go
									// through their add methods, which take the matching lock; the
									// other kinds are added directly.
									addEvent(eventItem);
								}
								else if (storeName == PERSISTENCE_STORE_SELF_ASSIGN)
								{
									SelfAssignEventItem eventItem = new SelfAssignEventItem(s);
									addSelfAssign(eventItem);
								}
								else if (storeName == PERSISTENCE_STORE_SUP_FORMS)
								{
									SupplementalForm.addOrReplace(s);
								}
								else if (storeName == PERSISTENCE_STORE_SUP_FORM_ELEMENTS)
								{
									SupplementalFormElement.addOrReplace(s);
								}
								else if (storeName == PERSISTENCE_STORE_SUP_FORM_EVENTS)
								{
									SupplementalFormEventItem eventItem = new SupplementalFormEventItem(s);
									addSupFormEvent(eventItem);
								}
								else if (storeName == PERSISTENCE_STORE_SUP_FORM_ANSWERS)
								{
									SupplementalFormAnswers eventItem = new SupplementalFormAnswers(s);
									addSupFormAnswers(eventItem);
								}
								else if (storeName == PERSISTENCE_STORE_AD_HOC)
								{
									AdHocItem adHoc = new AdHocItem(s);
									vAdHoc.addElement(adHoc);
								}
								else if (storeName == PERSISTENCE_STORE_PHOTOS)
								{
									PhotoInfo photoInfo = new PhotoInfo(s);
									PhotoDataHandler.vPhotosToSend.addElement(photoInfo);
								}
								else if (storeName == PERSISTENCE_STORE_ORDER_DOCS_SEND)
								{
									OrderDocItem docItem = new OrderDocItem(s);
									vDocsToSend.addElement(docItem);
								}
							}
						}
					}
				}
				catch (System.Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					if (ps != null)
					{
						ps.close();
					}
				}
			}
		}
		
		private void saveVector(String storeName)
		{
			Vector v = selectVector(storeName);
			if ((v != null) && storeName != null)
			{
				IPersistenceStore  ps = null;
				try
				{
					ps = app.openPersistenceStore(storeName, PERSISTENCE_STORE_WRITE, false);

					if (ps != null)
					{
						// The whole vector is written as the store's records.
						ps.save(v);
					}
				}
				catch (System.Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					if (ps != null)
					{
						ps.close();
					}
				}
			}
		}
		
		private String printVector(String storeName)
		{
			return printVector(storeName, null);
		}

		private String printVector(String storeName, System.Text.StringBuilder sb)
		{
			return printVector(selectVector(storeName), sb);
		}

		private String printVector(Vector v, System.Text.StringBuilder sb)
		{
			if (sb == null)
			{
				sb = new System.Text.StringBuilder();
			}
			if (v != null)
			{
				for (int i = 0; i < v.size(); i++)
				{
					// Every element must be IPersistable; each persistence string goes on its own
					// line.
					String s = ((IPersistable)v.elementAt(i)).getPersistenceString();

					sb.append(s);
					sb.append("\n");
				}
			}
			return sb.toString();
		}

		/// <summary>
		/// The get, save and print methods below each bind one store name to loadVector, saveVector
		/// and printVector.
		/// </summary>
		public void getJobs()
		{
			loadVector(ApplicationData.PERSISTENCE_STORE_JOBS);
		}

		public void saveJobs()
		{
			saveVector(PERSISTENCE_STORE_JOBS);
		}

		public String printJobs()
		{
			return printVector(ApplicationData.PERSISTENCE_STORE_JOBS);
		}

		public String printJobs(System.Text.StringBuilder sb)
		{
			return printVector(ApplicationData.PERSISTENCE_STORE_JOBS, sb);
		}

		public void addEvent(CreateEventItem eventItem)
		{
			lock(vEventsLock)
			{
				vEvents.addElement(eventItem);
			}
		}
		public void getEvents()
		{
			loadVector(PERSISTENCE_STORE_EVENTS);
		}

		public void saveEvents()
		{
			saveVector(PERSISTENCE_STORE_EVENTS);
		}

		public String printEvents()
		{
			return printVector(PERSISTENCE_STORE_EVENTS);
		}

		public String printEvents(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_EVENTS, sb);
		}

		public void addSelfAssign(SelfAssignEventItem eventItem)
		{
			lock(vSelfAssignLock)
			{
				vSelfAssign.addElement(eventItem);
			}
		}
		public void getSelfAssign()
		{
			loadVector(PERSISTENCE_STORE_SELF_ASSIGN);
		}

		public void saveSelfAssign()
		{
			saveVector(PERSISTENCE_STORE_SELF_ASSIGN);
		}

		public String printSelfAssign()
		{
			return printVector(PERSISTENCE_STORE_SELF_ASSIGN);
		}

		public String printSelfAssign(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_SELF_ASSIGN, sb);
		}

		public void getSupForms()
		{
			loadVector(PERSISTENCE_STORE_SUP_FORMS);
		}

		public void saveSupForms()
		{
			saveVector(PERSISTENCE_STORE_SUP_FORMS);
		}

		public String printSupForms()
		{
			return printVector(PERSISTENCE_STORE_SUP_FORMS);
		}

		public String printSupForms(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_SUP_FORMS, sb);
		}

		public void getSupFormElements()
		{
			loadVector(PERSISTENCE_STORE_SUP_FORM_ELEMENTS);
		}

		public void saveSupFormElements()
		{
			saveVector(PERSISTENCE_STORE_SUP_FORM_ELEMENTS);
		}

		public String printSupFormElements()
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_ELEMENTS);
		}

		public String printSupFormElements(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_ELEMENTS, sb);
		}
		
		public void addSupFormEvent(SupplementalFormEventItem eventItem)
		{
			lock(vSupplementalFormsLock)
			{
				vSupplementalFormEvents.addElement(eventItem);
			}
		}
		public void getSupFormEvents()
		{
			loadVector(PERSISTENCE_STORE_SUP_FORM_EVENTS);
		}
		public void saveSupFormEvents()
		{
			saveVector(PERSISTENCE_STORE_SUP_FORM_EVENTS);
		}
		public String printSupFormEvents()
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_EVENTS);
		}
		public String printSupFormEvents(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_EVENTS, sb);
		}
		
		public void addSupFormAnswers(SupplementalFormAnswers supFormAnswers)
		{
			lock(vSupplementalFormsLock)
			{
				vSupplementalFormAnswers.addElement(supFormAnswers);
			}
		}
		
		public void getSupFormAnswers()
		{
			loadVector(PERSISTENCE_STORE_SUP_FORM_ANSWERS);
		}
		public void saveSupFormAnswers()
		{
			saveVector(PERSISTENCE_STORE_SUP_FORM_ANSWERS);
		}
		public String printSupFormAnswers()
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_ANSWERS);
		}
		public String printSupFormAnswers(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_SUP_FORM_ANSWERS, sb);
		}

		public void getAdHoc()
		{
			loadVector(PERSISTENCE_STORE_AD_HOC);
		}
		public void saveAdHoc()
		{
			saveVector(PERSISTENCE_STORE_AD_HOC);
		}
		public String printAdHoc()
		{
			return printVector(PERSISTENCE_STORE_AD_HOC);
		}
		public String printAdHoc(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_AD_HOC, sb);
		}

		public void getPhotos()
		{
			loadVector(PERSISTENCE_STORE_PHOTOS);
		}
		
		public void savePhotos()
		{
			saveVector(PERSISTENCE_STORE_PHOTOS);
		}
		
		public String printPhotos()
		{
			return printVector(PERSISTENCE_STORE_PHOTOS);
		}
		
		public String printPhotos(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_PHOTOS, sb);
		}

		public void getOrderDocsToSend()
		{
			loadVector(PERSISTENCE_STORE_ORDER_DOCS_SEND);
		}

		public void saveOrderDocsToSend()
		{
			saveVector(PERSISTENCE_STORE_ORDER_DOCS_SEND);
		}
		
		public String printOrderDocsToSend()
		{
			return printVector(PERSISTENCE_STORE_ORDER_DOCS_SEND);
		}

		public String printOrderDocsToSend(System.Text.StringBuilder sb)
		{
			return printVector(PERSISTENCE_STORE_ORDER_DOCS_SEND, sb);
		}

		/// <summary>
		/// On MIDP, saving is skipped unless parameter 21 is 1. Without a manifest, the
		/// manifest-bound stores are deleted rather than written.
		/// </summary>
		public void saveData()
		{
			if (app.getPlatform() == ApplicationData.MIDP && ParameterSet.getInt(ParameterSet.Flash) != 1)
			{
				return;
			}

			// These stores are written whether or not a manifest is loaded.
			saveAppState();
			saveEvents();
			saveSelfAssign();
			saveAdHoc();
			saveMiscData();
			savePhotos();
			saveSupFormAnswers();

			if (ManifestID.Length > 0)
			{
				saveAllStops();
				saveJobs();
				saveSupForms();
				saveSupFormElements();
				saveSupFormEvents();
				saveOrderDocsToSend();
			}
			else
			{
				app.deletePersistenceStore(PERSISTENCE_STORE_STOPS);
				app.deletePersistenceStore(PERSISTENCE_STORE_JOBS);
				app.deletePersistenceStore(PERSISTENCE_STORE_SUP_FORM_EVENTS);
				app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS);
				app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS_SEND);
			}
		}

		public bool GPSOK()
		{
			bool retval = false;
			// Needs UseGPS at least 1, GPS hardware and a GPS object.
			if ((ParameterSet.getInt(ParameterSet.UseGPS) >= 1) && app.getDevice().hasGPS())
			{
				if (setGPS())
				{
					double lat = gps.getLatitude();
					// Latitude 0 is treated as no fix.
					retval = !double.IsNaN(lat) && (lat != 0.0);
				}
			}
			
			return retval;
		}

		public bool mapAddressOK()
		{
			return mapAddressOK(getSelectedStop());
		}

		public bool mapAddressOK(StopItem stop)
		{
			bool ok = false;
			if (stop != null)
			{
				ok = mapAddressOK(stop.getAddress(), stop.getCity(), stop.getState(), stop.getZip());
			}
			return ok;
		}

		/// <summary>
		/// An address is mappable with a street and either city plus state or a zip.
		/// </summary>
		public bool mapAddressOK(String addr, String city, String state, String zip)
		{
			// Example: street "1 A", empty city and zip "12345" is mappable; the same without the
			// zip is not.
			bool ok = true;
			//prevent any form of GEO encoding if the source string doesn't make sense as an address
			if (EcUtil.isNullEmpty(addr))
			{
				ok = false;
			}
			else if (EcUtil.isNullEmpty(city) || EcUtil.isNullEmpty(state))
			{
				if (EcUtil.isNullEmpty(zip))
				{
					ok = false;
				}
			}
			return ok;
		}

		public void mapAddress(int mapType)
		{
			mapAddress(getSelectedStop(), mapType);
		}

		public void mapAddress(StopItem stop, int mapType)
		{
			if (stop != null)
			{
				// Stop coordinates are passed along; mapAddress uses them only when
				// UseStopLatLonInMaps is on.
				mapAddress(stop.getAddress(), stop.getCity(), stop.getState(), stop.getZip(), stop.getLatitude(), stop.getLongitude(), mapType, StateMachine.UNKNOWN_STATE);
			}
		}
		public void mapAddress(String street, String city, String state, String zip, int mapType)
		{
			// NaN coordinates make the address text, or geocoding, decide the destination.
			mapAddress(street, city, state, zip, double.NaN, double.NaN, mapType, StateMachine.UNKNOWN_STATE);
		}
		
		public void mapAddress(String street, String city, String state, String zip, double latitude, double longitude, int mapType)
		{
			mapAddress(street, city, state, zip, latitude, longitude, mapType, StateMachine.UNKNOWN_STATE);
		}

		public void mapAddress(String street, String city, String state, String zip, double latitude, double longitude, int mapType, int transitionToState)
		{
			// Nothing happens when maps are off or the address is not mappable.
			if ((ParameterSet.getInt(ParameterSet.MenuMaps) > 0) && mapAddressOK(street, city, state, zip))
			{
				bool useLatLong = (ParameterSet.getInt(ParameterSet.UseStopLatLonInMaps) > 0) && !double.IsNaN(latitude) && !double.IsNaN(longitude);
				String protocol = "http://";
				if (ParameterSet.getInt(ParameterSet.UseHTTPS) > 0)
				{
					protocol = "https://";
				}
				String s = assembleAddressString(street, city, state, zip);

				
				switch (mapType)
				{
					case ApplicationData.MAP_TYPE_MAP:
						{
							// The address is URI-escaped into the query.
							String mapUrl = protocol + "maps.google.com/maps?q=" + EcUtil.escapeURI(s) + "&hl=en&t=m";
							app.transitionState(StateMachine.WEB_STATE, new Object[] {mapUrl, new Integer(transitionToState)}); 
						}
						break;
					case ApplicationData.MAP_TYPE_DIRECTIONS:
						{
							String zoomParams = "";
							String centerCoordinates = "";
							String saddrCoordinates = "";

							// use the current position as the source for directions
							GPSFix lastKnownLocation = (setGPS()) ? gps.getLastKnownLocation() : null;

							// A fake location blocks directions when fakes are not allowed.
							if ((lastKnownLocation != null) && lastKnownLocation.bIsFakeLocation && !gps.allowFakeLocations())
							{
								//show error dialog
								String msg = gps.getFakeLocationMessage();
								app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", msg);
								return;
							}

							try
							{
								if (lastKnownLocation != null)
								{
									// The fix becomes the route start only if it is at most 60 s
									// old. The span and centre still use it even when it is older.
									if (EcUtil.currentTimeMillis() - lastKnownLocation.TimeStamp <= 60000)
									{
										saddrCoordinates = com.almevan.compatibility.java.Double.toString(lastKnownLocation.getLatitude()) + "," + com.almevan.compatibility.java.Double.toString(lastKnownLocation.getLongitude());
									}
									
									// Destination coordinates come from the stop when allowed,
									// otherwise from geocoding the address.
									double[] coords = (useLatLong) ? new double[] {latitude, longitude} : gps.geoCode(s);
									if ((coords != null) && EcUtil.arrayLength(coords) > 1)
									{
										// Span and centre use the absolute differences and the
										// smaller value plus half the difference. Example:
										// latitudes 10 and 12 give span 2 and centre 11.
										double latDiff = System.Math.Abs(coords[0] - lastKnownLocation.getLatitude());
										double lonDiff = System.Math.Abs(coords[1] - lastKnownLocation.getLongitude());
										zoomParams = "&spn=" + com.almevan.compatibility.java.Double.toString(latDiff) + "," + com.almevan.compatibility.java.Double.toString(lonDiff);
										
										double midPointLatitude = System.Math.Min(coords[0], lastKnownLocation.getLatitude()) + latDiff / 2;
										double midPointLongitude = System.Math.Min(coords[1], lastKnownLocation.getLongitude()) + lonDiff / 2;
										centerCoordinates = "&ll=" + com.almevan.compatibility.java.Double.toString(midPointLatitude) + "," + com.almevan.compatibility.java.Double.toString(midPointLongitude);
									}
								}
							}
							catch (Exception e)
							{
								// Any failure here leaves the extra parameters empty and the
								// directions still open.
								e.printStackTrace();
							}
							s = EcUtil.escapeURI(s);
							// With lat/long the destination is the coordinates, otherwise the
							// escaped address; the title is the escaped address either way.
							String directionsUrl = protocol + "maps.google.com/maps?saddr=" + saddrCoordinates + "&daddr=" + ((useLatLong) ? latitude + "," + longitude : s) + zoomParams + centerCoordinates + "&hl=en&t=m&layer=t&title=" + s;
							app.transitionState(StateMachine.WEB_STATE, new Object[] {directionsUrl, new Integer(transitionToState)});
						}
						break;
				}
			}
		}
			
		public String assembleAddressString(StopItem stop)
		{
			String address = "";
			if (stop != null)
			{
				address = assembleAddressString(stop.getAddress(), stop.getCity(), stop.getState(), stop.getZip());
			}
			return address;
		}

		public String assembleAddressString(String street, String city, String state, String zip)
		{
			String address = "";
			// Null parts become "" and all parts are trimmed.
			street = (street == null) ? "" : street.trim();
			city = (city == null) ? "" : city.trim();
			state = (state == null) ? "" : state.trim();
			zip = (zip == null) ? "" : zip.trim();
			
			// Non-empty parts are joined with ", ". Example: (" 1 Main ", "", "CA", "90000") gives
			// "1 Main, CA, 90000".
			if (street.Length > 0)
			{
				address = street;
			}
			if (city.Length > 0)
			{
				if (address.Length > 0)
				{
					address += ", ";
				}
				address += city;
			}
			if (state.Length > 0)
			{
				if (address.Length > 0)
				{
					address += ", ";
				}
				address += state;
			}
			if (zip.Length > 0)
			{
				if (address.Length > 0)
				{
					address += ", ";
				}
				address += zip;
			}
			return address;
		}
		
		// returns true if there is any data waiting to be sent to the server
		public bool updateNeeded()
		{
			bool bNeed = bSendData || bStopDataChanged;
			if (!bNeed)
			{
				// Scans for any job stop or piece with send status "C"; the loop ends at the first
				// one found.
				for (int i = 0; !bNeed && i < this.vJobStops.size(); i++)
				{
					JobStopItem js = (JobStopItem)this.vJobStops.elementAt(i);
					if (js.SendStatus.Equals("C"))
					{
						bNeed = true;
					}
					else
					{
						for (int j = 0; !bNeed && j < js.vPieces.size(); j++)
						{
							PieceItem ps = (PieceItem)js.vPieces.elementAt(j);
							if (ps.PieceSendStatus.Equals("C"))
							{
								bNeed = true;
							}
						}
					}
				}

				// Message handler text waiting to go out counts as well.
				if (!bNeed && messageHandler != null && !EcUtil.isNullEmpty(messageHandler.getUpdateString()))
				{
					bNeed = true;
				}

				if (!bNeed)
				{
					if (!EcUtil.isNullEmpty(addStops))
					{
						bNeed = true;
					}
					else if (this.vAdHoc.size() > 0)
					{
						bNeed = true;
					}
					else if (!EcUtil.isNullEmpty(stopResequence))
					{
						bNeed = true;
					}
				}

				// Event queues count only when auto-send is off; with a positive interval they are
				// left to the timer from checkStartAutoSendEvents, which calls
				// HttpHandler.sendEvents.
				if (!bNeed && ParameterSet.getInt(ParameterSet.AutoSendEventInterval) == 0)
				{
					if ((this.vEvents != null) && (this.vEvents.size() > 0))
					{
						bNeed = true;
					}
					else if ((this.vSelfAssign != null) && (this.vSelfAssign.size() > 0))
					{
						bNeed = true;
					}
					else if ((this.vSupplementalFormEvents != null) && (this.vSupplementalFormEvents.size() > 0))
					{
						bNeed = true;
					}
					else if ((this.vSupplementalFormAnswers != null) && (this.vSupplementalFormAnswers.size() > 0))
					{
						bNeed = true;
					}
				}

				// Committed documents count regardless of the auto-send setting.
				if (!bNeed)
				{
					if ((this.vDocsToSend != null) && (this.vDocsToSend.size() > 0))
					{
						bNeed = true;
					}
				}

				// GPS points count only when GPSSendMode is 2.
				if (!bNeed && ParameterSet.getInt(ParameterSet.GPSSendMode) == 2)
				{
					if ((this.vGPS != null) && (this.vGPS.size() > 0))
					{
						bNeed = true;
					}
				}
			}
			return bNeed;
		}
		
		/// <summary>
		/// New jobs are fetched only from the stop list (state 5) with no stop selected, when
		/// setting 5 is 0 or has bit 3.
		/// </summary>
		public bool shouldGetNewJobs()
		{
			bool bGetNew = false;
			if (bNewJobsPending && !EcUtil.isNullEmpty(ManifestID))
			{
				int asyncGetNew = ParameterSet.getInt(ParameterSet.UpdateMode);
				if ((asyncGetNew == 0) || EcUtil.isBitSetAtPosition(3, asyncGetNew))
				{
					// Example: UpdateMode 0 on the menu with no stop selected fetches; with a stop
					// selected it does not.
					bGetNew = app.getCurrentState().getStateID() == StateMachine.MENU_STATE && !isStopSelected();
				}
			}
			
			return bGetNew;
		}

		/// <summary>
		/// These states postpone the new-message alert until a later state change.
		/// </summary>
		public void setDeferMessageAlert(int stateID)
		{
			switch (stateID)
			{
				case -1:
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case ApplicationData.DIALOG_REQUIRES_RETURN:
					bDeferMessageAlert = true;
					break;
				default:
					bDeferMessageAlert = false;
					break;
			}
		}
		
		public void checkShowMessageAlert()
		{
			if (messageHandler != null)
			{
				// Nothing shows while deferred or without new items.
				if (messageHandler.haveNewItems() && (!this.bDeferMessageAlert))
				{
					int activityNotFoundType = ParameterSet.getInt(ParameterSet.MessagesTimeout);
					
					// OK starts the send cycle only when new jobs are due.
					ButtonListener buttonListener_Ok =
						new ButtonListener(
						delegate(Object data)
						{
							if (shouldGetNewJobs())
							{
								app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
							}
						}
					);
			
					String notification = "MobileNvcfgSoundJobAlert";
					// The job sound is used only when configured and when new jobs are among the
					// items.
					if (!hNvConfig.containsKey(notification) || (!messageHandler.haveNewJobs()))
					{
						notification = "MobileNvcfgSoundMessageAlert";
					}
					
					app.showDialog(ApplicationData.DIALOG_NEW_MESSAGES, "New Messages", messageHandler.getAlertText(),						
						new ButtonSpec.Ok(buttonListener_Ok),
						null, 
						null,
						null,
						notification,
						0,
						activityNotFoundType);
				}
			}
		}
		
		public void checkShowNotesDialog()
		{
			if ((iStopIndex != ApplicationData.NO_STOP_SELECTED) && bNewStopSelected)
			{
				// Notes show when the notes dialog is on, or otherwise only for a stop with order
				// priority.
				if (ParameterSet.getInt(ParameterSet.DisplayNotesDialog) > 0)
				{
					showNotesDialog();
				}
				else
				{
					StopItem stop = getSelectedStop();
					if ((stop != null) && stop.bHasOrderPriority)
					{
						showNotesDialog();
					}
				}
			}
			bNewStopSelected = false;
		}

		public void checkStartMessages()
		{
			// The handler is created even when messaging is off.
			if (messageHandler == null)
			{
				messageHandler = new MessageHandler(app);
			}
			int setting = ParameterSet.getInt(ParameterSet.MenuMessages);
			if (setting >= 3)
			{
				// Push messaging, or setting 4, triggers only the first poll; setting 3 without
				// push starts the handler's own loop once logged in.
				if (ParameterSet.getInt(ParameterSet.PushMessaging) > 0 || setting == 4)
				{
					if (messageHandler.bFirstPoll)
					{
						messageHandler.poll();
					}
				}
				else if (setting == 3)
				{
					if (!messageHandler.isRunning() && (!EcUtil.isNullEmpty(UserGUID)))
					{
						messageHandler.start();
					}
				}
			}
		}

		public void checkStartGps()
		{
			// GPS starts only with a manifest loaded.
			if (ManifestID != null && ManifestID.Length > 0)
			{
				if ((ParameterSet.getInt(ParameterSet.UseGPS) >= 1) && app.getDevice().hasGPS() && setGPS())
				{
					gps.start();
				}
			}
		}

		/// <summary>
		/// Parameter 82 is seconds between automatic event sends, with at least 60 s apart; the
		/// first send is after 5 s. A period of 0, or no login, stops the timer.
		/// </summary>
		public void checkStartAutoSendEvents()
		{
			long sec = ParameterSet.getInt(ParameterSet.AutoSendEventInterval) * 1000;
			if ((sec > 0) && (!EcUtil.isNullEmpty(UserGUID)))
			{
				// A running timer is left alone, so a changed interval takes effect only after it
				// is disposed and recreated.
				if (autoSendEventTimer == null)
				{
					// no less than 60 seconds between auto sends
					sec = System.Math.Max(60 * 1000, sec);

					autoSendEventTimer = new System.Threading.Timer(
						delegate(object state)
						{
							// The interval is checked on each tick, so setting it to 0 stops sends
							// before the timer itself is disposed.
							if (ParameterSet.getInt(ParameterSet.AutoSendEventInterval) > 0)
							{
								HttpHandler.sendEvents(app);
							}
						},
						null, 5 * 1000L, sec);
					// Yields so the timer thread gets a chance to start.
					System.Threading.Thread.Sleep(0);
				}
			}
			else
			{
				if (autoSendEventTimer != null)
				{
					autoSendEventTimer.Dispose();
				}
				autoSendEventTimer = null;
			}
			
		}
		
		public void checkCreateBarcode()
		{
			if ((app.getPlatform() != ApplicationData.WINDOWS_MOBILE) && (ParameterSet.getInt(ParameterSet.UseBarCode) == 1) && app.getDevice().hasBarcodeReader())
			{
				// Enabled once; a failure is logged and the flag still cleared, so there is no
				// retry.
				if (bFirstTimeBarCodeReader)
				{
					EcUtil.println("enableBarcode");
					try
					{
						app.getDevice().getBarcodeReader().enable();
					}
					catch (Exception e)
					{
						e.printStackTrace();
					}
					bFirstTimeBarCodeReader = false;
				}
			}
		}
		
		public void checkSuspend(String caller)
		{
		}
		
		public bool checkArriveLocation(String requestedAction)
		{
			return checkArriveLocation(getSelectedStop(), requestedAction);
		}
		
		public bool checkArriveLocation(StopItem stop, String requestedAction)
		{
			bool status = true;
			// Only when MenuArrivedAtStop has bit 2; a null stop passes.
			if (EcUtil.isBitSetAtPosition(2, ParameterSet.getInt(ParameterSet.MenuArrivedAtStop)))
			{
				// Bit value 2 of checkAckStopAndArriveLocation is ARRIVE_LOCATION_PENDING.
				if ((stop != null) && ((stop.checkAckStopAndArriveLocation() & 2) > 0))
				{
					status = false;
					String txt = "You cannot do " + requestedAction + " until you select Arrived at Stop";
					app.showOkDialog(ApplicationData.DIALOG_ARRIVE_LOCATION_REQUIRED, "Must Arrive First", txt);
				}
			}
			
			return status;
		}
		
		/// <summary>
		/// bitPosition 1 (arrive) and 4 (complete) also check their pickup and delivery bits (7/8,
		/// 5/6). The fix's accuracy is subtracted before comparing with parameter 110. A failing
		/// check offers an override only when parameter 114 has the matching bit. Without a fresh
		/// fix the check passes.
		/// </summary>
		public void checkProximity(int bitPosition, StopItem stop, ButtonListener passAction, ButtonListener failAction)
		{
			GPSFix currentLocation = (setGPS()) ? gps.getLastKnownLocation() : null;

			// A fake location returns without calling either action.
			if ((currentLocation != null) && currentLocation.bIsFakeLocation && !gps.allowFakeLocations())
			{
				//show error dialog
				String msg = gps.getFakeLocationMessage();
				app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", msg);
				return;
			}
			
			if ((stop != null) && (bitPosition > 0))
			{
				int puBitPosition = 0;
				int dlBitPosition = 0;
				// Other bit positions have no pickup or delivery variants.
				switch (bitPosition)
				{
				case 1:
					puBitPosition = 7;
					dlBitPosition = 8;
					break;
				case 4:
					puBitPosition = 5;
					dlBitPosition = 6;
					break;
				}
				
				int gpsSetting = ParameterSet.getInt(ParameterSet.GpsEnabledMenuItems);
				bool doCheckProximity = EcUtil.isBitSetAtPosition(bitPosition, gpsSetting);
				if (!doCheckProximity)
				{
					if ((puBitPosition > 0) && (stop.StopType.Equals("P")))
					{
						doCheckProximity = EcUtil.isBitSetAtPosition(puBitPosition, gpsSetting);
					}
					else if ((dlBitPosition > 0) && (stop.StopType.Equals("D")))
					{
						doCheckProximity = EcUtil.isBitSetAtPosition(dlBitPosition, gpsSetting);
					}
					else if ((puBitPosition > 0) && (dlBitPosition > 0) && (stop.StopType.Equals("B")))
					{
						doCheckProximity = EcUtil.isBitSetAtPosition(puBitPosition, gpsSetting) || EcUtil.isBitSetAtPosition(dlBitPosition, gpsSetting);
					}
				}
				
				bool passProximity = true;
				// Without a fresh location, or with the check off, passProximity stays true.
				if ((doCheckProximity) && (currentLocation != null) &&((EcUtil.currentTimeMillis() - currentLocation.FixReceivedTimeStamp) <= (ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsAge) * 1000)))
				{
					double proximity = stop.proximityTo(currentLocation);

					if (!double.IsNaN(proximity))
					{
						float accuracy = currentLocation.getLatLonAccuracy();
						if (!float.IsNaN(accuracy) && accuracy > 0)
						{
							// Example: distance 500 with accuracy 120 compares 380 with
							// GpsEnabledMenuItemsProximity.
							proximity -= accuracy;
						}
						// A distance at or below 0 after subtraction passes.
						if (proximity > 0)
						{
							if (proximity > ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsProximity))
							{
								passProximity = false;
								String msg = "You are not close enough to the stop location to do this action";

								int overrridePasswordType = ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsOverridable);
								bool isOverridePasswordOn = EcUtil.isBitSetAtPosition(bitPosition, overrridePasswordType);
								if (!isOverridePasswordOn)
								{
									if ((puBitPosition > 0) && (stop.StopType.Equals("P")))
									{
										isOverridePasswordOn = EcUtil.isBitSetAtPosition(puBitPosition, overrridePasswordType);
									}
									else if ((dlBitPosition > 0) && (stop.StopType.Equals("D")))
									{
										isOverridePasswordOn = EcUtil.isBitSetAtPosition(dlBitPosition, overrridePasswordType);
									}
									else if ((puBitPosition > 0) && (dlBitPosition > 0) && (stop.StopType.Equals("B")))
									{
										isOverridePasswordOn = EcUtil.isBitSetAtPosition(puBitPosition, overrridePasswordType) || EcUtil.isBitSetAtPosition(dlBitPosition, overrridePasswordType);
									}
								}
								
								if (!isOverridePasswordOn)
								{
									app.showOkDialog(ApplicationData.DIALOG_PROXIMITY_EXCEEDED, null, msg, failAction);
								}
								else
								{
									
									ButtonListener buttonListener_Override =
										new ButtonListener(
						                   delegate(Object data)
						                   {
						                        // Maps the checked bit to an event name; positions 7
						                        // and 8, and 5 and 6, name the same events as 1 and
						                        // 4.
						                        String eventType = "";
						                        switch (bitPosition)
						                        {
						                            case 1:
						                            case 7:
						                            case 8:
						                                eventType = "ArriveLocation";
						                                break;
						                            case 2:
						                                eventType = "PickupPieces";
						                                break;
						                            case 3:
						                                eventType = "DeliverPieces";
						                                break;
						                            case 4:
						                            case 5:
						                            case 6:
						                                eventType = "StopComplete";
						                                break;
						                        }
						                        // The override writes a GPSAlert event with location
						                        // age enforced, then continues the action.
						                        sendGPSEvent(currentLocation, stop, "GPSAlert" + eventType, "Proximity Overridden", true, eventType, true);    
						                        passAction("ProximityOverridden");
						                    }
										);

									app.showDialog(ApplicationData.DIALOG_PROXIMITY_EXCEEDED, null, msg,
										new ButtonSpec.Cancel(failAction),
										new ButtonSpec("Override", buttonListener_Override)
									);
								}
							}
						}
					}
				}
				
				if (passProximity)
				{
					passAction(null);
				}
			}
		}
		
		public bool sendGPSEvent(StopItem stop, String eventType, String note, bool bStopSelected, String eventSource, bool bEnforceFixAge)
		{
			return sendGPSEvent(null, stop, eventType, note, bStopSelected, eventSource, bEnforceFixAge);
		}

		/// <summary>
		/// With bEnforceFixAge a missing or stale fix writes no event. Without it the note gets
		/// "Lat=0, Long=0". For a stop, one event is written per job stop on it.
		/// </summary>
		public bool sendGPSEvent(GPSFix fix, StopItem stop, String eventType, String note, bool bStopSelected, String eventSource, bool bEnforceFixAge)
		{
			bool retval = false;
			if (fix == null)
			{
				fix = (setGPS()) ? gps.getLastKnownLocation() : null;
			}
			// gpsInfo null means no event; with bEnforceFixAge false it starts as zero
			// coordinates.
			String gpsInfo = (bEnforceFixAge) ? null : "Lat=0, Long=0";
			String latLon = "";
			if ((fix != null) && (EcUtil.currentTimeMillis() - fix.FixReceivedTimeStamp) <= (ParameterSet.getInt(ParameterSet.GpsEnabledMenuItemsAge) * 1000))
			{
				gpsInfo = "Lat=" + EcUtil.valueOf(fix.getLatitude()) + ", Long=" + EcUtil.valueOf(fix.getLongitude());
				latLon = EcUtil.valueOf(fix.getLatitude()) + ", " + EcUtil.valueOf(fix.getLongitude());
				if (fix.bIsFakeLocation)
				{
					gpsInfo += " [Fake]";
					latLon += " [Fake]";
				}
			}
			if (gpsInfo != null)
			{
				String address = null;
				note = EcUtil.isNullEmpty(note) ? gpsInfo : note + " " + gpsInfo; 
				if (stop == null)
				{
					// No stop: one event with the coordinates as its address text.
					CreateEventItem eventItem = new CreateEventItem("", null, eventType, latLon, note, "Current Location", "", false, eventSource);
					addEvent(eventItem);
					retval = true;
				}
				else
				{
					int stopIndex = NO_STOP_SELECTED;
					//See if we can re-use our prior stop lookup
					if (stop == getSelectedStop())
					{
						stopIndex = iStopIndex;
					}
					else
					{
						for (int i = 0; i < vStops.size(); i++)
						{
							StopItem tmp_stop = (StopItem)vStops.elementAt(i);
							if (stop == tmp_stop)
							{
								stopIndex = i;
								break;
							}
						}
					}
					
					// A stop not found in vStops writes nothing and returns false.
					if (stopIndex != NO_STOP_SELECTED)
					{
						address = stop.getAddress();
						for (int i = 0; i < vJobStops.size(); i++)
						{
							JobStopItem jsItem = (JobStopItem)vJobStops.elementAt(i);
							if (jsItem.vStopIndex == stopIndex)
							{
								CreateEventItem eventItem = new CreateEventItem(jsItem.JobStopID, null, eventType, address, note, null, null, bStopSelected, eventSource);
								addEvent(eventItem);
								retval = true;
							}
						}
					}
				}
				
				if (retval && ParameterSet.getCurrent().shouldSendMessage(eventType))
				{
					if (messageHandler == null) 
					{
						messageHandler = new MessageHandler(app);
					}
					messageHandler.queueMessageToSend(eventType + ": " + note + ((address != null) ? "\n" + address : ""));
				}
				// Saved even when no event was added.
				saveEvents();
			}
			return retval;
		}
		
		/// <summary>
		/// Forced logout starts counting at ForceLogoutStart. The limit in minutes comes from
		/// parameter 94, 95 or 96, depending on whether there is no manifest, no stops, or stops.
		/// </summary>
		public bool checkForceLogout()
		{
			bool doLogout = false;
			if (ForceLogoutStart > 0)
			{
				long currentDelta = 0;
				String strForced = "";
				if (EcUtil.isNullEmpty(ManifestID))
				{
					currentDelta = ParameterSet.getInt(ParameterSet.ForceLogoutNoManifest);
					strForced = "No manifest selected";
				}
				else if (vJobStops.size() == 0)
				{
					currentDelta = ParameterSet.getInt(ParameterSet.ForceLogoutNoStops);
					strForced = "No stops";
				}
				else
				{
					currentDelta = ParameterSet.getInt(ParameterSet.ForceLogoutWithStops);
					strForced = "Stops exist";
				}
				
				// Example: a 30-minute limit trips once more than 1,800,000 ms have passed; a
				// limit of 0 never trips.
				if (currentDelta > 0 && (EcUtil.currentTimeMillis() - ForceLogoutStart) > (currentDelta * 60 * 1000))
				{
					EcUtil.println("Forcing logout: " + strForced);
					doLogout = true;
				}
			}
			return doLogout;
		}

		/// <summary>
		/// Clears the session before saveAppState so the stored state holds no login.
		/// Manifest-bound stores are deleted afterwards.
		/// </summary>
		public void logout()
		{
			UserGUID = "";
			ManifestID = "";
			bManifestOptimizationPending = false;
			// Set directly, so setSelectedStop shows no dialog and saves nothing here.
			iStopIndex = NO_STOP_SELECTED;
			// Back to the driver's parameter set.
			ParameterSet.setCurrent(ParameterSet.driverParamSetID);
			hPendingTransfers.clear();

			if (setGPS())
			{
				gps.stop();
			}
			if (messageHandler != null)
			{
				messageHandler.zapAllMessages();
				messageHandler.stop();
			}

			if (autoSendEventTimer != null)
			{
				autoSendEventTimer.Dispose();
				autoSendEventTimer = null;
			}

			saveAppState();
			
			app.deletePersistenceStore(PERSISTENCE_STORE_STOPS);
			app.deletePersistenceStore(PERSISTENCE_STORE_JOBS);
			app.deletePersistenceStore(PERSISTENCE_STORE_SUP_FORM_EVENTS);
			app.deletePersistenceStore(PERSISTENCE_STORE_SUP_FORM_ANSWERS);
			app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS);
			app.deletePersistenceStore(PERSISTENCE_STORE_ORDER_DOCS_SEND);

			// Old PDFs are purged at logout.
			deleteOldDocuments();
		}
			
		public bool sendCurrentState()
		{
			bool sent = false;

			try
			{
				System.Text.StringBuilder sbStateData = new System.Text.StringBuilder(4096);
			
				sbStateData.append("\nappState:\n----------------\n");
				printAppState(sbStateData);
				sbStateData.append("\n\nstops:\n----------------\n");
				printStops(sbStateData);
				sbStateData.append("\n\njobs:\n----------------\n");
				printJobs(sbStateData);
				sbStateData.append("\n\nsupForms:\n----------------\n");
				printSupForms(sbStateData);
				sbStateData.append("\n\nsupFormElements:\n----------------\n");
				printSupFormElements(sbStateData);
				
				// Every parameter set store is dumped; a failing one appends an ERROR line instead
				// of aborting.
				String[] paramSetStoreNames = app.listPersistenceStoreNames(PERSISTENCE_STORE_PARAM_SET);
				
				for (int i = 0, len = EcUtil.arrayLength(paramSetStoreNames); i < len; i++)
				{
					try
					{
						sbStateData.append("\n\n");
						sbStateData.append(paramSetStoreNames[i]);
						sbStateData.append(":\n----------------\n");
						sbStateData.append(ParameterSet.printParamSet(paramSetStoreNames[i]));
						sbStateData.append("\n");
					}
					catch (Exception e)
					{
						e.printStackTrace();
						sbStateData.append("ERROR: Got Exception: ");
						sbStateData.append(e.toString());
						sbStateData.append("\n");
					}
				}
				
				// Sent through sendMessage, so it goes out only when shouldLog allows sending for
				// LOG_DEFAULT at LEVEL_DEBUG.
				sent = sendMessage(ApplicationData.LOG_DEFAULT, ApplicationData.LEVEL_DEBUG, sbStateData.toString(), true);
			}
			catch (System.Exception e)
			{
				e.printStackTrace();
			}

			return sent;
		}
		
		/// <summary>
		/// Parameter 57 packs 4 bits per facility: the low 3 bits are the maximum level and bit 3
		/// adds sending to the server. Returns 0 (off), 1 (local) or 3 (local and send). Example:
		/// facility 1 with 0x1B0 gives mask 0x70, 0x30 &gt;= 3&lt;&lt;4, and bit 0x80 is set, so a
		/// level 3 message returns 3.
		/// </summary>
		public int shouldLog(int facility, int level)
		{
			int retval = 0;
			
			level &= 0x00000007;
			
			int configValue = ParameterSet.getInt(ParameterSet.LoggingConfig);
			// A zero config, a zero level or an unknown facility returns 0.
			if (configValue != 0 && level > 0)
			{
				switch (facility)
				{
				case ApplicationData.LOG_DEFAULT:
				case ApplicationData.LOG_HTTP:
				case ApplicationData.LOG_DATA:
				case ApplicationData.LOG_EVENTS:
				case ApplicationData.LOG_MESSAGES:
				case ApplicationData.LOG_GPS:
					{
						int shft = 4 * facility;
						int mask = 0x07 << shft;
						if ((configValue & mask) >= level << shft)
						{
							retval = 1;
							mask = 0x08 << shft;
							if ((configValue & mask) != 0)
							{
								retval = 3;
							}
						}
					}
					break;
				}
			}

			return retval;
		}
		
		public void log(int facility, int level, String message)
		{
			log(facility, level, message, null);
		}

		public void log(int facility, int level, String message, System.Text.StringBuilder logSnippet)
		{
			if (!EcUtil.isNullEmpty(message))
			{
				// Empty messages are dropped before the config is checked.
				int logType = shouldLog(facility, level);
				if (logType > 0)
				{
					String label = "";
					switch (facility)
					{
					case ApplicationData.LOG_DEFAULT:
						label = "[default]: ";
						break;
					case ApplicationData.LOG_HTTP:
						label = "[http]: ";
						break;
					case ApplicationData.LOG_DATA:
						label = "[data]: ";
						break;
					case ApplicationData.LOG_EVENTS:
						label = "[events]: ";
						break;
					case ApplicationData.LOG_MESSAGES:
						label = "[messages]: ";
						break;
					case ApplicationData.LOG_GPS:
						label = "[gps]: ";
						break;
					default:
						label = "[undefined]: ";
						break;
					}

					String logOutput = EcUtil.debugTime(true) + label + message;
					// 1 writes locally; 3 sends, or collects into logSnippet, and does not call
					// app.log.
					switch (logType) 
					{
					case 1:
						app.log(facility, logOutput);
						break;
					case 3:
						if (logSnippet == null)
						{
							sendMessage(facility, level, logOutput, true);
						}
						else 
						{
							logSnippet.append(logOutput);
							logSnippet.append("\n");
						}
						break;
					}
				}
			}
		}
		
		public bool sendMessage(int facility, int level, String message, bool bSilent)
		{
			bool sent = false;

			// Rechecks the config, so a direct call sends only when shouldLog returns 3.
			int shouldLog = this.shouldLog(facility, level);

			if (shouldLog == 3)
			{
				try
				{
					// Example: facility 1 and level 3 appear as "1!3" in the pipe-separated
					// request.
					String request = "sendmessage" + '|' + UserGUID + '|' + facility + '!' + level + '|' + 
						DriverID + '|' + DriverCode + '|' + getURL() + "|" + APP_NAME + " [" + this.getPlatformName() + "]|" + 
						getVersion() + '|' + message;

					EcUtil.println("ApplicationData.sendMessage(): facility=" + facility + ", level=" + level);
					
					HttpResult httpResult = app.getDevice().sendHttp(getURL(), request);
					sent = httpResult.httpOK();
				}
				catch (System.Exception e)
				{
					sent = false;
					e.printStackTrace();
				}
			}
			
			return sent;
		}
		
		/// <summary>
		/// Hands out the cached enumerator when it is free and a new one when it is busy, so nested
		/// walks over the same stop never share a cursor. The caller must call release() when done.
		/// </summary>
		public JobStopEnumerator getJobStopsAtStop()
		{
			// Never returns null; the result is reset before it is handed out.
			JobStopEnumerator retval = null;
			if (jobStopsEnum == null)
			{
				jobStopsEnum = new JobStopEnumerator(this, false);
				retval = jobStopsEnum;
			}
			else if (jobStopsEnum.isInUse())
			{
				retval = new JobStopEnumerator(this, false);
			}
			else
			{
				retval = jobStopsEnum;
			}
			retval.reset();
			return retval;
		}
		
		/// <summary>
		/// When parameter 44 is 0, "to set completed" means every job stop at the selected stop.
		/// Otherwise it walks only the checked EcListItem rows built by
		/// setDefaultCompletedJobStops.
		/// </summary>
		public JobStopEnumerator getJobStopsToSetCompleted()
		{
			// With ChooseComplete 0 this is the same as getJobStopsAtStop.
			JobStopEnumerator retval = null;
			if (ParameterSet.getInt(ParameterSet.ChooseComplete) == 0)
			{
				retval = this.getJobStopsAtStop();
			}
			else if (jobStopsToSetCompletedEnum == null)
			{
				jobStopsToSetCompletedEnum = new JobStopEnumerator(this, true);
				retval = jobStopsToSetCompletedEnum;
			}
			else if (jobStopsToSetCompletedEnum.isInUse())
			{
				retval = new JobStopEnumerator(this, true);
			}
			else
			{
				retval = jobStopsToSetCompletedEnum;
			}
			retval.reset();
			return retval;
		}
		
		/// <summary>
		/// Reusable cursor over the job stops of the selected stop, or over the checked rows of
		/// vJobStopsToSetCompleted. bInUse starts true and is set again by reset, hasMoreElements
		/// and nextElement; only release clears it, so callers must call release or the owner hands
		/// out a fresh instance every time.
		/// </summary>
		public class JobStopEnumerator : Enumeration
		{
			/// <summary>
			/// The owner whose vectors and selection are read live on each step.
			/// </summary>
			private ApplicationData appData;
			/// <summary>
			/// The item fetched ahead; null means the walk is over.
			/// </summary>
			private JobStopItem nextJobStop;

			/// <summary>
			/// Separate cursors for the two modes; reset rewinds both.
			/// </summary>
			private int jobStopIndex;
			private int jobStopsToSetCompletedIndex;
			private bool bGetJobStopsToSetCompleted;

			internal JobStopEnumerator(ApplicationData appData) : this(appData, false)
			{}
			
			/// <summary>
			/// True from construction, so a new instance counts as taken until it is released.
			/// </summary>
			private bool bInUse = true;
			internal JobStopEnumerator(ApplicationData appData, bool bGetJobStopsToSetCompleted)
			{
				this.appData = appData;
				this.bGetJobStopsToSetCompleted = bGetJobStopsToSetCompleted;
				reset();
			}
			
			public bool isInUse()
			{
				return this.bInUse;
			}
			
			/// <summary>
			/// Rewinds, prefetches the first item and marks the enumerator taken.
			/// </summary>
			public void reset()
			{
				bInUse = true;
				jobStopIndex = 0;
				jobStopsToSetCompletedIndex = 0;
				getNext();
			}
			
			public void release()
			{
				bInUse = false;
			}
			
			/// <summary>
			/// Called from reset and after each nextElement, so nextJobStop always holds the next
			/// item ahead of time. hasMoreElements only tests it for null.
			/// </summary>
			private void getNext()
			{
				if (bGetJobStopsToSetCompleted)
				{
					getNextJobStopToSetCompleted();
				}
				else
				{
					getNextJobStopAtStop();
				}
			}

			/// <summary>
			/// Needs a selected stop; isStopSelected may clear a stale index first.
			/// </summary>
			private void getNextJobStopAtStop()
			{
				nextJobStop = null;
				if (appData.isStopSelected())
				{
					getNextJobStopAtStop(appData.iStopIndex);
				}
			}

			/// <summary>
			/// jobStopIndex moves past each match, so the next call resumes after it.
			/// </summary>
			private void getNextJobStopAtStop(int stopIndex)
			{
				nextJobStop = null;
				if (stopIndex >= 0)
				{
					while (jobStopIndex < appData.vJobStops.size() && nextJobStop == null)
					{
						JobStopItem jsItem = (JobStopItem)appData.vJobStops.elementAt(jobStopIndex++);
						if (jsItem.vStopIndex == stopIndex)
						{
							nextJobStop = jsItem;
							break;
						}
					}
				}
			}
			
			private void getNextJobStopToSetCompleted()
			{
				nextJobStop = null;
				while (jobStopsToSetCompletedIndex < appData.vJobStopsToSetCompleted.size() && nextJobStop == null)
				{
					Object o = appData.vJobStopsToSetCompleted.elementAt(jobStopsToSetCompletedIndex++);
					if ((o is EcListItem) && ((EcListItem)o).bChecked)
					{
						// intData is used as an index into vJobStops, so vJobStopsToSetCompleted
						// must be rebuilt whenever vJobStops is reordered or trimmed.
						nextJobStop = (JobStopItem)appData.vJobStops.elementAt(((EcListItem)o).intData);
						break;
					}
				}
			}

			public bool hasMoreElements()
			{
				this.bInUse = true;
				return (nextJobStop != null);
			}

			public Object nextElement()
			{
				this.bInUse = true;
				JobStopItem retval = nextJobStop;
				// Prefetches only while items remain; at the end further calls keep returning
				// null.
				if (nextJobStop != null)
				{
					getNext();
				}
				return retval;
			}
		}
	}
}
