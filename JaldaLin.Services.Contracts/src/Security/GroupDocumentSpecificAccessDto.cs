/*
 * For one group, lists DocumentSpecificAccess entries naming documents.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class GroupDocumentSpecificAccessDto
    {
        public string GroupId { get; set; }

        public DocumentSpecificAccess[] DocumentAccess { get; set; }
    }
}
