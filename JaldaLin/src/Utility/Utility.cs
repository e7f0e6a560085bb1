/*
 * Static helpers for copying a whole stream, removing substrings and pluralizing English nouns.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace JaldaLin.Utility {
    public class Utility {
        public static void CopyStream(Stream input, Stream output) {
            try {
                // Rewinds and then reads the input into one buffer sized by its Length, so the
                // input must be seekable. The input is disposed even on failure, while the output
                // is left open.
                input.Position = 0L;
                byte[] buffer = new byte[input.Length];
                input.Read(buffer, 0, buffer.Length);
                // write to output
                    output.Write(buffer, 0, buffer.Length);
            } finally {
                input?.Dispose();
            }
        }

        public static string StripSubstrings(string input, string[] substringsToStrip) {
            // Replacements run in array order, so removing one substring can join text that forms
            // a later one.
            foreach (var substringToStrip in substringsToStrip) {
                input = input.Replace(substringToStrip, string.Empty);
            }
            return input;
        }

        public static string Pluralize(string noun) {
            // Example: "box" gives "boxes". \b matches at the end of any word, not only the
            // string's end, so "bus stop" gives "bus stopes".
            Regex esRegEx = new Regex("s\\b|z\\b|x\\b|sh\\b|ch\\b");
            var esMatch = esRegEx.Matches(noun);
            if (esMatch.Count > 0) {
                noun += "es";
            }else if (noun.EndsWith("y")) {
                // A vowel before the final y keeps the y: "day" gives "days" but "city" gives
                // "cities".
                Regex notIesRegEx = new Regex("(ay|ey|iy|oy|uy)\\b");
                var notIesMatch = notIesRegEx.Matches(noun);
                if (notIesMatch.Count <= 0) {
                    noun = noun.Substring(0, noun.Length - 1) + "ies";
                } else {
                    noun += "s";
                }
            }else {
                noun += "s";
            }
            return noun;
        }
    }
}
