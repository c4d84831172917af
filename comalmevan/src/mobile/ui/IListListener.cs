using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Told which list row was chosen.
	/// </summary>
	public interface IListListener
	{
		void listItemSelected(int index, Object item);
	}
}
