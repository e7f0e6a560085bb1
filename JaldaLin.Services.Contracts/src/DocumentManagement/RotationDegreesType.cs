/*
 * Ninety is zero, so an unset rotation reads as ninety degrees.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public enum RotationDegreesType
  {
    Ninety,
    OneEighty,
    TwoSeventy
  }
}
