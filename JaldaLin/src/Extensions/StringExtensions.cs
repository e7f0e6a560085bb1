using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Extension methods related to string
    /// </summary>
    public static class StringExtensions
    {
        private static readonly char[] _camelCaseSplitChars = new[] { '.', '\'', '"' };
        /// <summary>
        /// Group 2 holds the "s" that ends the word, after any other character;
        /// PluralizeInEnglish reads it to pick between "es" and "s".
        /// </summary>
        private static readonly Regex _englishPluralizeRegex = new Regex("(.)(s)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures each uppercase letter so a space can be put in front of it.
        /// </summary>
        private static readonly Regex _separateWordsRegex = new Regex(@"(\p{Lu})", RegexOptions.Compiled);
        private static readonly Regex _multiSpaceRegex = new Regex(@"\s+", RegexOptions.Compiled);
        /// <summary>
        /// Replace double spaces (or even more) with just one space
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/1731010
        /// </remarks>
        public static string TrimAndStripDoubleSpaces(this string s)
        {
            Requires.NotNull(s, nameof(s));

            return _multiSpaceRegex.Replace(s.Trim(), " ");
        }

        public static string ToCamelCase(this string inputString)
        {
            Requires.NotNull(inputString, nameof(inputString));

            var sb = new StringBuilder(inputString.Length);
            // Starts true so the first character, and the first one after each '.', quote or
            // apostrophe, is lowercased; for example "Foo.Bar" becomes "foo.bar".
            bool nextUpper = true;
            foreach (var c in inputString)
            {
                var cc = c;
                if (_camelCaseSplitChars.Contains(c))
                {
                    nextUpper = true;
                }
                else
                {
                    // Only the first letter of each segment is changed; the letters after it keep
                    // their case.
                    if (nextUpper && char.IsUpper(c))
                    {
                        cc = char.ToLower(c, CultureInfo.CurrentCulture);
                    }

                    nextUpper = false;
                }

                sb.Append(cc);
            }

            return sb.ToString();
        }

        public static string ToPascalCase(this string inputString)
        {
            Requires.NotNull(inputString, nameof(inputString));

            var sb = new StringBuilder(inputString.Length);
            bool nextLower = true;
            foreach (var c in inputString)
            {
                var cc = c;
                if (_camelCaseSplitChars.Contains(c))
                {
                    nextLower = true;
                }
                else
                {
                    // The mirror of ToCamelCase: for example "foo.bar" becomes "Foo.Bar".
                    if (nextLower && char.IsLower(c))
                    {
                        cc = char.ToUpper(c, CultureInfo.CurrentCulture);
                    }

                    nextLower = false;
                }

                sb.Append(cc);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts to separate words based on the Pascal Case.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string ToSeparatedWords(this string input)
        {
            Requires.NotNull(input, nameof(input));

            // "FirstName" becomes " First Name", and Trim takes off the leading space. Consecutive
            // capitals are split one by one, so "ID" becomes "I D".
            return _separateWordsRegex.Replace(input, " $1").Trim();
        }

        /// <summary>
        /// Gets the lastest num characters from the current text.
        /// If the number of lastest characters is larger than the text length, return the entire string.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string Last(this string text, int num)
        {
            Requires.NotNull(text, nameof(text));

            // A num of 0 gives "", but a negative num makes Substring throw.
            return text.Length <= num ? text : text.Substring(text.Length - num);
        }

        /// <summary>
        /// Pluralizes the specified noun, using English grammar.
        /// </summary>
        /// <param name="noun">The noun.</param>
        /// <returns></returns>
        public static string PluralizeInEnglish(this string noun)
        {
            // The input is not checked for null before matching.
            var match = _englishPluralizeRegex.Match(noun);

            if (!match.Success) {
                // just default to concatenating an 's'
                return noun + "s";
            }

            var group = match.Groups[2].Value;

            // "bus" becomes "buses" and "cat" becomes "cats"; when the word does not match, "s" is
            // added.
            return (group == "s") ? noun + "es" : noun + "s";
        }
    }
}
