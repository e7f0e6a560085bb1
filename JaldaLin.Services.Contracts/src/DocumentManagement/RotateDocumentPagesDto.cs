/*
 * Lists page indexes together with a single rotation amount.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class RotateDocumentPagesDto : VersionedDocumentManipulationDto
  {
    public int[] PageIndexes { get; set; }

    public RotationDegreesType RotationDegreesType { get; set; }
  }
}
