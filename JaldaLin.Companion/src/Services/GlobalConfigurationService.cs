using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using JaldaLin.IO;
using JaldaLin.Ioc;

using Newtonsoft.Json;

using Microsoft.Extensions.Logging;

using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.Configuration;
using JaldaLin.Companion.MessageHandling;

using JaldaLin.Services.Contracts.Companion.Configuration.Contexts;
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.Configuration.Notifications;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;

namespace JaldaLin.Companion.Services
{
	/// <summary>
	/// Owns the registered-client list. All reads and writes of _lastKnownConfiguration after
	/// construction go through _syncTaskQueue.
	/// </summary>
	internal class GlobalConfigurationService : IGlobalConfigurationService, IDisposable
	{
		private const string GlobalConfigurationFileName = "settings.cfg";

		private readonly TaskQueue _syncTaskQueue;
		private readonly Lazy<string> _globalConfigurationFilePath;
		private readonly JsonSerializerSettings _serializerSettings;
		private readonly ILogger _logger;
		private readonly IGlobalCompanionOfflineConfigurationService _offlineConfigurationFileService;

		private GlobalConfigurationData _lastKnownConfiguration;
		private readonly IGlobalUserAccountDataEncryptionService _localAccountDataEncryptionService;
		private readonly IGlobalMessageDispatcher _messageDispatcher;

		public GlobalConfigurationService(
			IGlobalUserAccountDataEncryptionService localAccountDataEncryptionService,
			IGlobalCompanionOfflineConfigurationService offlineConfigurationFileService,
			IGlobalMessageDispatcher messageDispatcher,

			IDiskLayoutConfiguration diskLayoutConfiguration,
			ILogger<IGlobalConfigurationService> logger)
		{
			Requires.NotNull(offlineConfigurationFileService, nameof(offlineConfigurationFileService));
			Requires.NotNull(localAccountDataEncryptionService, nameof(localAccountDataEncryptionService));
			Requires.NotNull(messageDispatcher, nameof(messageDispatcher));

			Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
			Requires.NotNull(logger, nameof(logger));

			// The path is resolved on first use. PublicationOnly lets racing threads compute it,
			// and the first result wins.
			_globalConfigurationFilePath = new Lazy<string>(() => Path.Combine(diskLayoutConfiguration.GlobalConfigurationFolderPath, GlobalConfigurationFileName), System.Threading.LazyThreadSafetyMode.PublicationOnly);

			_localAccountDataEncryptionService = localAccountDataEncryptionService;
			_offlineConfigurationFileService = offlineConfigurationFileService;
			_messageDispatcher = messageDispatcher;
			_logger = logger;

			_serializerSettings = GetSerializerSettings();
			_syncTaskQueue = new TaskQueue();

			// The queue does not exist for callers yet, so this read runs directly. A missing or
			// unreadable file is replaced on disk before the first request.
			_lastKnownConfiguration = ReadGlobalConfigurationUnsafe();
		}

		public async Task<int> LoadClientsAsync()
		{
			_logger.LogInformation("Beginning to initialize the registered clients.");

			// Only the id snapshot is taken inside the queue. Client startup runs outside it, so
			// slow initialization does not block other configuration requests.
			var clientIds = await _syncTaskQueue.QueueTask(() => _lastKnownConfiguration.RegisteredClients.Select(client => client.ClientId).ToArray());

			_logger.LogInformation($"Initializing {clientIds.Length} registered clients.");

			// No init task is passed, so clients already registered start with their stored
			// settings and are not reset.
			var initTasks = clientIds.Select(clientId => InitializeClientUnsafeAsync(clientId, null));
			await Task.WhenAll(initTasks);

			return clientIds.Length;
		}

		public async Task<IReadOnlyMessageContext<ConfigurationClientsListedNotificationMessage>> ListClientsAsync(IReadOnlyMessageContext<ConfigurationListClientsRequestMessage> request)
		{
			Requires.NotNull(request, nameof(request));

			// A null client list yields an empty array, not null.
			var clientIds =
				await _syncTaskQueue.QueueTask(() =>
					_lastKnownConfiguration.RegisteredClients
						?.Select(client => client.ClientId)
						?.ToArray()) ?? Array.Empty<string>();

			return request.CloneFor(new ConfigurationClientsListedNotificationMessage { ClientIds = clientIds });
		}

		public async Task<IReadOnlyMessageContext<ConfigurationClientResolvedNotificationMessage>> ResolveClientAsync(IReadOnlyMessageContext<ConfigurationResolveClientRequestMessage> request)
		{
			Requires.NotNull(request, nameof(request));

			var requestedClientId = request.GetContext<ClientIdMessageContext>().ClientId;

			var client =
				await _syncTaskQueue.QueueTask(() =>
					_lastKnownConfiguration.RegisteredClients
						?.FirstOrDefault(client => client.ClientId == requestedClientId)
					?? throw new JaldaLinCompanionClientNotFoundConfigurationException());

			return request.CloneFor(new ConfigurationClientResolvedNotificationMessage { ClientConfiguration = client });
		}

