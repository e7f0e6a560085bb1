namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// Defines a simple data encapsulation type for file/folder elements residing within a shell folder, either physically or indirectly through symbolic links.
    /// </summary>
    internal class ShellItem
    {
        /// <summary>
        /// Name and Path come from the shell item; the target path is null for anything that is not
        /// a resolved link.
        /// </summary>
        public ShellItem(string name, string itemPath, string shortcutTargetPath)
        {
            Name = name;
            Path = itemPath;
            ShortcutTargetPath = shortcutTargetPath;
        }

        /// <summary>
        /// Gets the item name of the item represented by the shell folder.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the target path or folder within the shell folder, either refer to this item (the represented physical file or folder),
        /// or a shortcut within the shell folder itself.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the actual shortcut to the hard drive file system item this shell folder item is pointing to.
        /// In case the item represented by this object instance is a direct file or folder within the shell folder (not a shortcut), this value will be <c>null</c>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The item will alwyas represent one of the following scenarios as per the below:
        /// <list type="bullet">
        /// <item>
        ///     <description>In case the row item does not represent a link, <see cref="Path"/> will represent the actual file or folder path, while the value of <see cref="ShortcutTargetPath"/> will be <c>null</c>.</description>
        /// </item>
        /// <item>
        ///     <description>In case the row item represents a link, <see cref="Path"/> will represent the symbolic link path, while <see cref="ShortcutTargetPath"/> will represent the actual file system path this symbolic link points to.</description>
        /// </item>
        /// </list>
        /// </para>
        /// </remarks>
        public string ShortcutTargetPath { get; private set; }
    }
}
