using com.almevan.mobile;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// First run: the licence page, then the login screen through HttpUI "Logging In" to the menu
// (later runs: StartStateTests).
public class FirstRunTests
{
	[Fact]
	public void FirstRunLogsInToTheMenu()
	{
		using (ServerStandIn server = new ServerStandIn())
		using (AppSession s = new AppSession(server: server))
		{
			s.FirstRunLogin("", "");
			Assert.Contains("Please enter a UserName", s.LastDialog);

			s.Type("tbUserName", "bob");
			s.Type("tbPassword", "wrong");
			s.Right();
			s.WaitFor<HttpUI>();
			s.WaitFor<LoginUI>();
			Assert.Contains("Invalid UserName or Password", s.LastDialog);

			s.Type("tbUserName", "bob");
			s.Type("tbPassword", "bob123");
			s.Right();
			s.WaitFor<MenuUI>();
			Assert.Contains("Choose Manifest", s.Items());
		}
	}

	[Fact]
	public void DecliningTheLicenceEndsTheProgram()
	{
		using (AppSession s = new AppSession())
		{
			s.Start();
			s.WaitFor<EulaUI>();
			s.Left();
			s.WaitFor<ShutdownState>();
		}
	}
}
