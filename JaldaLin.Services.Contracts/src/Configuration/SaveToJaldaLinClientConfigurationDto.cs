/*
 * Extends the client configuration with a maximum count of concurrent uploads.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class SaveToJaldaLinClientConfigurationDto : ClientConfigurationDto
  {
    public int MaximumConcurrentUploads { get; set; }
  }
}
