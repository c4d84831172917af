// Stand-in for GpsDeviceState of the Windows Mobile GPS sample
// (Microsoft.WindowsMobile.Samples.Location): the state the GPS intermediate driver reports for
// its hardware and for its location service.
namespace Microsoft.WindowsMobile.Samples.Location
{
	public class GpsDeviceState
	{
		private GpsServiceState deviceState;
		private GpsServiceState serviceState;

		internal GpsDeviceState(GpsServiceState deviceState, GpsServiceState serviceState)
		{
			this.deviceState = deviceState;
			this.serviceState = serviceState;
		}

		/// <summary>Power of the GPS hardware.</summary>
		public GpsServiceState DeviceState {
			get { return deviceState; }
		}

		/// <summary>Power of the location service.</summary>
		public GpsServiceState ServiceState {
			get { return serviceState; }
		}
	}
}
