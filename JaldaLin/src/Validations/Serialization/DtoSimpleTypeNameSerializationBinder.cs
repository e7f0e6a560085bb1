/*
 * Maps types to short names for serialization and back. A registered type is stored under its
 * DataContract name, or else its plain type name, and the first type registered under a name keeps
 * it. BindToName writes that same short name and leaves the assembly null. BindToType tries the
 * exact name first. It then drops leading capitalized words one at a time, so a name with an
 * unregistered prefix can still resolve to a registered suffix. A name that matches nothing
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using JaldaLin.Extensions;



namespace JaldaLin.Validations.Serialization {
	public class DtoSimpleTypeNameSerializationBinder : SerializationBinder {
		private readonly Dictionary<string, Type> _typeNameMappings;
		/// <summary>
		/// Matches each capital letter so BindToType can put a space before it.
		/// </summary>
		private readonly Regex _camelCaseTypeNameRegex = new Regex("([A-Z])", RegexOptions.Compiled);

		public DtoSimpleTypeNameSerializationBinder() {
			_typeNameMappings = new Dictionary<string, Type>();
		}

		public override void BindToName(Type serializedType, out string assemblyName, out string typeName) {
			assemblyName = null;
			var attribute = serializedType.GetTypeInfo().GetCustomAttributes(typeof(DataContractAttribute), false)
				.OfType<DataContractAttribute>().FirstOrDefault();
			typeName = attribute?.Name ?? serializedType.Name;
		}

		public override Type BindToType(string assemblyName, string typeName) {
			Type type;
			if (!_typeNameMappings.TryGetValue(typeName, out type)) {
				// Example: "AdminUserDto" becomes " Admin User Dto" and splits into "", "Admin",
				// "User", "Dto". The loop then tries "AdminUserDto", "UserDto" and "Dto", and the
				// first registered one wins.
				string[] typeNameParts = _camelCaseTypeNameRegex.Replace(typeName, " $1")
																.Split(' ');
				for (int i = 1; i < typeNameParts.Length; i++) {
					string searchTypeName = String.Join("", typeNameParts.Skip(i));
					if (_typeNameMappings.TryGetValue(searchTypeName, out type))
						return type;
				}
				// Thrown only after every suffix has failed, including a single capitalized word
				// with no shorter tail.
				throw new ArgumentOutOfRangeException("typeName", typeName, String.Format("Unable to deserialize {0}", typeName));
			}
			return type;
		}

		public IEnumerable<string> RegisteredTypeNames {
			get { return _typeNameMappings.Keys; }
		}

		public void RegisterType<T>() {
			RegisterType(typeof(T));
		}

		public void RegisterTypes(params Type[] types) {
			if (types != null)
				types.ForEach(t => RegisterType(t));
		}

		public void RegisterAssemblies(string pattern, params Assembly[] assemblies) {
			if (assemblies != null) {
				// The pattern is matched against each type's full name, not its short registration
				// name.
				Regex regex = new Regex(pattern);
				foreach (Assembly assembly in assemblies) {
					RegisterTypes(assembly.GetTypes().Where(t => regex.IsMatch(t.FullName)).ToArray());
				}
			}
		}

		public void RegisterAssemblies(params Assembly[] assemblies) {
			if (assemblies != null)
				assemblies.ForEach(assembly => RegisterTypes(assembly.GetTypes().ToArray()));
		}

		private void RegisterType(Type type) {
			var attribute = type.GetTypeInfo().GetCustomAttributes(typeof(DataContractAttribute), false)
				.OfType<DataContractAttribute>().FirstOrDefault();

			string typeName = attribute?.Name ?? type.Name;

			// The first registration wins; a later type with the same name is ignored without an
			// error.
			if (!_typeNameMappings.ContainsKey(typeName))
				_typeNameMappings[typeName] = type;
		}
	}
}
