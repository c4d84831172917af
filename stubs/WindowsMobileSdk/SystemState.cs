// Stand-in for Microsoft.WindowsMobile.Status.SystemState (Microsoft.WindowsMobile.Status.dll of
// the Windows Mobile SDK): the handheld's state as WindowsMobileDevice reads it. This handheld has
// its phone radio on with home service and a good signal, one data connection, which is
// cellular, and a camera.
using System;

namespace Microsoft.WindowsMobile.Status
{
	public sealed class SystemState
	{
		public static bool PhoneRadioOff {
			get { return(false); }
		}

		public static bool PhoneNoService {
			get { return(false); }
		}

		public static bool PhoneRoaming {
			get { return(false); }
		}

		public static bool PhoneHomeService {
			get { return(true); }
		}

		/// <summary>0 to 100.</summary>
		public static int PhoneSignalStrength {
			get { return(80); }
		}

		public static int ConnectionsCount {
			get { return(1); }
		}

		public static int ConnectionsCellularCount {
			get { return(1); }
		}

		public static bool CameraPresent {
			get { return(true); }
		}
	}
}
