namespace com.almevan.compatibility.java {
	using System;

	/// <summary>
	/// Java-style Date: one instant, kept as local time. getTime gives milliseconds since the
	/// epoch in UTC, as Java does.
	/// </summary>
	public class Date {
		public static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private DateTime dateTime;

		public Date() {
			dateTime = DateTime.Now;
		}
		public Date(long milliseconds) {
			dateTime = epoch.AddMilliseconds(milliseconds).ToLocalTime();
		}
		/// <summary>
		/// A value of unspecified kind is taken as local time.
		/// </summary>
		public Date(DateTime _dateTime) {
			dateTime = _dateTime.Kind == DateTimeKind.Utc ? _dateTime.ToLocalTime() : _dateTime;
		}
		/// <summary>
		/// Reads _dateTime as being of the given kind, e.g. a GPS time that is UTC.
		/// </summary>
		public Date(DateTime _dateTime, DateTimeKind kind) : this(DateTime.SpecifyKind(_dateTime, kind)) {
		}
		public long getTime() {
			return (long)dateTime.ToUniversalTime().Subtract(epoch).TotalMilliseconds;
		}
		public DateTime getDateTime() {
			return dateTime;
		}
		public int compareTo(Date other) {
			return getTime().CompareTo(other.getTime());
		}
		public string ToString(string format) {
			return dateTime.ToString(format);
		}
		public override string ToString() {
			return dateTime.ToString();
		}
	}
}
