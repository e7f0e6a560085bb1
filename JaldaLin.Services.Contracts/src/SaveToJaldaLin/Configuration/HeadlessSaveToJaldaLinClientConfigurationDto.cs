namespace JaldaLin.Services.Contracts.SaveToJaldaLin.Configuration
{
    /// <summary>
    /// Configuration for the headless upload client.
    /// </summary>
    public class HeadlessSaveToJaldaLinClientConfigurationDto : SaveToJaldaLinClientConfigurationDto
    {
        // No other members, just a semantic representation that this configuration is for that client
    }
}
