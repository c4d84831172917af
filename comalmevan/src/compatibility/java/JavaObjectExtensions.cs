namespace com.almevan.compatibility.java {
	/// <summary>
	/// Java Object names for any object.
	/// </summary>
	public static class JavaObjectExtensions {
		public static string toString(this object _obj) {
			return _obj.ToString();
		}
		/// <summary>
		/// Two nulls are equal; otherwise a.Equals(b).
		/// </summary>
		public static bool equals(object a, object b) {
			return object.Equals(a, b);
		}
	}
}
