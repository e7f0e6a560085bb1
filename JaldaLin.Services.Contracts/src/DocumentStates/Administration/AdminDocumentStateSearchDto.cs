/*
 * Adds a security account identifier and a security group identifier to the inherited name,
 * feature and access-right criteria.
 */
namespace JaldaLin.Services.Contracts.DocumentStates.Administration
{
    public class AdminDocumentStateSearchDto : DocumentStateSearchDto
    {
        public string SecurityAccountId { get; set; }

        public string SecurityGroupId { get; set; }
    }
}
