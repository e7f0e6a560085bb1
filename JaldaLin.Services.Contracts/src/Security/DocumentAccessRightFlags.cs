/*
 * Document access rights as bit flags, each a separate power of two, so several rights combine
 * with bitwise OR into one value and are tested with a bitwise AND.
 */
using System;

namespace JaldaLin.Services.Contracts.Security
{
    [Flags]
    public enum DocumentAccessRightFlags
    {
        /// <summary>
        /// Zero sets no bits, so it means no rights.
        /// </summary>
        None = 0,
        ViewDocument = 1,
        ModifyDocument = 2,
        /// <summary>
        /// Marked obsolete without error, so code using it still compiles but gets a warning.
        /// </summary>
        [Obsolete("Purge functionality is temporarily on hold", false)]
        PurgeDocument = 4,

        UploadDocument = 8,
        /// <summary>
        /// Marked obsolete with error set to true, so any code referencing this member fails to
        /// compile.
        /// </summary>
        [Obsolete("EmailDocument functionality is consolidated into ViewDocument and is no longer used", true)]
        EmailDocument = 16,
        [Obsolete("FaxDocument is no longer used", true)]
        FaxDocument = 32,


        CreatePublicLink = 64,
        CreatePrivateLink = 128,

        [Obsolete("TransitionOut functionality is merged into Modify functionality", true)]
        TransitionOut = 256,
        TransitionIn = 512
    }
}
