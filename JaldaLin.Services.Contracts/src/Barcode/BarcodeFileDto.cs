/*
 * Pairs a barcode's input value with a file name.
 */
namespace JaldaLin.Services.Contracts.Barcode
{
  public class BarcodeFileDto
  {
    public string BarcodeInputValue { get; set; }

    public string BarcodeFileName { get; set; }
  }
}
