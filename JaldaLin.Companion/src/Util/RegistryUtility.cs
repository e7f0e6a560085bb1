/*
 * Writes or deletes single values under HKEY_CURRENT_USER and reports whether anything actually
 * changed, so callers can skip follow-up work when nothing did. A null value means delete, and a
 * null or empty value name addresses the key's default value.
 */
using System;

using Microsoft.Win32;

namespace JaldaLin.Companion.Util
{
    public static class RegistryUtility
    {
        /// <summary>
        /// Removal is SetValue with a null value, so it shares the same no-change result for
        /// missing keys and values.
        /// </summary>
        public static bool RemoveValue(string currentUserSubKeyPath, string valueName)
            => SetValue(currentUserSubKeyPath, valueName, null);

        public static bool SetValue(string currentUserSubKeyPath, string valueName, object value)
        {
            var changesOccurred = false;
            var rootKey = Registry.CurrentUser;

            // The key is opened writable and is created only when there is a value to store, so a
            // deletion never creates an empty key.
            using var registrySubKey = rootKey.OpenSubKey(currentUserSubKeyPath, true)
                                        ?? (value != null ? rootKey.CreateSubKey(currentUserSubKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree) : null);

            if (value == null)
            {
                if (registrySubKey == null)
                    return changesOccurred;

                if (string.IsNullOrEmpty(valueName))
                {
                    // DeleteValue throws for a missing value, so absence is checked first and
                    // reported as no change.
                    if (registrySubKey.GetValue(null) == null)
                        return changesOccurred;

                    registrySubKey.DeleteValue(string.Empty);
                    changesOccurred = true;
                }
                else
                {
                    if (registrySubKey.GetValue(valueName) == null)
                        return changesOccurred;

                    registrySubKey.DeleteValue(valueName);
                    changesOccurred = true;
                }
            }
            else
            {
                var existingValue = registrySubKey.GetValue(valueName);

                // Equals compares by value, so writing "Foo" over an existing "Foo" returns false,
                // while a stored int 1 compared with the string "1" counts as a change and is
                // rewritten.
                if (existingValue == null || !value.Equals(existingValue))
                {
                    registrySubKey.SetValue(valueName, value);
                    changesOccurred = true;
                }
            }

            return changesOccurred;
        }
    }
}
