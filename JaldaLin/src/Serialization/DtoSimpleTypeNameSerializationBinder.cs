using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using Newtonsoft.Json.Serialization;

using JaldaLin.Validations;
using JaldaLin.Extensions;

namespace JaldaLin.Serialization
{
    /// <summary>
    /// Specialized type binder for simplifying type name resolution for DTO objects.
    /// </summary>
    public class DtoSimpleTypeNameSerializationBinder : SerializationBinder, ISerializationBinder
    {
        /// <summary>
        /// The key is the DataContract name when the type declares one, otherwise the CLR type
        /// name. The first type registered under a name keeps that name.
        /// </summary>
        private readonly Dictionary<string, Type> _typeNameMappings;
        private readonly Regex _camelCaseTypeNameRegex = new Regex("([A-Z])", RegexOptions.Compiled);

        /// <summary>
        /// Initialize a new instance of <see cref="DtoSimpleTypeNameSerializationBinder"/>
        /// </summary>
        public DtoSimpleTypeNameSerializationBinder()
        {
            _typeNameMappings = new Dictionary<string, Type>();
        }

        /// <summary>
        /// Override the serialized type name emission to remove the assembly name from the type name
        /// to simplify serialized payloads.
        /// </summary>
        /// <param name="serializedType">The <see cref="Type"/> being serialized.</param>
        /// <param name="assemblyName">The assembly name</param>
        /// <param name="typeName">The type name</param>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            Requires.NotNull(serializedType, nameof(serializedType));

            assemblyName = null;
            // Only the DataContract name or else the simple name is written, without namespace or assembly,
            // so a payload carries e.g. "LoginDto" and resolves only through names registered on this binder.
            typeName = serializedType.GetTypeInfo().GetCustomAttributes(typeof(DataContractAttribute), false).OfType<DataContractAttribute>().FirstOrDefault()?.Name ?? serializedType.Name;
        }

        /// <summary>
        /// Resolves the into type from the serialized string type name.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>The type for the type name. <see cref="ArgumentOutOfRangeException" /> is throw if the type name could not be resolved to a <see cref="Type" />.</returns>
        /// <remarks>This method will attempt to skip the first word of the type name (after splitting by camel-case) to account for traditional
        /// serialized type names that are prefixed with a noun (e.g. Xxx<i>Namespace</i>.Xxx<i>TypeName</i></remarks>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type deserializedToType;
            // assemblyName is ignored and resolution uses typeName alone. A null typeName makes
            // the dictionary throw ArgumentNullException.
            if (!_typeNameMappings.TryGetValue(typeName, out deserializedToType))
            {
                // first attempt to strip out an initial word from the type name (e.g. DataNamespace.LoginDto --> LoginDto)
                // and see if we get a match.
                string[] camelCaseWords = _camelCaseTypeNameRegex.Replace(typeName, " $1").Split(' ');
                // A space goes before each capital, so "DataNamespace.LoginDto" splits into "",
                // "Data", "Namespace.", "Login", "Dto". Index 1 retries the whole name, then
                // "Namespace.LoginDto", then "LoginDto", so the longest registered suffix wins.
                for (int index = 1; index < camelCaseWords.Length; index++)
                {
                    string partialTypeName = string.Join("", camelCaseWords.Skip(index));
                    if (_typeNameMappings.TryGetValue(partialTypeName, out deserializedToType))
                    {
                        return deserializedToType;
                    }
                }
                // An unregistered name is never bound to any type; the caller gets this exception
                // instead.
                throw new ArgumentOutOfRangeException(nameof(typeName), typeName, "Unable to deserialize " + typeName);
            }
            return deserializedToType;
        }

        /// <summary>
        /// Returns an enumerable of registered DTO type names that have been registered
        /// to this serialization binder.
        /// </summary>
        public IEnumerable<string> RegisteredTypeNames => _typeNameMappings.Keys;

        /// <summary>
        /// Registers a new type mapping to the binder
        /// </summary>
        /// <typeparam name="T">The type of object to register</typeparam>
        public void RegisterType<T>()
        {
            RegisterType(typeof(T));
        }

        /// <summary>
        /// Register multiple types to the binder.
        /// </summary>
        /// <param name="types">The types of objects to register</param>
        public void RegisterTypes(params Type[] types)
        {
            if (types != null)
            {
                types.ForEach(t => RegisterType(t));
            }
        }

        /// <summary>
        /// Register multiple assemblies and filtering with a reg-ex pattern to the binder.
        /// </summary>
        /// <param name="pattern">The regular expression full-name type filter pattern to apply to only match certain types.</param>
        /// <param name="assemblies">The assemblies to search for types in to register.</param>
        public void RegisterAssemblies(string pattern, params Assembly[] assemblies)
        {
            if (assemblies != null)
            {
                Regex regex = new Regex(pattern);
                foreach (var assembly in assemblies)
                {
                    // The pattern is unanchored and matched against the namespace-qualified full
                    // name, so it can match anywhere in that name.
                    RegisterTypes(assembly.GetTypes().Where(t => regex.IsMatch(t.FullName)).ToArray());
                }
            }
        }

        /// <summary>
        /// Register multiple assemblies to the binder.
        /// </summary>
        /// <param name="assemblies">The assemblies to search for types in to register.</param>
        public void RegisterAssemblies(params Assembly[] assemblies)
        {
            if (assemblies != null)
            {
                // GetTypes throws ReflectionTypeLoadException if any type in an assembly fails to
                // load. Nothing from that assembly is then registered, while earlier assemblies in
                // the list stay registered.
                assemblies.ForEach(assembly => RegisterTypes(assembly.GetTypes().ToArray()));
            }
        }

        private void RegisterType(Type type)
        {
            string typeName = type.GetTypeInfo().GetCustomAttributes(typeof(DataContractAttribute), false).OfType<DataContractAttribute>().FirstOrDefault()?.Name ?? type.Name;
            // A duplicate name is ignored without error, so registration order decides which type
            // wins.
            if (!_typeNameMappings.ContainsKey(typeName))
            {
                _typeNameMappings[typeName] = type;
            }
        }
    }
}
