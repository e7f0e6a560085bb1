namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// Represents a file type extension representing a binding extension, a program association and an icon to render for the given extension.
    /// </summary>
    internal class FileAssociation
    {
        /// <summary>
        /// Only the last two arguments are optional; nothing here checks the others, which become
        /// registry key paths and command strings.
        /// </summary>
        public FileAssociation(string extension, string progId, string fileTypeDescription, string executableFilePath, string executableArgumentName=null, string overridenIconPath=null)
        {
            Extension = extension;
            ProgId = progId;
            FileTypeDescription = fileTypeDescription;
            ExecutableFilePath = executableFilePath;
            ExecutableArgumentName = executableArgumentName;
            // When this is null the DefaultIcon value still gets written, as a pair of empty
            // quotes.
            OverridenIconPath = overridenIconPath;
        }

        /// <summary>
        /// Gets the actual extension as a <see cref="string"/>, beginning with a leading "." dot character.
        /// </summary>
        public string Extension { get; }

        /// <summary>
        /// Gets the file path to use as an icon overriding any class icons specified within the program ID,
        /// unless optional and omitted by passing <c>null</c> as the value.
        /// </summary>
        public string OverridenIconPath { get; }

        /// <summary>
        /// Gets the program identifier to bind this file type to.
        /// </summary>
        public string ProgId { get; }

        /// <summary>
        /// Gets the file type description information for this file type extension to render internally within
        /// the host environment's base user account model.
        /// </summary>
        public string FileTypeDescription { get; }

        /// <summary>
        /// Gets the default executable file path which will be used for invocation of execution of the files matching this extension.
        /// </summary>
        public string ExecutableFilePath { get; }

        /// <summary>
        /// Gets the argument name to inject in the console, appended following the executable name on the console input.
        /// This is an optional but encouraged property that allows the solution to gain better control in terms of
        /// what to actually launch and execute.
        /// </summary>
        public string ExecutableArgumentName { get; }
    }
}
