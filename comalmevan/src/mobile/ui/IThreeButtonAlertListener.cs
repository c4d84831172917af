using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Gets the presses of all three buttons of an alert.
	/// </summary>
	public interface IThreeButtonAlertListener : ITwoButtonAlertListener
	{
		void buttonThreePressed(Object data);
	}
}
