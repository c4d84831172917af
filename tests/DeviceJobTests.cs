using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The jobs that lean on the handheld: order documents, the driver badge, GPS and the web page,
// each from the program's start against the server stand-in. On this OS the device has no GPS,
// scanner or camera (WindowsMobileDevice's WinCE branches), so the program leaves the GPS screen
// and the badge screen out; position reporting runs on the GPS stand-in.
public class DeviceJobTests
{
	const string SHIPPED_SETTINGS = "paramset|paramSet|100|0|1~6!1|7!3|34!30|108!1~";

	// The drivers' parameter set (100) with these "key!value" settings (keys ascending).
	static Func<string, string> Data(string settings)
	{
		return text =>
		{
			Assert.Contains(SHIPPED_SETTINGS, text);
			return text.Replace(SHIPPED_SETTINGS, "paramset|paramSet|100|0|1~" + settings + "~");
		};
	}

	static AppSession LogIn(ServerStandIn server)
	{
		AppSession s = new AppSession(server: server);
		s.FirstRunLogin("bob", "bob123");
		s.WaitFor<MenuUI>();
		return s;
	}

	// bob's manifest 1001 opened through the manifest list, back at the menu.
	static AppSession Open(ServerStandIn server)
	{
		AppSession s = LogIn(server);
		s.Choose("Choose Manifest");
		s.WaitFor<ManifestListUI>();
		s.Choose("1001");
		s.WaitFor<StopListUI>();
		s.Left();
		s.WaitFor<MenuUI>();
		return s;
	}

	// The "!"-fields of the GPS records the server kept.
	static string[][] MapRecords(ServerStandIn server)
	{
		return server.Records("event").Select(r => r.Split('|')).Where(r => r[1] == "manifestmap").Select(r => r[4].Split('!')).ToArray();
	}

	// The GPS source the program makes on a Windows Mobile device, fed by the GPS stand-in from a
	// file of positions (latitude,longitude[,knots,heading]).
	static GpsWindowsMobile StartGps(AppSession s, params string[] positions)
	{
		string file = Path.Combine(AppSession.DataDir, "gps-positions.txt");
		File.WriteAllLines(file, positions);
		Environment.SetEnvironmentVariable("GPS_POSITIONS", file);
		GpsWindowsMobile gps = new GpsWindowsMobile(s.App);
		Assert.True(gps.start());
		return gps;
	}

	static void StopGps(GpsWindowsMobile gps)
	{
		gps.stop();
		Environment.SetEnvironmentVariable("GPS_POSITIONS", null);
		File.Delete(Path.Combine(AppSession.DataDir, "gps-positions.txt"));
	}

	// The stop list's first stop (100 Main St) selected, back at the menu.
	static void SelectFirstStop(AppSession s)
	{
		s.Choose("Stops");
		s.WaitFor<StopListUI>();
		s.Choose(s.Items()[0]);
		s.WaitFor<StopDetailUI>();
		s.Right();
		s.WaitFor<MenuUI>();
	}

	// The stops reply lists the order's document; it is fetched into appFiles/Documents, and
	// fetched again by a later update only when its MD5 no longer matches.
	[Fact]
	public void OrderDocumentsComeWithTheStops()
	{
		using (ServerStandIn server = new ServerStandIn())
		using (AppSession s = Open(server))
		{
			s.App.getData().messageHandler.stop();
			string doc = File.ReadAllLines(Path.Combine(AppSession.DataDir, "data.txt")).Single(l => l.StartsWith("doc|900|"));
			byte[] served = Convert.FromBase64String(doc.Split('|')[5]);
			string local = Path.Combine(AppSession.DataDir, "appFiles", "Documents", "ORD500-instructions.pdf");
			Assert.Equal(served, File.ReadAllBytes(local));

			DateTime old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			File.SetLastWriteTimeUtc(local, old);
			s.Choose("Update");
			s.WaitFor<MenuUI>();
			Assert.Equal(old, File.GetLastWriteTimeUtc(local));

			File.WriteAllText(local, "changed on the device");
			s.Choose("Update");
			s.WaitFor<MenuUI>();
			Assert.Equal(served, File.ReadAllBytes(local));
		}
	}

