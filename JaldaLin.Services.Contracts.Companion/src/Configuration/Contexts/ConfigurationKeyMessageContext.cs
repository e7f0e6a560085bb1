/*
 * Message context that adds one configuration key string to what the MessageContext base carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Contexts
{
    public class ConfigurationKeyMessageContext : MessageContext
    {
        public string ConfigurationKey { get; set; }
    }
}
