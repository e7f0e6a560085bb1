/*
 * Reports a failure while launching an application. It can carry the process's captured standard
 * output, standard error and exit code for diagnosis.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Platform
{
    public class JaldaLinCompanionPlatformProcessLaunchException : JaldaLinCompanionException
    {
        public JaldaLinCompanionPlatformProcessLaunchException()
        { }

        public JaldaLinCompanionPlatformProcessLaunchException(string message) : this(message, default)
        { }

        public JaldaLinCompanionPlatformProcessLaunchException(string message, Exception innerException) : base(message ?? "An error has occurred while launching an application.", innerException)
        { }

        /// <summary>
        /// These properties are set after construction, because no constructor fills them.
        /// </summary>
        public string StandardOutput { get; set; }
        public string StandardError { get; set; }
        /// <summary>
        /// Nullable so that a launch that never produced an exit code can be told apart from a zero
        /// exit.
        /// </summary>
        public int? ExitCode { get; set; }
    }
}
