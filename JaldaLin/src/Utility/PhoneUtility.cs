using System.Text.RegularExpressions;

namespace JaldaLin.Utility
{
    /// <summary>
    /// Utility methods for handling phone-number validation,
    /// normalization and display formatting.
    /// </summary>
    public static class PhoneUtility
    {
        /// <summary>
        /// Pattern used to validate a phone number.
        /// Matches an empty string, or an optional <c>+</c> sign,
        /// 3 or 4 digits optionally wrapped in parentheses, followed by
        /// 3 digits and 4 to 6 trailing digits, each group optionally preceded
        /// by a separator (space, dash, or dot).
        /// </summary>
        public const string ValidPhoneNumberRegexPattern = @"(^$)|(^[\+]?[(]?[0-9]{3,4}[)]?[-\s\.]?[0-9]{3}[-\s\.]?[0-9]{4,6}$)";

        /// <summary>
        /// Inside the brackets, ")-." is a character range from ')' to '.', so '-' and '.' are
        /// removed along with the characters between them. A single newline is kept; only two
        /// newlines in a row are removed.
        /// </summary>
        private static readonly Regex _phoneNonNumericCharactersReplaceRegex = new Regex(@"[()-.+\t\r ]|[\n]{2}");
        private static readonly Regex _validPhoneNumberRegex = new Regex(ValidPhoneNumberRegexPattern);

        /// <summary>
        /// Determines whether a phone number is valid (or empty/null when allowed).
        /// </summary>
        /// <param name="phoneNumber">The phone number to validate.</param>
        /// <param name="allowNull">Whether a null value should be considered valid.</param>
        /// <returns><c>true</c> if the phone number is valid or empty/null; otherwise <c>false</c>.</returns>
        public static bool IsValid(string phoneNumber, bool allowNull = true)
        {
            // Only null is governed by allowNull; an empty string matches the "(^$)" branch and is
            // always valid.
            if (phoneNumber != null)
            {
                // For example, "(123) 456-7890" and "+1234.567.890123" match, but "123-45" does
                // not.
                return _validPhoneNumberRegex.IsMatch(phoneNumber);
            }

            return allowNull;
        }

        /// <summary>
        /// Strips formatting characters (parentheses, dashes, dots, spaces, tabs,
        /// newlines, and blank-line newlines) from a phone number.
        /// </summary>
        /// <param name="phoneNumber">The phone number to normalize. May be null or empty.</param>
        /// <returns>The phone number without formatting characters,
        /// or <see cref="string.Empty"/> when the input is null or empty.</returns>
        public static string NormalizePhoneNumber(this string phoneNumber)
        {
            // Null and empty both map to an empty string, so callers never get null back.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return string.Empty;
            }

            return _phoneNonNumericCharactersReplaceRegex.Replace(phoneNumber, string.Empty);
        }

        /// <summary>
        /// Formats a phone number for display. 10-digit numbers are shaped as
        /// "(xxx) xxx-xxxx"; numbers longer than 10 digits are prefixed with "+";
        /// all other values are returned as the normalized string.
        /// </summary>
        /// <param name="phoneNumber">The phone number to format. May be null or empty.</param>
        /// <returns>The formatted phone number, or <see cref="string.Empty"/>
        /// when the input is null or empty.</returns>
        public static string ToDisplayPhoneNumber(this string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return string.Empty;
            }

            string normalized = NormalizePhoneNumber(phoneNumber);
            try
            {
                // The length is checked after normalizing: "123.456.7890" becomes "1234567890" and
                // is shown as "(123) 456-7890".
                if (normalized.Length == 10)
                {
                    return "(" + normalized.Substring(0, 3) + ") " + normalized.Substring(3, 3) + "-" + normalized.Substring(6, 4);
                }
                else if (normalized.Length > 10)
                {
                    // For example, "1 123 456 7890" normalizes to "11234567890" and is shown as
                    // "+11234567890". Fewer than 10 characters come back normalized but otherwise
                    // unchanged.
                    return "+" + normalized;
                }
            }
            catch
            {
                // Fall through and return the normalized string unchanged.
            }

            return normalized;
        }
    }
}
