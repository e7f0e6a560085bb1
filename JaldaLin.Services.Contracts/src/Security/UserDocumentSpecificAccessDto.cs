/*
 * For one account, lists DocumentSpecificAccess entries naming documents.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserDocumentSpecificAccessDto
    {
        public string AccountId { get; set; }

        public DocumentSpecificAccess[] DocumentAccess { get; set; }
    }
}
