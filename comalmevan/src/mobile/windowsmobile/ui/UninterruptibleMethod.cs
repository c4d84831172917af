using System;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// A method run whole from a button press, such as taking a photo; it takes the button's data.
	/// </summary>
	public delegate void UninterruptibleMethod(Object data);
}
