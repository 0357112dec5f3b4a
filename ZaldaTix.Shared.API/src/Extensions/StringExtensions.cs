/*
 * Converts identifiers to snake case and maps blank strings to null.
 */
using System.Text.RegularExpressions;

namespace ZaldaTix.Shared.API.Extensions
{
	public static class StringExtensions
	{
		public static string ToSnakeCase(this string input)
		{
			if (string.IsNullOrEmpty(input)) { return input; }

			// Leading underscores are kept as matched, then an underscore goes between a lowercase
			// letter or digit and a following capital, so "_MyValue" becomes "_my_value".
			return Regex.Match(input, "^_+")?.ToString() +
				   Regex.Replace(input.TrimStart('_'), "([a-z0-9])([A-Z])", "$1_$2").ToLower();
		}

		//return null if the string is empty or only whitespace
		public static string NullIfEmpty(this string input)
		{
			if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(input.Trim()))
				return null;
			return input;
		}
	}
}
