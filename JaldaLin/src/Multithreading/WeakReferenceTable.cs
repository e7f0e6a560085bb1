using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JaldaLin.Validations;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// Cross runtime implementation of ConditionalWeakTable.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public class WeakReferenceTable<TKey, TValue>
        where TKey : class
        where TValue : class
    {
        /// <summary>
        /// A value is kept alive only while its key is reachable elsewhere. ConditionalWeakTable
        /// cannot be enumerated, hence the separate bag of weak keys below.
        /// </summary>
        private readonly ConditionalWeakTable<TKey, TValue> _weakTable;
        /// <summary>
        /// Only the keys matter here; the values are always null. One key can appear more than
        /// once, because each add wraps it in a new WeakReference.
        /// </summary>
        private readonly ConcurrentDictionary<WeakReference<TKey>, object> _weakKeyBag;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakReferenceTable{TKey,TValue}"/> class.
        /// </summary>
        public WeakReferenceTable()
        {
            _weakKeyBag = new ConcurrentDictionary<WeakReference<TKey>, object>();
            _weakTable = new ConditionalWeakTable<TKey, TValue>();
        }

        /// <summary>
        /// Tries the add.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public bool TryAdd(TKey key, TValue value)
        {
            // GetValue keeps an existing entry, so the result is true only when this exact value
            // instance is the one stored.
            TValue currentValue = _weakTable.GetValue(key, newKey => value);
            _weakKeyBag.TryAdd(new WeakReference<TKey>(key), null);
            return currentValue == value;
        }

        /// <summary>
        /// Adds the or update.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void AddOrUpdate(TKey key, TValue value)
        {
            TValue currentValue;
            // Repeat until this value is the stored one. Any other value present is removed and
            // the add is tried again, which also covers a value put in by another thread
            // meanwhile.
            do
            {
                currentValue = _weakTable.GetValue(key, newKey => value);

                if (currentValue != value)
                {
                    _weakTable.Remove(key);
                }
            }
            while (currentValue != value);

            _weakKeyBag.TryAdd(new WeakReference<TKey>(key), null);
        }

        /// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _weakTable.TryGetValue(key, out value);
        }

        /// <summary>
        /// Tries the remove.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool TryRemove(TKey key)
        {
            // Only the table entry goes. Its key stays in the bag until the next enumeration drops
            // it.
            return _weakTable.Remove(key);
        }

        /// <summary>
        /// Gets the existing value if it exists or creates a new one using the callback method provided.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="createValueCallback">The create value callback.</param>
        /// <returns>The value for the given key.</returns>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> createValueCallback)
        {
            Requires.NotNull(createValueCallback, nameof(createValueCallback));

            // The factory can run without its result being stored when another thread adds the
            // same key at the same time, so this flag is only a hint.
            var keyMightBeNew = false;
            TValue value = _weakTable.GetValue(key, newKey =>
            {
                keyMightBeNew = true;
                return createValueCallback(newKey);
            });

            if (keyMightBeNew)
            {
                _weakKeyBag.TryAdd(new WeakReference<TKey>(key), null);
                // Stale bag entries are pruned only here and when keys are enumerated.
                EnumerateAndCleanWeakReferences();
            }

            return value;
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public IEnumerable<TKey> Keys
        {
            get
            {
                // The dictionary removes the duplicates the bag can hold for a single key.
                var activeKeys = new Dictionary<TKey, TKey>();
                EnumerateAndCleanWeakReferences((key) => { activeKeys[key] = key; });
                return activeKeys.Keys;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public IEnumerable<TValue> Values
        {
            get
            {
                // Keys is a snapshot. A key removed after it was taken is skipped by the lookup
                // below.
                foreach (var key in Keys)
                {
                    TValue value;
                    if (_weakTable.TryGetValue(key, out value))
                    {
                        yield return value;
                    }
                }
            }
        }

        private void EnumerateAndCleanWeakReferences(Action<TKey> activeKeyCallback = null)
        {
            foreach (var weakKey in _weakKeyBag.Keys)
            {
                TKey target;
                TValue possibleValue;

                // Drop bag entries whose key was collected or whose table entry was removed.
                if (weakKey.TryGetTarget(out target) == false || _weakTable.TryGetValue(target, out possibleValue) == false)
                {
                    object ignoredValue;
                    _weakKeyBag.TryRemove(weakKey, out ignoredValue);
                }
                else if (activeKeyCallback != null)
                {
                    activeKeyCallback(target);
                }
            }
        }
    }
}
