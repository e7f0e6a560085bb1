/*
 * Stores a client's key/value configuration as an indented JSON file in a per-client folder, and
 * keeps any value longer than a configured character limit in its own side file next to that file.
 * Each public handler takes the key from the request's ConfigurationKeyMessageContext, runs a
 * read-modify-write of the file inside a delegate awaited on the shared TaskQueue, and replies
 * with a notification cloned from the request. Reads go through ReadConfiguration, which swaps a
 * missing or unparsable file for empty defaults. Writes go through WriteConfiguration, which
 * rewrites the whole file. Encrypted values are stored as Base64 of the encryption service's
 * output and are decrypted when resolved.
 */
namespace JaldaLin.Companion.Services
{
    using JaldaLin.Companion.Configuration;
    using JaldaLin.Companion.Contexts;
    using JaldaLin.Companion.Exceptions.Configuration;
    using JaldaLin.Companion.MessageHandling;
    using JaldaLin.IO;
    using JaldaLin.Multithreading;
    using JaldaLin.Services.Contracts.Companion.Configuration.Contexts;
    using JaldaLin.Services.Contracts.Companion.Configuration.Data;
    using JaldaLin.Services.Contracts.Companion.Configuration.Notifications;
    using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
    using JaldaLin.Services.Contracts.Companion.General.Contexts;
    using JaldaLin.Validations;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// Owns the TaskQueue it creates and disposes it; the injected services are only used, not
    /// disposed, here.
    /// </summary>
    internal class ClientConfigurationService : IClientConfigurationService, IDisposable
    {
        private readonly IGlobalUserAccountDataEncryptionService _userEncryptionService;
        private readonly IClientMessagePublisher _messagePublisher;
        private readonly TaskQueue _taskQueue;
        private readonly ILogger _logger;
        /// <summary>
        /// Full path of settings.cfg, built on first use from the folder format and the client id;
        /// every side file path is derived from its folder.
        /// </summary>
        private readonly Lazy<string> _configFilePath;
        private readonly JsonSerializerSettings _serializerSettings;
        /// <summary>
        /// Supplies the folder path format and the embedded value size limit, in characters.
        /// </summary>
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;

        private const string ConfigurationFileName = "settings.cfg";
        /// <summary>
        /// {0} receives the transformed key name, so the key MaxSize maps to settingsMaxSize.cfg in
        /// the same folder as settings.cfg.
        /// </summary>
        private const string ConfigurationLargeKeyValueFileFormat = "settings{0}.cfg";
        /// <summary>
        /// Matches a literal '@' followed by one uppercase letter; it is compiled once and shared
        /// by all instances.
        /// </summary>
        private static readonly Regex _configurationKeyNameCamelCaseRegex = new Regex("@([A-Z])", RegexOptions.Compiled);

        public string ConfigurationFilePath => _configFilePath.Value;

        public ClientConfigurationService(IDiskLayoutConfiguration diskLayoutConfiguration, ILogger<IClientConfigurationService> logger, IClientMessagePublisher messagePublisher, IGlobalUserAccountDataEncryptionService encryptionService, IClientContext clientContext)
        {
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            Requires.NotNull(encryptionService, nameof(encryptionService));
            Requires.NotNull(messagePublisher, nameof(messagePublisher));

            _logger = logger;
            _messagePublisher = messagePublisher;
            _diskLayoutConfiguration = diskLayoutConfiguration;
            _userEncryptionService = encryptionService;
            // PublicationOnly lets concurrent first callers each run the factory but publishes a
            // single result, and a factory that throws is retried on the next access rather than
            // caching the exception. The client id is formatted into the folder format with the
            // current culture.
            _configFilePath = new Lazy<string>(() =>
            {
                return Path.Combine(string.Format(CultureInfo.CurrentCulture, diskLayoutConfiguration.ClientConfigurationFolderPathFormat, clientContext.ClientId), ConfigurationFileName);
            }, System.Threading.LazyThreadSafetyMode.PublicationOnly);
            _taskQueue = new TaskQueue();
            // Built once and reused for every read and write of the file.
            _serializerSettings = GetSerializerSettings();
        }

