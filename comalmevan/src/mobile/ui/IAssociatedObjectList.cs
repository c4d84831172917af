using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A list whose rows each carry an object.
	/// </summary>
	public interface IAssociatedObjectList
	{
		Object getObject(int index);
		int size();
	}
}
