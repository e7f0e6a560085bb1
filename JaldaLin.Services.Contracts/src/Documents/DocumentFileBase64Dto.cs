/*
 * Adds file content, held as a string, to the inherited document fields.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentFileBase64Dto : DocumentFileDto
    {
        public string FileContent { get; set; }
    }
}
