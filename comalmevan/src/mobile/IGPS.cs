using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// The device's location source (GPS and its platform subclass).
	/// </summary>
	public interface IGPS
	{
		bool start();
		void stop();
		bool isEnabled();
		void promptToEnable();
		bool allowFakeLocations();
		String getFakeLocationMessage();
		/// <summary>
		/// Null when there is no fix yet.
		/// </summary>
		GPSFix getLastKnownLocation();
		double getLatitude();
		/// <summary>
		/// {latitude, longitude} of an address, or null.
		/// </summary>
		double[] geoCode(String address);
	}
}
