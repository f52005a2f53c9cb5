using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BRASATEC.Extensions.Core
{
    /// <summary>
    /// Tests and splits the text tokens that the legacy readers see. Every test is false for null,
    /// since a reader passes on the null token it gets at the end of a file.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// A whole number of digits only, zero included: "0" and "12" pass, "-1" and "1.5" fail.
        /// </summary>
        public static bool IsPositiveInteger(this string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }

        public static bool IsIntegerGreaterThanZero(this string value)
        {
            return value.IsPositiveInteger() && value.Any(c => c != '0');
        }

        /// <summary>
        /// A whole number with an optional sign.
        /// </summary>
        public static bool IsInteger(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            var digits = value[0] == '-' || value[0] == '+' ? value.Substring(1) : value;
            return digits.IsPositiveInteger();
        }

        public static bool IsNumber(this string value, CultureInfo locale)
        {
            return value.IsNumber(locale, true);
        }

        /// <summary>
        /// A number in the culture's format; thousands separators pass only when allowed.
        /// </summary>
        public static bool IsNumber(this string value, CultureInfo locale, bool allowThousands)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            var styles = allowThousands ? NumberStyles.Float | NumberStyles.AllowThousands : NumberStyles.Float;
            return double.TryParse(value, styles, locale, out _);
        }

        /// <summary>
        /// Splits on spaces and tabs and drops empty tokens; a blank line gives an empty array.
        /// </summary>
        public static string[] Tokenize(this string value)
        {
            return value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Splits on the given separators and trims each token; empty tokens are kept.
        /// </summary>
        public static string[] Tokenize(this string value, params char[] separators)
        {
            return value.Split(separators).Select(s => s.Trim()).ToArray();
        }

        /// <summary>
        /// Rounds to at most the given number of decimals and drops trailing zeros: 8.25 gives
        /// "8.25", 10 gives "10".
        /// </summary>
        public static string ToFriendlyString(this float value, int decimals)
        {
            return Math.Round(value, decimals).ToString("0." + new string('#', decimals));
        }

        /// <summary>
        /// AppendFormat followed by a line break.
        /// </summary>
        public static StringBuilder AppendLine(this StringBuilder builder, string format, params object[] args)
        {
            return builder.AppendFormat(format, args).AppendLine();
        }
    }
}
