/*
 * Enumerates barcode sizes, with Unknown as the zero default.
 */
using System.ComponentModel.DataAnnotations;

namespace JaldaLin.Services.Contracts.Barcode
{
  public enum BarcodeSize
  {
    Unknown,
    Small,
    Regular,
  }
}
