/*
 * Holds the access rights one account has for one document state, as a DocumentAccessRight array.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserCombinedDocumentStateAccessRightsDto
    {
        public string DocumentStateId { get; set; }

        public string AccountId { get; set; }

        public DocumentAccessRight[] AccessRights { get; set; }
    }
}
