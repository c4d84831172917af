using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Called when a button is pressed; data is the button's or dialog's data.
	/// </summary>
	public delegate void ButtonListener(Object data);
}
