using System;
using System.Drawing;
using System.Windows.Forms;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.dotNet;
using com.almevan.mobile.ui;
using com.almevan.mobile.windowsmobile.ui;

namespace com.almevan.mobile.windowsmobile
{
	/// <summary>
	/// The Windows Mobile application: holds the ApplicationData, the WindowsMobileDevice and the
	/// StateMachineWindowsMobile of the run, shows the dialogs through EcAlertDialog and keeps the
	/// persistence stores as PersistenceStoreFile. Main starts it at InitialState and runs the
	/// message loop until ShutdownState calls exit.
	/// </summary>
	public class EcMobileWindowsMobile : IApplication
	{
		/// <summary>
		/// The running application, for code that is handed no app.
		/// </summary>
		public static IApplication app = null;

		/// <summary>
		/// Count of dialogs now open; EcAlertDialog raises it while one shows.
		/// </summary>
		public int displayingDialog = 0;

		// A facility log is started afresh once it grows past this many bytes.
		private const int LOG_MAX_SIZE = 100 * 1024;
		// How long a toast stays up, in milliseconds.
		private const int TOAST_TIME = 2000;

		protected ApplicationData appData;
		protected WindowsMobileDevice device;
		protected StateMachineWindowsMobile stateMachine;

		// Open stores by name: one PersistenceStoreFile per store, so its owner lock holds across
		// threads.
		protected Hashtable hPersistenceStores = new Hashtable();
		protected Object logLock = new Object();

		// Made on the thread that builds the app, so work from other threads can be run on it.
		protected Control uiControl;

		protected delegate void ToastDelegate(IState state, String message);
		protected delegate void DialogDelegate(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, ButtonSpec buttonThreeSpec, Object data, String soundKey, int fallback, int soundTimeout);

		[STAThread]
		static void Main()
		{
			EcMobileWindowsMobile ecMobile = new EcMobileWindowsMobile();
			ecMobile.transitionState(StateMachine.INITIAL_STATE);
			Application.Run();
		}

		/// <summary>
		/// ApplicationData comes first, since the device's constructor reads it; the state machine
		/// last. Nothing is shown until the first transitionState.
		/// </summary>
		public EcMobileWindowsMobile()
		{
			app = this;
			uiControl = new Control();
			uiControl.CreateControl();

			appData = new ApplicationData(this);
			device = new WindowsMobileDevice(this);
			device.initDevice();
			stateMachine = new StateMachineWindowsMobile(this);
		}

		public static bool isMobileDevice()
		{
			return(Environment.OSVersion.Platform == PlatformID.WinCE);
		}

		/// <summary>
		/// color is 0xRRGGBB (ApplicationData.COLOR_*); COLOR_DEFAULT is the usual text colour.
		/// </summary>
		public static Color getColor(int color)
		{
			if (color == ApplicationData.COLOR_DEFAULT)
			{
				return(SystemColors.ControlText);
			}
			return(Color.FromArgb((color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF));
		}

		public bool isDisplayingDialog()
		{
			return(displayingDialog > 0);
		}

		public ApplicationData getData()
		{
			return(appData);
		}

		public IDevice getDevice()
		{
			return(device);
		}

		public int getPlatform()
		{
			return(EcPlatform.WINDOWS_MOBILE);
		}

		public IState getCurrentState()
		{
			return(stateMachine.getCurrentState());
		}

		public void transitionState(int newStateID)
		{
			stateMachine.transitionState(newStateID, null);
		}

		public void transitionState(int newStateID, Object stateConfig)
		{
			stateMachine.transitionState(newStateID, stateConfig);
		}

		public void transitionState(IState callingState, int newStateID)
		{
			stateMachine.transitionState(callingState, newStateID, null);
		}

		public void transitionState(IState callingState, int newStateID, Object stateConfig)
		{
			stateMachine.transitionState(callingState, newStateID, stateConfig);
		}

		public void showOkDialog(int dialogID, String title, String message)
		{
			showOkDialog(dialogID, title, message, (ButtonListener)null);
		}

		public void showOkDialog(int dialogID, String title, String message, ButtonListener listener)
		{
			showDialog(dialogID, title, message, new ButtonSpec.Ok(listener), null, null, null, null, ApplicationData.ALERT_NONE, -1);
		}

		public void showOkDialog(int dialogID, String title, String message, String soundKey, int fallback, int soundTimeout)
		{
			showDialog(dialogID, title, message, new ButtonSpec.Ok(null), null, null, null, soundKey, fallback, soundTimeout);
		}

		public void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec)
		{
			showDialog(dialogID, title, message, buttonOneSpec, buttonTwoSpec, null, null, null, ApplicationData.ALERT_NONE, -1);
		}