        public async Task<IReadOnlyMessageContext<ConfigurationKeySetNotificationMessage>> SetConfigurationKeyAsync(IReadOnlyMessageContext<ConfigurationSetKeyRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.Data, nameof(request.Message.Data));
            // The key comes from the message context, not from the message data, and is used
            // unchanged for both the entry name and its side file.
            string configurationKey = request.GetContext<ConfigurationKeyMessageContext>().ConfigurationKey;
            ClientConfigurationEntryData requestData = request.Message.Data;

            await _taskQueue.QueueTask(() =>
            {
                string configValueText;
                // Encryption turns the UTF-8 bytes of the plaintext into Base64 text, so the size
                // check below measures the Base64 length, not the plaintext length.
                if (requestData.IsEncrypted)
                {
                    configValueText = Convert.ToBase64String(_userEncryptionService.EncryptData(Encoding.UTF8.GetBytes(requestData.Value)));
                }
                else
                {
                    configValueText = request.Message.Data.Value;
                }

                // A null value compares as false here, so it is stored embedded as null; with a
                // limit of 1000, for example, a 1001-character value goes to a side file and its
                // entry keeps Value null.
                bool isExternal = configValueText?.Length > _diskLayoutConfiguration.ClientConfigurationMaxEmbeddedKeyValueSizeCharacters;

                // Add or replace entries in the client configuration
                ClientConfigurationData configurationData = ReadConfiguration();

                // Every existing entry with the same name is dropped and the new one is appended
                // at the end, so a set never leaves duplicates and a replaced key moves to the end
                // of the list.
                configurationData.KeyValues = configurationData.KeyValues.Where((entry) => entry.Name != configurationKey)
                                                                         .Concat(new ClientConfigurationDataKeyValue[] { new ClientConfigurationDataKeyValue()
                                                                             {
                                                                               Name = configurationKey,
                                                                               Value = isExternal ? null : configValueText,
                                                                               IsEncrypted = requestData.IsEncrypted,
                                                                               IsExternal = isExternal
                                                                             }
                    }).ToArray();

                // The index is written before the side file is written or deleted.
                WriteConfiguration(configurationData);

                // Write the local file.
                string keyValueFilePath = GetExternalConfigurationEntryFilePath(configurationKey);
                if (isExternal)
                {
                    File.WriteAllText(keyValueFilePath, configValueText);
                }
                else
                {
                    // When the new value is embedded, any side file left from an earlier large
                    // value for this key is deleted.
                    FileSystemUtilities.DeleteFile(keyValueFilePath);
                }
            });

            // The reply echoes the request data as sent, including the plaintext value, not the
            // stored form.
            return request.CloneFor(new ConfigurationKeySetNotificationMessage()
            {
                Data = requestData
            });
        }

        public async Task<IReadOnlyMessageContext<ConfigurationKeyResolvedNotificationMessage>> GetConfigurationKeyValueAsync(IReadOnlyMessageContext<ConfigurationResolveKeyRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            string configurationKey = request.GetContext<ConfigurationKeyMessageContext>().ConfigurationKey;

            // With duplicate names the first entry wins; the steps run in the reverse order of
            // SetConfigurationKeyAsync, side file first, then decryption of the Base64 text.
            ClientConfigurationEntryData returnData = await _taskQueue.QueueTask(() =>
            {
                ClientConfigurationData configurationData = ReadConfiguration();
                ClientConfigurationDataKeyValue kvp = configurationData.KeyValues.FirstOrDefault(entry => entry.Name == configurationKey);
                if (kvp == null)
                {
                    throw new JaldaLinCompanionKeyNotFoundConfigurationException();
                }

                string keyValue = kvp.Value;
                if (kvp.IsExternal) {
                    string keyValueFilePath = GetExternalConfigurationEntryFilePath(configurationKey);
                    // For external entries the index holds a null value, so only the side file's
                    // text is used.
                    keyValue = File.ReadAllText(keyValueFilePath);
                }

                if (kvp.IsEncrypted)
                {
                    keyValue = Encoding.UTF8.GetString(_userEncryptionService.DecryptData(Convert.FromBase64String(keyValue)));
                }

                // IsExternal is not returned, so callers see the same shape wherever the value
                // lived.
                return new ClientConfigurationEntryData()
                {
                    Value = keyValue,
                    IsEncrypted = kvp.IsEncrypted,
                };
            });

            return request.CloneFor(new ConfigurationKeyResolvedNotificationMessage()
            {
                Data = returnData
            });
        }

