using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using JaldaLin.Companion.Configuration;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Platform
{
    /// <summary>
    /// Expands %NAME% templates the way Windows does, looking each name up first in the caller's
    /// extra contextual variables, then in the companion aliases of the disk layout
    /// (%CompanionLauncherFolderPath% and the like), then in the process environment. Names are
    /// matched case-insensitively except for the environment on hosts whose environment is
    /// case-sensitive; an unknown name is left in place, percent signs included.
    /// </summary>
    internal class WinClassicEnvVarResolver : IPlatformEnvVarResolver
    {
        private static readonly Dictionary<string, Func<IDiskLayoutConfiguration, string>> CompanionAliases =
            new Dictionary<string, Func<IDiskLayoutConfiguration, string>>(StringComparer.OrdinalIgnoreCase)
            {
                { CompanionConstants.MainApplicationCurrentVersionFolderPathAlias, layout => layout.MainApplicationCurrentVersionFolderPath },
                { CompanionConstants.MainApplicationNextVersionFolderPathAlias, layout => layout.MainApplicationNextVersionFolderPath },
                { CompanionConstants.MainApplicationPreviousVersionFolderPathAlias, layout => layout.MainApplicationPreviousVersionFolderPath },
                { CompanionConstants.LauncherFolderPathAlias, layout => layout.LauncherFolderPath },
                { CompanionConstants.ActiveUpdateFolderPathAlias, layout => layout.CurrentActiveUpdateFolderPath },
                { ExtraCompanionConstants.MainApplicationFileNameAlias, layout => layout.MainAppFileName },
                { ExtraCompanionConstants.MainApplicationCurrentVersionFilePathAlias, layout => layout.MainApplicationCurrentVersionFilePath },
                { ExtraCompanionConstants.MainApplicationVersionAlias, layout => GetFileVersion(layout.MainApplicationCurrentVersionFilePath) },
                { ExtraCompanionConstants.LauncherFileNameAlias, layout => layout.LauncherFileName },
                { ExtraCompanionConstants.LauncherFilePathAlias, layout => layout.LauncherFilePath },
                { ExtraCompanionConstants.LauncherVersionAlias, layout => GetFileVersion(layout.LauncherFilePath) },
                { ExtraCompanionConstants.UpdatesFolderPathAlias, layout => layout.UpdatesFolderPath },
                // A fresh value for every occurrence.
                { ExtraCompanionConstants.NewGuidAlias, layout => Guid.NewGuid().ToString() },
            };

        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;

        public WinClassicEnvVarResolver(IDiskLayoutConfiguration diskLayoutConfiguration)
        {
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));

            _diskLayoutConfiguration = diskLayoutConfiguration;
        }

        /// <summary>
        /// Keys of <paramref name="extraContextualVars"/> may be given with or without their
        /// percent signs ("%CompanionExecutingActionSetFolderPath%" or
        /// "CompanionExecutingActionSetFolderPath"). A value is inserted as is and not expanded
        /// again.
        /// </summary>
        public string ResolveString(string format, IReadOnlyDictionary<string, string> extraContextualVars = null)
        {
            Requires.NotNull(format, nameof(format));

            var result = new StringBuilder(format.Length);
            var position = 0;

            while (position < format.Length)
            {
                var openingIndex = format.IndexOf('%', position);
                var closingIndex = openingIndex < 0 ? -1 : format.IndexOf('%', openingIndex + 1);

                if (closingIndex < 0)
                {
                    result.Append(format, position, format.Length - position);
                    break;
                }

                result.Append(format, position, openingIndex - position);

                var name = format.Substring(openingIndex + 1, closingIndex - openingIndex - 1);

                if (name.Length > 0 && TryResolveName(name, extraContextualVars, out var value))
                {
                    result.Append(value);
                    position = closingIndex + 1;
                }
                else
                {
                    // As in Windows, an unknown "%name" is kept and its closing percent sign may
                    // open the next variable.
                    result.Append(format, openingIndex, closingIndex - openingIndex);
                    position = closingIndex;
                }
            }

            return result.ToString();
        }

        private bool TryResolveName(string name, IReadOnlyDictionary<string, string> extraContextualVars, out string value)
        {
            if (extraContextualVars != null)
            {
                foreach (var contextualVar in extraContextualVars)
                {
                    if (contextualVar.Key != null &&
                        string.Equals(contextualVar.Key.Trim('%'), name, StringComparison.OrdinalIgnoreCase) &&
                        contextualVar.Value != null)
                    {
                        value = contextualVar.Value;
                        return true;
                    }
                }
            }

            // Aliases are computed on use only, since some of them read the disk.
            if (CompanionAliases.TryGetValue("%" + name + "%", out var aliasResolver))
            {
                value = aliasResolver(_diskLayoutConfiguration);

                if (value != null)
                {
                    return true;
                }
            }

            value = Environment.GetEnvironmentVariable(name);

            return value != null;
        }

        private static string GetFileVersion(string filePath)
        {
            // A missing file leaves the alias unresolved rather than failing the whole string.
            return File.Exists(filePath) ? FileVersionInfo.GetVersionInfo(filePath).FileVersion : null;
        }
    }
}
