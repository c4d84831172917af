using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A date entry widget.
	/// </summary>
	public interface IDatePicker
	{
		Date getDate();
		String getDateString();
		void setDate(Date date);
		void setDate(String date);
	}
}
