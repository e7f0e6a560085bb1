/*
 * Writes a LauncherActionSet to a package folder as indented JSON plus a Base64 RSA signature of
 * its UTF-8 bytes, and reads it back by verifying that signature before deserializing. Both
 * directions share lazily built settings that write enums as names and dates in ISO format and
 * omit members that hold default values, so an omitted member reads back as its default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace JaldaLin.Companion.Services.Implementations
{
    using IO;
    using Launcher;
    using Validations;

    internal class GlobalCompanionUpdatePackagingService : IGlobalCompanionUpdatePackagingService
    {
        private readonly Lazy<JsonSerializerSettings> _serializerSettings;

        private readonly IGlobalCompanionCryptographyService _cryptographyService;

        public GlobalCompanionUpdatePackagingService(IGlobalCompanionCryptographyService cryptographyService)
        {
            Requires.NotNull(cryptographyService, "cryptographyService");

            _cryptographyService = cryptographyService;
            _serializerSettings = new Lazy<JsonSerializerSettings>(PrepareSerializationSettings);
        }

        /// <summary>
        /// outputPackageFilePath names a folder. It is created, and the two files are written
        /// inside it under the CompanionConstants names, replacing any earlier pair.
        /// </summary>
        public void SaveActions(LauncherActionSet actionSet, String outputPackageFilePath)
        {
            Requires.NotNull(actionSet, "actionSet");
            Requires.NotNull(outputPackageFilePath, "outputPackageFilePath");

            FileSystemUtilities.CreateFolder(outputPackageFilePath);

            var packageText = JsonConvert.SerializeObject(actionSet, _serializerSettings.Value);
            var packageBytes = Encoding.UTF8.GetBytes(packageText);
            var signatureBytes = _cryptographyService.SignData(packageBytes);
            var signatureText = Convert.ToBase64String(signatureBytes);

            File.WriteAllText(Path.Combine(outputPackageFilePath, CompanionConstants.DefaultActionSetFileName), packageText);
            File.WriteAllText(Path.Combine(outputPackageFilePath, CompanionConstants.DefaultActionSetSignatureFileName), signatureText);
        }

        public LauncherActionSet LoadActions(String updatePackageFolderPath)
        {
            Requires.DirectoryExists(updatePackageFolderPath, "updatePackageFolderPath");

            var actionFileText = File.ReadAllText(Path.Combine(updatePackageFolderPath, CompanionConstants.DefaultActionSetFileName));
            var actionSignatureFileText = File.ReadAllText(Path.Combine(updatePackageFolderPath, CompanionConstants.DefaultActionSetSignatureFileName));
            var actionSignatureBytes = Convert.FromBase64String(actionSignatureFileText);

            // Verification throws on a mismatch, so deserialization runs only for text whose
            // signature checks out; JSON that was edited after signing fails here.
            _cryptographyService.VerifySignature(Encoding.UTF8.GetBytes(actionFileText), actionSignatureBytes);

            // A file that holds the JSON literal null deserializes to null and is rejected below.
            var result = JsonConvert.DeserializeObject<LauncherActionSet>(actionFileText, _serializerSettings.Value);

            if (result == null)
            {
                throw new InvalidOperationException("Invalid action set extracted from the upgrade package.");
            }

            return result;
        }

        /// <summary>
        /// StringEnumConverter writes LauncherActionType values by name and accepts names on load.
        /// </summary>
        private JsonSerializerSettings PrepareSerializationSettings()
        {
            var result = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                TypeNameHandling = TypeNameHandling.Auto,
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };

            result.Converters.Add(new StringEnumConverter());

            return result;
        }
    }
}
