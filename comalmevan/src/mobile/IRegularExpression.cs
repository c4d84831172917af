using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// A compiled regular expression; Factory.getInstance gives the platform class.
	/// </summary>
	public interface IRegularExpression
	{
		void compile(String regularExpression);
		/// <summary>
		/// flags: ApplicationData.FLAG_IGNORE_CASE or 0.
		/// </summary>
		void compile(String regularExpression, int flags);
		IRegularExpressionMatch match(String input);
		String getPattern();
		int getFlags();
	}
}
