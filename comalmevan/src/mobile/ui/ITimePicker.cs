using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A time entry widget.
	/// </summary>
	public interface ITimePicker
	{
		Date getTime();
		String getTimeString();
		void setTime(Date time);
		void setTime(String time);
	}
}
