using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The handheld's rules the jobs rest on (the program's start: FirstRunTests, StartStateTests).
public class StartTests
{
	// A request needs the phone signal (80 on this handheld) to reach parameter 68: above it the
	// menu's request gets the weak-signal notice and stays; at it the request goes out.
	[Fact]
	public void ARequestWantsTheMinimumSignal()
	{
		foreach (int minimum in new[] { 81, 80 })
		{
			using (ServerStandIn server = new ServerStandIn("68!" + minimum))
			using (AppSession s = AppSession.LogIn(server))
			{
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
