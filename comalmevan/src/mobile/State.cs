/*
 * Gives every StateMachine state id a second name, so State.MenuUI can stand wherever
 * StateMachine.MENU_STATE would. Each member is a const copy of its StateMachine value, so either
 * name works in transitionState and as a switch label.
 */
namespace com.almevan.mobile
{
	/// <summary>
	/// State ids named after the class Factory builds for each; the values are StateMachine's.
	/// </summary>
	public class State
	{
		public const int ShutdownState        = StateMachine.SHUTDOWN_STATE;
		public const int InitialState         = StateMachine.INITIAL_STATE;
		public const int LoginUI              = StateMachine.LOGIN_STATE;
		/// <summary>
		/// CheckSendDataState.sendData moves here with an Integer config when HttpHandler reports a
		/// network.
		/// </summary>
		public const int HttpUI               = StateMachine.HTTP_STATE;
		/// <summary>
		/// Inside this class the bare name CheckSendDataState means this int, not the state class
		/// of the same name; write com.almevan.mobile.CheckSendDataState for the type.
		/// </summary>
		public const int CheckSendDataState   = StateMachine.CHECK_SEND_DATA_STATE;
		/// <summary>
		/// CheckSendDataState falls back here when nothing waits to be sent, when the prompt is
		/// answered No, or when there is no network.
		/// </summary>
		public const int MenuUI               = StateMachine.MENU_STATE;
		/// <summary>
		/// Several names differ from their StateMachine ids by more than the suffix: ManifestListUI
		/// is LIST_MANIFESTS_STATE and ScanOnOffUI is SCAN_MATCH_STATE. Trace a transition by the
		/// StateMachine name.
		/// </summary>
		public const int ManifestListUI       = StateMachine.LIST_MANIFESTS_STATE;
		public const int CreateManifestUI     = StateMachine.CREATE_MANIFEST_STATE;
		public const int CloseManifestUI      = StateMachine.CLOSE_MANIFEST_STATE;
		public const int ArriveLocationUI     = StateMachine.ARRIVE_LOCATION_STATE;
		public const int DepartLocationUI     = StateMachine.DEPART_LOCATION_STATE;
		public const int StopListUI           = StateMachine.LIST_STOPS_STATE;
		public const int StopDetailListUI     = StateMachine.LIST_STOP_DETAIL_STATE;
		public const int StopDetailUI         = StateMachine.STOP_DETAIL_STATE;
		public const int ScanOnOffUI          = StateMachine.SCAN_MATCH_STATE;
		public const int AddPieceUI           = StateMachine.ADD_PIECE_STATE;
		public const int PieceListUI          = StateMachine.LIST_PIECES_STATE;
		public const int PieceDetailUI        = StateMachine.PIECE_DETAIL_STATE;
		public const int ChooseStopCompleteUI = StateMachine.CHOOSE_STOP_COMPLETE_STATE;
		public const int PodUI                = StateMachine.POD_STATE;
		public const int LateReasonUI         = StateMachine.LATE_REASON_STATE;
		public const int CodUI                = StateMachine.COD_STATE;
		public const int SignatureCaptureUI   = StateMachine.SIGNATURE_CAPTURE_STATE;
		public const int MessageListUI        = StateMachine.LIST_MESSAGES_STATE;
		public const int MessageDetailUI      = StateMachine.MESSAGE_DETAIL_STATE;
		public const int CreateEventUI        = StateMachine.CREATE_EVENT_STATE;
		public const int SelfAssignUI         = StateMachine.SELF_ASSIGN_STATE;
		public const int GpsInfoUI            = StateMachine.GPS_INFO_STATE;
		public const int AcceptRejectJobsUI   = StateMachine.ACCEPT_REJECT_JOBS_STATE;
		public const int ChooseRejectJobsUI   = StateMachine.CHOOSE_REJECT_JOBS_STATE;
		public const int AddStopsUI           = StateMachine.ADD_STOPS_STATE;
		public const int MessageSendUI        = StateMachine.MESSAGE_SEND_STATE;
		public const int WebUI                = StateMachine.WEB_STATE;
		public const int GetManifestsForUI    = StateMachine.GET_MANIFESTS_FOR_STATE;
		public const int AdHocMenuUI          = StateMachine.AD_HOC_MENU_STATE;
		/// <summary>
		/// These are the screens whose data AdHocPuDlHandler keeps as AdHocItems.
		/// </summary>
		public const int AdHocPickupUI        = StateMachine.AD_HOC_PICKUP_STATE;
		public const int AdHocDeliveryUI      = StateMachine.AD_HOC_DELIVERY_STATE;
		public const int SupplementalFormUI   = StateMachine.SUPPLEMENTAL_FORM_STATE;
		public const int StopResequenceUI     = StateMachine.STOP_RESEQUENCE_STATE;
		public const int CameraUI             = StateMachine.CAMERA_STATE;
		public const int SettingsUI           = StateMachine.SETTINGS_STATE;
		public const int AboutUI              = StateMachine.ABOUT_STATE;
		public const int ScanDriverBadgeUI    = StateMachine.SCAN_DRIVER_BADGE_STATE;
		public const int PdfUI                = StateMachine.PDF_STATE;
		public const int MapUI                = StateMachine.MAP_STATE;
		/// <summary>
		/// A new state needs its StateMachine id first, because each member here only copies one.
		/// </summary>
		public const int EulaUI               = StateMachine.EULA_STATE;
	}
}
