using System.IO;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The states that are not screens and choose where the program goes: InitialState by what was
// saved, CheckSendDataState by what is waiting to be sent and how it was entered.
public class StartStateTests
{
	// A start with a saved user goes to the menu; one whose settings were saved by another
	// version sends what is waiting, then asks for a fresh login (a first run, with nothing saved,
	// shows the licence page: FirstRunTests).
	[Fact]
	public void InitialStateGoesToTheMenuUnlessTheSettingsAreFromAnotherVersion()
	{
		using (ServerStandIn server = new ServerStandIn())
		{
			AppSession.LogIn(server).Dispose();
			using (AppSession s = new AppSession(fresh: false))
			{
				s.Start();
				s.WaitFor<MenuUI>();
				Assert.Contains("Choose Manifest", s.Items());
			}

			string appState = Path.Combine(AppSession.DataDir, "appState.txt");
			File.WriteAllText(appState, File.ReadAllText(appState).Replace("EC_VERSION\t" + ApplicationData.getVersion(), "EC_VERSION\t2001010000"));
			using (AppSession s = new AppSession(fresh: false))
			{
				s.Start();
				Assert.Equal("Updating Data...", Ui.Get<System.Windows.Forms.Label>(s.WaitFor<HttpUI>(), "lblStatus").Text);
				s.WaitFor<LoginUI>();
				Assert.Equal("", s.App.getData().UserGUID);
				Assert.Equal("acme", s.Control<System.Windows.Forms.TextBox>("tbWebSite").Text);
			}
		}
	}

	// Entered with nothing waiting it goes back to the menu. With data waiting and a config of
	// true (an acknowledgement with Stop Detail on the menu, 51) it asks first: Yes sends it (No
	// is in ExchangeTests); when the settings already asked for a send (parameter 5 bit 2 on an
	// acknowledgement) it sends without asking.
	[Fact]
	public void CheckSendDataStateAsksBeforeSendingUnlessASendWasAskedFor()
	{
		using (ServerStandIn server = new ServerStandIn("51!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			s.Choose(s.Items()[0]);
			s.WaitFor<MenuUI>();
			int dialogs = s.Dialogs.Count;
			s.App.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);
			s.WaitFor<MenuUI>();
			Assert.Equal(dialogs, s.Dialogs.Count);

			s.Answer("Yes");
			s.Choose("Ack Stop");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.StartsWith("You have entered data that has not been sent", s.LastDialog);
			Assert.Equal("A", server.JobStop("5001")[10]);
		}
		using (ServerStandIn server = new ServerStandIn("5!2|51!1"))
		using (AppSession s = AppSession.Open(server, "1001"))
		{
			s.Choose(s.Items()[0]);
			s.WaitFor<MenuUI>();
			int dialogs = s.Dialogs.Count;
			s.Choose("Ack Stop");
			s.WaitFor<HttpUI>();
			s.WaitFor<MenuUI>();
			Assert.Equal(dialogs, s.Dialogs.Count);
			Assert.Equal("A", server.JobStop("5001")[10]);
		}
	}
}
