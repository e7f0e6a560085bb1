namespace JaldaLin.Services.Contracts.SaveToJaldaLin.Configuration
{
    /// <summary>
    /// Configuration for the interactive upload client.
    /// </summary>
    public class InteractiveSaveToJaldaLinClientConfigurationDto : SaveToJaldaLinClientConfigurationDto
    {
        // No other members, just a semantic representation that this configuration is for that client
    }
}
