namespace com.almevan.compatibility.java {
	/// <summary>
	/// Java-style Math names over System.Math.
	/// </summary>
	public sealed class Math {
		public static double abs(double a) {
			return System.Math.Abs(a);
		}
		public static double cos(double a) {
			return System.Math.Cos(a);
		}
		public static double sqrt(double a) {
			return System.Math.Sqrt(a);
		}
		public static int min(int a, int b) {
			return System.Math.Min(a, b);
		}
		public static double min(double a, double b) {
			return System.Math.Min(a, b);
		}
		/// <summary>
		/// Rounds half up, as Java does: 2.5 gives 3 and -2.5 gives -2.
		/// </summary>
		public static int round(float a) {
			return (int)System.Math.Floor(a + 0.5f);
		}
	}
}
