using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Gets the presses of an alert's first button.
	/// </summary>
	public interface IOneButtonAlertListener
	{
		void buttonOnePressed(Object data);
	}
}
