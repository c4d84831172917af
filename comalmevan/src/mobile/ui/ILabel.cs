using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A widget showing one line of text.
	/// </summary>
	public interface ILabel
	{
		String getText();
		void setText(String text);
		/// <summary>
		/// color is 0xRRGGBB, or ApplicationData.COLOR_DEFAULT.
		/// </summary>
		void setTextColor(int color);
		void setVisible(bool bVisible);
	}
}
