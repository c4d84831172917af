namespace com.almevan.compatibility.java {
	/// <summary>
	/// Java-style ordering: negative, zero or positive as this is before, equal to or after obj.
	/// </summary>
	public interface Comparable {
		int compareTo(object obj);
	}
}
