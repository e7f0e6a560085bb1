namespace JaldaLin.Validations
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Argument and state guards: each throws when its condition does not hold and does nothing otherwise.
    /// </summary>
    public static class Requires
    {
        public static void NotNull<T>([ValidatedNotNull] T value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }

        public static void NotNullOrEmpty([ValidatedNotNull] string value, string parameterName)
        {
            NotNull(value, parameterName);
            if (value.Length == 0)
                throw new ArgumentException("The value cannot be empty.", parameterName);
        }

        public static void NotNullOrEmpty([ValidatedNotNull] IEnumerable values, string parameterName)
        {
            NotNull(values, parameterName);
            if (!values.Cast<object>().Any())
                throw new ArgumentException("The collection cannot be empty.", parameterName);
        }

        public static void NotNullOrWhiteSpace([ValidatedNotNull] string value, string parameterName)
        {
            NotNull(value, parameterName);
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("The value cannot be empty or white space.", parameterName);
        }

        public static void NotNullOrNullElements([ValidatedNotNull] IEnumerable values, string parameterName)
        {
            NotNull(values, parameterName);
            if (values.Cast<object>().Any(value => value == null))
                throw new ArgumentException("The collection cannot contain null elements.", parameterName);
        }

        public static void NotNullOrEmptyOrNullElements([ValidatedNotNull] IEnumerable values, string parameterName)
        {
            NotNullOrEmpty(values, parameterName);
            NotNullOrNullElements(values, parameterName);
        }

        public static void NotDefault<T>(T value, string parameterName)
        {
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
                throw new ArgumentException("The value cannot be the default value.", parameterName);
        }

        public static void Argument(bool condition, string parameterName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, parameterName);
        }

        public static void Range(bool condition, string parameterName)
        {
            if (!condition)
                throw new ArgumentOutOfRangeException(parameterName);
        }

        public static void ValidState(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public static void FileExists([ValidatedNotNull] string filePath, string parameterName)
        {
            NotNullOrEmpty(filePath, parameterName);
            if (!File.Exists(filePath))
                throw new FileNotFoundException($"The file '{filePath}' ({parameterName}) does not exist.", filePath);
        }

        public static void DirectoryExists([ValidatedNotNull] string folderPath, string parameterName)
        {
            NotNullOrEmpty(folderPath, parameterName);
            if (!Directory.Exists(folderPath))
                throw new DirectoryNotFoundException($"The folder '{folderPath}' ({parameterName}) does not exist.");
        }
    }
}
