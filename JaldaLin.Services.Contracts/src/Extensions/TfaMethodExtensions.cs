/*
 * Treats TfaMethod as a bit set. Set, Clear and Apply each return a new value with one method's
 * bits turned on or off, and IsSet tests whether any of the given bits are present. ToTfaMethod
 * parses strings through a map built once in the static constructor and falls back to
 * TfaMethod.None.
 */
using System.Collections.Generic;
using JaldaLin.Services.Contracts.Authentication;

namespace JaldaLin.Services.Contracts.Extensions
{
    public static class TfaMethodExtensions
    {
        private static readonly Dictionary<string, TfaMethod> _tfaMethodStringMap;
        static TfaMethodExtensions()
        {
            _tfaMethodStringMap = new Dictionary<string, TfaMethod>();
            _tfaMethodStringMap.Add("Email", TfaMethod.Email);
            _tfaMethodStringMap.Add("Text", TfaMethod.Text);
            _tfaMethodStringMap.Add("Phone", TfaMethod.Phone);
            _tfaMethodStringMap.Add("Google Authenticator", TfaMethod.GoogleAuthenticator);
            // Adds the enum name as a second key, so both the spaced label and the identifier form
            // parse to GoogleAuthenticator.
            _tfaMethodStringMap.Add(TfaMethod.GoogleAuthenticator.ToString(), TfaMethod.GoogleAuthenticator);
            _tfaMethodStringMap.Add("None", TfaMethod.None);
        }

        public static TfaMethod Set(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            // Enums are value types, so the caller must keep the returned value; for example,
            // Set(Email) on a value holding Text returns Text|Email.
            return bitwiseMethods | method;
        }

        public static TfaMethod Clear(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            // ANDs with the complement, so clearing a bit that is not set returns the input
            // unchanged.
            return bitwiseMethods & ~method;
        }

        public static TfaMethod Apply(this TfaMethod bitwiseMethods, bool flag, TfaMethod method)
        {
            if (flag)
            {
                return bitwiseMethods.Set(method);
            }
            else
            {
                return bitwiseMethods.Clear(method);
            }
        }

        public static bool IsSet(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            // True if any single bit of method is present, so passing a combined value does not
            // require all of its bits.
            return (bitwiseMethods & method) != 0;
        }

        public static TfaMethod ToTfaMethod(this string strMethod)
        {
            TfaMethod tfaMethod;
            // Null, empty or whitespace input skips the lookup. The map uses the default
            // case-sensitive comparer, so "email" also falls through to None.
            if (!string.IsNullOrWhiteSpace(strMethod) && _tfaMethodStringMap.TryGetValue(strMethod, out tfaMethod))
            {
                return tfaMethod;
            }
            return TfaMethod.None;
        }
    }
}
