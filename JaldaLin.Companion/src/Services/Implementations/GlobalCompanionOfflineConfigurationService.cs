/*
 * Stores an OfflineClientConfiguration as a compressed archive holding indented camel-case JSON
 * and its Base64 RSA signature. Saving serializes the object, signs the UTF-8 bytes, writes both
 * files into the caller's temporary folder and compresses that folder to the output path. Loading
 * reverses this: it decompresses into the temporary folder, verifies the signature over the UTF-8
 * bytes of the JSON text, and deserializes only after that. The temporary folder is created on
 * each call and is not removed here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Text;

namespace JaldaLin.Companion.Services.Implementations
{
    using Configuration;
    using Exceptions.Configuration;
    using IO;
    using Validations;

    internal class GlobalCompanionOfflineConfigurationService : IGlobalCompanionOfflineConfigurationService
    {
        /// <summary>
        /// The settings are built on the first access to Value; only SaveOfflineConfiguration reads
        /// them.
        /// </summary>
        private readonly Lazy<JsonSerializerSettings> _serializerSettings;

        private readonly IGlobalCompanionCryptographyService _cryptographyService;

        private const String ArchiveConfigurationFileName = "settings.cfg";
        private const String ArchiveConfigurationSignatureFileName = "settings.sgn";

        public GlobalCompanionOfflineConfigurationService(IGlobalCompanionCryptographyService cryptographyService)
        {
            Requires.NotNull(cryptographyService, "cryptographyService");

            _cryptographyService = cryptographyService;
            _serializerSettings = new Lazy<JsonSerializerSettings>(PrepareSerializationSettings);
        }

        public OfflineClientConfiguration LoadOfflineConfiguration(String inputConfigurationFilePath, String uniqueTemporaryPath)
        {
            Requires.FileExists(inputConfigurationFilePath, "inputConfigurationFilePath");

            FileSystemUtilities.CreateFolder(uniqueTemporaryPath);

            FileSystemUtilities.Decompress(inputConfigurationFilePath, uniqueTemporaryPath, DecompressOptions.None);

            // Only reading, verification and deserialization are wrapped, so failures there,
            // including a bad signature, surface as JaldaLinCompanionInvalidConfigurationException
            // with the cause attached, while a missing input file or a failed decompression
            // escapes unwrapped.
            try
            {
                var settingsFileText = File.ReadAllText(Path.Combine(uniqueTemporaryPath, ArchiveConfigurationFileName));
                // The signature is checked against the UTF-8 re-encoding of the text that
                // ReadAllText decoded, which matches what Save signed because both sides go
                // through UTF-8.
                var settingsFileBytes = Encoding.UTF8.GetBytes(settingsFileText);
                var settingsSignatureFileText = File.ReadAllText(Path.Combine(uniqueTemporaryPath, ArchiveConfigurationSignatureFileName));
                var settingsSignatureFileBytes = Convert.FromBase64String(settingsSignatureFileText);

                _cryptographyService.VerifySignature(settingsFileBytes, settingsSignatureFileBytes);

                // Default settings are used here, not the camel-case save settings; Json.NET's
                // case-insensitive property matching still maps clientId to ClientId. A JSON
                // literal null deserializes to null and becomes a SerializationException, which
                // the catch wraps.
                var result = JsonConvert.DeserializeObject<OfflineClientConfiguration>(settingsFileText) ?? throw new System.Runtime.Serialization.SerializationException("OfflineClientConfiguration serialization failure.");

                return result;
            }
            catch (Exception exception)
            {
                throw new JaldaLinCompanionInvalidConfigurationException("The configuration fie is invalid.", exception);
            }
        }

        public void SaveOfflineConfiguration(OfflineClientConfiguration outputConfiguration, String outputConfigurationFilePath, String uniqueTemporaryPath)
        {
            Requires.NotNull(outputConfiguration, "outputConfiguration");

            FileSystemUtilities.CreateFolder(uniqueTemporaryPath);

            FileSystemUtilities.CreateFolderFromFileName(outputConfigurationFilePath);

            // CamelCasePropertyNamesContractResolver also lowercases the first letter of
            // dictionary keys, so a MiscellaneousValues key Region is written as region and loads
            // back in that form.
            var settingsFileText = JsonConvert.SerializeObject(outputConfiguration, _serializerSettings.Value);
            var settingsFileBytes = Encoding.UTF8.GetBytes(settingsFileText);
            // Signing happens before either file is written, so a signing failure leaves no file
            // from this call in the temporary folder.
            var settingsSignatureFileBytes = _cryptographyService.SignData(settingsFileBytes);
            var settingsSignatureFileText = Convert.ToBase64String(settingsSignatureFileBytes);
            File.WriteAllText(Path.Combine(uniqueTemporaryPath, ArchiveConfigurationFileName), settingsFileText);
            File.WriteAllText(Path.Combine(uniqueTemporaryPath, ArchiveConfigurationSignatureFileName), settingsSignatureFileText);

            // Everything in the temporary folder goes into the archive, so files already present
            // there are packed as well.
            FileSystemUtilities.Compress(uniqueTemporaryPath, outputConfigurationFilePath, CompressOptions.None);
        }

        /// <summary>
        /// With TypeNameHandling.Auto, a $type entry is written only where a runtime type differs
        /// from the declared type; the string and dictionary members here match their declared
        /// types.
        /// </summary>
        private JsonSerializerSettings PrepareSerializationSettings()
        {
            var result = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                TypeNameHandling = TypeNameHandling.Auto,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            return result;
        }
    }
}
