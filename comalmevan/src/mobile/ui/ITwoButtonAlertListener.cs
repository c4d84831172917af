using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Gets the presses of an alert's first two buttons.
	/// </summary>
	public interface ITwoButtonAlertListener : IOneButtonAlertListener
	{
		void buttonTwoPressed(Object data);
	}
}
