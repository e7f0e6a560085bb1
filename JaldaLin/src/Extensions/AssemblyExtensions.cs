/*
 * Finds the folder holding an assembly's file by turning its code base URI into a local path and
 * taking that path's directory.
 */
using System;
using System.IO;
using System.Reflection;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    public static class AssemblyExtensions
    {
        public static string GetDirectory(this Assembly assembly)
        {
            Requires.NotNull(assembly, nameof(assembly));

            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }
    }
}
