using System;
using System.Linq;
using com.almevan.compatibility.java;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The menu's screens: create and close a manifest, arrive by location code, the late reason,
// self-assign, the ad hoc menu, add stops, accept and reject new jobs, About. Each from the
// program's start against the server stand-in, on its data with the drivers' parameter set
// (100) turning the menu items on.
public class MenuScreenTests
{
	// Set 100's menu items: Arrive Location (19), Close Manifest (20), Self Assign (53) with
	// Delivered (10) as its event (54), Add Stops (71), ad hoc pickup and delivery (88, 89); more
	// settings follow.
	const string Menu = "19!1|20!1|53!1|54!10|71!1|88!1|89!1|";

	// The job stops the program holds for the open manifest.
	static string[] JobStopIDs(AppSession s)
	{
		Vector v = s.App.getData().vJobStops;
		return Enumerable.Range(0, v.size()).Select(i => ((JobStopItem)v.elementAt(i)).JobStopID).ToArray();
	}

	// Choose Manifest asks whose manifests (85): a driver code (0) or a route (1) and its name.
	static void GetManifestsFor(AppSession s, int driverOrRoute, string code)
	{
		s.Choose("Choose Manifest");
		s.WaitFor<GetManifestsForUI>();
		s.Control<System.Windows.Forms.ComboBox>("cbDriverRoute").SelectedIndex = driverOrRoute;
		s.Type("tfDriverRoute", code);
		s.Right();
		s.WaitFor<ManifestListUI>();
	}

	// Job stop 5003 (Globex HQ, LOC2, on 1001) was due on 01/01/2020.
	static string Late5003(string text)
	{
		return text.Replace("jobstop|5003|701|1|P|2|1001|2|12/31/2030|10:00|", "jobstop|5003|701|1|P|2|1001|2|01/01/2020|10:00|");
	}

	// Picks the late reason and a note on the late reason screen and presses OK.
	static void GiveLateReason(AppSession s, string note)
	{
		LateReasonUI late = s.WaitFor<LateReasonUI>();
		Ui.Get<ComboBoxWithLabel>(late, "vwlLateReason").setSelectedIndex(1);
		Ui.Get<TextBoxWithLabel>(late, "vwtfNote").setText(note);
		s.Right();
	}

	// Job 700's stops (5001, 5002) on 1001 are new (N); dispatch's new-jobs notice (type 5)
	// reaches bob with the first message poll, 5 s after the menu starts polling (7), the next
	// one not within the test (34); new jobs are accepted or rejected (65).
	static ServerStandIn NewJobs(string accept)
	{
		return new ServerStandIn(Menu + "7!3|34!600|65!" + accept, t => t + "message|4|101|N|12/31/2030 08:10:00|New job J700|5|in|\n");
	}

