using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// Completing a stop: the job stops chosen, the late reason, the COD, the supplemental form, the
// proof of delivery with its signature (and photos, which the camera gives only on a device), and
// the update that sends them, from the program's start against the server stand-in; then the
// rules the completion rests on.
public class StopCompleteTests
{
	[Fact]
	public void CompletingAStopSendsItsLateReasonCodFormPodAndSignatureAndTheNextReplyShowsItDone()
	{
		// 5004 joins 5002 at City Hospital (one stop of two job stops), 5002 is late, the driver
		// chooses the completed jobs (44) and the COD is asked on job stop sequence 2 (135).
		using (ServerStandIn server = new ServerStandIn("44!1|135!2", t => t
			.Replace("jobstop|5004|701|2|D|4|1001|4|12/31/2030|13:00|A|Suite 12|", "jobstop|5004|701|2|D|3|1001|4|12/31/2030|11:00|A|Pharmacy|")
			.Replace("|12/31/2030|12:00|30+1++", "|12/31/2020|12:00|30+1++")))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.SelectRow(s, "5 Elm Rd");
			s.WaitFor<StopDetailUI>();
			s.Right();
			s.WaitFor<LateReasonUI>();
			Stops.Pick(s, "Late - Traffic");
			s.Right();
			s.WaitFor<MenuUI>();

			s.Choose("Stop Complete/Enter POD");
			s.WaitFor<ChooseStopCompleteUI>();
			Assert.Equal(2, s.Rows().Length);
			s.Right();
			s.Pump(300);
			Assert.Equal("Please select at least one job", s.LastDialog);
			foreach (ListViewItem row in Ui.Get<ListView>(s.State, "listView").Items)
				row.Checked = true;
			s.Right();

			s.WaitFor<LateReasonUI>();
			Assert.Equal("Not all pieces are completed, Do you want to clear this stop anyway?", s.LastDialog);
			Stops.Pick(s, "Late - Traffic");
			s.Type("_textBox", "detour");
			s.Right();

			s.WaitFor<CodUI>();
			Assert.Equal("COD: $25.00", s.Control<Label>("lblCodAmount").Text);
			Stops.Pick(s, "Cash");
			s.Right();

			SupplementalFormUI form = s.WaitFor<SupplementalFormUI>();
			Assert.Equal("Delivery Check", form.Text);
			Stops.All(form).OfType<TextBox>().First(t => t.Visible).Text = "SEAL-9";
			Stops.All(form).OfType<Button>().First(b => b.Text == "-- Set Date --").PerformClick();
			// The date the picker shows (today's) is the answer.
			string shown = Stops.All(form).OfType<DateTimePicker>().First().Text;
			s.Right();

			s.WaitFor<PodUI>();
			Assert.False(s.Control<Button>("btnPhoto").Visible);
			s.Type("tfPodName", "R. Smith");
			s.Control<Button>("btnSign").PerformClick();
			s.WaitFor<SignatureCaptureUI>();
			Ui.Sign(Stops.All((Control)s.State).OfType<SignaturePad>().First());
			s.Right();
			s.WaitFor<PodUI>();
			Assert.Equal("R. Smith", s.Control<TextBox>("tfPodName").Text);
			s.Right();
			s.WaitFor<HttpUI>();
			MenuUI menu = s.WaitFor<MenuUI>();

			foreach (string id in new[] { "5002", "5004" })
			{
				string[] js = server.JobStop(id);
				Assert.Equal("C", js[10]);
				Assert.Equal("R. Smith", js[30]);
				Assert.Equal("0A8A3C287814", js[31]);
			}
			Assert.Equal("Late - Traffic", server.JobStop("5002")[34]);
			Assert.Equal("5 Elm Rd - detour - StopID:5002", server.JobStop("5002")[35]);
			Assert.Equal("", server.JobStop("5004")[34]);
			string[] events = server.Records("event");
			Assert.Contains(events, e => e.Contains("|5002!CODAmount!5 Elm Rd - 25.00!"));
			Assert.Contains(events, e => e.Contains("|5002!CODPayType!5 Elm Rd - Cash!"));
			Assert.Contains(events, e => e.Contains("|supformevent|") && e.Contains("|5002!SupForm!SEAL-9!Seal!"));
			Assert.Contains(events, e => e.Contains("|supformevent|") && e.Contains("|5002!SupForm!" + shown + "!Inspected!"));

			// The stops reply of the update has the job stops completed, as the server now keeps them.
			Assert.Equal("bob 1001 (12/31)", menu.Text);
			Assert.Contains("Stops (1/3)", s.Items());
			Assert.Equal("C", Stops.Find(s.App.getData(), "5004").JobStopStatus);
			Assert.Equal("", Stops.Find(s.App.getData(), "5004").SendStatus);
		}
	}

	[Fact]
	public void TheCompletionStepsStopTooEarlyOrOnMissingPiecesBeforeAskingAnythingElse()
	{
		// Departure before the scheduled time (98 = 0) is refused before the pieces are looked at.
		using (ServerStandIn server = new ServerStandIn("98!0"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			s.Choose("Stop Complete/Enter POD");
			s.Pump(500);
			Assert.Equal("You are departing too early.  Please wait until the scheduled departure time: 12/31/2030 09:30", s.LastDialog);
			s.WaitFor<MenuUI>();
		}
		// Pickup pieces not all scanned (75 = 1) block the stop; once scanned, the driver confirms.
		using (ServerStandIn server = new ServerStandIn("15!1|31!1|75!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			s.Choose("Stop Complete/Enter POD");
			s.Pump(500);
			Assert.Equal("Not all pieces are completed", s.LastDialog);
			Assert.IsType<MenuUI>(s.State);

			s.Choose("Scan On Match");
			s.WaitFor<ScanOnOffUI>();
			Stops.Scan(s, "PieceReference", "CAGE1");
			Stops.Scan(s, "PieceReference", "1Z700A");
			s.Left();
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			s.Answer("No");
			s.Choose("Stop Complete/Enter POD");
			s.Pump(500);
			Assert.Equal("Clear Stop / Enter POD?", s.LastDialog);
			Assert.IsType<MenuUI>(s.State);
			Assert.Equal("N", server.JobStop("5001")[10]);
		}
	}

	[Fact]
	public void LateMeansPastTheLateTimeOrElseTheScheduledOneAtArrivalDepartureOrNow()
	{
		using (ServerStandIn server = new ServerStandIn(""))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			JobStopItem js = Stops.Find(s.App.getData(), "5002");
			// Late at 12/31/2030 12:00, scheduled 11:00.
			Assert.False(js.isLate(LateReasonHandler.TRIGGER_STOP_SELECTED));
			js.DepartDateTime = "12/31/2030 12:01:00";
			js.ArriveDateTime = "12/31/2030 11:59:00";
			Assert.True(js.isLate(LateReasonHandler.TRIGGER_STOP_COMPLETE));
			Assert.False(js.isLate(LateReasonHandler.TRIGGER_ARRIVE_LOCATION));
			Assert.False(js.isLate(LateReasonHandler.TRIGGER_STOP_SELECTED));

			// With no late time the scheduled time is the limit.
			js.LateDate = "";
			Assert.True(js.isLate(LateReasonHandler.TRIGGER_ARRIVE_LOCATION));

			// A reason given for the completion, or a completed job stop, is late no more.
			js.LateEventType = "Late - Traffic";
			Assert.False(js.isLate(LateReasonHandler.TRIGGER_STOP_COMPLETE));
			Assert.True(js.isLate(LateReasonHandler.TRIGGER_ARRIVE_LOCATION));
			js.JobStopStatus = "C";
			Assert.False(js.isLate(LateReasonHandler.TRIGGER_ARRIVE_LOCATION));

			js = Stops.Find(s.App.getData(), "5001");
			js.ScheduledDate = "01/01/2020";
			Assert.True(js.isLate(LateReasonHandler.TRIGGER_STOP_SELECTED));
		}
	}

	[Fact]
	public void PodPhotosGoToTheServerInBase64AndComeBackByteForByte()
	{
		using (ServerStandIn server = new ServerStandIn(""))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			Stops.Select(s, "100 Main St");
			s.Choose("Stop Complete/Enter POD");
			s.WaitFor<PodUI>();

			// What the camera leaves in the photo folder, as it is and as WindowsMobileDevice
			// keeps a picture in base64; the Photo button (hidden here, there is no camera)
			// hands each to the POD this way.
			PodHandler pod = Ui.Get<PodHandler>(s.State, "dataHandler");
			string dir = ((Device)Device.getDevice()).getPhotoDir().getAbsolutePath();
			Directory.CreateDirectory(dir);
			byte[] picture = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7 + i / 256)).ToArray();
			string plain = Path.Combine(dir, pod.getPodPhotoFileName(false));
			File.WriteAllBytes(plain, picture);
			string encoded = Path.Combine(dir, "pod-2.jpg.b64");
			using (Stream output = new Base64OutputStream(new FileStream(encoded, FileMode.Create)))
			using (Stream input = new MemoryStream(picture.Reverse().ToArray()))
				input.CopyTo(output, 3000);
			Assert.True(pod.addPhoto(EcUtil.getFileURI(plain, false)));
			Assert.True(pod.addPhoto(EcUtil.getFileURI(encoded, true)));

			s.Right();
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			string[][] files = server.Records("file").Select(r => r.Split('|')).OrderBy(f => f[4]).ToArray();
			Assert.Equal(2, files.Length);
			Assert.All(files, f => Assert.Equal("5", f[2]));
			Assert.All(files, f => Assert.Equal("5001", f[3]));
			Assert.Equal(picture, Convert.FromBase64String(files[0][7]));
			Assert.Equal(picture.Reverse().ToArray(), Convert.FromBase64String(files[1][7]));

			// And back through the decoding stream the picture boxes read them with.
			using (Stream decoded = new Base64InputStream(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(files[0][7]))))
			using (MemoryStream bytes = new MemoryStream())
			{
				decoded.CopyTo(bytes, 1000);
				Assert.Equal(picture, bytes.ToArray());
			}
		}
	}
}