        public async Task<IReadOnlyMessageContext<ConfigurationKeyRemovedNotificationMessage>> RemoveConfigurationKeyAsync(IReadOnlyMessageContext<ConfigurationRemoveKeyRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            string configurationKey = request.GetContext<ConfigurationKeyMessageContext>().ConfigurationKey;

            await _taskQueue.QueueTask(() =>
            {
                // Remove the entry from the client configuration
                ClientConfigurationData configurationData = ReadConfiguration();
                ClientConfigurationDataKeyValue kvp = configurationData.KeyValues.FirstOrDefault(entry => entry.Name == configurationKey);
                // An unknown key throws before anything is written, so neither the index nor any
                // side file changes.
                if (kvp == null)
                {
                    throw new JaldaLinCompanionKeyNotFoundConfigurationException();
                }

                configurationData.KeyValues = configurationData.KeyValues.Where(entry => entry.Name != configurationKey).ToArray();
                WriteConfiguration(configurationData);

                // Delete the local file.
                string keyValueFilePath = GetExternalConfigurationEntryFilePath(configurationKey);
                // The side file path is deleted whether or not the entry was external.
                FileSystemUtilities.DeleteFile(keyValueFilePath);
            });

            return request.CloneFor(new ConfigurationKeyRemovedNotificationMessage());
        }

        public async Task<IReadOnlyMessageContext<ConfigurationResetNotificationMessage>> ResetConfigurationAsync(IReadOnlyMessageContext<ConfigurationResetRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            string[] keysRemoved = await _taskQueue.QueueTask(() =>
            {
                ClientConfigurationData configurationData = ReadConfiguration();

                // Names are captured before the data is replaced so their side files can still be
                // found; Distinct keeps duplicate entries from producing repeated deletes and
                // notifications.
                string[] entries = configurationData.KeyValues.Select((entry) => entry.Name).Distinct().ToArray();

                // Set blank configuration data to wipe out any existing data.
                configurationData = GetDefaultConfigurationData();
                WriteConfiguration(configurationData);

                // Delete any orphaned files that may exist.
                foreach(string entry in entries)
                {
                    string keyValueFilePath = GetExternalConfigurationEntryFilePath(entry);
                    FileSystemUtilities.DeleteFile(keyValueFilePath);
                }

                return entries;
            });

            // Notifications are sent after the queued work has finished, one per removed key. The
            // loop sits inside the try, so the first failed send stops the rest and is logged, and
            // the reset reply is still returned.
            try
            {
                foreach (string keyRemoved in keysRemoved)
                {
                    await _messagePublisher.SendMessageAsync<ConfigurationKeyRemovedNotificationMessage>(request.OutOfBandCloneFor(new ConfigurationKeyRemovedNotificationMessage(), new MessageContext[] { new ConfigurationKeyMessageContext() { ConfigurationKey = keyRemoved, } }), false);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to notify about a number of client configuration entries being removed.");
            }

            return request.CloneFor(new ConfigurationResetNotificationMessage());
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the TaskQueue this class created is disposed; the injected services are left to
        /// their owner.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _taskQueue?.Dispose();
            }
        }