	[Fact]
	public void CreatingAManifestListsIt()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.LogIn(server))
		{
			s.Choose("Choose Manifest");
			s.WaitFor<ManifestListUI>();
			Assert.Equal(new[] { "--New--", "1001", "1002" }, s.Items().Select(i => i.Split(' ')[0]));
			s.Choose("--New--");
			s.WaitFor<CreateManifestUI>();
			s.Right();
			s.WaitFor<StopListUI>();
			Assert.Empty(s.Items());

			// Back to the menu, out of the new manifest, and the list again.
			s.Left();
			s.WaitFor<MenuUI>();
			s.Left();
			s.Pump(200);
			Assert.Contains("Choose Manifest", s.Items());
			s.Choose("Choose Manifest");
			s.WaitFor<ManifestListUI>();
			Assert.Equal(new[] { "--New--", "1001", "1002", "1004" }, s.Items().Select(i => i.Split(' ')[0]));
			Assert.Equal("manifest|1004|101||" + DateTime.Now.ToString("MM/dd/yyyy") + "|A||", server.Records("manifest").Last());
		}
	}

	[Fact]
	public void ANewManifestIsForTheListsDriverOrRoute()
	{
		using (ServerStandIn server = new ServerStandIn(Menu + "85!1"))
		using (AppSession s = AppSession.LogIn(server))
		{
			GetManifestsFor(s, 1, "R20");
			Assert.Equal(new[] { "--New--", "1003" }, s.Items().Select(i => i.Split(' ')[0]));
			s.Choose("--New--");
			s.WaitFor<CreateManifestUI>();
			Assert.Equal("Route R20", s.Control<System.Windows.Forms.Label>("lblFor").Text);
			// Back lists the same route again.
			s.Left();
			s.WaitFor<ManifestListUI>();
			s.Choose("--New--");
			s.WaitFor<CreateManifestUI>();
			Assert.Equal("Route R20", s.Control<System.Windows.Forms.Label>("lblFor").Text);
			s.Right();
			s.WaitFor<StopListUI>();
			Assert.Equal(new[] { "1004", "101", "R20" }, server.Records("manifest").Last().Split('|').Skip(1).Take(3));

			// A driver the server does not know gets its message and the menu.
			s.Left();
			s.WaitFor<MenuUI>();
			s.Left();
			s.Pump(200);
			GetManifestsFor(s, 0, "zed");
			s.Choose("--New--");
			s.WaitFor<CreateManifestUI>();
			Assert.Equal("Driver zed", s.Control<System.Windows.Forms.Label>("lblFor").Text);
			s.Right();
			s.WaitFor<MenuUI>();
			Assert.Contains("Driver zed not found", s.LastDialog);
			Assert.Equal(4, server.Records("manifest").Length);
		}
	}

	[Fact]
	public void ClosingAManifestRecordsItClosedWithTheMileage()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Close Manifest");
			s.WaitFor<CloseManifestUI>();
			s.Type("tfMileage", "12345");
			s.Right();
			s.WaitFor<MenuUI>();
			Assert.Contains("Choose Manifest", s.Items());
			string[] m = server.Records("manifest")[0].Split('|');
			Assert.Equal(new[] { "1001", "C", "12345" }, new[] { m[1], m[5], m[7] });
			Assert.Equal(s.App.getData().ManifestOutServiceDateTime, m[6]);
			Assert.NotEmpty(m[6]);
		}
	}

	[Fact]
	public void ArrivingByLocationCodeSendsTheArriveTime()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Arrive Location");
			s.WaitFor<ArriveLocationUI>();
			s.Type("LocationCode", "NOPE");
			s.Right();
			s.Pump(500);
			Assert.Equal("Location Code 'NOPE' not found", s.LastDialog);
			Assert.IsType<ArriveLocationUI>(s.State);
			Assert.Equal("", s.Control<System.Windows.Forms.TextBox>("LocationCode").Text);

			s.Type("LocationCode", "loc2");
			s.Right();
			s.WaitFor<StopDetailUI>();
			string arrived = s.App.getData().getSelectedStop().ArriveDateTime;
			s.Left();
			s.WaitFor<StopListUI>();
			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Update");
			s.WaitFor<MenuUI>();
			string[] js = server.JobStop("5003");
			Assert.Equal(new[] { arrived, "Man1" }, new[] { js[26], js[27] });
		}
	}

	// A late arrival asks for a reason that the update sends as an event; completing the stop asks
	// again, and that reason goes with the stop.
	[Fact]
	public void ALateArrivalAndItsCompletionEachAskForAReason()
	{
		// Stop Detail on the menu (51): Back from the stop's detail leaves it selected.
		using (ServerStandIn server = new ServerStandIn(Menu + "51!1", Late5003))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Arrive Location");
			s.WaitFor<ArriveLocationUI>();
			s.Type("LocationCode", "LOC2");
			s.Right();
			GiveLateReason(s, "Jam");
			s.WaitFor<StopDetailUI>();
			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Stop Complete");
			GiveLateReason(s, "Still jammed");
			s.WaitFor<PodUI>();
			s.Right();
			s.WaitFor<MenuUI>();
			s.Choose("Update");
			s.WaitFor<MenuUI>();
			string[] js = server.JobStop("5003");
			Assert.Equal(new[] { "C", "Late - Traffic" }, new[] { js[10], js[34] });
			Assert.EndsWith("Still jammed - StopID:5003", EcUtil.MobileDecode(js[35]));
			// The arrival's reason is the one event.
			string arrival = server.Records("event|event").Single();
			Assert.Contains("|5003!Late - Traffic!", arrival);
			Assert.Contains("Jam - StopID:5003!", arrival);
		}
	}

	[Fact]
	public void SelfAssigningAPieceBringsItsJobOntoTheManifest()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Self Assign");
			SelfAssignUI screen = s.WaitFor<SelfAssignUI>();
			SelfAssignHandler handler = Ui.Get<SelfAssignHandler>(screen, "dataHandler");
			Assert.Equal("Delivered", handler.cbEventType.getSelectedString());
			handler.tfReference.setText("1Z703A");
			handler.tfNote.setText("found at dock");
			s.Right();
			Assert.Equal("Delivered - 1Z703A - found at dock", handler.cbCreatedEvents.getSelectedString());
			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Update");
			s.WaitFor<MenuUI>();

			string[] item = server.Records("event|selfassign").Single().Split('|')[4].Split('!');
			Assert.Equal(new[] { "1001", "Delivered", "1Z703A - found at dock", "1Z703A", "Man" }, new[] { item[0], item[1], item[2], item[3], item[5] });
			Assert.Equal("1001", server.JobStop("5007")[6]);
			Assert.Contains("5008", JobStopIDs(s));
		}
	}

	[Fact]
	public void AScanOnTheMenuArrivesAtItsLocationElseSelfAssignsItWithTheEventsName()
	{
		using (ServerStandIn server = new ServerStandIn(Menu + "87!3"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			((MenuUI)s.State).onReadBarcode("LOC2");
			s.WaitFor<StopDetailUI>();
			Assert.Equal("Scan1", s.App.getData().getSelectedStop().ArriveDateTimeSource);
			s.Left();
			s.WaitFor<StopListUI>();
			s.Left();
			s.WaitFor<MenuUI>();

			((MenuUI)s.State).onReadBarcode("1Z703A");
			s.Pump(500);
			Assert.Equal("Assigned '1Z703A' to you", s.LastDialog);
			// A tap on the list takes the focus from the scan box, so the right key selects.
			Ui.Get<System.Windows.Forms.ListView>(s.State, "listView").Focus();
			s.Choose("Update");
			s.WaitFor<MenuUI>();
			string[] item = server.Records("event|selfassign").Single().Split('|')[4].Split('!');
			Assert.Equal(new[] { "1001", "Delivered", "1Z703A", "Scan" }, new[] { item[0], item[1], item[3], item[5] });

			// With a stop chosen the menu has no scan box, and a scan there is not taken.
			Ui.Get<System.Windows.Forms.ListView>(s.State, "listView").Focus();
			s.Choose("Stops");
			s.WaitFor<StopListUI>();
			Stops.Select(s, "200 Oak Ave");
			((MenuUI)s.State).onReadBarcode("LOC2");
			s.Pump(300);
			Assert.IsType<MenuUI>(s.State);
		}
	}

	// A piece picked up and one handed over off the manifest, through the ad hoc menu; the
	// delivery needs the POD name and, with parameter 60 at 1, a signature. Back sends both.
	[Fact]
	public void TheAdHocMenuLeadsToPickupAndDelivery()
	{
		using (ServerStandIn server = new ServerStandIn(Menu + "60!1"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Ad Hoc Pickup/Delivery");
			s.WaitFor<AdHocMenuUI>();
			Assert.Equal(new[] { "Ad Hoc Pickup", "Ad Hoc Delivery" }, s.Items());
			s.Choose("Ad Hoc Pickup");
			s.WaitFor<AdHocPickupUI>();
			((AdHocPickupUI)s.State).onReadBarcode("PU-77");
			Assert.Equal(new object[] { "PU-77" }, s.Control<System.Windows.Forms.ComboBox>("LastNScanned").Items.Cast<object>());
			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Ad Hoc Pickup/Delivery");
			s.WaitFor<AdHocMenuUI>();
			s.Choose("Ad Hoc Delivery");
			s.WaitFor<AdHocDeliveryUI>();
			s.Type("tfDeliver", "DL-88");
			s.Right();
			s.Pump(300);
			Assert.Equal("Please enter the POD name", s.LastDialog);
			s.Type("tfPodName", "J Smith");
			s.Right();
			s.Pump(300);
			Assert.Equal("Please sign for the delivery", s.LastDialog);
			Ui.Sign(Ui.Get<SignaturePad>(s.State, "signaturePad"));
			s.Right();
			Assert.Equal("", s.Control<System.Windows.Forms.TextBox>("tfDeliver").Text);
			s.Left();
			s.WaitFor<MenuUI>();

			string[][] items = server.Records("event|adhoc").Select(r => r.Split('|')[4].Split('!')).ToArray();
			Assert.Equal(2, items.Length);
			Assert.Equal(new[] { "P", "PU-77", "Scan", "", "", "1001" }, new[] { items[0][0], EcUtil.MobileDecode(items[0][1]), items[0][3], items[0][4], items[0][5], items[0][7] });
			Assert.Equal(new[] { "D", "DL-88", "Man", "J Smith", "0A8A3C287814", "1001" },
				new[] { items[1][0], EcUtil.MobileDecode(items[1][1]), items[1][3], EcUtil.MobileDecode(items[1][4]), EcUtil.MobileDecode(items[1][5]), items[1][7] });
		}
	}

	[Fact]
	public void AddingAStopSendsItsOrderAndBringsItsJobOntoTheManifest()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			// A stop selected: stop list, its detail, Select.
			s.Choose("Stops");
			s.WaitFor<StopListUI>();
			s.Choose("");
			s.WaitFor<StopDetailUI>();
			s.Right();
			s.WaitFor<MenuUI>();
			s.Choose("Add Stops");
			s.WaitFor<AddStopsUI>();
			s.Right();
			s.Pump(300);
			Assert.Equal("Please enter the order number", s.LastDialog);
			s.Type("tfOrderNumber", "ORD503");
			s.Right();
			Assert.Equal(new object[] { "ORD503" }, s.Control<System.Windows.Forms.ListBox>("lbAddStops").Items.Cast<object>());
			s.Left();
			s.WaitFor<MenuUI>();
			Assert.Equal(new[] { "1001", "1001" }, new[] { "5007", "5008" }.Select(id => server.JobStop(id)[6]));
			Assert.Contains("5007", JobStopIDs(s));
		}
	}

	[Fact]
	public void AcceptingNewJobsAcknowledgesThemOnTheServer()
	{
		using (ServerStandIn server = NewJobs("1"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.WaitFor<AcceptRejectJobsUI>(15000);
			Assert.Contains("1 New Job", s.Dialogs.Last(d => d.Contains("New Job")));
			Assert.Equal(2, s.Items().Length);
			s.Right();
			s.WaitFor<MenuUI>();
			Assert.Equal(new[] { "A", "A" }, new[] { "5001", "5002" }.Select(id => server.JobStop(id)[10]));
			Assert.Equal(new[] { "5001!AcceptJob!Driver: bob JobNumber: J700 Sequence: 1", "5002!AcceptJob!Driver: bob JobNumber: J700 Sequence: 2" },
				server.Records("event|event").Select(e => e.Split('|')[4].Split(new[] { " - " }, StringSplitOptions.None)[0]));
		}
	}

	[Fact]
	public void RejectingNewJobsAfterConfirmingSendsThemBackToDispatch()
	{
		using (ServerStandIn server = NewJobs("2"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.WaitFor<AcceptRejectJobsUI>(15000);
			s.Answer("No");
			s.Left();
			s.Pump(500);
			Assert.Equal("Are you sure you want to reject these jobs?", s.LastDialog);
			Assert.IsType<AcceptRejectJobsUI>(s.State);
			Assert.Empty(server.Records("removed"));

			s.Answer("Yes");
			s.Left();
			s.WaitFor<MenuUI>();
			Assert.Equal(new[] { "removed|1001|5001|700", "removed|1001|5002|700" }, server.Records("removed"));
			Assert.Equal(new[] { "", "" }, new[] { "5001", "5002" }.Select(id => server.JobStop(id)[6]));
			Assert.Equal(new[] { "5003", "5004" }, JobStopIDs(s).OrderBy(id => id));
		}
	}

	[Fact]
	public void AboutShowsTheVersion()
	{
		using (ServerStandIn server = new ServerStandIn(Menu))
		using (AppSession s = AppSession.LogIn(server))
		{
			s.Choose("About");
			s.WaitFor<AboutUI>();
			Assert.Equal(ApplicationData.getVersion(), s.Control<System.Windows.Forms.Label>("lblVersion").Text);
			s.Left();
			s.WaitFor<MenuUI>();
		}
	}
}
