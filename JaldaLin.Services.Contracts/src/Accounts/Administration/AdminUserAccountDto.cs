/*
 * Extends UserAccountDto with administrative fields: a password and its confirmation, a group
 * identifier, admin-contact and password-expiration flags, a flag to skip the registration email,
 * and a document state name.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminUserAccountDto : UserAccountDto
    {
        public bool IsPasswordExpirationDisabled { get; set; }

        public bool IsAdminContact { get; set; }

        public string GroupId { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public bool IsDoNotSendRegistrationEmail { get; set; }

        public string UserDocumentStateName { get; set; }
    }
}
