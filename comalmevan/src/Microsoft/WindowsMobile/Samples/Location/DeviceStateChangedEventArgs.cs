using System;

namespace Microsoft.WindowsMobile.Samples.Location
{
    /// <summary>
    /// Event arguments for GPS Device state changed event
    /// </summary>
    /// <seealso cref="GpsDevice"/>
    /// <seealso cref="GpsDeviceState"/>
    public class DeviceStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only, so every handler of one event sees
        /// the same state.
        /// </summary>
        private GpsDeviceState deviceState;
       
        /// <summary>
        /// Constructor for DeviceStateChangedEventArgs
        /// </summary>
        /// <param name="deviceState">Device state to be encapsulated</param>
        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            // Held as given; the constructor does not check it, so a null state reaches handlers
            // unchanged.
            this.deviceState = deviceState;
        }
        /// <summary>
        /// Device state
        /// </summary>
        /// <seealso cref="GpsDeviceState"/>
        public GpsDeviceState DeviceState 
        {
            get 
            {
                return this.deviceState;
            }
            
        }
    }
}