		public void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, Object data)
		{
			showDialog(dialogID, title, message, buttonOneSpec, buttonTwoSpec, null, data, null, ApplicationData.ALERT_NONE, -1);
		}

		public void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, ButtonSpec buttonThreeSpec, Object data, String soundKey)
		{
			showDialog(dialogID, title, message, buttonOneSpec, buttonTwoSpec, buttonThreeSpec, data, soundKey, ApplicationData.ALERT_NONE, -1);
		}

		/// <summary>
		/// Returns when the dialog has closed and the pressed button's listener has run. Asked for
		/// from another thread (the message poll, a timer), it is shown on the UI thread, where its
		/// listener then runs, and this returns at once.
		/// </summary>
		public void showDialog(int dialogID, String title, String message, ButtonSpec buttonOneSpec, ButtonSpec buttonTwoSpec, ButtonSpec buttonThreeSpec, Object data, String soundKey, int fallback, int soundTimeout)
		{
			if (uiControl.InvokeRequired)
			{
				uiControl.BeginInvoke(new DialogDelegate(showDialog), new Object[] { dialogID, title, message, buttonOneSpec, buttonTwoSpec, buttonThreeSpec, data, soundKey, fallback, soundTimeout });
				return;
			}
			EcAlertDialog dialog = new EcAlertDialog(this, dialogID, title, message, buttonOneSpec, buttonTwoSpec, buttonThreeSpec, data, soundKey, fallback, soundTimeout);
			dialog.show();
		}

		/// <summary>
		/// The list goes to EcAlertDialog as its data; the header is the dialog's title.
		/// </summary>
		public void showListDialog(String header, Vector vListItems, int selectedIndex, ListSelectionListener listener)
		{
			EcAlertDialog dialog = new EcAlertDialog(this, ApplicationData.DIALOG_LIST, header, null, null, null, null, vListItems);
			dialog.setListener(listener);
			dialog.setSelectedIndex(selectedIndex);
			dialog.show();
		}

		/// <summary>
		/// A small borderless window with the message, which closes itself after TOAST_TIME.
		/// </summary>
		public void showToast(IState state, String message)
		{
			if (uiControl.InvokeRequired)
			{
				uiControl.BeginInvoke(new ToastDelegate(showToast), new Object[] { state, message });
				return;
			}
			Form toast = new Form();
			toast.FormBorderStyle = FormBorderStyle.None;
			toast.ControlBox = false;
			toast.TopMost = true;
			toast.StartPosition = FormStartPosition.CenterScreen;
			toast.Size = new Size(200, 40);
			Label label = new Label();
			label.Text = message;
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			toast.Controls.Add(label);

			Timer timer = new Timer();
			timer.Interval = TOAST_TIME;
			timer.Tick += delegate(Object sender, EventArgs e)
			{
				timer.Dispose();
				toast.Close();
			};
			toast.Show();
			timer.Enabled = true;
		}

		public void setWaitCursor(bool bWait)
		{
			Cursor.Current = bWait ? Cursors.WaitCursor : Cursors.Default;
		}

		/// <summary>
		/// Windows Mobile has no badge on the app; the menu shows the message counts.
		/// </summary>
		public void setBadgeValue(int value)
		{
		}

		/// <summary>
		/// getNvConfig looks the nvconfig sound files up in the sounds folder; this makes sure it
		/// is there.
		/// </summary>
		public void initSounds()
		{
			device.getSoundsDir();
		}

		/// <summary>
		/// Each facility has its own file, log&lt;facility&gt;.txt, in the data folder. output
		/// already carries its time.
		/// </summary>
		public void log(int facility, String output)
		{
			writeLog(device.getFilePath("log" + facility + ".txt"), LOG_MAX_SIZE, null, output, false);
		}

		/// <summary>
		/// Adds one line, "title: entry" (or just entry without a title), to the file at
		/// filePath, with the time in front when bTimeStamp is set. A file already past maxSize
		/// bytes is started afresh; a maxSize below 1 lets it grow.
		/// </summary>
		public void writeLog(String filePath, int maxSize, String title, String entry, bool bTimeStamp)
		{
			lock (logLock)
			{
				try
				{
					System.IO.FileInfo logFile = new System.IO.FileInfo(filePath);
					bool bAppend = !(maxSize > 0 && logFile.Exists && logFile.Length > maxSize);
					String line = (title == null) ? entry : title + ": " + entry;
					if (bTimeStamp)
					{
						line = EcUtil.debugTime(true) + line;
					}
					System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath, bAppend);
					try
					{
						writer.WriteLine(line);
					}
					finally
					{
						writer.Close();
					}
				}
				catch (Exception e)
				{
					e.printStackTrace();
				}
			}
		}

		/// <summary>
		/// bSilent leaves out the notice when NewVersionURL names no new version. Otherwise the
		/// page at NewVersionURL is opened, where the device fetches and installs the new build;
		/// Back returns to the menu.
		/// </summary>
		public void upgradeVersion(bool bSilent)
		{
			String url = ParameterSet.get(ParameterSet.NewVersionURL);
			if (EcUtil.isNullEmpty(url))
			{
				if (!bSilent)
				{
					showOkDialog(ApplicationData.DIALOG_NEW_VERSION, "New Version", "No new version is available.");
				}
				return;
			}
			transitionState(StateMachine.WEB_STATE, new Object[] { url, new Integer(StateMachine.MENU_STATE) });
		}

		/// <summary>
		/// Ends the message loop Main runs; every form still open is closed.
		/// </summary>
		public void exit()
		{
			Application.Exit();
		}

		/// <summary>
		/// The one PersistenceStoreFile of store name.
		/// </summary>
		protected PersistenceStoreFile getPersistenceStore(String name)
		{
			lock (hPersistenceStores)
			{
				PersistenceStoreFile ps = (PersistenceStoreFile)hPersistenceStores.get(name);
				if (ps == null)
				{
					ps = new PersistenceStoreFile(this, name);
					hPersistenceStores.put(name, ps);
				}
				return(ps);
			}
		}

		/// <summary>
		/// Waits while another thread has the store open.
		/// </summary>
		public IPersistenceStore openPersistenceStore(String name, int mode, bool bUseKeys)
		{
			PersistenceStoreFile ps = getPersistenceStore(name);
			if (!ps.open(mode, bUseKeys))
			{
				ps.close();
				ps = null;
			}
			return(ps);
		}

		/// <summary>
		/// Opening with PERSISTENCE_STORE_DELETE takes the store without opening its file.
		/// </summary>
		public bool deletePersistenceStore(String name)
		{
			PersistenceStoreFile ps = getPersistenceStore(name);
			ps.open(ApplicationData.PERSISTENCE_STORE_DELETE, false);
			bool bDeleted = ps.delete();
			ps.close();
			return(bDeleted);
		}

		public bool persistenceStoreExists(String name)
		{
			return(PersistenceStoreFile.exists(this, name));
		}

		public String[] listPersistenceStoreNames(String prefix)
		{
			String[] files = PersistenceStoreFile.listStoreNames(this, prefix);
			String[] names = new String[files.Length];
			for (int i = 0; i < files.Length; i++)
			{
				names[i] = System.IO.Path.GetFileNameWithoutExtension(files[i]);
			}
			return(names);
		}
	}
}
