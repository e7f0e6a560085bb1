/*
 * Abstract base for page edits on a version. It sits apart from DocumentManipulationDto and
 * declares its own signature flag.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public abstract class VersionedDocumentManipulationDto : DocumentVersionDto
  {
    public bool IsDigitalSignaturesAllowed { get; set; }
  }
}
