/*
 * Auto is zero, so an unset search method means Auto.
 */
namespace JaldaLin.Services.Contracts.General
{
  public enum DocumentSearchMethod
  {
    Auto,
    Manual
  }
}
