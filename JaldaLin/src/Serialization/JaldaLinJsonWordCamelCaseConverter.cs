/*
 * Converts strings and string-keyed dictionaries between a camel-case JSON form and a pascal-case
 * object form, using the ToCamelCase and ToPascalCase extensions. CanConvert admits only those two
 * types. WriteJson rewrites a string, or each dictionary key, on the way out, and ReadJson
 * rewrites a string token, or each string key, on the way in. Dictionary values are never
 * rewritten by this converter.
 */
using Newtonsoft.Json;
using JaldaLin.Validations;
using JaldaLin.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace JaldaLin.Serialization {
    public class JaldaLinJsonWordCamelCaseConverter : JsonConverter {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Requires.NotNull(writer, nameof(writer));
            Requires.NotNull(serializer, nameof(serializer));

            // A null value becomes a JSON null before any type check, because GetType below would
            // throw on it.
            if (value == null) {
                writer.WriteNull();
                return;
            }

            var type = value.GetType();

            if (type == typeof(string)) {
                var stringValue = ((string)value).ToCamelCase();
                writer.WriteValue(stringValue);
                return;
            }

            // Only the closed generic Dictionary with a string key matches here; a subclass or any
            // other IDictionary type fails the definition check and falls through to WriteValue.
            if (type.IsGenericType
                && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)
                && type.GetGenericArguments()[0] == typeof(string))
            {
                // Convert dictionary
                var originalDictionary = (IDictionary)value;
                // The copy is a new instance of the same runtime type made by its parameterless
                // constructor, so it starts empty.
                var modifiedDictionary = (IDictionary)Activator.CreateInstance(type);

                foreach (DictionaryEntry entry in originalDictionary) {
                    var strKey = (string)entry.Key;
                    var camelCaseKey = strKey.ToCamelCase();
                    var entryValue = entry.Value;
                    // Add throws ArgumentException when two original keys give the same
                    // ToCamelCase result, so such input fails before anything is written.
                    modifiedDictionary.Add(camelCaseKey, entryValue);
                }

                // Serializing each entry value of the copy through the serializer applies its
                // settings to the entry values.
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in modifiedDictionary) {
                    writer.WritePropertyName((string)entry.Key);
                    serializer.Serialize(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            }

            // When none of the special types matched, write the value as it is
            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            Requires.NotNull(reader, nameof(reader));
            Requires.NotNull(serializer, nameof(serializer));

            if (reader.TokenType == JsonToken.Null) {
                return null;
            }

            switch (reader.TokenType) {
                case JsonToken.StartObject: {
                    // Try to deserialize as a dictionary
                    var readDictionary = Activator.CreateInstance(objectType) as IDictionary;

                    // An object type that is not a dictionary is returned as null.
                    if (readDictionary == null) {
                        return null;
                    }
                    // Populate fills the fresh instance, which is then copied rather than edited,
                    // since Dictionary does not allow its keys to change while it is being
                    // enumerated.
                    serializer.Populate(reader, readDictionary);

                    // Convert a dictionary
                    var modifiedDictionary = (IDictionary)Activator.CreateInstance(readDictionary.GetType());

                    foreach (DictionaryEntry entry in readDictionary) {
                        var key = entry.Key;
                        var entryValue = entry.Value;

                        // We are only interested in string keys
                        if (!(key is string strKey)) {
                            modifiedDictionary.Add(key, entryValue);
                            continue;
                        }

                        // Convert the key to a pascal case
                        var pascalCaseKey = strKey.ToPascalCase();
                        // As on the write side, two keys with the same ToPascalCase result make
                        // Add throw.
                        modifiedDictionary.Add(pascalCaseKey, entryValue);
                    }

                    return modifiedDictionary;
                }
                case JsonToken.String: {
                    // Convert the value to pascal case
                    var value = reader.Value?.ToString();

                    if (value == null) {
                        return null;
                    }

                    value = value.ToPascalCase();
                    return value;
                }
                default:
                    // Any other token, such as a number or an array, is rejected with its token
                    // type in the message, even when objectType is string.
                    throw new InvalidOperationException($"Unexpected value encountered inside the '{GetType().Name}' ({reader.TokenType})");
            }
        }

        /// <summary>
        /// A null objectType fails both the string comparison and the null check, giving false.
        /// </summary>
        public override bool CanConvert(Type objectType) {

            if (objectType == typeof(string)) {
                return true;
            }

            if (objectType != null 
                && objectType.IsGenericType 
                && objectType.GetGenericTypeDefinition() == typeof(Dictionary<,>) 
                && objectType.GetGenericArguments()[0] == typeof(string)) {
                return true;
            }

            return false;
        }
    }
}
