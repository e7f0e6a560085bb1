/*
 * Under one client Guid, lists detected token strings and IntegrationMapper pairs, each of which
 * ties an index string to a mapper string.
 */
using System;

namespace JaldaLin.Services.Contracts.Integration
{
    public class IntegrationMapper
    {
        public string Index { get; set; }

        public string Mapper { get; set; }
    }

    public class IntegrationMappersDto
    {
        public Guid ClientKey { get; set; }

        public string[] DetectedTokens { get; set; }

        public IntegrationMapper[] Mappers { get; set; }
    }
}
