using System;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
	/// <summary>
	/// A device barcode reader; each listener gets onReadBarcode for a scan.
	/// </summary>
	public interface IBarcodeReader
	{
		bool enable();
		bool disable();
		bool isEnabled();
		void addBarcodeListener(IBarcodeListener listener);
		void removeBarcodeListener(IBarcodeListener listener);
	}
}
