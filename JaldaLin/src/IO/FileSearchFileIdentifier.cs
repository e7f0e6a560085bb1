using System;
using JaldaLin.Validations;

namespace JaldaLin.IO
{
    /// <summary>
    /// File search file identifier. This is used to identify a file that the search algorithm encountered
    /// </summary>
    public sealed class FileSearchFileIdentifier
    {
        /// <summary>
        /// Creates a new instance of a file found identifier.
        /// </summary>
        /// <param name="filePath">Full file path</param>
        /// <param name="creationTimeUtc">The file creation time</param>
        public FileSearchFileIdentifier(string filePath, DateTime creationTimeUtc)
        {
            // Null and empty paths are refused, so FilePath is never null in the equality code
            // below.
            Requires.NotNullOrEmpty(filePath, nameof(filePath));

            FilePath = filePath;
            FileCreationTime = creationTimeUtc;
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        public string FilePath { get; }

        /// <summary>
        /// Gets the file creation time.
        /// </summary>
        /// <value>
        /// The file creation time.
        /// </value>
        public DateTime FileCreationTime { get; }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object is equal to this instance; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if ((object)this == obj)
            {
                return true;
            }
            // Requires the exact same type. The class is sealed, so this only rejects other types.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((FileSearchFileIdentifier)obj);
        }

        /// <summary>
        /// Calulcates a unique identifier to the object.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the path with the same case-insensitive comparer that Equals uses, so equal
            // identifiers get equal hashes. The path hash is multiplied by 397 before the XOR with
            // the time hash.
            return (StringComparer.OrdinalIgnoreCase.GetHashCode(FilePath) * 397) ^ FileCreationTime.GetHashCode();
        }

        /// <summary>
        /// Equalities the comparator operator.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Whether objects are equal.</returns>
        public static bool operator ==(FileSearchFileIdentifier left, FileSearchFileIdentifier right)
        {
            // object.Equals handles a null on either side before calling the override, so two
            // nulls compare equal.
            return Equals(left, right);
        }

        /// <summary>
        /// Nots the equal operator.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Whether objects are different.</returns>
        public static bool operator !=(FileSearchFileIdentifier left, FileSearchFileIdentifier right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="FileSearchFileIdentifier" /> is equal to this instance.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the specified <see cref="FileSearchFileIdentifier" /> is equal to this instance; otherwise, <see langword="false" />.
        /// </returns>
        private bool Equals(FileSearchFileIdentifier other)
        {
            // Paths compare ordinally ignoring case, so "C:\Data\a.txt" and "c:\data\A.TXT" match;
            // the creation time must match as well. DateTime equality compares ticks only, so Kind
            // plays no part.
            if ((object)other != null && string.Equals(FilePath, other.FilePath, StringComparison.OrdinalIgnoreCase))
            {
                return FileCreationTime.Equals(other.FileCreationTime);
            }
            return false;
        }
    }
}
