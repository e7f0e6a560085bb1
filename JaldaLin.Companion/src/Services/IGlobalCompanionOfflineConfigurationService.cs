/*
 * Contract to read and write an OfflineClientConfiguration as a file, using a caller-supplied
 * temporary folder for the unpacked archive contents.
 */
using JaldaLin.Companion.Configuration;
using System;

namespace JaldaLin.Companion.Services
{
    public interface IGlobalCompanionOfflineConfigurationService
    {
        OfflineClientConfiguration LoadOfflineConfiguration(String inputConfigurationFilePath, String uniqueTemporaryPath);
        
        void SaveOfflineConfiguration(OfflineClientConfiguration outputConfiguration, String outputConfigurationFilePath, String uniqueTemporaryPath);
    }
}
