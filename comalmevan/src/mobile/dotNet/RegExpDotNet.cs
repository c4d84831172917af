/*
 * Implements IRegularExpression over System.Text.RegularExpressions. compile builds a Regex, match
 * runs one unanchored search, and a successful search is wrapped in a RegExpMatchDotNet that reads
 * groups or splices text into the input.
 */
namespace com.almevan.mobile.dotNet
{
    using System.Text.RegularExpressions;

    public class RegExpDotNet : IRegularExpression
	{
		protected Regex regEx = null;
		protected string pattern;
		protected int flags;

		public void compile(string regularExpression)
		{
			compile(regularExpression, 0);
		}

		public void compile(string regularExpression, int flags)
		{
			this.pattern = regularExpression;
			this.flags = flags;
			RegexOptions regExFlags = RegexOptions.None;
			// Only bit 1 maps to IgnoreCase; flags 3 searches case-insensitively yet getFlags
			// returns 3.
			if ((flags & 1) != 0)
			{
				regExFlags |= RegexOptions.IgnoreCase;
			}
			this.regEx = new Regex(regularExpression, regExFlags);
		}

		/// <summary>
		/// Null for null input, before compile, or without a match.
		/// </summary>
		public IRegularExpressionMatch match(string input)
		{
			IRegularExpressionMatch match = null;
			if ((input != null) && (regEx != null))
			{
				Match regExMatch = regEx.Match(input);
                if (regExMatch != null && regExMatch.Success)
				{   
					match = new RegExpMatchDotNet(input, regExMatch);
				}
			}
			return match;
		}

		public string getPattern()
		{
			return pattern;
		}

		public int getFlags()
		{
			return flags;
		}

		protected class RegExpMatchDotNet : IRegularExpressionMatch
		{
			protected string input;
			protected Match match;

			internal RegExpMatchDotNet(string _input, Match _match)
			{
				input = _input;
				match = _match;
			}

			public string getSubMatch(int subMatchNumber)
			{
				string subMatch = null;
                // Group 0 is the whole match; bad indexes give null.
                if ((match != null) && (match.Success) && (match.Groups != null) && (0 <= subMatchNumber) && (subMatchNumber < match.Groups.Count))
				{
					Group groupValue = match.Groups[subMatchNumber];
					if (groupValue.Success)
					{
						subMatch = groupValue.Value;
					}
				}
				return subMatch;
			}

			public string replace(string replacement)
			{
				// Replaces only the first match: abcabc, pattern b, replace("X") gives aXcabc.
				return input.Substring(0, match.Index) + replacement + input.Substring(match.Index + match.Length);
			}
		}
	}
}
