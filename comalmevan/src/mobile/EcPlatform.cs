/*
 * Gives the platform ids a short class name. Each constant is a compile-time copy of its
 * ApplicationData value, so the two always agree and both work as switch labels.
 */
namespace com.almevan.mobile
{
	/// <summary>
	/// Platform ids, as ApplicationData defines them.
	/// </summary>
	public class EcPlatform
	{
		public const int MIDP           = com.almevan.mobile.data.ApplicationData.MIDP;
		public const int ANDROID        = com.almevan.mobile.data.ApplicationData.ANDROID;
		public const int WINDOWS_MOBILE = com.almevan.mobile.data.ApplicationData.WINDOWS_MOBILE;
		public const int IOS            = com.almevan.mobile.data.ApplicationData.IOS;
		public const int WINDOWS_PHONE  = com.almevan.mobile.data.ApplicationData.WINDOWS_PHONE;
	}
}
