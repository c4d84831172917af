using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// Getting manifests (own, another driver's, a route's), the stop list, the stop detail and its
// tabs, acknowledging and selecting a stop, departing a location by its code, and the stops reply
// these rest on, from the program's start against the server stand-in.
public class StopTests
{
	[Fact]
	public void GetsManifestsForItsDriverAnotherDriverOrARouteAndOpensTheChosenOne()
	{
		using (ServerStandIn server = new ServerStandIn("85!1"))
		using (AppSession s = AppSession.LogIn(server))
		{
			s.Choose("Choose Manifest");
			s.WaitFor<GetManifestsForUI>();
			// The driver box starts with the logged-in driver's name.
			Assert.Equal("bob", s.Control<TextBox>("tfDriverRoute").Text);
			s.Right();
			s.WaitFor<ManifestListUI>();
			// Only each item's first word, the manifest number, is compared. The list always
			// begins with --New--.
			Assert.Equal(new[] { "--New--", "1001", "1002" }, s.Items().Select(i => i.Split(' ')[0]));

			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Choose Manifest");
			s.WaitFor<GetManifestsForUI>();
			s.Type("tfDriverRoute", "alice");
			s.Right();
			s.WaitFor<ManifestListUI>();
			Assert.Equal(new[] { "--New--", "1003" }, s.Items().Select(i => i.Split(' ')[0]));

			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Choose Manifest");
			s.WaitFor<GetManifestsForUI>();
			// Switching to Route empties the driver box, so the route code is typed into the same
			// field.
			Stops.Pick(s, "Route");
			Assert.Equal("", s.Control<TextBox>("tfDriverRoute").Text);
			s.Type("tfDriverRoute", "R11");
			s.Right();
			s.WaitFor<ManifestListUI>();
			Assert.Equal(new[] { "--New--", "1002" }, s.Items().Select(i => i.Split(' ')[0]));
			// Choosing the route's manifest opens its stop list, titled with its number of stops.
			s.Choose("1002");
			StopListUI list = s.WaitFor<StopListUI>();
			Assert.Equal("1002 (1 Stop)", list.Text);
			Assert.Contains("100 Main St", s.Rows()[0]);
		}
	}

	[Fact]
	public void StopListLeadsToTheStopDetailWithItsTabsAndSelectingTheStopOpensItsMenu()
	{
		using (ServerStandIn server = new ServerStandIn("12!1|131!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			// Open lands on the stop list of manifest 1001, whose rows join each stop's fields
			// with ' | '.
			Assert.Equal("1001 (4 Stops)", ((Form)s.State).Text);
			string[] rows = s.Rows();
			Assert.Equal(4, rows.Length);
			// The leading two letters pair the job stop's action with its status, as the P/N, P/A,
			// D/N and D/A rows show.
			Assert.StartsWith("PN | 12/31 | 09:30 | 100 Main St | Dock 4 | Zone 1 | (J700)", rows[0]);
			Assert.StartsWith("PA | 12/31 | 10:00 | 200 Oak Ave", rows[1]);
			Assert.StartsWith("DN | 12/31 | 11:00 | 5 Elm Rd | Pharmacy", rows[2]);
			Assert.StartsWith("DA | 12/31 | 13:00 | 77 River Rd", rows[3]);

			Stops.SelectRow(s, "100 Main St");
			StopDetailUI detail = s.WaitFor<StopDetailUI>();
			Assert.Equal("100 Main St", detail.Text);
			Assert.Equal("Acme Corp Warehouse", s.Control<TextBox>("stopName").Text);
			Assert.Equal("Springfield, GA", s.Control<TextBox>("stopCity").Text);
			Assert.Equal("30301", s.Control<TextBox>("stopZip").Text);
			Assert.Equal("Dock 4", s.Control<TextBox>("stopRoom").Text);
			Assert.Equal("12/31/2030 09:30", s.Control<TextBox>("stopScheduledDateTime").Text);
			// Tabs are picked by index: 1 shows the jobs, 2 the more tab and 3 the notes, and each
			// assert reads the controls of the tab just shown.
			detail.selectTab(1);
			Assert.Equal(new[] { "J700 | P | N | Medical supplies" }, s.Rows("listViewJobs"));
			detail.selectTab(2);
			Assert.Equal("Pat", s.Control<TextBox>("moreSee").Text);
			Assert.Equal("2", s.Control<TextBox>("morePieces").Text);
			Assert.Equal("Rush", s.Control<TextBox>("moreService").Text);
			Assert.Equal("Rush - deliver first", s.Control<TextBox>("morePriority").Text);
			detail.selectTab(3);
			Assert.Equal("Acme Corp", s.Control<TextBox>("notesCustomer").Text);
			Assert.Equal("Ring bell at dock", s.Control<TextBox>("notesNote").Text);
			Assert.Equal("PO #:", s.Control<Label>("lblNotesAuth").Text);
			Assert.Equal("PO 4411", s.Control<TextBox>("notesAuth").Text);
			Assert.Equal("Ref:", s.Control<Label>("lblNotesOrderAlias").Text);

			// Right on the detail selects the stop. The menu takes the address as its title, and
			// iStopIndex points at the first stop.
			s.Right();
			MenuUI menu = s.WaitFor<MenuUI>();
			Assert.Equal("100 Main St", menu.Text);
			Assert.Contains("Stop Complete/Enter POD", s.Items());
			Assert.Equal(0, s.App.getData().iStopIndex);
		}
		// On-demand jobs (52) are one row from pickup to delivery (format -1), a field a column.
		using (ServerStandIn server = new ServerStandIn("52!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
			Assert.Equal("J700 | N | 09:30 | 11:00 | 100 Main St | Zone 1 | 5 Elm Rd", s.Rows()[0]);
		// At a stop of two jobs the notes tab shows the order notes (39) of the job chosen.
		using (ServerStandIn server = new ServerStandIn("39!1", t => t.Replace("jobstop|5004|701|2|D|4|1001|4|12/31/2030|13:00|A|Suite 12|", "jobstop|5004|701|2|D|3|1001|4|12/31/2030|11:00|A|Pharmacy|")))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			// With two jobs at the stop, the notes tab follows the job chosen in its combo box, so
			// switching to J701 empties the box.
			Stops.SelectRow(s, "5 Elm Rd");
			s.WaitFor<StopDetailUI>().selectTab(3);
			Assert.Equal("Keep cold", s.Control<TextBox>("notesNotes").Text);
			Stops.Pick(s, "J701 D");
			Assert.Equal("", s.Control<TextBox>("notesNotes").Text);
		}
	}

	[Fact]
	public void AcknowledgingAStopSendsItAndTheMenuNoLongerOffersIt()
	{
		using (ServerStandIn server = new ServerStandIn(""))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "5 Elm Rd");
			s.Choose("Ack Stop");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.DoesNotContain("Ack Stop", s.Items());
			Assert.Equal("A", server.JobStop("5002")[10]);
			Assert.Equal("N", server.JobStop("5001")[10]);
		}
	}

