/*
 * For one account, lists access entries on structured index field values.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserStructuredDocumentIndexFieldAccessRightsDto
    {
        public string AccountId { get; set; }

        public StructuredDocumentIndexFieldAccess[] StructuredDocumentIndexFieldAccess { get; set; }
    }
}
