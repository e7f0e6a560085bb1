/*
 * For one group and one management vertical index metadata id, lists access entries for structured
 * index field values.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class GroupStructuredDocumentIndexFieldAccessRightsDto
    {
        public string GroupId { get; set; }

        public string ManagementVerticalIndexMetadataId { get; set; }

        public StructuredDocumentIndexFieldAccess[] StructuredDocumentIndexFieldAccess { get; set; }
    }
}
