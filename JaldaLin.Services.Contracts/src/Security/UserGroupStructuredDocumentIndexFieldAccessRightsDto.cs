/*
 * For one account, lists per-group rights on structured index field values, each with view, modify
 * and delete flags.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserGroupStructuredDocumentIndexFieldAccessRight
    {
        public string GroupId { get; set; }

        public string StructuredIndexMetadataFieldId { get; set; }

        public string StructuredIndexFieldValueId { get; set; }

        public bool IsViewEnabled { get; set; }

        public bool IsModifyEnabled { get; set; }

        /// <summary>
        /// Unlike the delete flag on StructuredDocumentIndexFieldAccess, this one has no Obsolete
        /// attribute.
        /// </summary>
        public bool IsDeleteEnabled { get; set; }
    }

    public class UserGroupStructuredDocumentIndexFieldAccessRightsDto
    {
        public string AccountId { get; set; }

        public UserGroupStructuredDocumentIndexFieldAccessRight[] UserGroupStructuredDocumentIndexFieldAccess { get; set; }
    }
}
