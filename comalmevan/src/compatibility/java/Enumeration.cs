namespace com.almevan.compatibility.java {
	/// <summary>
	/// Java-style enumeration: hasMoreElements before each nextElement.
	/// </summary>
	public interface Enumeration {
		bool hasMoreElements();
		object nextElement();
	}
}
