using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
// and the badge screen out; the GPS runs on its stand-in.
public class DeviceJobTests
{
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

	// Runs act while the program reads the platform as Windows CE, where a WindowsMobileDevice
	// has a GPS (Mono keeps Environment.OSVersion in a field); the message loop is not pumped
	// meanwhile, as Mono's Windows Forms read the platform too.
	static void OnWindowsCE(Action act)
	{
		FieldInfo os = typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static);
		OperatingSystem unix = Environment.OSVersion;
		os.SetValue(null, new OperatingSystem(PlatformID.WinCE, new Version(5, 2)));
		try
		{
			act();
		}
		finally
		{
			os.SetValue(null, unix);
		}
	}

	// The stops reply lists the order's document; it is fetched into appFiles/Documents, and
	// fetched again by a later update only when its MD5 no longer matches.
	[Fact]
	public void OrderDocumentsComeWithTheStops()
	{
		using (ServerStandIn server = new ServerStandIn(""))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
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
		using (ServerStandIn server = new ServerStandIn("148!1"))
		using (AppSession s = AppSession.LogIn(server))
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

	// The GPS source queues a fix at most every 30 s (parameter 2's floor) as a map record and
	// sends the queue (parameter 4 = 1, here after every fix); the server keeps it.
	[Fact]
	public void PositionsAreReportedToTheServer()
	{
		using (ServerStandIn server = new ServerStandIn("4!1"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			GpsWindowsMobile gps = StartGps(s, "33.7490,-84.3880,10,90");
			try
			{
				// The server keeps the record before it replies; the queue is emptied on the reply.
				s.Until(() => MapRecords(server).Length > 0 && s.App.getData().vGPS.size() == 0, "the fix sent", 5000);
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
		using (ServerStandIn server = new ServerStandIn("4!2"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			GpsWindowsMobile gps = StartGps(s, "33.7500,-84.3890");
			try
			{
				s.Until(() => s.App.getData().vGPS.size() > 0, "a fix queued", 5000);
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

	// The menu's GPS item (parameter 14) opens GpsInfoUI (state 27) on a device with a GPS; this
	// one has none, and the item is left out. Given a GpsWindowsMobile on the GPS stand-in, the
	// device has a GPS while the platform reads as Windows CE: its menu offers the item, and the
	// screen shows the last fix.
	[Fact]
	public void GpsInfoShowsTheDevicesPosition()
	{
		using (ServerStandIn server = new ServerStandIn("14!1"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			Assert.DoesNotContain(s.Items(), i => i.StartsWith("GPS"));
			GpsWindowsMobile gps = StartGps(s, "33.7490,-84.3880,10,90");
			try
			{
				typeof(WindowsMobileDevice).GetField("gps", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s.App.getDevice(), gps);
				s.Until(() => gps.getLastFix() != null, "a fix", 5000);
				OnWindowsCE(delegate
				{
					s.App.transitionState(StateMachine.MENU_STATE);
					s.Choose("GPS");
				});
				s.WaitFor<GpsInfoUI>();
				Assert.Equal("33.749", s.Control<Label>("lblLatitude").Text);
				Assert.Equal("-84.388", s.Control<Label>("lblLongitude").Text);
				Assert.Equal("18.52 km/hr (11 mph)", s.Control<Label>("lblSpeed").Text);
				Assert.Equal("90", s.Control<Label>("lblHeading").Text);
				s.Left();
				s.WaitFor<MenuUI>();
			}
			finally
			{
				StopGps(gps);
			}
		}
	}

	// The selected stop's Maps item opens the map page in the web screen (state 32); under Mono
	// the browser shows nothing, but the screen opens with the address as its title and Back
	// returns to the menu.
	[Fact]
	public void MapsOpensTheStopsAddressInTheWebPage()
	{
		using (ServerStandIn server = new ServerStandIn(""))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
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
