/*
 * Enumerates the roles a barcode page can have; None is the zero default.
 */
using System.ComponentModel.DataAnnotations;

namespace JaldaLin.Services.Contracts.Barcode
{
  public enum BarcodeScanningSetPageType
  {
    None,
    EndPacket,
    PacketMetadata,
    DocumentMetadata,
    DocumentMetadataWithinContent
  }
}
