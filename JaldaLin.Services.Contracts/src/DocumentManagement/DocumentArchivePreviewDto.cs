/*
 * Holds only a string array named Files, which stays null until set.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentArchivePreviewDto
    {
        public string[] Files { get; set; }
    }
}
