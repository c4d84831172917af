// Stand-in for the GpsServiceState enum of the Windows Mobile GPS sample
// (Microsoft.WindowsMobile.Samples.Location): the power state of the GPS hardware and of the GPS
// intermediate driver's location service.
namespace Microsoft.WindowsMobile.Samples.Location
{
	public enum GpsServiceState
	{
		Off,
		On,
		StartingUp
	}
}
