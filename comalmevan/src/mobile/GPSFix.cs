namespace com.almevan.mobile
{
	using System;
	using com.almevan.compatibility.java;

	/// <summary>
	/// One position report from the location source. Fixes are reused through a small pool:
	/// getFromPool hands out a cleared fix and returnToPool takes it back, so a caller that keeps
	/// values must copy them with setValuesFrom.
	/// </summary>
	public class GPSFix
	{
		/// <summary>
		/// Fixes kept for reuse; more than this many returned fixes are left to the collector.
		/// </summary>
		private const int MAX_POOL_SIZE = 8;
		private static Vector vPool = new Vector();

		private double latitude = double.NaN;
		private double longitude = double.NaN;

		/// <summary>Decimal degrees as sent to the server, "." as the decimal point.</summary>
		public String LatitudeDegrees = "";
		public String LongitudeDegrees = "";
		public String LatitudeDegMinSec = "";
		public String LongitudeDegMinSec = "";

		/// <summary>Satellite time of the fix (ms since the epoch) and its text form.</summary>
		public long TimeStamp;
		public String TimeStampString = "";
		/// <summary>Device time the fix arrived (ms since the epoch).</summary>
		public long FixReceivedTimeStamp;

		/// <summary>km/h</summary>
		public float Speed;
		/// <summary>degrees, only while moving</summary>
		public float TravelDirection;
		/// <summary>metres, 0 when not known</summary>
		public float LatLonAccuracy;
		/// <summary>metres above sea level, valid when bHasAltitude</summary>
		public float Altitude;
		public bool bHasAltitude;

		public bool bIsScheduledUpdate;
		public bool bIsFakeLocation;
		public String ResponseCodeString = "";
		public String provider = "";

		public GPSFix()
		{
		}

		public virtual double getLatitude()
		{
			return latitude;
		}

		public virtual double getLongitude()
		{
			return longitude;
		}

		/// <summary>
		/// Sets the latitude and its decimal-degrees text together.
		/// </summary>
		public virtual void setLatitude(double lat)
		{
			latitude = lat;
			LatitudeDegrees = EcUtil.valueOf(lat);
		}

		public virtual void setLongitude(double lon)
		{
			longitude = lon;
			LongitudeDegrees = EcUtil.valueOf(lon);
		}

		public virtual float getLatLonAccuracy()
		{
			return LatLonAccuracy;
		}

		public virtual void setValuesFrom(GPSFix fix)
		{
			if (fix != null)
			{
				latitude = fix.latitude;
				longitude = fix.longitude;
				LatitudeDegrees = fix.LatitudeDegrees;
				LongitudeDegrees = fix.LongitudeDegrees;
				LatitudeDegMinSec = fix.LatitudeDegMinSec;
				LongitudeDegMinSec = fix.LongitudeDegMinSec;
				TimeStamp = fix.TimeStamp;
				TimeStampString = fix.TimeStampString;
				FixReceivedTimeStamp = fix.FixReceivedTimeStamp;
				Speed = fix.Speed;
				TravelDirection = fix.TravelDirection;
				LatLonAccuracy = fix.LatLonAccuracy;
				Altitude = fix.Altitude;
				bHasAltitude = fix.bHasAltitude;
				bIsScheduledUpdate = fix.bIsScheduledUpdate;
				bIsFakeLocation = fix.bIsFakeLocation;
				ResponseCodeString = fix.ResponseCodeString;
				provider = fix.provider;
			}
		}

		/// <summary>
		/// Back to the state of a new fix, so nothing of an earlier use leaks into the next.
		/// </summary>
		private void clear()
		{
			setValuesFrom(blank);
		}
		private static readonly GPSFix blank = new GPSFix();

		public static GPSFix getFromPool()
		{
			GPSFix fix = null;
			lock (vPool)
			{
				if (vPool.size() > 0)
				{
					fix = (GPSFix) vPool.elementAt(vPool.size() - 1);
					vPool.removeElementAt(vPool.size() - 1);
				}
			}
			if (fix == null)
			{
				fix = new GPSFix();
			}
			else
			{
				fix.clear();
			}
			return fix;
		}

		public static void returnToPool(GPSFix fix)
		{
			if (fix != null)
			{
				lock (vPool)
				{
					if (vPool.size() < MAX_POOL_SIZE)
					{
						vPool.addElement(fix);
					}
				}
			}
		}
	}
}
