/*
 * Reads typed values from an app settings collection and wraps lookup and parsing failures in
 * JaldaLinConfigurationException. Both readers share GetParsedValue, which uses the type's
 * TypeConverter when it accepts strings and otherwise falls back to Convert.ChangeType with the
 * current culture. The first reader requires the key to be present. The second returns the
 * supplied default when the key is missing or set to AUTO or DEFAULT.
 */
using JaldaLin.Exceptions;
using JaldaLin.Validations;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace JaldaLin.Extensions
{
    public static class ConfigurationExtensions
    {
        public static T GetSetting<T>(this NameValueCollection appSettings, string configurationKeyName)
        {
            Requires.NotNull(appSettings, nameof(appSettings));

            try
            {
                string rawValue = appSettings[configurationKeyName];
                if (rawValue == null)
                    throw new JaldaLinConfigurationException($"Configuration element '{configurationKeyName}' could not be found");

                return GetParsedValue<T>(rawValue);
            }
            catch (Exception ex) when (!(ex is JaldaLinConfigurationException))
            {
                throw new JaldaLinConfigurationException($"Configuration element '{configurationKeyName}' has the wrong type. Expected '{typeof(T)}'", ex);
            }
        }

        public static T GetSetting<T>(this NameValueCollection appSettings, string configurationKeyName, T defaultValue)
        {
            Requires.NotNull(appSettings, nameof(appSettings));

            try
            {
                T finalValue = defaultValue;
                string rawValue = appSettings[configurationKeyName];
                // The comparison ignores case, so 'auto', 'Default' or a missing key all yield
                // defaultValue without any parsing.
                if ((rawValue != null) && (!(rawValue.ToUpperInvariant() == "AUTO")) && (!(rawValue.ToUpperInvariant() == "DEFAULT")))
                {
                    finalValue = GetParsedValue<T>(rawValue);
                }
                return finalValue;
            }
            catch (Exception ex)
            {
                throw new JaldaLinConfigurationException($"Configuration element '{configurationKeyName}' has the wrong type. Expected '{typeof(T)}'", ex);
            }
        }

        #region Support

        private static T GetParsedValue<T>(string rawValue)
        {
            T finalValue;
            Type conversionType = typeof(T);
            // For Nullable<int>, conversion targets int, so '5' becomes 5 and is then cast back
            // into int?.
            conversionType = Nullable.GetUnderlyingType(conversionType) ?? conversionType;

            TypeConverter tc = TypeDescriptor.GetConverter(conversionType);
            if (tc.CanConvertFrom(typeof(string)))
                finalValue = (T)tc.ConvertFrom(rawValue);
            else
                finalValue = (T)Convert.ChangeType(rawValue, conversionType, CultureInfo.CurrentCulture);

            return finalValue;

        }
        #endregion
    }
}
