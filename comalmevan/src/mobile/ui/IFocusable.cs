namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A widget that can take the input focus.
	/// </summary>
	public interface IFocusable
	{
		bool requestFocus();
	}
}
