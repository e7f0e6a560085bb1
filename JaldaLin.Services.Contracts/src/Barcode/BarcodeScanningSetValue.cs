/*
 * Pairs one index field name with its value.
 */
namespace JaldaLin.Services.Contracts.Barcode
{
  public class BarcodeScanningSetValue
  {
    public string IndexName { get; set; }

    public string IndexValue { get; set; }
  }
}
