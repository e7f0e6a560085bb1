/*
 * Extends the client configuration with a company name.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class WebClientConfigurationDto : ClientConfigurationDto
  {
    public string CompanyName { get; set; }
  }
}
