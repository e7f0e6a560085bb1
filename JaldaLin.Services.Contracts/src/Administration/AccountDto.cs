/*
 * Carries administration data with no behavior: an account with its type and lock flags, an admin
 * subtype adding nothing, and a file record that points to its account by AccountId.
 */
using System;

using JaldaLin.Services.Contracts.Administration;

namespace JaldaLin.Services.Contracts.Administration
{
    public class AccountDto
    {
        public string AccountId { get; set; }
        public AccountType AccountType { get; set; }

        public bool IsAccountLocked { get; set; }

        /// <summary>
        /// Account Lock State: Active = true, Suspended = false, Available to change states = null
        /// </summary>
        public bool? IsAccountActive { get; set; }
    }

    public class AdminAccountDto : AccountDto
    {
    }

    public class TransientFileDto
    {
        public string TransientFileId { get; set; }
        public string AccountId { get; set; }
        public string FileName { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        /// <summary>
        /// Nullable, so a file record may have no purge date.
        /// </summary>
        public DateTimeOffset? PurgeDate { get; set; }

        public string LinkUrl { get; set; }
    }
}
