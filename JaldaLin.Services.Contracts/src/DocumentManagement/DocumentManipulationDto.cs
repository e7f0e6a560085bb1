/*
 * Abstract base for document edits that holds only the digital-signature permission flag.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public abstract class DocumentManipulationDto
  {
    public bool IsDigitalSignaturesAllowed { get; set; }
  }
}
