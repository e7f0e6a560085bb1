/*
 * Describes one barcode scanning set: its target document state, page type, index name/value
 * pairs, an optional expected document count, and generated barcode text.
 */
namespace JaldaLin.Services.Contracts.Barcode
{
  public class BarcodeScanningSetDto
  {
    public string DocumentStateId { get; set; }

    public BarcodeScanningSetPageType PageType { get; set; }

    public BarcodeScanningSetValue[] Values { get; set; }

    public int? ExpectedDocumentCount { get; set; }

    public string GeneratedBarcodeText { get; set; }
  }
}
