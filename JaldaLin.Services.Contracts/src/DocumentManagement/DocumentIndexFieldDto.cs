/*
 * Identifies one index field by id, code and names, and flags whether it is custom or the
 * document-type field.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentIndexFieldDto
    {
        public int IndexFieldId { get; set; }
        public string FieldCode { get; set; }
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public bool IsCustomIndexField { get; set; }
        public bool IsDocumentTypeField { get; set; }
    }
}
