using System.Collections.Generic;

namespace JaldaLin.Extensions {
	/// <summary>
	///     Express dictionary access with less pain
	/// </summary>
	public static class DictionaryExtensions {
		/// <summary>
		///     Returns dictionary[key] or default value
		/// </summary>
		public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) {
			// A null dictionary or missing key yields default(TValue), with no exception.
			return (dictionary != null && dictionary.ContainsKey(key)) ? dictionary[key] : default(TValue);
		}

		/// <summary>
		///     Set dictionary[key] value
		///     Creats new dictionary, if source is null
		/// </summary>
		/// <param name="dictionary"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static IDictionary<TKey, TValue> Set<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) {
			// Callers must use the return value, because a null input produces a new dictionary.
			if (dictionary == null)
				dictionary = new Dictionary<TKey, TValue>
							 {
								 {key, value}
							 };
			else
				dictionary[key] = value;

			return dictionary;
		}
	}
}