        private JsonSerializerSettings GetSerializerSettings()
        {
            // Default values such as false flags and null values are left out of the file, unknown
            // properties in an existing file are ignored on read, and no type names are written or
            // honoured.
            return new JsonSerializerSettings()
            {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                Formatting = Formatting.Indented,
                TypeNameHandling = TypeNameHandling.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };
        }

        private ClientConfigurationData ReadConfiguration()
        {
            // A missing file, a file that fails to parse, or one that deserializes to null is
            // replaced on disk with empty defaults. A file that fails to read is left as it is and
            // the error is rethrown.
            if (File.Exists(_configFilePath.Value))
            {
                try
                {
                    using (FileStream fileStream = File.Open(_configFilePath.Value, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    using (JsonTextReader jsonTextReader = new JsonTextReader(streamReader))
                    {
                        JsonSerializer serializer = JsonSerializer.CreateDefault(_serializerSettings);
                        ClientConfigurationData output = serializer.Deserialize<ClientConfigurationData>(jsonTextReader);

                        if (output != null)
                        {
                            return output;
                        }
                        else
                        {
                            _logger.LogInformation("Attempting to deserialize the client configuration but found empty configuration data.");
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to read the client configuration file.");
                    // Only IOException propagates. Any other failure, such as malformed JSON,
                    // falls through to the default write below and overwrites the file.
                    if (e is IOException)
                    {
                        throw;
                    }
                }
            }

            ClientConfigurationData defaultConfigData = GetDefaultConfigurationData();
            WriteConfiguration(defaultConfigData);
            return defaultConfigData;
        }

        private void WriteConfiguration(ClientConfigurationData configuration)
        {
            // The folder is created first because the per-client folder may not exist yet.
            FileSystemUtilities.CreateFolderFromFileName(_configFilePath.Value);

            // FileMode.Create truncates an existing file, and FileShare.None blocks other readers
            // and writers while it is rewritten.
            using (FileStream fileStream = File.Open(_configFilePath.Value, FileMode.Create, FileAccess.Write, FileShare.None))
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            using (JsonTextWriter jsonTextWriter = new JsonTextWriter(streamWriter))
            {
                JsonSerializer serializer = JsonSerializer.CreateDefault(_serializerSettings);
                serializer.Serialize(jsonTextWriter, configuration, typeof(ClientConfigurationData));
            }
        }

        private ClientConfigurationData GetDefaultConfigurationData()
        {
            return new ClientConfigurationData();
        }

        /// <summary>
        /// Each '@' followed by an uppercase letter in the key is replaced by '_' plus the
        /// lowercased match before the file name is formatted.
        /// </summary>
        private string GetExternalConfigurationEntryFilePath(string keyName)
        {
            string folderName = Path.GetDirectoryName(_configFilePath.Value);

            string camelCasedKeyName = _configurationKeyNameCamelCaseRegex.Replace(keyName, (match) => ("_" + match.Value.ToLower(CultureInfo.CurrentCulture)));

            string keyFileName = string.Format(CultureInfo.CurrentCulture, ConfigurationLargeKeyValueFileFormat, camelCasedKeyName);

            // An empty folder name, as for a bare file name, is treated as the current directory.
            // The prefix ends with a separator so that a sibling folder whose name only starts
            // with the same text does not pass the check.
            string fullFolderPath = Path.GetFullPath(string.IsNullOrEmpty(folderName) ? "." : folderName);
            string fullFolderPrefix = fullFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? fullFolderPath : fullFolderPath + Path.DirectorySeparatorChar;
            string fullKeyFilePath = Path.GetFullPath(Path.Combine(fullFolderPath, keyFileName));
            // A key whose file name resolves outside the configuration folder, for example through
            // separators and .. segments, is rejected here before any file is touched.
            if (!fullKeyFilePath.StartsWith(fullFolderPrefix, StringComparison.Ordinal))
            {
                throw new ArgumentException("The configuration key does not map to a file within the configuration folder.", nameof(keyName));
            }

            // The returned path keeps the original folder form rather than the full path used for
            // the check.
            return Path.Combine(folderName, keyFileName);
        }
    }
}
