/*
 * Camel-cases message property names with Newtonsoft.Json, but leaves dictionary keys and
 * explicitly specified names unchanged.
 */
using System.Reflection;
using JaldaLin.Validations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JaldaLin.Web.ContentFormatters
{
  internal class JaldaLinMessageContractResolver : CamelCasePropertyNamesContractResolver
  {
    public JaldaLinMessageContractResolver()
    {
      this.NamingStrategy = new CamelCaseNamingStrategy()
      {
        ProcessDictionaryKeys = false,
        OverrideSpecifiedNames = false
      };
    }

    /// <summary>
    /// Validates member before delegating unchanged to the base.
    /// </summary>
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
      Requires.NotNull(member, nameof(member));

      return base.CreateProperty(member, memberSerialization);
    }
  }
}
