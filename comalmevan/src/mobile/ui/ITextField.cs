using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// An editable text field.
	/// </summary>
	public interface ITextField : IFocusable
	{
		String getText();
		void setText(String text);
		void setTextColor(int color);
		void setEnabled(bool bEnabled);
		bool isVisible();
		void setVisible(bool bVisible);
	}
}
