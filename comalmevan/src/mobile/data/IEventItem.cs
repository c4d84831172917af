using System;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// An item shown in the created-events list. Every event item is also stored, one line each,
	/// in its persistence store.
	/// </summary>
	public interface IEventItem : IPersistable
	{
		/// <summary>mode 1 is the step-mode text, 0 the normal text</summary>
		string getDisplayString(int mode);
	}
}
