/*
 * Treats TfaMethod as a bit mask: Set, Clear and Apply add or remove bits on a combined value, and
 * IsSet tests them. ToTfaMethod maps display or enum-name text to a method through a table filled
 * once by the static constructor.
 */
using System;
using System.Collections.Generic;
using JaldaLin.Services.Contracts.Authentication;

namespace JaldaLin.Extensions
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
            // Adds the enum value's ToString text as a second key for the same method, so both
            // spellings resolve; Add throws on a duplicate key, so all keys must stay distinct.
            _tfaMethodStringMap.Add(TfaMethod.GoogleAuthenticator.ToString(), TfaMethod.GoogleAuthenticator);
            _tfaMethodStringMap.Add("None", TfaMethod.None);
        }

        public static TfaMethod Set(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            int originalMethods = (int)bitwiseMethods;
            int methodToSet = (int)method;
            int result = originalMethods | methodToSet;
            return (TfaMethod)result;
        }

        public static TfaMethod Clear(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            int originalMethods = (int)bitwiseMethods;
            int methodToClear = (int)method;
            // ANDs with the inverted mask so only the given bits drop: 5 cleared with 4 gives 1.
            int result = originalMethods & ~methodToClear;
            return (TfaMethod)result;
        }

        public static TfaMethod Apply(this TfaMethod bitwiseMethods, bool flag, TfaMethod method)
        {
            if (flag)
            {
                return bitwiseMethods.Set(method);
            }

            return bitwiseMethods.Clear(method);
        }

        public static bool IsSet(this TfaMethod bitwiseMethods, TfaMethod method)
        {
            // True when any bit of method is present, so a combined argument passes if just one of
            // its bits is set.
            return (bitwiseMethods & method) != 0;
        }

        public static TfaMethod ToTfaMethod(this string strMethod)
        {
            TfaMethod method;
            // The default comparer is case-sensitive, so "email" is not found; null, blank or
            // unknown text falls through to None.
            if (!String.IsNullOrWhiteSpace(strMethod) && _tfaMethodStringMap.TryGetValue(strMethod, out method))
            {
                return method;
            }

            return TfaMethod.None;
        }
    }
}
