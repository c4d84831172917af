using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
	/// <summary>
	/// The running application, as states, handlers and the device see it. One instance exists
	/// per run (ApplicationData.app holds it).
	/// </summary>
	public interface IApplication
	{
		// --- What the app holds ---

		/// <summary>
		/// The one ApplicationData of the run.
		/// </summary>
		ApplicationData getData();

		/// <summary>
		/// The device the app runs on.
		/// </summary>
		IDevice getDevice();

		/// <summary>
		/// One of the EcPlatform ids; Factory picks classes by it.
		/// </summary>
		int getPlatform();

		// --- State flow (through the StateMachine) ---

		/// <summary>
		/// The state now shown, or null before the first transition.
		/// </summary>
		IState getCurrentState();

		/// <summary>
		/// Leaves the current state for newStateID (a StateMachine id) with no config.
		/// </summary>
		void transitionState(int newStateID);

		/// <summary>
		/// Leaves the current state for newStateID; stateConfig goes to the new state's initState.
		/// </summary>
		void transitionState(int newStateID, Object stateConfig);

		/// <summary>
		/// Leaves callingState for newStateID with no config.
		/// </summary>
		void transitionState(IState callingState, int newStateID);

		/// <summary>
		/// Leaves callingState (its exitState output becomes the new state's input) for newStateID
		/// with stateConfig.
		/// </summary>
		void transitionState(IState callingState, int newStateID, Object stateConfig);

		// --- Dialogs (EcAlertDialog shows them and counts them in displayingDialog) ---
		// dialogID: an ApplicationData.DIALOG_* id; 29 and 54 ask for a text (EcEditDialog, the
		// OK listener gets the text typed), 48 shows a list (EcListDialog), any other a message
		// box. title may be null. Buttons: EcAlertDialog maps the specs to the message box
		// buttons by their text (OK; Yes/No; OK/Cancel; Override); a null spec is no button.
		// The pressed button's listener, if any, runs after the dialog closes with data (or the
		// text typed). soundKey names an hNvConfig entry holding the sound file; fallback (-1..4,
		// -1 none) is the sound played without it; soundTimeout below 0 plays the sound once, 0
		// repeats it for a day and above 0 for that many milliseconds while the dialog is open.

		/// <summary>
		/// A message with one OK button that only closes it.
		/// </summary>
		void showOkDialog(int dialogID, String title, String message);

		/// <summary>
		/// A message with one OK button that calls listener.
		/// </summary>
		void showOkDialog(int dialogID, String title, String message, ButtonListener listener);

		/// <summary>
		/// A message with one OK button, with the sound named by soundKey.
		/// </summary>
		void showOkDialog(int dialogID, String title, String message, String soundKey, int fallback, int soundTimeout);

		void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec);

		/// <summary>
		/// data is handed to the listener of the button pressed; for dialogs 29 and 54 it is the
		/// text the edit box starts with.
		/// </summary>
		void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, Object data);

		void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, ButtonSpec buttonThreeSpec, Object data, String soundKey);

		void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, ButtonSpec buttonThreeSpec, Object data, String soundKey, int fallback, int soundTimeout);

		/// <summary>
		/// A list of vListItems (shown by their string form) with selectedIndex chosen; listener
		/// gets the row and object picked (dialog 48).
		/// </summary>
		void showListDialog(String header, Vector vListItems, int selectedIndex, ListSelectionListener listener);

		/// <summary>
		/// A short message over state that needs no answer.
		/// </summary>
		void showToast(IState state, String message);

		// --- Look and feel ---

		/// <summary>
		/// Shows or clears the wait cursor.
		/// </summary>
		void setWaitCursor(bool bWait);

		/// <summary>
		/// The count of unread messages shown on the app's badge.
		/// </summary>
		void setBadgeValue(int value);

		/// <summary>
		/// Loads the sound settings (the hNvConfig sound files) for playSound.
		/// </summary>
		void initSounds();

		/// <summary>
		/// Writes output to the log of facility (an ApplicationData.LOG_* id).
		/// </summary>
		void log(int facility, String output);

		/// <summary>
		/// Ends the run; ShutdownState calls it last.
		/// </summary>
		void exit();

		// --- Persistence stores (PersistenceStoreFile: name.txt in getDevice().getDataDir()) ---

		/// <summary>
		/// Opens store name for mode (ApplicationData.PERSISTENCE_STORE_READ or _WRITE);
		/// bUseKeys is true for key/value records, false for a list of records. Null when it
		/// cannot be opened. The caller closes it.
		/// </summary>
		IPersistenceStore openPersistenceStore(String name, int mode, bool bUseKeys);

		/// <summary>
		/// Deletes store name; false when it could not be deleted.
		/// </summary>
		bool deletePersistenceStore(String name);

		bool persistenceStoreExists(String name);

		/// <summary>
		/// The names of the stores whose names start with prefix, as openPersistenceStore takes
		/// them (no folder, no .txt): ParameterSet cuts prefix off to get each set id.
		/// </summary>
		String[] listPersistenceStoreNames(String prefix);
	}
}
