namespace com.almevan.compatibility.java {
	using System.IO;

	/// <summary>
	/// Java stream and reader names over System.IO.
	/// </summary>
	public static class StreamExtensions {
		/// <summary>
		/// Reads up to len chars into cbuf from off; -1 at the end of the input, as in Java.
		/// </summary>
		public static int read(this TextReader _reader, char[] cbuf, int off, int len) {
			int n = _reader.Read(cbuf, off, len);
			return (n == 0 && len > 0) ? -1 : n;
		}
		public static void close(this TextReader _reader) {
			_reader.Close();
		}
		public static void close(this Stream _stream) {
			_stream.Close();
		}
	}
}