	[Fact]
	public void SelectingALateStopAsksForTheReasonOnceAndSendsIt()
	{
		// Moving the late date back to 2020 makes 5002 late as soon as the stop is selected.
		using (ServerStandIn server = new ServerStandIn("", t => t.Replace("|12/31/2030|12:00|30+1++", "|12/31/2020|12:00|30+1++")))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.SelectRow(s, "5 Elm Rd");
			s.WaitFor<StopDetailUI>();
			s.Right();
			s.WaitFor<LateReasonUI>();
			// Right with no reason chosen is refused with a notice.
			s.Right();
			s.Pump(300);
			Assert.Equal("Please select a late reason", s.LastDialog);
			Stops.Pick(s, "Late - Traffic");
			s.Type("_textBox", "road works");
			s.Right();
			MenuUI menu = s.WaitFor<MenuUI>();
			Assert.Equal("5 Elm Rd", menu.Text);
			// The reason goes out with the next Update, as an event whose text joins the address,
			// the typed note and the stop id.
			s.Choose("Update");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.Contains(server.Records("event"), e => e.Contains("|5002!Late - Traffic!5 Elm Rd - road works - StopID:5002!"));
		}
	}

	[Fact]
	public void DepartingByTheStopsLocationCodeCompletesItAndAWrongCodeIsRefused()
	{
		using (ServerStandIn server = new ServerStandIn("31!1|50!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "200 Oak Ave");
			s.Choose("Depart Location");
			s.WaitFor<DepartLocationUI>();
			// A code that no stop has is refused. The box is cleared for the next try and the
			// screen stays.
			s.Type("LocationCode", "LOC9");
			s.Right();
			s.Pump(500);
			Assert.Equal("Location Code 'LOC9' not found", s.LastDialog);
			Assert.Equal("", s.Control<TextBox>("LocationCode").Text);
			Assert.IsType<DepartLocationUI>(s.State);

			// The lower-case code, ended with Enter, matches the stop. The unscanned-pieces
			// question comes up, and then the POD screen opens.
			Stops.Scan(s, "LocationCode", "loc2");
			s.WaitFor<PodUI>();
			Assert.Contains("Not all pieces are completed, Do you want to clear this stop anyway?", s.Dialogs);
			s.Right();
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			// Completing through the POD turns field 10 of 5003 to C, and field 29 holds Scan2.
			string[] js = server.JobStop("5003");
			Assert.Equal("C", js[10]);
			Assert.Equal("Scan2", js[29]);
		}
	}

	[Fact]
	public void StopsReplyBecomesJobStopsStopsAtOneAddressAndDictionaryLookups()
	{
		// The two rewrites give 5003 and 5004 new places or times, so the four job stops fall into
		// three stops.
		using (ServerStandIn server = new ServerStandIn("", t => t
			.Replace("jobstop|5003|701|1|P|2|1001|2|12/31/2030|10:00|A|Lobby|", "jobstop|5003|701|1|P|3|1001|2|12/31/2030|10:00|A|Lobby|")
			.Replace("jobstop|5004|701|2|D|4|1001|4|12/31/2030|13:00|A|Suite 12|", "jobstop|5004|701|2|D|3|1001|4|12/31/2030|11:00|A|Pharmacy|")))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			ApplicationData appData = s.App.getData();
			// 5002 and 5004 share the place, room and time: one stop; 5003 is there at another time.
			Assert.Equal(3, appData.vStops.size());
			string[] rows = s.Rows();
			Assert.StartsWith("PA | 12/31 | 10:00 | 5 Elm Rd | Lobby", rows[1]);
			// The stop of two job stops shows D* and ends its row with its number of jobs.
			Assert.StartsWith("D* | 12/31 | 11:00 | 5 Elm Rd | Pharmacy | Zone 1 | [2 jobs]", rows[2]);
			StopItem stop = (StopItem)appData.vStops.elementAt(2);
			Assert.Equal(2, stop.numJobStops);
			Assert.Equal("City Hospital", stop.getName());
			Assert.Equal("5 Elm Rd", stop.getAddress());
			Assert.Equal("Springfield", stop.getCity());

			JobStopItem delivery = Stops.Find(appData, "5002");
			JobStopItem other = Stops.Find(appData, "5004");
			// vStopIndex is a position in vStops, so 5002 and 5004 share the third stop and 5003
			// has the second.
			Assert.Equal(2, delivery.vStopIndex);
			Assert.Equal(2, other.vStopIndex);
			Assert.Equal(1, Stops.Find(appData, "5003").vStopIndex);
			// Order, customer, COD, POD and late time come from the stops reply, and the pieces
			// keep reply order, with the container reference on the piece inside it.
			Assert.Equal("ORD500", delivery.OrderNumber);
			Assert.Equal("Acme Corp", delivery.CustomerName);
			Assert.Equal("Globex", other.CustomerName);
			Assert.Equal(25f, delivery.CodAmount);
			Assert.Equal("true", delivery.PodRequired);
			Assert.Equal("12:00", delivery.LateTime);
			Assert.Equal(new[] { "1Z700A", "1Z700B" }, Enumerable.Range(0, delivery.vPieces.size()).Select(i => ((PieceItem)delivery.vPieces.elementAt(i)).Reference));
			Assert.Equal("CAGE1", ((PieceItem)delivery.vPieces.elementAt(1)).ContainerReference);
			Assert.Equal("D", ((PieceItem)delivery.vPieces.elementAt(0)).PieceAction);
		}
	}
}

