/*
 * For one account, lists access rights for each document state.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserDocumentStatesAccessRightsDto
    {
        public string AccountId { get; set; }

        public DocumentStateAccessRights[] DocumentStatesAccessRights { get; set; }
    }
}
