using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// A platform object wrapped behind one of the app's interfaces; Factory.wrap sets it.
	/// </summary>
	public interface IWrapper
	{
		Object getWrappedObject();
		void setWrappedObject(Object objectToWrap);
	}
}
