using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// Events and messages, each from the program's start against the server stand-in: create an
// event (with and without the server's event references) and send it with the update or the
// automatic send; the message list, reading, replying and deleting, and the background poll.
public class EventMessageTests
{
	static CreateEventHandler EventHandler(AppSession s)
	{
		return Ui.Get<CreateEventHandler>(s.State, "dataHandler");
	}

	static string[] Strings(com.almevan.mobile.ui.IChoiceBox box)
	{
		return Enumerable.Range(0, box.size()).Select(box.getString).ToArray();
	}

	static void Select(com.almevan.mobile.ui.IChoiceBox box, string text)
	{
		int i = Array.IndexOf(Strings(box), text);
		Assert.True(i >= 0, text + " is not among: " + string.Join(" / ", Strings(box)));
		box.setSelectedIndex(i);
	}

	// The "|"-fields of the event items the server recorded (kind|DriverID|Received|Item).
	static string[][] Events(ServerStandIn server, string kind)
	{
		return server.Records("event").Select(r => r.Split('|')).Where(r => r[1] == kind).ToArray();
	}

	// The message list's rows as "status|date|text" (column 0 is the delete check box).
	static string[] MessageRows(AppSession s)
	{
		return Ui.Get<ListView>(s.State, "listView").Items.Cast<ListViewItem>()
			.Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(x => x.Text))).ToArray();
	}

	[Fact]
	public void CreatedEventGoesToTheServerWithTheNextUpdate()
	{
		using (ServerStandIn server = new ServerStandIn("45!1"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Create Event");
			s.WaitFor<CreateEventUI>();
			CreateEventHandler h = EventHandler(s);
			Assert.Equal(new[] { "Delivered", "Damaged", "Refused" }, Strings(h.cbEventType));
			Select(h.cbEventType, "Damaged");
			h.tfReference.setText("1Z700A");
			h.tfNote.setText("dented box");
			s.Right();
			Assert.Equal(new[] { "Damaged - 1Z700A - dented box" }, Strings(h.cbCreatedEvents));
			s.Left();
			s.WaitFor<MenuUI>();
			Assert.Empty(Events(server, "event"));

			s.Choose("Update");
			s.WaitFor<MenuUI>();
			string[] item = Events(server, "event").Single()[4].Split('!');
			// JobStopID!type!note!reference!occurred!photos!!container
			Assert.Equal(new[] { "", "Damaged", "dented box", "1Z700A" }, item.Take(4));
			Assert.Equal(new[] { "", "", "" }, item.Skip(5));
			Assert.True(DateTime.Now - DateTime.ParseExact(item[4], "MM/dd/yyyy HH:mm:ss", null) < TimeSpan.FromMinutes(1));
			Assert.Equal(0, s.App.getData().vEvents.size());
		}
	}

	// Parameter 83 = 2: the driver gives a filter, the server's references for it come with
	// "Getting Event Refs", an unknown reference is refused, and a created event takes its
	// reference off the missing list.
	[Fact]
	public void EventReferencesAreFetchedAndCheckedBeforeAnEventIsMade()
	{
		using (ServerStandIn server = new ServerStandIn("45!1|83!2"))
		using (AppSession s = AppSession.LogIn(server))
		{
			Ui.AnswerEdit("1Z700");
			s.Choose("Create Event");
			Assert.IsType<HttpUI>(s.State);
			Assert.Equal("Getting Event Refs...", s.Control<Label>("lblStatus").Text);
			s.WaitFor<CreateEventUI>();
			CreateEventHandler h = EventHandler(s);
			Assert.Equal(new[] { "1Z700A", "1Z700B" }, Strings(h.cbMissingRefs));

			h.tfReference.setText("1Z701A");
			s.Right();
			Assert.Equal("No matching reference found", s.LastDialog);
			Assert.Equal(0, h.cbCreatedEvents.size());

			h.tfReference.setText("1Z700B");
			s.Right();
			Assert.Equal(new[] { "Delivered - 1Z700B - " }, Strings(h.cbCreatedEvents));
			Assert.Equal(new[] { "1Z700A" }, Strings(h.cbMissingRefs));
		}
	}

	// At a stop the event is for the chosen piece's job stop: the piece is the reference, the
	// note carries the location, the new piece and the stop, and every text is MobileEncoded.
	[Fact]
	public void AnEventAtAStopNamesItsPieceAndJobStop()
	{
		using (ServerStandIn server = new ServerStandIn("45!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			Assert.Equal("100 Main St", ((Form)s.State).Text);

			s.Choose("Create Event");
			s.WaitFor<CreateEventUI>();
			CreateEventHandler h = EventHandler(s);
			Select(h.cbEventType, "Damaged");
			Select(h.cbPiece, "1Z700B");
			h.tfNote.setText("wet | torn! 50+");
			h.tfReference.setText("NP~1");
			s.Right();
			s.Left();
			s.WaitFor<MenuUI>();
			s.Choose("Update");
			s.WaitFor<MenuUI>();

			string[] item = Events(server, "event").Single()[4].Split('!');
			Assert.Equal("5001", item[0]);
			Assert.Equal("100 Main St - wet \x05 torn\x01 50\x04 NewPc#:NP\u00021 - StopID:5001", item[2]);
			Assert.Equal("1Z700B", item[3]);
		}
	}

	// Parameter 82: the events wait for the automatic send instead of asking for an update; the
	// send (what its timer runs) takes them to the server once.
	[Fact]
	public void EventsGoWithTheAutomaticSend()
	{
		using (ServerStandIn server = new ServerStandIn("45!1|82!60"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Choose("Create Event");
			s.WaitFor<CreateEventUI>();
			EventHandler(s).tfReference.setText("1Z700A");
			s.Right();
			s.Left();
			s.WaitFor<MenuUI>();
			Assert.False(s.App.getData().updateNeeded());

			HttpHandler.sendEvents(s.App);
			HttpHandler.sendEvents(s.App);
			Assert.Equal("Delivered", Events(server, "event").Single()[4].Split('!')[1]);
			Assert.Equal(0, s.App.getData().vEvents.size());
		}
	}

	// Parameter 7 = 4 polls once as the menu opens. A message read, a reply to it and a message
	// deleted reach the server: the reply at once ("Sending Message"), the read and delete
	// marks with the update on leaving the list. The reply's text keeps the protocol's
	// delimiters and its line break through MobileEncode.
	[Fact]
	public void MessagesAreListedReadRepliedToAndDeleted()
	{
		using (ServerStandIn server = new ServerStandIn("7!4"))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.Until(() => s.Dialogs.Contains("2 New Texts\n"), "the poll's alert");
			s.Choose("Messages");
			s.WaitFor<MessageListUI>();
			Assert.Equal(new[] { "| -- New Message -- ", "N|12/31/2030 08:05:00|Call dispatch whe...", "N|12/31/2030 07:55:00|Good morning. Rou..." }, MessageRows(s));

			ListView list = Ui.Get<ListView>(s.State, "listView");
			list.SelectedIndices.Clear();
			list.Items[2].Selected = true;
			s.Right();
			s.WaitFor<MessageDetailUI>();
			Assert.Equal("Msg 1", s.Control<Label>("lblMsgID").Text);
			Assert.Equal("Good morning. Route R10 has a rush to City Hospital.", s.Control<TextBox>("textBoxMessage").Text);

			s.Right();
			s.WaitFor<MessageSendUI>();
			Assert.Equal("Good morning. Route R10 has a rush to City Hospital.", s.Control<TextBox>("msgReceived").Text);
			s.Type("msgSend", "On my way | ETA 5! ~10^ +\nBob");
			s.Right();
			Assert.Equal("Sending Message...", s.Control<Label>("lblStatus").Text);
			s.WaitFor<MessageListUI>();
			string[] reply = server.Records("message").Single(m => m.Split('|')[7] == "out").Split('|');
			Assert.Equal(new[] { "101", "On my way %7C ETA 5! ~10^ +%0ABob" }, new[] { reply[2], reply[5] });
			Assert.Equal("1", reply[8]);

			Assert.Equal("R|12/31/2030 07:55:00|Good morning. Rou...", MessageRows(s)[2]);
			list = Ui.Get<ListView>(s.State, "listView");
			list.Items[1].Checked = true;
			s.Control<Button>("btnDelete").PerformClick();
			s.WaitFor<MessageListUI>();
			Assert.Equal(2, MessageRows(s).Length);
			Assert.Equal("1 Messages", ((Form)s.State).Text);

			s.Left();
			s.WaitFor<MenuUI>();
			Assert.Equal(new[] { "R", "X" }, server.Records("message").Where(m => m.Split('|')[7] == "in" && m.Split('|')[2] == "101").Select(m => m.Split('|')[3]));
			Assert.Contains("Messages (0N/0U/1R)", s.Items());

			// A poll that brings a new text while the list is open puts it first; a row chosen
			// still opens its own message.
			s.Choose("Messages");
			s.WaitFor<MessageListUI>();
			server.Stop();
			File.AppendAllText(server.Data, "message|8|101|N|12/31/2030 08:20:00|Fresh one|2|in|\n");
			server.Restart();
			MessageHandler poller = s.App.getData().messageHandler;
			s.Until(() => { poller.poll(); return s.Dialogs.Contains("1 New Text\n"); }, "the new text's alert");
			Stops.SelectRow(s, "Good morning");
			s.WaitFor<MessageDetailUI>();
			Assert.Equal("Msg 1", s.Control<Label>("lblMsgID").Text);
		}
	}

	// Parameter 7 = 3: the poll timer the menu starts brings the dispatcher's messages, which the
	// server then counts as unread. Texts (type 2) are kept and counted by status, a job assignment
	// (5) is only counted, an optimization note (6) is shown; with a manifest open either one makes
	// the program fetch the new jobs after the alert (here to the accept/reject screen, parameter
	// 65).
	[Fact]
	public void ThePollsReplyCountsTextsAndAnnouncesJobsAndNotes()
	{
		Func<string, string> messages = t => t.Replace("message|3|102|",
			"message|4|101|U|12/31/2030 08:10:00|Seen this?|2|in|\n"
			+ "message|5|101|R|12/31/2030 08:11:00|Old one|2|in|\n"
			+ "message|6|101|N|12/31/2030 08:12:00|Job J702 assigned|5|in|\n"
			+ "message|7|101|N|12/31/2030 08:13:00|Stops were reordered.|6|in|\n"
			+ "message|3|102|");
		using (ServerStandIn server = new ServerStandIn("7!3|65!1", messages))
		using (AppSession s = AppSession.Open(server, "1001", backToMenu: true))
		{
			s.WaitFor<AcceptRejectJobsUI>(10000);
			s.App.getData().messageHandler.stop();
			Assert.Contains("1 New Job\n2 New Texts\nStops were reordered.", s.Dialogs);
			Assert.Equal(new[] { "U", "U", "U", "R", "U", "U" }, server.Records("message").Where(m => m.Split('|')[2] == "101").Select(m => m.Split('|')[3]));
			s.App.transitionState(StateMachine.MENU_STATE);
			s.WaitFor<MenuUI>();
			Assert.Contains("Messages (2N/1U/1R)", s.Items());
			s.Choose("Messages");
			s.WaitFor<MessageListUI>();
			Assert.Equal(new[] { "R|12/31/2030 08:11:00|Old one", "U|12/31/2030 08:10:00|Seen this?", "N|12/31/2030 08:05:00|Call dispatch whe...", "N|12/31/2030 07:55:00|Good morning. Rou..." },
				MessageRows(s).Skip(1));
		}
	}
}
