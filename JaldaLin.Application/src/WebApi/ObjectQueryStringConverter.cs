using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Turns the data of a GET request (a DTO or a dictionary) into query string text.
    /// </summary>
    internal static class ObjectQueryStringConverter
    {
        /// <summary>
        /// Returns "name=value" pairs joined by '&amp;', both escaped; null values are left out, and
        /// an array gives one pair per item. A string is taken as query text already.
        /// </summary>
        public static string ToQueryString(object content)
        {
            if (content == null)
                return string.Empty;
            if (content is string queryText)
                return queryText.TrimStart('?');

            var pairs = new List<string>();
            foreach (var property in JObject.FromObject(content).Properties())
            {
                IEnumerable<JToken> values = property.Value is JArray array ? array.Children() : new[] { property.Value };
                pairs.AddRange(values
                    .Where(value => value != null && value.Type != JTokenType.Null && value.Type != JTokenType.Undefined)
                    .Select(value => Uri.EscapeDataString(property.Name) + "=" + Uri.EscapeDataString(ToText(value))));
            }

            return string.Join("&", pairs);
        }

        private static string ToText(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Date:
                    return value.Value<DateTime>().ToString("o", CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return value.Value<bool>() ? "true" : "false";
                case JTokenType.Object:
                    return value.ToString(Newtonsoft.Json.Formatting.None);
                default:
                    return Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
