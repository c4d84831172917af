using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// A record that can be saved to a persistence store as one string.
	/// </summary>
	public interface IPersistable
	{
		String getPersistenceString();
	}
}
