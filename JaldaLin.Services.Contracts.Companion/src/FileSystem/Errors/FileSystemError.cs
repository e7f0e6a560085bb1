/*
 * File system error hierarchy: FileSystemError derives from Error, and the invalid-lock-token,
 * path-not-accessible and path-not-found errors derive from it, so a type test against the base
 * covers all three.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Errors
{
    public class FileSystemError : Error
    {
    }

    public class FileSystemInvalidLockTokenError : FileSystemError
    {
    }

    public class FileSystemPathNotAccessibleError : FileSystemError
    {
    }

    public class FileSystemPathNotFoundError : FileSystemError
    {
    }
}
