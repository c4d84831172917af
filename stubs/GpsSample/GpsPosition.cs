// Stand-in for GpsPosition of the Windows Mobile GPS sample
// (Microsoft.WindowsMobile.Samples.Location): one fix from the GPS intermediate driver. Besides
// the sample's members it carries SysTime, the fix's time as the SYSTEMTIME that
// WindowsMobileDevice.setClock takes, so this file is compiled into the application's assembly.
using System;
using com.almevan.mobile.windowsmobile;

namespace Microsoft.WindowsMobile.Samples.Location
{
	public class GpsPosition
	{
		private DateTime time;
		private double latitude;
		private double longitude;
		private float speed;
		private float heading;
		private bool speedValid;
		private bool headingValid;

		/// <summary>
		/// A fix taken now (UTC) at the given place. Speed (knots) and heading (degrees) are valid
		/// only when given.
		/// </summary>
		internal GpsPosition(double latitude, double longitude, float? speed, float? heading)
		{
			this.time = DateTime.UtcNow;
			this.latitude = latitude;
			this.longitude = longitude;
			this.speedValid = speed.HasValue;
			this.speed = speed.GetValueOrDefault();
			this.headingValid = heading.HasValue;
			this.heading = heading.GetValueOrDefault();
		}

		public bool TimeValid {
			get { return true; }
		}

		/// <summary>Satellite time, UTC.</summary>
		public DateTime Time {
			get { return time; }
		}

		public WindowsMobileDevice.WinCE.SYSTEMTIME SysTime {
			get {
				WindowsMobileDevice.WinCE.SYSTEMTIME sysTime = new WindowsMobileDevice.WinCE.SYSTEMTIME();
				sysTime.year = (Int16)time.Year;
				sysTime.month = (Int16)time.Month;
				sysTime.dayOfWeek = (Int16)time.DayOfWeek;
				sysTime.day = (Int16)time.Day;
				sysTime.hour = (Int16)time.Hour;
				sysTime.minute = (Int16)time.Minute;
				sysTime.second = (Int16)time.Second;
				sysTime.millisecond = (Int16)time.Millisecond;
				return sysTime;
			}
		}

		public bool LatitudeValid {
			get { return true; }
		}

		public bool LongitudeValid {
			get { return true; }
		}

		/// <summary>Decimal degrees, north positive.</summary>
		public double Latitude {
			get { return latitude; }
		}

		/// <summary>Decimal degrees, east positive.</summary>
		public double Longitude {
			get { return longitude; }
		}

		public DegreesMinutesSeconds LatitudeInDegreesMinutesSeconds {
			get { return new DegreesMinutesSeconds(latitude); }
		}

		public DegreesMinutesSeconds LongitudeInDegreesMinutesSeconds {
			get { return new DegreesMinutesSeconds(longitude); }
		}

		/// <summary>The positions given to this stand-in carry no altitude.</summary>
		public bool SeaLevelAltitudeValid {
			get { return false; }
		}

		/// <summary>Meters above sea level.</summary>
		public float SeaLevelAltitude {
			get { return 0; }
		}

		public bool SpeedValid {
			get { return speedValid; }
		}

		/// <summary>Knots.</summary>
		public float Speed {
			get { return speed; }
		}

		public bool HeadingValid {
			get { return headingValid; }
		}

		/// <summary>Degrees from true north.</summary>
		public float Heading {
			get { return heading; }
		}
	}
}
