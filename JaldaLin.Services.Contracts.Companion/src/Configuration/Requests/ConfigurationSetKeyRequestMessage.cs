/*
 * Request message carrying one configuration entry, and marked with IMinimumLoggableMessage like
 * the matching set notification, so both sides of the exchange share that marker.
 */
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Requests
{
    public class ConfigurationSetKeyRequestMessage : RequestMessage, IMinimumLoggableMessage
    {
        public ClientConfigurationEntryData Data { get; set; }
    }
}