		public async Task<IReadOnlyMessageContext<ConfigurationClientRegisteredNotificationMessage>> RegisterClientAsync(IReadOnlyMessageContext<ConfigurationRegisterClientRequestMessage> request)
		{
			Requires.NotNull(request, nameof(request));
			Requires.NotNull(request.Message, nameof(request.Message));

			_logger.LogInformation($"Importing configuration file '{request.Message.ClientConfigurationFilePath}'.");

			try
			{
				Requires.FileExists(request.Message.ClientConfigurationFilePath, nameof(request.Message.ClientConfigurationFilePath));

				var packagePath = request.Message.ClientConfigurationFilePath;

				OfflineClientConfiguration offlineClientConfigurationToLoad;
				{
					// A fresh folder per import keeps concurrent imports apart. It is deleted even
					// when loading fails.
					var tempFolderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N", CultureInfo.CurrentCulture));
					try
					{
						offlineClientConfigurationToLoad = _offlineConfigurationFileService.LoadOfflineConfiguration(packagePath, tempFolderPath);
					}
					finally
					{
						FileSystemUtilities.DeleteFolder(tempFolderPath);
					}
				}
				// Ids registered here are stored lower-case. Lookups in ResolveClientAsync and
				// UnregisterClientAsync use exact, case-sensitive comparison.
				offlineClientConfigurationToLoad.ClientId = offlineClientConfigurationToLoad.ClientId.ToLower(CultureInfo.CurrentCulture);

				var newClientGlobalConfigurationData = await _syncTaskQueue.QueueTask(() =>
				{
					_logger.LogInformation($"Registering client id '{offlineClientConfigurationToLoad.ClientId}'.");

					var newClientGlobalConfigurationData = new GlobalConfigurationClientData { ClientId = offlineClientConfigurationToLoad.ClientId, StartupUri = offlineClientConfigurationToLoad.HomePageUrl };

					var newConfig =
						new GlobalConfigurationData {
							RegisteredClients =
								(_lastKnownConfiguration.RegisteredClients ?? Array.Empty<GlobalConfigurationClientData>())
									.Where(globalClientConfig => !string.Equals(globalClientConfig.ClientId, newClientGlobalConfigurationData.ClientId, StringComparison.OrdinalIgnoreCase))
									.Concat(new[] { newClientGlobalConfigurationData })
									.ToArray()
						};

					// The file is written before the in-memory copy is swapped. If the write
					// throws, _lastKnownConfiguration keeps the previous list.
					WriteGlobalConfigurationUnsafe(newConfig);
					_lastKnownConfiguration = newConfig;

					return newClientGlobalConfigurationData;
				});

				// Runs when the dispatcher starts the new client. It clears that client's
				// configuration, then applies the package defaults as unencrypted entries.
				async Task initTaskAsync(IComponentResolver ioc)
				{
					var configurationService = ioc.Resolve<IClientConfigurationService>();
					await configurationService.ResetConfigurationAsync(new ConfigurationResetRequestMessage().CreateContext());

					if (offlineClientConfigurationToLoad.MiscellaneousValues != null)
					{
						foreach (var miscValue in offlineClientConfigurationToLoad.MiscellaneousValues)
						{
							var keyContext = new ConfigurationKeyMessageContext { ConfigurationKey = miscValue.Key };
							await configurationService.SetConfigurationKeyAsync(new ConfigurationSetKeyRequestMessage
							{
								Data = new ClientConfigurationEntryData
								{
									Value = miscValue.Value,
									IsEncrypted = false
								}
							}
							.CreateContext(keyContext));
						}
					}
				}
				// Started after the queue work completes. A failure here leaves the client already
				// persisted in the file.
				await InitializeClientUnsafeAsync(newClientGlobalConfigurationData.ClientId, initTaskAsync);

				return request.CloneFor(
					new ConfigurationClientRegisteredNotificationMessage
					{
						ClientConfiguration = newClientGlobalConfigurationData
					},
					new ClientIdMessageContext { ClientId = offlineClientConfigurationToLoad.ClientId });
			}
			catch (Exception exception)
			{
				// Logged with the file path, then rethrown unchanged.
				_logger.LogError(exception, $"Failed to import configuration file '{request.Message.ClientConfigurationFilePath}'.");
				throw;
			}
		}

