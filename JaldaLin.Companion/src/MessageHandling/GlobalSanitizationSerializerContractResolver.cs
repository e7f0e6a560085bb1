using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    /// Serializes messages and contexts for the log: credentials (authentication tokens, secrets,
    /// passwords) are left out so they never reach a log file.
    /// </summary>
    internal class GlobalSanitizationSerializerContractResolver : DefaultContractResolver
    {
        private static readonly string[] _sensitiveNamePrefixes = { "AuthenticationToken", "AuthenticationSecret", "Password" };

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (Array.Exists(_sensitiveNamePrefixes, prefix => member.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
            {
                property.ShouldSerialize = _ => false;
            }
            return property;
        }
    }
}
