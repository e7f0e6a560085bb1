/*
 * Document-level access rights as distinct powers of two from 1 to 512, with None at zero; several
 * members are marked Obsolete.
 */
using System;

namespace JaldaLin.Services.Contracts.Security
{
    /// <summary>
    /// Because each value uses its own bit, values combine bitwise; for example, ViewDocument |
    /// ModifyDocument gives 3.
    /// </summary>
    public enum DocumentAccessRight
    {
        None = 0,

        ViewDocument = 1,

        ModifyDocument = 2,

        [Obsolete("Purge functionality is temporarily on hold")]
        PurgeDocument = 4,

        UploadDocument = 8,

        [Obsolete("EmailDocument functionality is consolidated into ViewDocument and is no longer used")]
        EmailDocument = 16,

        [Obsolete("FaxDocument is no longer used")]
        FaxDocument = 32,

        CreatePublicLink = 64,

        CreatePrivateLink = 128,

        [Obsolete("TransitionOut functionality is merged into Modify functionality")]
        TransitionOut = 256,

        TransitionIn = 512
    }
}
