using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Called with the row chosen in a list and the object on that row.
	/// </summary>
	public delegate void ListSelectionListener(int row, Object selectedObject);
}
