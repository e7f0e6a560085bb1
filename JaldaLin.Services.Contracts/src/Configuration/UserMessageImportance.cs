/*
 * Message levels in the order Low, High, Alert; Low is the zero default.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public enum UserMessageImportance
  {
    Low,
    High,
    Alert
  }
}
