/*
 * Reuses the save client configuration unchanged, including its upload limit.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class HeadlessSaveToJaldaLinClientConfigurationDto : SaveToJaldaLinClientConfigurationDto
  {
  }
}
