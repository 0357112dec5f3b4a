/*
 * String helpers for snake-case naming and case-insensitive enum parsing.
 */
using System;
using System.Text.RegularExpressions;

namespace ZaldaTix.Shared.Data.Extensions
{
    public static class StringExtensions
    {
        public static string ToSnakeCase(this string input)
        {
            if (string.IsNullOrEmpty(input)) { return input; }
            var startUnderscores = Regex.Match(input, @"^_+");
            // Leading underscores are kept and runs of capitals stay together, so "_OrderItemID"
            // gives "_order_item_id" and "HTTPServer" gives "httpserver".
            return startUnderscores + Regex.Replace(input.TrimStart('_'), @"([a-z0-9])([A-Z])", "$1_$2").ToLower();
        }

        public static T ParseEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
