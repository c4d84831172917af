using System;
using System.Linq;
using System.Windows.Forms;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// Scanning pieces on and off (references typed or scanned into the screen's own box, the
// keyboard wedge, as there is no barcode reader), adding a piece that is not on the stop, the
// piece list with its filters and the piece detail, from the program's start against the server
// stand-in.
public class PieceTests
{
	// Scan On/Off Match with Enter as the scan key.
	const string ScanMatch = "15!1|31!1";

	[Fact]
	public void ScanningOnMatchesAPieceRefusesItTwiceAndAddsOneNotOnTheStop()
	{
		using (ServerStandIn server = new ServerStandIn(ScanMatch))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			// Before any scan, both pickup pieces of the stop are listed as missing.
			Stops.Select(s, "100 Main St");
			s.Choose("Scan On Match");
			s.WaitFor<ScanOnOffUI>();
			Assert.Equal(new[] { "1Z700A", "1Z700B" }, Texts(s.Control<ComboBox>("MissingPieces")));

			Stops.Scan(s, "PieceReference", "1Z700A");
			// The lists are read only after the pump lets the screen handle the Enter that Scan
			// raised.
			s.Pump(300);
			Assert.Equal(new[] { "1Z700A" }, Texts(s.Control<ComboBox>("LastNScanned")));
			Assert.Equal(new[] { "1Z700B" }, Texts(s.Control<ComboBox>("MissingPieces")));
			Assert.Equal("", s.Control<TextBox>("PieceReference").Text);

			// A second scan of a reference already taken is not matched again but answered with a
			// dialog that names it.
			Stops.Scan(s, "PieceReference", "1Z700A");
			s.Pump(500);
			Assert.Equal("Piece already processed: '1Z700A'", s.LastDialog);

			// A reference that none of the stop's pieces has leads to the add-piece screen, which
			// carries the reference into its own box.
			Stops.Scan(s, "PieceReference", "NEW1");
			s.WaitFor<AddPieceUI>();
			Assert.Equal("Do you want to add piece 'NEW1' to this stop?", s.LastDialog);
			Assert.Equal("NEW1", s.Control<TextBox>("PieceReference").Text);
			// Right accepts the add and returns to the scan screen, where the new piece follows
			// 1Z700A in the scanned list, in scan order.
			s.Right();
			s.WaitFor<ScanOnOffUI>();
			Assert.Equal(new[] { "1Z700A", "NEW1" }, Texts(s.Control<ComboBox>("LastNScanned")));

			// Leaving while 1Z700B is still unscanned sends the update through HttpUI and shows
			// the notice before the menu returns.
			s.Left();
			s.WaitFor<HttpUI>();
			Assert.Equal("Not all pieces are scanned on", s.LastDialog);
			s.WaitFor<MenuUI>();
			// A scanned-on piece's status "+" travels MobileEncoded, as \x04.
			string[] pieces = server.Records("piece").Where(p => p.StartsWith("piece|5001|")).ToArray();
			// Each record holds the stop id and then the piece's fields joined by '+', with the
			// reference first and P second. The two scanned pieces carry the status and Scan,
			// while 1Z700B has both empty.
			Assert.Contains(pieces, p => p.StartsWith("piece|5001|1Z700A+P+\x04+Scan+"));
			Assert.Contains(pieces, p => p.StartsWith("piece|5001|1Z700B+P+++"));
			Assert.Contains(pieces, p => p.StartsWith("piece|5001|NEW1+P+\x04+Scan+"));
		}
	}

	[Fact]
	public void ScanningOffMatchesByContainerAndByReferenceInAnyCaseAndLeavesOtherStopsPieces()
	{
		using (ServerStandIn server = new ServerStandIn(ScanMatch))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "5 Elm Rd");
			s.Choose("Scan Off Match");
			s.WaitFor<ScanOnOffUI>();

			// A piece of another stop is not found here; a scan answered No stays on the screen.
			s.Answer("No");
			Stops.Scan(s, "PieceReference", "1Z701A");
			s.Pump(500);
			Assert.Equal("Do you want to add piece '1Z701A' to this stop?", s.LastDialog);
			Assert.IsType<ScanOnOffUI>(s.State);

			// cage1 matches the container CAGE1 despite its case, so the piece inside it, 1Z700B,
			// is what lands in the scanned list.
			Stops.Scan(s, "PieceReference", "cage1");
			s.Pump(300);
			Assert.Equal(new[] { "1Z700B" }, Texts(s.Control<ComboBox>("LastNScanned")));
			// The spaces around the reference and its lower case still match 1Z700A. With both
			// pieces scanned, the missing list is empty.
			Stops.Scan(s, "PieceReference", " 1z700a ");
			s.Pump(300);
			Assert.Equal(new[] { "1Z700B", "1Z700A" }, Texts(s.Control<ComboBox>("LastNScanned")));
			Assert.Empty(Texts(s.Control<ComboBox>("MissingPieces")));

			// The dialogs are counted before leaving, to show that with every piece scanned off
			// the update raises no notice.
			int dialogs = s.Dialogs.Count;
			s.Left();
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.Equal(dialogs, s.Dialogs.Count);
			// Only this stop's two pieces carry D, the status '-' and Scan. The same reference on
			// pickup 5001 keeps its empty status.
			string[] pieces = server.Records("piece").Where(p => p.StartsWith("piece|5002|")).ToArray();
			Assert.Equal(2, pieces.Length);
			Assert.All(pieces, p => Assert.Contains("+D+-+Scan+", p));
			Assert.Contains(server.Records("piece"), p => p.StartsWith("piece|5001|1Z700A+P+++"));
		}
	}

	[Fact]
	public void AddingAPieceAtAPickupOfTwoJobsAsksWhichDeliveryItGoesTo()
	{
		// 5005 (job 702, delivered by 5006) joins 5001 (job 700, delivered by 5002) at Acme; a
		// piece not on the stop is asked about (15 = 4) and its delivery chosen (106).
		using (ServerStandIn server = new ServerStandIn("15!4|31!1|106!1", t => t
			.Replace("jobstop|5005|702|1|P|1|1002|1|12/31/2030|14:00|N|Dock 2|", "jobstop|5005|702|1|P|1|1001|5|12/31/2030|09:30|N|Dock 4|")
			.Replace("jobstop|5006|702|2|D|2|||", "jobstop|5006|702|2|D|2|1001|6|")))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			s.Choose("Pickup Pieces");
			s.WaitFor<AddPieceUI>();

			// These are filled in by the timer's tick, so the asserts after the pump can read what
			// the dialog listed.
			string[] listed = null;
			int width = 0;
			// A WinForms timer ticks on the UI thread every 300 ms, so once the scan has opened
			// the list dialog it can find the dialog and act on it in place of a driver.
			Timer chooser = new Timer { Interval = 300 };
			chooser.Tick += delegate
			{
				EcListDialog dialog = Application.OpenForms.OfType<EcListDialog>().FirstOrDefault(f => f.Visible);
				if (dialog == null)
					return;
				// Stopping first keeps later ticks from handling the same dialog again.
				chooser.Stop();
				ListView rows = (ListView)dialog.Controls.Find("listView", true)[0];
				listed = rows.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
				// A row width above zero shows that the rows are laid out, which the assert below
				// checks with its message.
				width = rows.Items[0].Bounds.Width;
				rows.SelectedIndices.Clear();
				// The last row, the Globex delivery, is chosen, so the piece should be tied to
				// 5006.
				rows.Items[listed.Length - 1].Selected = true;
				// Without its Select the dialog could only be closed, leaving the piece unadded.
				MenuItem select = dialog.Menu.MenuItems.Cast<MenuItem>().FirstOrDefault(m => m.Text == "Select");
				if (select != null)
					select.PerformClick();
				else
					dialog.Close();
			};
			chooser.Start();
			Stops.Scan(s, "PieceReference", "NEW2");
			s.Pump(500);
			// The timer is disposed after the pump so it cannot fire into later screens.
			chooser.Dispose();
			Assert.Equal("Do you want to add piece 'NEW2' to this stop?", s.LastDialog);
			Assert.Equal(new[] { "City Hospita, Pharmacy", "Globex HQ, Loading bay" }, listed);
			Assert.True(width > 0, "the rows do not show");
			Assert.Contains("NEW2", Texts(s.Control<ComboBox>("LastNScanned")));

			s.Left();
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			// The third '|' field is the piece joined by '+'. Its parts 13 and 14 name the pickup
			// and delivery job stops checked below.
			string[] piece = server.Records("piece").Single(p => p.StartsWith("piece|5005|NEW2+")).Split('|')[2].Split('+');
			Assert.Equal("P", piece[1]);
			Assert.Equal("5005", piece[13]);
			Assert.Equal("5006", piece[14]);
		}
	}

	/// <summary>
	/// The tree groups pieces under headings with counts, and puts a container's pieces under the
	/// bracketed container. Scanning from the detail moves a piece to a Completed heading.
	/// </summary>
	[Fact]
	public void PieceListShowsAllOrMissingPiecesAndTheDetailOfOneCanScanIt()
	{
		using (ServerStandIn server = new ServerStandIn("16!1|140!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			s.Choose("Pieces");
			PieceListUI list = s.WaitFor<PieceListUI>();
			Assert.Equal("Pieces (2)", list.Text);
			Assert.Equal(new[] { "Pickup - To Do (2)", "  1Z700A", "  [CAGE1] (1)", "    1Z700B" }, Tree(s));

			// The first piece under To Do is selected before Right opens its detail.
			TreeView tree = Ui.Get<TreeView>(s.State, "treeView");
			tree.SelectedNode = tree.Nodes[0].Nodes[0];
			s.Right();
			s.WaitFor<PieceDetailUI>();
			Assert.Equal("1Z700A", s.Control<TextBox>("Reference").Text);
			Assert.Equal("P", s.Control<TextBox>("PieceAction").Text);
			Assert.Equal("BOX", s.Control<TextBox>("PieceType").Text);
			Assert.Equal("Box", s.Control<TextBox>("Description").Text);
			Assert.Equal("J700", s.Control<TextBox>("Job").Text);
			Assert.Equal("Acme Corp Warehouse", s.Control<TextBox>("StopNamePU").Text);
			Assert.Equal("5 Elm Rd", s.Control<TextBox>("StopAddrDL").Text);
			Assert.Equal("", s.Control<TextBox>("PieceActionStatus").Text);
			Assert.Equal("Scan On", s.Control<Button>("btnRight").Text);
			// The right button toggles: once pressed it scans the piece on and then offers Unscan.
			s.Right();
			Assert.Equal("+", s.Control<TextBox>("PieceActionStatus").Text);
			Assert.Equal("Unscan", s.Control<Button>("btnRight").Text);

			s.Left();
			s.WaitFor<PieceListUI>();
			// Back on the list, 1Z700A has left To Do, whose count drops to 1, for a new Completed
			// heading.
			Assert.Equal(new[] { "Pickup - To Do (1)", "  [CAGE1] (1)", "    1Z700B", "Pickup - Completed (1)", "  1Z700A" }, Tree(s));
			s.Left();
			s.WaitFor<MenuUI>();
			// The missing view leaves out the completed piece, so only the container's piece
			// remains.
			s.Choose("Pieces Missing");
			list = s.WaitFor<PieceListUI>();
			Assert.Equal("Missing Pieces (1)", list.Text);
			Assert.Equal(new[] { "Pickup - To Do (1)", "  [CAGE1] (1)", "    1Z700B" }, Tree(s));
		}
	}

	/// <summary>
	/// Each item's ToString is taken, so a box compares with a string array whatever objects it
	/// holds.
	/// </summary>
	static string[] Texts(ComboBox box)
	{
		return box.Items.Cast<object>().Select(i => i.ToString()).ToArray();
	}

	// The piece tree, one line a node, indented by level, each up to its first space after the
	// reference.
	static string[] Tree(AppSession s)
	{
		return Nodes(Ui.Get<TreeView>(s.State, "treeView").Nodes, "").ToArray();
	}

	/// <summary>
	/// The walk is depth-first, parent before children, with two more spaces per level. A node with
	/// a Tag is cut at its first space. A heading without a Tag keeps its whole text, as in 'Pickup
	/// - To Do (2)'.
	/// </summary>
	static System.Collections.Generic.IEnumerable<string> Nodes(TreeNodeCollection nodes, string indent)
	{
		foreach (TreeNode n in nodes)
		{
			yield return indent + (n.Tag == null ? n.Text : n.Text.Split(' ')[0]);
			foreach (string c in Nodes(n.Nodes, indent + "  "))
				yield return c;
		}
	}
}
