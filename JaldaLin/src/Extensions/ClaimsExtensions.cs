/*
 * Compares claims and claims identities by value rather than by reference. Two claims match when
 * issuer, original issuer, type, value type, value and every property pair agree. Two identities
 * match when their authentication types agree, their claim counts are equal, and each claim of the
 * first has a matching claim in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace JaldaLin.Extensions
{
    public static class ClaimsExtensions
    {
        public static bool IsSameAs(this Claim first, Claim second)
        {
            if (ReferenceEquals(first, second))
                return true;

            if (first == null || second == null)
                return false;

            if (
                (first.Issuer != second.Issuer) ||
                (first.OriginalIssuer != second.OriginalIssuer) ||
                (first.Type != second.Type) ||
                (first.ValueType != second.ValueType) ||
                (first.Value != second.Value)
            )
                return false;

            // A null property dictionary counts as empty, so a claim with no properties matches
            // one whose dictionary is empty.
            if ((first.Properties?.Count ?? 0) == 0 && (second.Properties?.Count ?? 0) == 0)
                return true;

            if ((first.Properties?.Count ?? 0) != (second.Properties?.Count ?? 0))
                return false;

            foreach (KeyValuePair<string, string> property in first.Properties)
            {
                if (!second.Properties.TryGetValue(property.Key, out string secondProperty))
                    return false;

                if (property.Value != secondProperty)
                    return false;
            }

            return true;
        }

        public static bool IsSameAs(this ClaimsIdentity first, ClaimsIdentity second)
        {
            if (ReferenceEquals(first, second))
                return true;

            if (first == null || second == null)
                return false;

            if (first.AuthenticationType != second.AuthenticationType)
                return false;

            if ((first.Claims?.Count() ?? 0) == 0 && (second.Claims?.Count() ?? 0) == 0)
                return true;

            if ((first.Claims?.Count() ?? 0) != (second.Claims?.Count() ?? 0))
                return false;

            // Matching checks only that a match exists, not one to one: a first identity holding
            // claims A,A and a second holding A,B pass both the count check and this loop.
            foreach (Claim firstClaim in first.Claims)
                if (!second.Claims.Any(secondClaim => secondClaim.IsSameAs(firstClaim)))
                    return false;

            return true;
        }
    }
}
