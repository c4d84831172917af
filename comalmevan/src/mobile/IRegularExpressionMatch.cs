using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// The result of IRegularExpression.match.
	/// </summary>
	public interface IRegularExpressionMatch
	{
		/// <summary>
		/// 0 is the whole match; null when the group did not match.
		/// </summary>
		String getSubMatch(int subMatchNumber);
		String replace(String replacement);
	}
}
