/*
 * For one group, lists access rights for each document state.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class GroupDocumentStatesAccessRightsDto
    {
        public string GroupId { get; set; }

        public DocumentStateAccessRights[] DocumentStatesAccessRights { get; set; }
    }
}
