using com.almevan.mobile;
using com.almevan.mobile.windowsmobile.ui;
using Xunit;

// The program starts as Main joins it and reaches its first screen.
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
}
