/*
 * Configuration error hierarchy: ConfigurationError derives from Error, and the client-not-found,
 * duplicate-client and key-not-found errors derive from it, so a type test against the base covers
 * all three.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Errors
{
    public class ConfigurationClientNotFoundError : ConfigurationError
    {
    }

    public class ConfigurationDuplicateClientError : ConfigurationError
    {
    }

    public class ConfigurationError : Error
    {
    }

    public class ConfigurationKeyNotFoundError : ConfigurationError
    {
    }
}
