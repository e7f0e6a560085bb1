/*
 * Names the document state used as the parameter for dynamic metadata.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentMetadataDtoDynamicMetadataParamsDto
  {
    public string DocumentStateId { get; set; }
  }
}
