using System;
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
	// The acknowledgement the driver chose not to send yet goes with the menu's Update; an update
	// that fails (the server down) keeps it for the next, and the menu flags the failure until
	// then.
	[Fact]
	public void UpdateSendsWhatIsPendingAndKeepsItWhenItFails()
	{
		// Stop Detail on the menu (51): a stop chosen on the stop list is selected.
		using (ServerStandIn server = new ServerStandIn("51!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			s.Choose(s.Items()[0]);
			s.WaitFor<MenuUI>();
			s.Answer("No");
			s.Choose("Ack Stop");
			s.Pump(500);
			Assert.IsType<MenuUI>(s.State);
			Assert.StartsWith("You have entered data that has not been sent", s.LastDialog);
			Assert.Equal("N", server.JobStop("5001")[10]);

			server.Stop();
			s.Choose("Update");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.StartsWith("Failed to connect to server", s.LastDialog);
			Assert.StartsWith("Update !", s.Rows()[0]);

			server.Restart();
			s.Choose("Update");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.Equal("A", server.JobStop("5001")[10]);
			Assert.DoesNotContain("Ack Stop", s.Items());
			Assert.DoesNotContain("!", s.Rows()[0]);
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
			using (AppSession s = AppSession.LogIn(server))
			{
				address = s.ServerAddress;
				Assert.Single(server.Records("session"));
				s.Answer("Yes");
				s.Choose("Log Off");
				s.WaitFor<HttpUI>();
				s.WaitFor<LoginUI>();
				Assert.Equal("Do you want to Log Off?", s.LastDialog);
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
	// screen with the server's words (no status details) and forgets the session for the next
	// start; the same driver logging in again finds his manifest and sends what waited.
	[Fact]
	public void AnExpiredSessionGoesBackToTheLoginAndKeepsWhatWaits()
	{
		using (ServerStandIn server = new ServerStandIn("51!1"))
		{
			using (AppSession s = AppSession.Open(server, "1001"))
			{
				s.Choose(s.Items()[0]);
				s.WaitFor<MenuUI>();
				s.Answer("No");
				s.Choose("Ack Stop");
				s.Pump(500);
				using (WebClient web = new WebClient())
					web.UploadString(s.App.getData().getURL(), "logout|" + s.App.getData().UserGUID);

				s.Choose("Update");
				s.WaitFor<HttpUI>();
				s.WaitFor<LoginUI>();
				Assert.EndsWith("\n\n" + HttpResult.STR_SESSION_EXPIRED, s.LastDialog);
				s.Server = null; // the next start uses it
			}
			using (AppSession s = new AppSession(fresh: false, server: server))
			{
				s.Start();
				s.WaitFor<LoginUI>();
				s.Type("tbPassword", "bob123");
				s.Right();
				s.WaitFor<MenuUI>();
				s.Choose("Update");
				s.WaitFor<HttpUI>();
				s.WaitFor<MenuUI>();
				Assert.Equal("A", server.JobStop("5001")[10]);
			}
		}
	}

	// A login the server refuses with a special status shows the server's words (no status
	// details) and stays at the login screen: 409 when the driver's one login is in use elsewhere, 403 when the site
	// wants a newer version than this one.
	[Fact]
	public void ALoginRefusedWithASpecialStatusShowsWhy()
	{
		string otherSession = "\nsession|{00000000-0000-0000-0000-000000000001}|102|\n";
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
}
