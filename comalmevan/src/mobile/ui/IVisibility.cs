namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A widget that can be shown or hidden.
	/// </summary>
	public interface IVisibility
	{
		void setVisible(bool bVisible);
	}
}
