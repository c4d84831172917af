namespace com.almevan.compatibility.java {
	using System.Text;

	/// <summary>
	/// Java StringBuffer names over StringBuilder, callable as extensions or in static form.
	/// </summary>
	public static class StringBufferExtensions {
		public static StringBuilder append(this StringBuilder _sb, object obj) {
			return _sb.Append(obj);
		}
		/// <summary>
		/// Appends len chars of str from offset.
		/// </summary>
		public static StringBuilder append(this StringBuilder _sb, char[] str, int offset, int len) {
			return _sb.Append(str, offset, len);
		}
		public static StringBuilder insert(this StringBuilder _sb, int offset, object obj) {
			return _sb.Insert(offset, obj);
		}
		public static char charAt(this StringBuilder _sb, int index) {
			return _sb[index];
		}
		public static int length(this StringBuilder _sb) {
			return _sb.Length;
		}
		public static int capacity(this StringBuilder _sb) {
			return _sb.Capacity;
		}
		public static void ensureCapacity(this StringBuilder _sb, int minimumCapacity) {
			_sb.EnsureCapacity(minimumCapacity);
		}
		public static string toString(this StringBuilder _sb) {
			return _sb.ToString();
		}
	}
}
