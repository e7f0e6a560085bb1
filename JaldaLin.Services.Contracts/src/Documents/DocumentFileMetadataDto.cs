/*
 * Reports file-level properties of one document: its page count, several capability flags and the
 * kind of file metadata.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentFileMetadataDto
    {
        public string DocumentId { get; set; }

        public int PageCount { get; set; }

        public bool IsImageable { get; set; }

        public bool IsPageMutable { get; set; }

        public bool IsPasswordProtected { get; set; }

        public bool IsDigitalSignaturePresent { get; set; }

        public bool IsConvertableToPdf { get; set; }

        public DocumentFileMetadataType DocumentFileMetadataType { get; set; }
    }

    /// <summary>
    /// The members have no explicit values, so DefaultPageableImages is 0 and is the default for an
    /// unset field, while None is 4.
    /// </summary>
    public enum DocumentFileMetadataType
    {
        DefaultPageableImages,

        Email,

        Archive,

        SimpleText,

        None
    }
}
