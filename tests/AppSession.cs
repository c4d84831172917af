using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.windowsmobile;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The program's windows and its statics are one per process: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The courier company's server stand-in (stubs/Server) on a free port of 127.0.0.1, with a fresh
// working copy of its data file. Its certificate is made and trusted by test.sh (SERVER_CERT).
public class ServerStandIn : IDisposable
{
	public readonly int Port;
	public readonly string Data = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N") + ".txt");
	Process process;
	const string Set100 = "paramset|paramSet|100|0|1~6!1|7!3|34!30|108!1~";

	public ServerStandIn(Func<string, string> editData = null)
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		string shipped = Path.Combine(dir, "data.txt");
		if (editData != null)
		{
			File.WriteAllText(Data, editData(File.ReadAllText(shipped)));
			shipped = Data;
		}
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		Port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Launch(shipped);
	}

	// A server whose drivers' parameter set (100) has these "key!value|..." settings merged into
	// its own (keys ascending), message polling (7) off unless given so that no message alert comes
	// up in the middle of a test; edit, if given, changes the data further.
	public ServerStandIn(string settings, Func<string, string> edit = null) : this(Settings(settings, edit)) { }

	static Func<string, string> Settings(string settings, Func<string, string> edit)
	{
		SortedDictionary<int, string> keys = new SortedDictionary<int, string> { { 6, "1" }, { 7, "0" }, { 34, "30" }, { 108, "1" } };
		foreach (string kv in settings.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			keys[int.Parse(kv.Split('!')[0])] = kv.Split('!')[1];
		string set = "paramset|paramSet|100|0|1~" + string.Join("|", keys.Select(k => k.Key + "!" + k.Value)) + "~";
		return text =>
		{
			Assert.Contains(Set100, text);
			text = text.Replace(Set100, set);
			return edit == null ? text : edit(text);
		};
	}

	// Starts the server on Port with the data in file; it keeps what it changes in Data.
	void Launch(string file)
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		ProcessStartInfo psi = new ProcessStartInfo("mono", string.Join(" ", new[] {
			"\"" + Path.Combine(dir, "Server.exe") + "\"", Port.ToString(), "\"" + Environment.GetEnvironmentVariable("SERVER_CERT") + "\"", "x",
			"\"" + file + "\"", "\"" + Data + "\"" }));
		psi.UseShellExecute = false;
		psi.RedirectStandardOutput = true;
		process = Process.Start(psi);
		string line = process.StandardOutput.ReadLine();
		Assert.StartsWith("Listening", line);
		// Its log of requests is read away, so that a full pipe never stops it.
		Process p = process;
		new Thread(delegate() { while (p.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
	}

	// The server down, as when the network fails; Restart brings it back on its port with the
	// data it kept.
	public void Stop()
	{
		process.Kill();
		process.WaitForExit();
	}

	public void Restart() { Launch(Data); }

	// What the server keeps: its working data file, one record a line.
	public string[] Records(string type)
	{
		return Array.FindAll(File.ReadAllLines(Data), l => l.StartsWith(type + "|"));
	}

	// The record of a job stop (fields as at the top of stubs/Server/Server.cs).
	public string[] JobStop(string id)
	{
		return Records("jobstop").Select(r => r.Split('|')).Single(r => r[1] == id);
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
		File.Delete(Data);
	}
}

// Runs the handheld program as its Main joins it — the application object, its device and state
// machine, started at InitialState — on a fresh data folder, and drives its screens through
// their own soft keys and controls. Every modal dialog is recorded and answered: with the next
// queued answer, else with OK or Yes.
public class AppSession : IDisposable
{
	public static readonly string DataDir = AppDomain.CurrentDomain.BaseDirectory;
	public EcMobileWindowsMobile App;
	public ServerStandIn Server;
	public readonly List<string> Dialogs = new List<string>();
	readonly Queue<string> answers = new Queue<string>();
	readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 200 };

	public AppSession(bool fresh = true, ServerStandIn server = null)
	{
		if (fresh) Wipe();
		Server = server;
		answerer.Tick += delegate { AnswerDialogs(); };
		answerer.Start();
		App = new EcMobileWindowsMobile();
	}

	public static void Wipe()
	{
		foreach (string f in Directory.GetFiles(DataDir, "*.txt"))
			if (Path.GetFileName(f) != "data.txt") File.Delete(f);
		if (Directory.Exists(Path.Combine(DataDir, "appFiles"))) Directory.Delete(Path.Combine(DataDir, "appFiles"), true);
		com.almevan.mobile.data.ParameterSet.cleanCache();
	}

	public string ServerAddress { get { return "127.0.0.1:" + Server.Port; } }

	public IState State { get { return App.getCurrentState(); } }

	public int StateID { get { return State == null ? -1 : State.getStateID(); } }

	public void Start()
	{
		App.transitionState(StateMachine.INITIAL_STATE);
	}

	// Pumps the program's messages until the current state is a T (HTTP work runs on its own
	// thread and comes back through the message queue).
	public T WaitFor<T>(int timeout = 30000) where T : class
	{
		Stopwatch w = Stopwatch.StartNew();
		while (!(State is T))
		{
			if (w.ElapsedMilliseconds > timeout)
				throw new TimeoutException("waiting for " + typeof(T).Name + ", at " + State + "; dialogs: " + string.Join(" / ", Dialogs));
			Application.DoEvents();
			Thread.Sleep(20);
		}
		T reached = (T)State;
		Pump(100);
		return reached;
	}

	public void Pump(int ms)
	{
		Stopwatch w = Stopwatch.StartNew();
		while (w.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(10); }
	}

	public void Right() { ((FormState)State).btnRight_Click(null, null); }

	public void Left() { ((FormState)State).btnLeft_Click(null, null); }

	public T Control<T>(string name) where T : Control
	{
		Control[] found = ((Form)State).Controls.Find(name, true);
		Assert.True(found.Length > 0, name + " is not on " + State);
		return (T)found[0];
	}

	public void Type(string name, string text) { Control<Control>(name).Text = text; }

	// The rows of a list screen (ListState's listView), by their text.
	public string[] Items()
	{
		ListView list = Ui.Get<ListView>(State, "listView");
		string[] rows = new string[list.Items.Count];
		for (int i = 0; i < rows.Length; i++) rows[i] = list.Items[i].Text;
		return rows;
	}

	// Selects the first row whose text starts with text, then presses the right soft key.
	public void Choose(string text)
	{
		ListView list = Ui.Get<ListView>(State, "listView");
		int i = Array.FindIndex(Items(), r => r.StartsWith(text));
		Assert.True(i >= 0, text + " is not among: " + string.Join(" / ", Items()));
		list.SelectedIndices.Clear();
		list.Items[i].Selected = true;
		list.Items[i].Focused = true;
		Right();
	}

	// The next dialogs are answered with these buttons, in order ("Yes", "No", "OK", "Cancel").
	public void Answer(params string[] buttons) { foreach (string b in buttons) answers.Enqueue(b); }

	public string LastDialog { get { return Dialogs.Count == 0 ? null : Dialogs[Dialogs.Count - 1]; } }

	void AnswerDialogs()
	{
		foreach (Form f in new List<Form>(OpenForms()))
		{
			FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			if (!f.Visible || !f.Modal || text == null) continue;
			Dialogs.Add((string)text.GetValue(f));
			string want = answers.Count > 0 ? answers.Dequeue() : null;
			Button chosen = null;
			foreach (Control c in f.Controls)
				if (c is Button && (want != null ? c.Text.Replace("&", "") == want : (c.Text.Replace("&", "") == "OK" || c.Text.Replace("&", "") == "Yes")))
					chosen = chosen ?? (Button)c;
			if (chosen != null) chosen.PerformClick(); else f.Close();
		}
	}

	static IEnumerable<Form> OpenForms() { foreach (Form f in Application.OpenForms) yield return f; }

	// A first run up to the menu: the licence page, then the login screen with this user.
	public void FirstRunLogin(string user, string password)
	{
		Start();
		WaitFor<EulaUI>();
		Right();
		WaitFor<LoginUI>();
		Type("tbWebSite", "acme");
		Type("tbServer", ServerAddress);
		Type("tbUserName", user);
		Type("tbPassword", password);
		Right();
	}

	// bob's first run, at the menu.
	public static AppSession LogIn(ServerStandIn server)
	{
		AppSession s = new AppSession(server: server);
		s.FirstRunLogin("bob", "bob123");
		s.WaitFor<MenuUI>();
		return s;
	}

	// bob's first run up to this manifest's stop list, chosen from the manifest list; with
	// backToMenu, back at the menu.
	public static AppSession Open(ServerStandIn server, string manifest, bool backToMenu = false)
	{
		AppSession s = LogIn(server);
		s.Choose("Choose Manifest");
		s.WaitFor<ManifestListUI>();
		s.Choose(manifest);
		s.WaitFor<StopListUI>();
		if (backToMenu)
		{
			s.Left();
			s.WaitFor<MenuUI>();
		}
		return s;
	}

	// The rows of a list view with columns, their cells joined by " | ".
	public string[] Rows(string name = "listView")
	{
		ListView list = Ui.Get<ListView>(State, name);
		return list.Items.Cast<ListViewItem>().Select(i => string.Join(" | ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text))).ToArray();
	}

	// Pumps the program's messages until done (work that comes from its own threads: the message
	// poll, the GPS).
	public void Until(Func<bool> done, string what, int timeout = 10000)
	{
		Stopwatch w = Stopwatch.StartNew();
		while (!done())
		{
			if (w.ElapsedMilliseconds > timeout)
				throw new TimeoutException("waiting for " + what + "; dialogs: " + string.Join(" / ", Dialogs));
			Pump(50);
		}
	}

	public void Dispose()
	{
		// The process goes on after a session: its background senders stop with it.
		com.almevan.mobile.data.ApplicationData data = App.getData();
		if (data.messageHandler != null) data.messageHandler.stop();
		if (data.autoSendEventTimer != null) data.autoSendEventTimer.Dispose();
		if (data.gps != null) data.gps.stop();
		answerer.Stop();
		answerer.Dispose();
		foreach (Form f in new List<Form>(OpenForms())) { f.Hide(); f.Dispose(); }
		if (Server != null) Server.Dispose();
	}
}
