/*
 * Plain data that GlobalCompanionOfflineConfigurationService serializes to JSON, signs and packs
 * into an offline configuration archive; every member may be null.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin.Companion.Configuration
{
    public sealed class OfflineClientConfiguration
    {
        public String? ClientId
        {
            get;
            set;
        }

        public String? HomePageUrl
        {
            get;
            set;
        }

        public Dictionary<String, String>? MiscellaneousValues
        {
            get;
            set;
        }
    }
}
