using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A push button; a press calls its listener with the button's data.
	/// </summary>
	public interface IButton
	{
		String getText();
		void setText(String text);
		void setEnabled(bool bEnabled);
		void setListener(ButtonListener listener);
		void setData(String data);
	}
}