// What the tests at a stop share: choosing a stop, and the screens' entries.
static class Stops
{
	// Selects the first row of the stop list that shows text, then presses Select.
	public static void SelectRow(AppSession s, string text)
	{
		// Rows are matched by substring, so the first row that contains the text wins. When none
		// does, the assert lists every row.
		ListView list = Ui.Get<ListView>(s.State, "listView");
		int i = Array.FindIndex(s.Rows(), r => r.Contains(text));
		Assert.True(i >= 0, text + " is not among: " + string.Join(" / ", s.Rows()));
		// Clearing first leaves a single selected row for Right to act on.
		list.SelectedIndices.Clear();
		list.Items[i].Selected = true;
		s.Right();
	}

	// The stop chosen on the stop list, then Select on its detail: its menu.
	public static void Select(AppSession s, string text)
	{
		// Each press is followed by a wait, since the detail and the menu open through state
		// changes the session must let run.
		SelectRow(s, text);
		s.WaitFor<StopDetailUI>();
		s.Right();
		s.WaitFor<MenuUI>();
	}

	// A typed or scanned reference through the keyboard wedge: the text, then Enter in the box.
	public static void Scan(AppSession s, string field, string text)
	{
		TextBox box = s.Control<TextBox>(field);
		box.Text = text;
		// OnKeyUp is protected, so Ui.Call reaches it to deliver Enter, the key the screens take
		// as the end of a scan.
		Ui.Call(box, "OnKeyUp", new KeyEventArgs(Keys.Enter));
	}

	// Picks text in the visible combo box that offers it.
	public static void Pick(AppSession s, string text)
	{
		// Hidden boxes are passed over. First throws when no visible box offers the text, which
		// fails the test.
		ComboBox box = All((Control)s.State).OfType<ComboBox>().First(c => c.Visible && c.Items.Cast<object>().Any(i => i.ToString() == text));
		// Setting SelectedIndex raises the box's change events, as a driver's pick would.
		box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == text);
	}

	/// <summary>
	/// The walk is depth-first over every descendant, and the control itself is not yielded.
	/// </summary>
	public static IEnumerable<Control> All(Control c)
	{
		foreach (Control x in c.Controls)
		{
			yield return x;
			foreach (Control y in All(x))
				yield return y;
		}
	}

	/// <summary>
	/// This is a linear search that returns the first job stop with the id, or null when none has
	/// it, so a caller that dereferences the result fails on an unknown id.
	/// </summary>
	public static JobStopItem Find(ApplicationData appData, string id)
	{
		for (int i = 0; i < appData.vJobStops.size(); i++)
			if (((JobStopItem)appData.vJobStops.elementAt(i)).JobStopID == id)
				return (JobStopItem)appData.vJobStops.elementAt(i);
		return null;
	}
}
