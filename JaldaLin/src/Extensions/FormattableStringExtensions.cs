using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JaldaLin.Extensions
{
    public static class FormattableStringExtensions
    {
        /// <summary>
        /// Joins the specified formattableStrings using the specified separator.
        /// This overload is useful for concatenating multiple format strings, optionally using a separator.
        /// </summary>
        /// <param name="formattableStrings">The formattableStrings.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString Join(this IEnumerable<FormattableString> formattableStrings, string separator)
        {
            // The sequence is copied to an array so it is enumerated only once and its count
            // matches the arguments.
            var parts = formattableStrings.ToArray();

            // constuct a new string, that uses the original parts
            var formatString = string.Join(separator, Enumerable.Range(0, parts.Length).Select(i => $"{{{i}}}"));

            return FormattableStringFactory.Create(formatString, parts);
        }

        /// <summary>
        /// Appends the other FormattableString and optionally separator to the current formattable string.
        /// </summary>
        /// <param name="formattableString">The formattable string.</param>
        /// <param name="other">The other.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString Append(this FormattableString formattableString, FormattableString other, string separator = "")
        {
            // An empty separator takes the two-slot format, so no empty slot is added to the
            // result.
            return separator == ""
                ? FormattableStringFactory.Create("{0}{1}", formattableString, other)
                : Append(formattableString, other, FormattableStringFactory.Create("{0}", separator));
        }

        /// <summary>
        /// Appends the other.
        /// </summary>
        /// <param name="formattableString">The formattable string.</param>
        /// <param name="other">The other.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString Append(this FormattableString formattableString, FormattableString other, FormattableString separator)
        {
            // Each piece is kept as its own argument instead of merging format strings, so the
            // placeholder indexes of the pieces never clash.
            return
                FormattableStringFactory.Create("{0}{1}{2}", formattableString, separator, other);
        }

        /// <summary>
        /// Appends the other if condition variable is true.
        /// </summary>
        /// <param name="formattableString">The formattable string.</param>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="other">The other.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString ConditionalAppend(this FormattableString formattableString, bool condition, FormattableString other, string separator = "")
        {
            return condition
                ? Append(formattableString, other, separator)
                : formattableString;
        }

        /// <summary>
        /// Appends the other and optionally separator to the current formattable string.
        /// </summary>
        /// <param name="formattableString">The formattable string.</param>
        /// <param name="other">The other.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString Append(this FormattableString formattableString, string other, string separator = "")
        {
            // Empty strings are left out of the format so the result gets no blank slots; when
            // both are empty the input is returned as is.
            if (other == "" && separator == "") {
                return formattableString;
            } else if (separator == "") {
                return FormattableStringFactory.Create("{0}{1}", formattableString, other);
            } else if (other == "") {
                return FormattableStringFactory.Create("{0}{1}", formattableString, separator);
            }

            return FormattableStringFactory.Create("{0}{1}{2}", formattableString, separator, other);
        }

        /// <summary>
        /// Appends the other and optionally separator to the current string.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="other">The other.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        public static FormattableString Append(this string str, FormattableString other, string separator = "")
        {
            return Append(FormattableStringFactory.Create("{0}", str), other, separator);
        }

        /// <summary>
        /// Includes the formattable string if the specified condition is true.
        /// </summary>
        /// <param name="formattableString">The formattable string.</param>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <returns></returns>
        public static FormattableString IncludedIf(this FormattableString formattableString, bool condition)
        {
            // A false condition gives an empty FormattableString rather than null, so it can still
            // be chained and appended.
            return condition
             ? formattableString
             : FormattableStringFactory.Create("");
        }
    }
}