		public async Task<IReadOnlyMessageContext<ConfigurationClientUnregisteredNotificationMessage>> UnregisterClientAsync(IReadOnlyMessageContext<ConfigurationUnregisterClientRequestMessage> request)
		{
			Requires.NotNull(request, nameof(request));

			var requestedClientId = request.GetContext<ClientIdMessageContext>().ClientId;
			_logger.LogInformation($"Unregistering client id '{requestedClientId}'.");

			try
			{
				await _syncTaskQueue.QueueTask(
					() =>
					{
						// Throws if the id is unknown, before anything is written.
						var clientToUnregister =
							_lastKnownConfiguration.RegisteredClients
								?.FirstOrDefault(client => client.ClientId == requestedClientId)
							?? throw new JaldaLinCompanionClientNotFoundConfigurationException();

						var newConfig =
							new GlobalConfigurationData
							{
								RegisteredClients =
									_lastKnownConfiguration.RegisteredClients
										.Except(new[] { clientToUnregister })
										.ToArray()
							};

						WriteGlobalConfigurationUnsafe(newConfig);
						_lastKnownConfiguration = newConfig;
					});

				// Runs only after the file and in-memory list no longer contain the client.
				await _messageDispatcher.TryUnregisterClientAsync(requestedClientId);

				return request.CloneFor(new ConfigurationClientUnregisteredNotificationMessage());
			}
			catch (Exception exception)
			{
				_logger.LogError(exception, $"Failed to unregister client id '{requestedClientId}'.");
				throw;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				_syncTaskQueue.Dispose();
			}
		}

		/// <summary>
		/// Not routed through the sync queue. Callers must not touch _lastKnownConfiguration here.
		/// </summary>
		private async Task InitializeClientUnsafeAsync(string clientId, Func<IComponentResolver, Task> initTask)
		{
			await _messageDispatcher.RegisterClientAsync(clientId, initTask);
		}

		private GlobalConfigurationData ReadGlobalConfigurationUnsafe()
		{
			GlobalConfigurationData result = null;

			_logger.LogInformation("Reading the global configuration file");
			try
			{
				if (File.Exists(_globalConfigurationFilePath.Value))
				{
					var serializedConfig = File.ReadAllText(_globalConfigurationFilePath.Value);
					result = JsonConvert.DeserializeObject<GlobalConfigurationData>(serializedConfig, _serializerSettings);
				}

				if (result?.RegisteredClients != null) {
					foreach (var registeredClient in result.RegisteredClients) {
						// A stored start address is Base64 of the encrypted UTF-8 bytes, the
						// inverse of the steps in WriteGlobalConfigurationUnsafe.
						var rawStartupUri = Convert.FromBase64String(registeredClient.StartupUri);
						var decryptedStartupUri = _localAccountDataEncryptionService.DecryptData(rawStartupUri);

						registeredClient.StartupUri = Encoding.UTF8.GetString(decryptedStartupUri);
					}
				}
			}
			catch (Exception exception)
			{
				_logger.LogError(exception, $"Failed to read the global configuration file. The file will be cleared and re-created.");
				result = null;
			}

			// Parse failures leave result null, and the file is then overwritten with an empty
			// client list.
			if (result == null)
			{
				result = new GlobalConfigurationData();

				WriteGlobalConfigurationUnsafe(result);
			}

			// DefaultValueHandling.Ignore omits a null list when writing, so an empty or missing
			// list is normalized here.
			if (result.RegisteredClients == null)
			{
				result.RegisteredClients = Array.Empty<GlobalConfigurationClientData>();
			}

			_logger.LogDebug("Retrieved the following client configurations: " + (result.RegisteredClients.Length == 0 ? "None" : string.Join(",", result.RegisteredClients.Select(regClient => $"{regClient.ClientId} | {regClient.StartupUri}"))));
			return result;
		}

		private void WriteGlobalConfigurationUnsafe(GlobalConfigurationData configuration)
		{
			// Works on a deep copy so that encrypting the start addresses never overwrites the
			// plain-text values in the caller's object. That object becomes
			// _lastKnownConfiguration.
			configuration = configuration.DeepClone();

			if (configuration.RegisteredClients != null) {
				foreach (var registeredClient in configuration.RegisteredClients) {
					var rawStartupUri = Encoding.UTF8.GetBytes(registeredClient.StartupUri);
					var encryptedStartupUri = _localAccountDataEncryptionService.EncryptData(rawStartupUri);

					registeredClient.StartupUri = Convert.ToBase64String(encryptedStartupUri);
				}
			}

			var serializedConfig = JsonConvert.SerializeObject(configuration, _serializerSettings);

			// Creates the target folder before writing, since it may not exist on first run.
			FileSystemUtilities.CreateFolderFromFileName(_globalConfigurationFilePath.Value);
			File.WriteAllText(_globalConfigurationFilePath.Value, serializedConfig);
		}

		private JsonSerializerSettings GetSerializerSettings()
		{
			// Unknown members are ignored so files with extra fields still load. No type names are
			// read from or written to the file.
			return new JsonSerializerSettings
			{
				DefaultValueHandling = DefaultValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				Formatting = Formatting.Indented,
				TypeNameHandling = TypeNameHandling.None,
				DateFormatHandling = DateFormatHandling.IsoDateFormat
			};
		}
	}
}
