namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A screen made of tabs.
	/// </summary>
	public interface ITabController
	{
		void selectTab(int tabIndex);
	}
}
