/*
 * Decides whether browser debug mode is on by reading one environment variable on each property
 * access; nothing is cached, so a changed value is seen on the next read.
 */
using System;
using System.Linq;

using JaldaLin.Companion.Configuration;

namespace JaldaLin.Companion.Application.WinClassic.Configuration
{
    internal class MainAppDebuggingConfiguration : IDebugConfiguration
    {
        private const string EnvVariableBrowserDebugMode = "JaldaLinCompanion_DebugBrowser";

        /// <summary>
        /// Accepted on-values, matched case-insensitively because the variable is upper-cased
        /// first; any other text, such as "yes" or "0", means off.
        /// </summary>
        private static readonly string[] _envVariableFlagOnValues = new string[] { "ON", "TRUE", "1" };

        public bool IsBrowserInDebugMode
        {
            get
            {
                string resolvedEnvVar = null;

                try
                {
                    // Will throw an exception 'SecurityException' when user is not allowed to read
                    // the variable.
                    resolvedEnvVar = Environment.GetEnvironmentVariable(EnvVariableBrowserDebugMode);
                }
                catch (System.Security.SecurityException) { }

                // Variable does not exist
                if (resolvedEnvVar == null)
                {
                    return false;
                }

                // Example: "true" becomes "TRUE" and matches, while " 1" keeps its space and
                // fails, because no trimming is done; a denied read also ends as false through the
                // null check.
                return _envVariableFlagOnValues
                    .Any((on) => on == resolvedEnvVar.ToUpperInvariant());
            }
        }

        public MainAppDebuggingConfiguration() { }
    }
}
