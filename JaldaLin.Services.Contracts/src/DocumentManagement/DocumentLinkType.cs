/*
 * Numbered from 1, so a default zero matches neither named value.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public enum DocumentLinkType
  {
    Private = 1,
    Public = 2
  }
}
