using System.Collections.Generic;

namespace JaldaLin.Companion.Platform
{
   /// <summary>
   /// Defines an environment variable template resolver for the current platform.
   /// </summary>
   public interface IPlatformEnvVarResolver
   {
      /// <summary>
      /// Resolves the string with the current environment variables and an optional set of supplemental environment variables.
      /// </summary>
      /// <param name="format">The string with embedded environment variable templates.</param>
      /// <param name="extraContextualVars">Supplemental environment variables to resolve with.</param>
      /// <returns>The processed string with environment variables resolved.</returns>
      string ResolveString(string format, IReadOnlyDictionary<string, string> extraContextualVars = null);
   }
}
