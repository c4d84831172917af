using System.IO;
using com.almevan.mobile;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The program starts as Main joins it and reaches its first screen; the handheld's rules the
// jobs rest on.
public class StartTests
{
	[Fact]
	public void FreshStartShowsTheLicencePage()
	{
		using (AppSession s = new AppSession())
		{
			s.Start();
			EulaUI eula = s.WaitFor<EulaUI>();
			Assert.Equal(StateMachine.EULA_STATE, eula.getStateID());
		}
	}

	// The stores are written in the program's own folder (getDataDir under Mono).
	[Fact]
	public void TheStoresAreKeptBesideTheProgram()
	{
		using (ServerStandIn server = new ServerStandIn())
		using (AppSession s = new AppSession(server: server))
		{
			s.FirstRunLogin("bob", "bob123");
			s.WaitFor<MenuUI>();
			string dir = Path.GetDirectoryName(typeof(EcMobileWindowsMobile).Assembly.Location);
			Assert.Contains("UserGUID\t" + s.App.getData().UserGUID, File.ReadAllText(Path.Combine(dir, "appState.txt")));
		}
	}

	// A request needs the phone signal (80 on this handheld) to reach parameter 68: above it the
	// menu's request gets the weak-signal notice and stays; at it the request goes out.
	[Fact]
	public void ARequestWantsTheMinimumSignal()
	{
		foreach (int minimum in new[] { 81, 80 })
		{
			using (ServerStandIn server = ExchangeTests.ServerWith("68!" + minimum + "|108!1"))
			using (AppSession s = new AppSession(server: server))
			{
				s.FirstRunLogin("bob", "bob123");
				s.WaitFor<MenuUI>();
				s.Choose("Choose Manifest");
				if (minimum > 80)
				{
					Assert.IsType<MenuUI>(s.State);
					Assert.Equal(HttpResult.STR_WEAK_SIGNAL, s.LastDialog);
				}
				else
				{
					s.WaitFor<ManifestListUI>();
				}
			}
		}
	}
}
