/*
 * Holds a client identifier and a startup URI, and can produce an independent copy of itself
 * through Clone.
 */
namespace JaldaLin.Services.Contracts.Companion.Configuration.Data
{
    public class GlobalConfigurationClientData
    {
        public string ClientId { get; set; }

        public string StartupUri { get; set; }

        /// <summary>
        /// Builds a new instance holding the same two strings; since strings are immutable,
        /// changing the copy's fields never affects the original.
        /// </summary>
        public GlobalConfigurationClientData Clone() =>
            new GlobalConfigurationClientData()
            {
                ClientId = this.ClientId,
                StartupUri = this.StartupUri
            };
    }
}
