using System;

using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
	/// <summary>
	/// Entered after data is marked for sending. With nothing waiting it goes back to the menu;
	/// otherwise it sends ("Updating Data"). A config of boxed true means prompt first, unless
	/// the settings already asked for a send (bSendData): the driver may then leave the data for
	/// a later update.
	/// </summary>
	public class CheckSendDataState : AbstractState
	{
		public override void enterState(Object stateInput)
		{
			base.enterState(stateInput);
			ApplicationData appData = app.getData();

			bool bPromptUpdate = EcUtil.isInstanceOf(Types.Boolean_t, stateConfig) && (bool) stateConfig;

			if (!appData.updateNeeded())
			{
				app.transitionState(this, StateMachine.MENU_STATE);
			}
			else if (bPromptUpdate && !appData.bSendData)
			{
				ButtonListener yesButtonListener = delegate(Object data)
				{
					sendData();
				};
				ButtonListener noButtonListener = delegate(Object data)
				{
					app.transitionState(this, StateMachine.MENU_STATE);
				};
				String msg = "You have entered data that has not been sent to the server yet.\n\nDo you want to send it now?";
				app.showDialog(ApplicationData.DIALOG_PROMPT_UPDATE, "Update needed", msg, new ButtonSpec.Yes(yesButtonListener), new ButtonSpec.No(noButtonListener));
			}
			else
			{
				sendData();
			}
		}

		/// <summary>
		/// Without a network the data stays for a later update and the menu follows the notice.
		/// </summary>
		protected virtual void sendData()
		{
			if (HttpHandler.connectedToNetwork(app))
			{
				app.transitionState(this, StateMachine.HTTP_STATE, new Integer(1000006));
			}
			else
			{
				app.transitionState(this, StateMachine.MENU_STATE);
			}
		}
	}
}
