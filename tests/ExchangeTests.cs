using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The exchanges with the courier server as the screens reach them (the login is in
// FirstRunTests), then the replies that refuse or end a session.
public class ExchangeTests
{
	// The drivers' parameter set as shipped: create manifests, message polling every 30 s, HTTPS.
	const string SETTINGS = "~6!1|7!3|34!30|108!1~";

	// A server whose drivers' set has these settings instead (no message polling unless given,
	// so no message alert comes between the screens).
	public static ServerStandIn ServerWith(string settings)
	{
		return new ServerStandIn(t => t.Replace(SETTINGS, "~" + settings + "~"));
	}

	// Every column of the rows of a list screen.
	public static string[] Rows(AppSession s)
	{
		ListView list = Ui.Get<ListView>(s.State, "listView");
		return list.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).ToArray();
	}

	// From the menu: the manifest's stop list, then the first stop chosen, back at the menu (the
	// settings must have Stop Detail on the menu, 51).
	public static void SelectFirstStop(AppSession s, string manifestID)
	{
		s.Choose("Choose Manifest");
		s.WaitFor<ManifestListUI>();
		s.Choose(manifestID);
		s.WaitFor<StopListUI>();
		s.Choose(s.Items()[0]);
		s.WaitFor<MenuUI>();
	}

	// The server's record of a job stop: its status (field 10).
	public static string JobStopStatus(ServerStandIn server, string jobStopID)
	{
		return server.Records("jobstop").Select(r => r.Split('|')).First(f => f[1] == jobStopID)[10];
	}

	[Fact]
	public void TheDriversManifestsAreListedAndOneOpensWithItsStops()
	{
		using (ServerStandIn server = new ServerStandIn())
		using (AppSession s = new AppSession(server: server))
		{
			s.FirstRunLogin("bob", "bob123");
			s.WaitFor<MenuUI>();
			s.Choose("Choose Manifest");
			s.WaitFor<HttpUI>();
			s.WaitFor<ManifestListUI>();
			string[] manifests = s.Items();
			Assert.Contains(manifests, m => m.StartsWith("1001"));
			Assert.Contains(manifests, m => m.StartsWith("1002"));
			Assert.DoesNotContain(manifests, m => m.StartsWith("1003"));

			s.Choose("1001");
			s.WaitFor<HttpUI>();
			s.WaitFor<StopListUI>();
			string[] stops = Rows(s);
			Assert.Equal(4, stops.Length);
			foreach (string address in new[] { "100 Main St", "200 Oak Ave", "5 Elm Rd", "77 River Rd" })
				Assert.Contains(stops, r => r.Contains(address));
		}
	}

	// The acknowledgement the driver chose not to send yet goes with the menu's Update; an update
	// that fails (the server down) keeps it for the next, and the menu flags the failure until
	// then.
	[Fact]
	public void UpdateSendsWhatIsPendingAndKeepsItWhenItFails()
	{
		using (ServerStandIn server = ServerWith("51!1|108!1"))
		using (AppSession s = new AppSession(server: server))
		{
			s.FirstRunLogin("bob", "bob123");
			s.WaitFor<MenuUI>();
			SelectFirstStop(s, "1001");
			s.Answer("No");
			s.Choose("Ack Stop");
			s.Pump(500);
			Assert.IsType<MenuUI>(s.State);
			Assert.StartsWith("You have entered data that has not been sent", s.LastDialog);
			Assert.Equal("N", JobStopStatus(server, "5001"));

			Process down = Ui.Get<Process>(server, "process");
			down.Kill();
			down.WaitForExit();
			s.Choose("Update");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.StartsWith("Failed to connect to server", s.LastDialog);
			Assert.StartsWith("Update !", Rows(s)[0]);

			using (Process up = Restart(server))
			{
				s.Choose("Update");
				s.WaitFor<HttpUI>();
				s.WaitFor<MenuUI>();
				Assert.Equal("A", JobStopStatus(server, "5001"));
				Assert.DoesNotContain("Ack Stop", s.Items());
				Assert.DoesNotContain("!", Rows(s)[0]);
				up.Kill();
			}
		}
	}

	// Log Off ends the server's session and leaves the login screen; Exit there ends the program
	// through ShutdownState, and the next start finds the saved site and server.
	[Fact]
	public void LogOffEndsTheSessionAndTheNextStartKeepsTheSiteAndServer()
	{
		using (ServerStandIn server = new ServerStandIn())
		{
			string address;
			using (AppSession s = new AppSession(server: server))
			{
				address = s.ServerAddress;
				s.FirstRunLogin("bob", "bob123");
				s.WaitFor<MenuUI>();
				Assert.Single(server.Records("session"));
				s.Answer("Yes");
				s.Choose("Log Off");
				s.WaitFor<HttpUI>();
				s.WaitFor<LoginUI>();
				Assert.Equal("Do you want to Log Off?", s.Dialogs[s.Dialogs.Count - 1]);
				Assert.Empty(server.Records("session"));
				s.Left();
				s.WaitFor<ShutdownState>();
			}
			using (AppSession s = new AppSession(fresh: false))
			{
				s.Start();
				s.WaitFor<LoginUI>();
				Assert.Equal("acme", s.Control<TextBox>("tbWebSite").Text);
				Assert.Equal(address, s.Control<TextBox>("tbServer").Text);
				Assert.Equal("bob", s.Control<TextBox>("tbUserName").Text);
			}
		}
	}

	// A session the server no longer knows gets its 440: the client goes back to the login
	// screen with the server's words (no status details), and forgets the session for the next
	// start.
	[Fact]
	public void AnExpiredSessionGoesBackToTheLogin()
	{
		using (ServerStandIn server = new ServerStandIn())
		{
			using (AppSession s = new AppSession(server: server))
			{
				s.FirstRunLogin("bob", "bob123");
				s.WaitFor<MenuUI>();
				using (WebClient web = new WebClient())
					web.UploadString(s.App.getData().getURL(), "logout|" + s.App.getData().UserGUID);

				s.Choose("Choose Manifest");
				s.WaitFor<HttpUI>();
				s.WaitFor<LoginUI>();
				Assert.EndsWith("\n\n" + HttpResult.STR_SESSION_EXPIRED, s.LastDialog);
			}
			using (AppSession s = new AppSession(fresh: false))
			{
				s.Start();
				s.WaitFor<LoginUI>();
			}
		}
	}

	// A login the server refuses with a special status shows the server's words (no status
	// details) and stays at the login screen: 409 when the driver's one login is in use elsewhere, 403 when the site
	// wants a newer version than this one.
	[Fact]
	public void ALoginRefusedWithASpecialStatusShowsWhy()
	{
		string otherSession = "\nsession|{00000000-0000-0000-0000-000000000001}|102||12/31/2030 08:00:00\n";
		var cases = new[] {
			new { user = "alice", password = "alice123", edit = (Func<string, string>)(t => t + otherSession),
				message = HttpResult.STR_CONCURRENT_LOGINS_EXCEEDED },
			new { user = "bob", password = "bob123", edit = (Func<string, string>)(t => t.Replace("site|acme|Acme Couriers|1600000000", "site|acme|Acme Couriers|9999999999")),
				message = HttpResult.STR_NEW_VERSION_REQUIRED } };
		foreach (var c in cases)
		{
			using (ServerStandIn server = new ServerStandIn(c.edit))
			using (AppSession s = new AppSession(server: server))
			{
				s.FirstRunLogin(c.user, c.password);
				s.WaitFor<HttpUI>();
				s.WaitFor<LoginUI>();
				Assert.Equal("Login failed.\n\n" + c.message, s.LastDialog);
				Assert.Equal("", s.App.getData().UserGUID);
			}
		}
	}

	// The server stand-in again on its port, with the data it kept (its working copy); the caller
	// ends it. ServerStandIn still deletes the working copy at the end.
	static Process Restart(ServerStandIn server)
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		ProcessStartInfo psi = new ProcessStartInfo("mono", string.Join(" ", new[] {
			"\"" + Path.Combine(dir, "Server.exe") + "\"", server.Port.ToString(), "\"" + Environment.GetEnvironmentVariable("SERVER_CERT") + "\"", "x",
			"\"" + server.Data + "\"", "\"" + server.Data + "\"" }));
		psi.UseShellExecute = false;
		psi.RedirectStandardOutput = true;
		Process p = Process.Start(psi);
		Assert.StartsWith("Listening", p.StandardOutput.ReadLine());
		return p;
	}
}
