/*
 * Holds one configuration entry: its string value and a flag saying whether that value is stored
 * encrypted.
 */
namespace JaldaLin.Services.Contracts.Companion.Configuration.Data
{
    public class ClientConfigurationEntryData
    {
        public string Value { get; set; }

        public bool IsEncrypted { get; set; }
    }
}
