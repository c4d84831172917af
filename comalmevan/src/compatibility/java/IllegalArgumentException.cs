namespace com.almevan.compatibility.java {
	using System;

	/// <summary>
	/// Java-style name for a bad argument; it is still an ArgumentException for catch blocks.
	/// </summary>
	public class IllegalArgumentException : ArgumentException {
		public IllegalArgumentException(String message) : base(message) {
		}
	}
}
