using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A screen; its output becomes the next state's input.
	/// </summary>
	public interface IUI
	{
		void setStateOutput(Object output);
	}
}
