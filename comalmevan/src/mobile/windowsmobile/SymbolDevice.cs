namespace com.almevan.mobile.windowsmobile
{
	/// <summary>
	/// A Symbol (Motorola) handheld, whose own scanner feeds barcodes; the code only tests a device
	/// for this type.
	/// </summary>
	public class SymbolDevice : WindowsMobileDevice
	{
		internal SymbolDevice(IApplication app) : base(app)
		{
		}
	}
}
