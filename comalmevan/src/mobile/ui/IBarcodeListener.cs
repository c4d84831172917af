using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// Gets the data of each barcode scanned.
	/// </summary>
	public interface IBarcodeListener
	{
		void onReadBarcode(String barcodeData);
	}
}
