/*
 * Pairs a barcode's input value with its image as Base64 text.
 */
namespace JaldaLin.Services.Contracts.Barcode
{
  public class BarcodeImageDto
  {
    public string BarcodeInputValue { get; set; }

    public string ImageBase64 { get; set; }
  }
}
