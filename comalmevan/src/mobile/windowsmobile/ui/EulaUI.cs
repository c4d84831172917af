namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The licence page shown on a first run. It takes WebUI's config, {URL, Integer target
	/// state}: Accept goes on to the target (login), Decline ends the program.
	/// </summary>
	public class EulaUI : WebUI
	{
		public EulaUI() : base()
		{
		}

		protected override void createUI()
		{
			base.createUI();

			setButtonText("Decline", "Accept");
			this.Text = "License Agreement";
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.SHUTDOWN_STATE);
		}

		protected override void btnRightClicked()
		{
			app.transitionState(this.transitionToState);
		}
	}
}
