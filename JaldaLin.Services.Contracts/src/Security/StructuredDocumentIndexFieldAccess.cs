/*
 * Holds view and modify permissions on one structured index field value, identified by field id,
 * value id and value text.
 */
using System;

namespace JaldaLin.Services.Contracts.Security
{
    public class StructuredDocumentIndexFieldAccess
    {
        public string DocumentIndexFieldId { get; set; }

        public string StructuredIndexValueId { get; set; }

        public string Value { get; set; }

        public bool IsViewEnabled { get; set; }

        public bool IsModifyEnabled { get; set; }
        
        [Obsolete("No longer used, all 'delete' functionality is merged into 'modify'")]
        public bool IsDeleteEnabled { get; set; }
    }
}