	// Parameter 148 asks for the driver's badge after login. This device has neither scanner nor
	// camera, so the login goes on to the menu; the badge screen is entered here as LoginHandler
	// enters it on a device that has one. Until the badge is right the driver is logged out; the
	// badge (the driver code) or the day's override code lets him back in.
	[Fact]
	public void TheDriversBadgeOrOverrideCodeLetsHimBackIn()
	{
		using (ServerStandIn server = new ServerStandIn(Data("6!1|7!0|108!1|148!1")))
		using (AppSession s = LogIn(server))
		{
			ApplicationData data = s.App.getData();
			string guid = data.UserGUID;
			s.App.transitionState(StateMachine.SCAN_DRIVER_BADGE_STATE);
			ScanDriverBadgeUI badge = s.WaitFor<ScanDriverBadgeUI>();
			Assert.Equal("", data.UserGUID);

			badge.onReadBarcode("alice");
			Assert.StartsWith("Incorrect badge for user \"bob\".", s.LastDialog);
			Assert.IsType<ScanDriverBadgeUI>(s.State);

			// The override code: the last 14 hex digits of SHA-1(driver code + today's M/d/yyyy),
			// modulo 10000.
			string hex = string.Concat(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes("bob" + DateTime.Now.ToString("M/d/yyyy"))).Select(b => b.ToString("x2")));
			long code = Convert.ToInt64(hex.Substring(hex.Length - 14), 16) % 10000;
			Ui.AnswerEdit(((code + 1) % 10000).ToString());
			s.Right();
			Assert.IsType<ScanDriverBadgeUI>(s.State);
			Assert.Equal("", data.UserGUID);
			Ui.AnswerEdit(code.ToString());
			s.Right();
			s.WaitFor<MenuUI>();
			Assert.Equal(guid, data.UserGUID);

			s.App.transitionState(StateMachine.SCAN_DRIVER_BADGE_STATE);
			s.WaitFor<ScanDriverBadgeUI>().onReadBarcode("BOB");
			s.WaitFor<MenuUI>();
			Assert.Equal(guid, data.UserGUID);
			Assert.Contains("Choose Manifest", s.Items());
		}
	}

	// GPS is off on this OS: the menu offers no GPS screen even when parameter 14 asks for it.
	// On a device the GPS source queues a fix at most every 30 s (parameter 2's floor) as a map
	// record and sends the queue (parameter 4 = 1, here after every fix); the server keeps it.
	[Fact]
	public void PositionsAreReportedToTheServer()
	{
		using (ServerStandIn server = new ServerStandIn(Data("4!1|6!1|7!0|14!1|108!1")))
		using (AppSession s = Open(server))
		{
			Assert.DoesNotContain(s.Items(), i => i.StartsWith("GPS"));

			GpsWindowsMobile gps = StartGps(s, "33.7490,-84.3880,10,90");
			try
			{
				System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
				// The server keeps the record before it replies; the queue is emptied on the reply.
				while ((MapRecords(server).Length == 0 || s.App.getData().vGPS.size() > 0) && w.ElapsedMilliseconds < 5000)
					s.Pump(50);
			}
			finally
			{
				StopGps(gps);
			}
			// ManifestID!lat!lon!time!speed (km/h)!heading!debug!status!accuracy
			string[] rec = MapRecords(server).First();
			Assert.Equal(new[] { "1001", "33.749", "-84.388" }, rec.Take(3));
			Assert.True(Math.Abs((DateTime.Now - DateTime.ParseExact(rec[3], "MM/dd/yyyy HH:mm:ss", null)).TotalMinutes) < 1);
			Assert.Equal(new[] { "18.52", "90", "", "UNAVAILABLE", "0" }, rec.Skip(4));
			Assert.Equal(0, s.App.getData().vGPS.size());
		}
	}

	// Parameter 4 = 2: the fixes wait for the driver's update and go with it.
	[Fact]
	public void PositionsCanWaitForTheUpdate()
	{
		using (ServerStandIn server = new ServerStandIn(Data("4!2|6!1|7!0|108!1")))
		using (AppSession s = Open(server))
		{
			GpsWindowsMobile gps = StartGps(s, "33.7500,-84.3890");
			try
			{
				System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
				while (s.App.getData().vGPS.size() == 0 && w.ElapsedMilliseconds < 5000)
					s.Pump(50);
			}
			finally
			{
				StopGps(gps);
			}
			Assert.Equal(1, s.App.getData().vGPS.size());
			Assert.Empty(MapRecords(server));
			Assert.True(s.App.getData().updateNeeded());

			s.Choose("Update");
			s.WaitFor<MenuUI>();
			Assert.Equal(new[] { "1001", "33.75", "-84.389" }, MapRecords(server).Single().Take(3));
			Assert.Equal(0, s.App.getData().vGPS.size());
		}
	}

	// The selected stop's Maps item opens the map page in the web screen (state 32); under Mono
	// the browser shows nothing, but the screen opens with the address as its title and Back
	// returns to the menu.
	[Fact]
	public void MapsOpensTheStopsAddressInTheWebPage()
	{
		using (ServerStandIn server = new ServerStandIn(Data("6!1|7!0|108!1")))
		using (AppSession s = Open(server))
		{
			SelectFirstStop(s);
			s.Choose("Maps");
			WebUI web = s.WaitFor<WebUI>();
			Assert.Equal("https://maps.google.com/maps?q=100%20Main%20St%2C%20Springfield%2C%20GA%2C%2030301&hl=en&t=m", Ui.Get<string>(web, "sURL"));
			Assert.Equal("100 Main St, Springfield, GA, 30301", web.Text);
			s.Left();
			s.WaitFor<MenuUI>();
			Assert.Equal("100 Main St", ((Form)s.State).Text);
		}
	}
}
