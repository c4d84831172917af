using System;
using com.almevan.mobile.data;

namespace com.almevan.mobile
{
	/// <summary>
	/// The handheld the app runs on (Device and its platform subclasses).
	/// </summary>
	public interface IDevice
	{
		void deinitDevice();
		String getDataDir();
		IFile getSoundsDir();
		IFile getDocsDir(bool bUsePublicDirectory);
		String getDeviceID();
		int getOSMajorVersion();

		bool copyFile(IFile source, IFile dest, bool bOverwrite);
		bool deleteFile(Uri uri);
		bool deleteFile(IFile file);

		/// <summary>
		/// 1 when the network is usable; any other value is the status of a refused request.
		/// </summary>
		int checkNetworkStatus();
		HttpResult sendHttp(String URL, String sRequest);
		/// <summary>
		/// oRequest: null for a GET, a String or a Vector body; outputFile null returns the reply
		/// as text.
		/// </summary>
		HttpResult sendHttp(String URL, Object oRequest, String outputFile);

		bool hasGPS();
		IGPS getGPS();
		bool hasBarcodeReader();
		IBarcodeReader getBarcodeReader();
		bool hasCamera();
		/// <summary>
		/// fallback is played when the named sound file cannot be.
		/// </summary>
		void playSound(String soundFilename, int fallback);
	}
}
