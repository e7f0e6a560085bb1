/*
 * Carries a sample of a document's text for preview.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentTextPreviewDto
  {
    public string DocumentSampleText { get; set; }
  }
}
