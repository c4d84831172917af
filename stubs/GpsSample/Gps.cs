// Stand-in for Gps of the Windows Mobile GPS sample (Microsoft.WindowsMobile.Samples.Location),
// the wrapper of the handheld's GPS intermediate driver, and for the sample's two event-handler
// delegates. There is no GPS receiver: the fixes come from the text file named by the
// GPS_POSITIONS environment variable, one "latitude,longitude[,speed,heading]" line each
// (decimal degrees, knots, degrees; '.' as the decimal point). While open, the driver takes the
// next line once a second and raises LocationChanged with it, and GetPosition takes the next line
// too; after the last line it starts again at the first. Without the setting there is no fix:
// no LocationChanged, and GetPosition gives null.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsMobile.Samples.Location
{
	public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);

	public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

	public class Gps
	{
		public event LocationChangedEventHandler LocationChanged;
		public event DeviceStateChangedEventHandler DeviceStateChanged;

		private bool opened;
		private string[] positions = new string[0];
		private int nextPosition;
		private Timer fixTimer;

		public bool Opened {
			get { return opened; }
		}

		public void Open()
		{
			string positionsFile = Environment.GetEnvironmentVariable("GPS_POSITIONS");
			positions = String.IsNullOrEmpty(positionsFile) ? new string[0] : File.ReadAllLines(positionsFile);
			nextPosition = 0;
			opened = true;
			raiseDeviceStateChanged();
			fixTimer = new Timer(delegate(object state) {
				GpsPosition position = GetPosition(TimeSpan.Zero);
				LocationChangedEventHandler handler = LocationChanged;
				if (position != null && handler != null)
					handler(this, new LocationChangedEventArgs(position));
			}, null, 1000, 1000);
		}

		public void Close()
		{
			fixTimer.Dispose();
			fixTimer = null;
			opened = false;
			raiseDeviceStateChanged();
		}

		/// <summary>The hardware and the location service are on while the driver is open.</summary>
		public GpsDeviceState GetDeviceState()
		{
			GpsServiceState state = opened ? GpsServiceState.On : GpsServiceState.Off;
			return new GpsDeviceState(state, state);
		}

		/// <summary>
		/// The next fix from the file; every fix is taken now, so none is older than maximumAge.
		/// Null when the driver is closed or has no fixes.
		/// </summary>
		public GpsPosition GetPosition(TimeSpan maximumAge)
		{
			string line;
			lock (this)
			{
				if (!opened || positions.Length == 0)
					return null;
				line = positions[nextPosition];
				nextPosition = (nextPosition + 1) % positions.Length;
			}
			string[] fields = line.Split(',');
			float? speed = null;
			float? heading = null;
			if (fields.Length > 3)
			{
				speed = Single.Parse(fields[2], CultureInfo.InvariantCulture);
				heading = Single.Parse(fields[3], CultureInfo.InvariantCulture);
			}
			return new GpsPosition(Double.Parse(fields[0], CultureInfo.InvariantCulture), Double.Parse(fields[1], CultureInfo.InvariantCulture), speed, heading);
		}

		private void raiseDeviceStateChanged()
		{
			DeviceStateChangedEventHandler handler = DeviceStateChanged;
			if (handler != null)
				handler(this, new DeviceStateChangedEventArgs(GetDeviceState()));
		}
	}
}
