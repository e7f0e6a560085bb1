namespace JaldaLin.Services.Contracts.Email
{
  /// <summary>
  /// JaldaLin is 0 and is the default.
  /// </summary>
  public enum EmailProviderType
  {
    JaldaLin,
    Google,
    Microsoft
  }
}
