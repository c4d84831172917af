/*
 * Shows one modal dialog: an EcEditDialog for the edit ids, an EcListDialog for the list id,
 * otherwise a MessageBox whose buttons are chosen from the given ButtonSpecs. The constructor maps
 * each spec to the DialogResult it answers, and show looks up the result and calls that spec's
 * listener with data. An optional alert sound plays once or repeats on a timer until soundTimeout
 * ends, and the app's displayingDialog count is raised while show runs.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;
using com.almevan.mobile.windowsmobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public class EcAlertDialog
	{
		private IApplication app;
		private int dialogID;
		private string title;
		private string message;
		private Object data;
		private Object listener;
		public string soundFile;
		private int fallback;
		private int soundTimeout;
		/// <summary>
		/// Repeat period of the beep timer in milliseconds; 5000 plays the alert every five
		/// seconds.
		/// </summary>
		private int interval = 5000;



		public const int MINIMUM_INTERVAL = 500;
		private bool bPlaySound;
		private System.Threading.Timer beepTimer;
		private MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel;
		/// <summary>
		/// Indexed by (int)DialogResult; an empty slot means that result calls no listener.
		/// </summary>
		private ButtonSpec[] aButtonSpecs;
		private int selectedIndex = -1;
		public EcAlertDialog(IApplication app,
							 int dialogID,
							 string title,
							 string message,
							 ButtonSpec buttonOneSpec,
							 ButtonSpec buttonTwoSpec,
							 ButtonSpec buttonThreeSpec,
							 Object data,
							 string soundKey,
							 int fallback,
							 int soundTimeout)
		{
			this.app = app;
			this.dialogID = dialogID;
			this.title = (title == null) ? "" : title;
			this.message = message;
			// Eight slots cover DialogResult values None (0) through No (7).
			aButtonSpecs = new ButtonSpec[8];
			this.data = data;
			if ((dialogID == ApplicationData.DIALOG_EDIT) || (dialogID == ApplicationData.DIALOG_EDIT2)) {
				buttons = MessageBoxButtons.OKCancel;
				aButtonSpecs[(int) DialogResult.OK] = buttonOneSpec;
				aButtonSpecs[(int) DialogResult.Cancel] = buttonTwoSpec;
			}
			else if (dialogID == ApplicationData.DIALOG_LIST) {
				buttons = MessageBoxButtons.OK;
				aButtonSpecs[(int) DialogResult.OK] = buttonOneSpec;
			}
			else if (buttonThreeSpec == null) {
				// With two specs the second one's text picks the layout: No gives YesNo, Cancel
				// gives OKCancel, Override gives RetryCancel; other text keeps YesNoCancel with no
				// slots filled. A single spec is mapped only if its text is OK.
				if (buttonTwoSpec != null)
				{
					if ("No".equalsIgnoreCase(buttonTwoSpec.getText()))
					{
						buttons = MessageBoxButtons.YesNo;
						aButtonSpecs[(int) DialogResult.Yes] = buttonOneSpec;
						aButtonSpecs[(int) DialogResult.No] = buttonTwoSpec;
					}
					else if ("Cancel".equalsIgnoreCase(buttonTwoSpec.getText()))
					{
						buttons = MessageBoxButtons.OKCancel;
						aButtonSpecs[(int) DialogResult.OK] = buttonOneSpec;
						aButtonSpecs[(int) DialogResult.Cancel] = buttonTwoSpec;
					}
					else if ("Override".equalsIgnoreCase(buttonTwoSpec.getText()))
					{
						buttons = MessageBoxButtons.RetryCancel;
						// Here the first spec answers Cancel and the Override spec answers Retry.
						aButtonSpecs[(int) DialogResult.Cancel] = buttonOneSpec;
						aButtonSpecs[(int) DialogResult.Retry] = buttonTwoSpec;
					}
				}
				else if ("OK".equalsIgnoreCase(buttonOneSpec.getText()))
				{
					buttons = MessageBoxButtons.OK;
					aButtonSpecs[(int) DialogResult.OK] = buttonOneSpec;
				}
			
			}

			else {
				aButtonSpecs[(int) DialogResult.Yes] = buttonOneSpec;
				aButtonSpecs[(int) DialogResult.No] = buttonTwoSpec;
				aButtonSpecs[(int) DialogResult.Cancel] = buttonThreeSpec;
			}
			soundFile = (string)app.getData().hNvConfig.get(soundKey);
			// Unknown fallback alert values become ALERT_NONE.
			switch (fallback)
			{
				case ApplicationData.ALERT_NONE:
				case ApplicationData.ALERT_INFO:
				case ApplicationData.ALERT_CONFIRMATION:
				case ApplicationData.ALERT_WARNING:
				case ApplicationData.ALERT_ERROR:
				case ApplicationData.ALERT_ALARM:
					this.fallback = fallback;
					break;
				default:
					this.fallback = ApplicationData.ALERT_NONE;
						break;
			}
			this.soundTimeout = soundTimeout;
			// A sound plays if the key names a configured file or a fallback alert is set.
			bPlaySound = (soundFile != null ||
						  (this.fallback != ApplicationData.ALERT_NONE));
		}
		/// <summary>
		/// Form without a sound key: ALERT_NONE and timeout -1, which takes the play-once path if a
		/// sound is still enabled.
		/// </summary>
		public EcAlertDialog(IApplication app,
							 int dialogID,
							 string sTitle,
							 string sMessage,
							 ButtonSpec buttonOneSpec,
							 ButtonSpec buttonTwoSpec,
							 ButtonSpec buttonThreeSpec,
							 Object data) :
			this(app, dialogID, sTitle, sMessage, buttonOneSpec, buttonTwoSpec, buttonThreeSpec, data, null, ApplicationData.ALERT_NONE, -1)
		{

		}


		/// <summary>
		/// Disposes the beep timer if show did not already do so.
		/// </summary>
		~EcAlertDialog()
		{
			if (beepTimer != null)
			{
				this.beepTimer.Dispose();
				this.beepTimer = null;
			}
		}
		internal void setListener(Object _listener)
		{
			listener = _listener;
		}
		internal void setSelectedIndex(int index) {
			selectedIndex = index;
		}
		public void beep(Object endTime)
		{
			if (endTime is DateTime)
			{
				// The timer passes the end time as its state; each tick plays only while the
				// current UTC time is before it.
				if ((endTime == null) || (DateTime.UtcNow.CompareTo((DateTime) endTime) < 0))
				{
					app.getDevice().playSound(soundFile, fallback);
				}
			}
		}
		public void show()
		{
			((EcMobileWindowsMobile)app).displayingDialog++;
			if (dialogID == ApplicationData.DIALOG_NEW_MESSAGES)
			{
				app.getData().messageHandler.clearNewItems();
			}
			// Set up music
			if (bPlaySound)
			{
				// Play music now and possibly reitereate.
				if (soundTimeout < 0)
				{
					// Just play music now (don't reiterate)
					app.getDevice().playSound(soundFile, fallback);
				}
				else
				{
					// Calculate end of music
					DateTime soundEndTime = DateTime.UtcNow;
					soundEndTime = soundEndTime.AddMilliseconds( -1);
					// Timeout 0 repeats for up to a day; a positive timeout repeats for that many
					// ms, e.g. 12000 plays at 0, 5 and 10 seconds.
					if (soundTimeout == 0)
					{
						soundEndTime = DateTime.UtcNow;
						soundEndTime = soundEndTime.AddDays(1);
					}
					else if (soundTimeout > 0)
					{
						soundEndTime = DateTime.UtcNow.AddMilliseconds(soundTimeout);
					}
					TimerCallback timerDelegate = new TimerCallback(beep);
					// Due time 0 plays the first beep at once, then once every interval.
					beepTimer = new System.Threading.Timer(timerDelegate, soundEndTime, 0, interval);
					System.Threading.Thread.Sleep(0);
				}
			}
			DialogResult result = 0;
			if ((dialogID == ApplicationData.DIALOG_EDIT) || (dialogID == ApplicationData.DIALOG_EDIT2))
			{
				EcEditDialog editDialog = new EcEditDialog(title, message);
				result = editDialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					// The edited text replaces data, so the OK listener receives it.
					data = editDialog.editedValue;
				}
			}
			else if (dialogID == ApplicationData.DIALOG_LIST) {
				EcListDialog menuDialog = new EcListDialog(title, data is Vector ? (Vector) data : null, selectedIndex, listener is ListSelectionListener ? (ListSelectionListener) listener : null);
				result = menuDialog.ShowDialog();
				// The selection listener runs only on OK, and before any button listener.
				if (listener is ListSelectionListener && result == DialogResult.OK) {
					((ListSelectionListener) listener)(menuDialog.getSelectedIndex(), menuDialog.getSelectedObject());
				}
			}
			else
			{
				// A lone OK button is the default; otherwise the second button, e.g. No or Cancel,
				// is.
				MessageBoxDefaultButton defaultButton = (buttons == MessageBoxButtons.OK) ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
				result = MessageBox.Show(message, title, buttons, MessageBoxIcon.None, defaultButton);
			}
			if (beepTimer != null)
			{
				// Beeps stop as soon as the dialog closes, before any listener runs.
				this.beepTimer.Dispose();
				this.beepTimer = null;
			}
			if (aButtonSpecs != null)
			{
				// E.g. pressing No in a YesNo box reads slot 7 and calls the second spec's
				// listener; a None result finds slot 0 empty.
				if (aButtonSpecs[(int) result] != null)
				{
					ButtonListener buttonListener = aButtonSpecs[(int) result].getListener();
					if (buttonListener != null)
					{
						buttonListener(data);
					}
				}
			}
			((EcMobileWindowsMobile)app).displayingDialog--;
		}
	}
}
