using System;

namespace Microsoft.WindowsMobile.Samples.Location
{
	/// <summary>
	/// DegreesMinutesSeconds converts a decimal-degrees to 
	/// the Deg-Min-Sec coordinate format.
	/// </summary>
	public class DegreesMinutesSeconds
	{
		private int   degrees;
		private int   minutes;
		private double seconds;

		public int Degrees
		{
			get { return degrees; }
		}

		public int Minutes
		{
			get { return minutes; }
		}

		public double Seconds
		{
			get { return seconds; }
		}

		/// <summary>
		/// Convert from decimal degrees to D-M-S
		/// </summary>
		/// <param name="decimalDegrees"></param>
		/// <returns>The degree, minute, second coordinates</returns>
		public DegreesMinutesSeconds(double decimalDegrees)
		{
			// The cast truncates toward zero, so -73.9 gives -73 degrees. Minutes and seconds are
			// taken from the absolute remainder and are negative only when degrees is zero and
			// the value is negative.
			degrees = (int)decimalDegrees;

			double decMinutes = 
				(System.Math.Abs(decimalDegrees) - System.Math.Abs(degrees)) * 60;

			minutes = (int)decMinutes;

			// For example, 12.5125 gives 12 degrees, 30.75 minutes and 45 seconds.
			seconds = (decMinutes - minutes) * 60;

			if (degrees == 0 && decimalDegrees < 0)
			{
				minutes = -minutes;
				seconds = -seconds;
			}
		}

		public DegreesMinutesSeconds(int degrees, int minutes, double seconds)
		{
			this.degrees = degrees;
			this.minutes = minutes;
			this.seconds = seconds;
		}

		/// <summary>
		/// Converts this D-M-S to DD
		/// </summary>
		/// <returns>The decimal-degre e equivalent</returns>
		public double ToDecimalDegrees()
		{
			//Assume all three values have the same sign
			//Use the sign of Degrees to accumulte the total.
			int absDegrees = Math.Abs(degrees);

			// The total is built from the magnitude of degrees, and the sign of degrees is applied
			// at the end. For example, -12, 30, 45 gives -12.5125.
			double total = absDegrees + 
				minutes / 60.0 +
				seconds / 3600.0;

			//If degrees was originally negative, 
			//apply the negative to the total.
			return degrees < 0 ? -total : total;
		}

		public override string ToString()
		{
			return string.Format("{0}d {1}' {2}\"", degrees, minutes, seconds);
		}
	}
} 
