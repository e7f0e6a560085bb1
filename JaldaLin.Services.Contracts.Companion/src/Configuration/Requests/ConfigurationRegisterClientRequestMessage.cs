/*
 * Request message carrying one string holding a path to a client configuration file.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Requests
{
    public class ConfigurationRegisterClientRequestMessage : RequestMessage
    {
        public string ClientConfigurationFilePath { get; set; }
    }
}
