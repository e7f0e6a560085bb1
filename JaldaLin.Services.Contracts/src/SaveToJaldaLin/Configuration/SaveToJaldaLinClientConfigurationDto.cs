/*
 * Extends the base client configuration with a limit on concurrent uploads.
 */
namespace JaldaLin.Services.Contracts.SaveToJaldaLin.Configuration
{
    using JaldaLin.Services.Contracts.Configuration;

    public class SaveToJaldaLinClientConfigurationDto : ClientConfigurationDto
    {
        public int MaximumConcurrentUploads { get; set; }
    }
}
