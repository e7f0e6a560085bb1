/*
 * Inherits every client configuration field and adds none of its own.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientConfigurationDto : Configuration.ClientConfigurationDto
  {
  }
}
