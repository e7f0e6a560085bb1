/*
 * Enumerates client builds; Unknown is zero, so an unset value reads as Unknown.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public enum CompanionClientType
  {
    Unknown,
    Win64,
    Win32,
  }
}
