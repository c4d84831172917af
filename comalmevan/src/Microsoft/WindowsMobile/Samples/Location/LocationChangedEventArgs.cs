/*
 * Carries a GpsPosition given at construction as event data, and exposes it read-only through
 * Position.
 */
namespace Microsoft.WindowsMobile.Samples.Location
{
    public class LocationChangedEventArgs : System.EventArgs
    {
        private GpsPosition position;

        public LocationChangedEventArgs(GpsPosition position)
        {
            this.position = position;
        }

        public GpsPosition Position
        {
            get
            {
                return position;
            }
        }
    }
}
