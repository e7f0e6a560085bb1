/*
 * Turns any exception into a serializable companion Error object by matching its runtime type
 * against the known companion exception types, plus one framework type. The one extension method
 * reads the exception's message and detailed info, picks an Error subtype in a type switch, and
 * then writes that message and detail onto whichever error was chosen. Exceptions that match no
 * case fall back to a caller-supplied error factory if one is given. Otherwise they become a plain
 * Error with a fixed generic message.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using JaldaLin.Extensions;
using JaldaLin.Validations;
using JaldaLin.Services.Contracts.Companion.General.Errors;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Companion.Exceptions.WebCalls;
using JaldaLin.Companion.Exceptions.Cryptography;
using JaldaLin.Companion.Exceptions.FileSystem;
using JaldaLin.Companion.Exceptions.FileWatcher;
using JaldaLin.Companion.Exceptions.Configuration;
using JaldaLin.Companion.Exceptions.HostUiNotification;
using JaldaLin.Companion.Exceptions.HostEnvironment;
using JaldaLin.Companion.Exceptions.HostExtensions;
using JaldaLin.Services.Contracts.Companion.WebCalls.Errors;
using JaldaLin.Services.Contracts.Companion.FileSystem.Errors;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Errors;
using JaldaLin.Services.Contracts.Companion.Configuration.Errors;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Errors;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Errors;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Errors;

namespace JaldaLin.Companion.MessageHandling
{
    public static class GlobalExceptionMapper
    {
        /// <summary>
        /// Returns a new Error whose subtype is chosen by the first matching case below. The
        /// optional factory is used only when no case matches.
        /// </summary>
        public static Error ToCompanionError(
            this Exception exception,
            Func<Error> defaultErrorGenerate = null)
        {
            // Checked first because the Message and detail lookups below need an instance.
            Requires.NotNull(exception, nameof(exception));

            // Captured before the switch so that every mapped case keeps the exception's own text;
            // only the default branch replaces it.
            var message = exception.Message;
            var errorDetail = exception.GetDetailedInfo();

            Error errorToReturn;
            // Cases are tested top to bottom and the first match wins. If one listed exception
            // type derives from another, the derived one has to appear earlier. C# rejects a case
            // that an earlier case already covers, so moving a broad type above its subtypes would
            // not compile.
            switch (exception)
            {
                case JaldaLinCompanionHostEnvironmentInvalidProcessIdException _:
                    errorToReturn = new HostEnvironmentInvalidProcessIdError();
                    break;

                case JaldaLinCompanionHostEnvironmentVariableNotFoundException _:
                    errorToReturn = new HostEnvironmentVariableNotFoundError();
                    break;

                // Each remote error becomes one info entry. It holds the error's runtime type
                // name, its message and details, and a JSON copy of the whole error object. A null
                // Errors collection yields an empty array rather than null, so callers can always
                // enumerate the result.
                case JaldaLinCompanionWebCallRemoteServiceException remoteServiceException:
                    errorToReturn = new WebCallServerError
                    {
                        Errors = remoteServiceException.Errors != null
                            ? remoteServiceException.Errors.Select(remoteError => new WebCallServerErrorInfo
                            {
                                Type = remoteError.GetType().Name,
                                Message = remoteError.Message,
                                Details = remoteError.Details,
                                SerializedContent = JsonConvert.SerializeObject(remoteError)
                            }).ToArray()
                        : Array.Empty<WebCallServerErrorInfo>()
                    };
                    break;

                case JaldaLinCompanionWebCallNotFoundException _:
                    errorToReturn = new WebCallInvalidIdError();
                    break;

                case JaldaLinCompanionWebCallInvalidStateException _:
                    errorToReturn = new WebCallInvalidStateError();
                    break;

                case JaldaLinCompanionFileSystemLockTokenInvalidException _:
                    errorToReturn = new FileSystemInvalidLockTokenError();
                    break;

                case JaldaLinCompanionFileSystemPathNotFoundException _:
                    errorToReturn = new FileSystemPathNotFoundError();
                    break;

                case JaldaLinCompanionFileSystemPathNotAccessibleException _:
                    errorToReturn = new FileSystemPathNotAccessibleError();
                    break;

                case JaldaLinCompanionFileWatcherInvalidStateException _:
                    errorToReturn = new FileWatcherInvalidStateError();
                    break;

                case JaldaLinCompanionFileWatcherDuplicateException _:
                    errorToReturn = new FileWatcherDuplicateError();
                    break;

                case JaldaLinCompanionFileWatcherNotFoundException _:
                    errorToReturn = new FileWatcherInvalidIdError();
                    break;

                case JaldaLinCompanionDataCryptoException _:
                    errorToReturn = new DataCryptoError();
                    break;

                case JaldaLinCompanionDuplicateClientConfigurationException _:
                    errorToReturn = new ConfigurationDuplicateClientError();
                    break;

                case JaldaLinCompanionClientNotFoundConfigurationException _:
                    errorToReturn = new ConfigurationClientNotFoundError();
                    break;

                case JaldaLinCompanionKeyNotFoundConfigurationException _:
                    errorToReturn = new ConfigurationKeyNotFoundError();
                    break;

                case JaldaLinCompanionToastNotificationInvalidStateException _:
                    errorToReturn = new ToastNotificationInvalidStateError();
                    break;

                case JaldaLinCompanionToastNotificationInvalidIdException _:
                    errorToReturn = new ToastNotificationInvalidIdError();
                    break;

                case JaldaLinCompanionHostExtensionInvalidIdException _:
                    errorToReturn = new HostExtensionInvalidIdError();
                    break;

                case JaldaLinCompanionHostExtensionInvalidStateException _:
                    errorToReturn = new HostExtensionInvalidStateError();
                    break;

                // From here down to the web call case, the cases handle broader per-area exception
                // types. Any more specific type listed above is matched before reaching them.
                case JaldaLinCompanionHostExtensionException _:
                    errorToReturn = new HostExtensionError();
                    break;

                case JaldaLinCompanionToastNotificationException _:
                    errorToReturn = new ToastNotificationError();
                    break;

                case JaldaLinCompanionHostEnvironmentException _:
                    errorToReturn = new HostEnvironmentError();
                    break;

                case JaldaLinCompanionFileWatcherException _:
                    errorToReturn = new FileWatcherError();
                    break;

                case JaldaLinCompanionFileSystemException _:
                    errorToReturn = new FileSystemError();
                    break;

                case JaldaLinCompanionConfigurationException _:
                    errorToReturn = new ConfigurationError();
                    break;

                case JaldaLinCompanionWebCallException _:
                    errorToReturn = new WebCallError();
                    break;

                // This is the only framework exception given its own error type; every other
                // framework exception falls through to default.
                case PlatformNotSupportedException _:
                    errorToReturn = new PlatformNotSupportedError();
                    break;

                default:
                    // With no factory, the caller gets a base Error, and the exception's message
                    // is replaced by the fixed text below.
                    if (defaultErrorGenerate == null)
                    {
                        errorToReturn = new Error();
                        message = "An internal error has occurred.";
                    }
                    else
                    {
                        // The factory's own DisplayMessage is copied into message, so the shared
                        // assignment after the switch writes it back unchanged. For example, a
                        // factory error showing "Upload failed" still shows "Upload failed".
                        errorToReturn = defaultErrorGenerate();
                        message = errorToReturn.DisplayMessage;
                    }
                    break;
            }

            // Runs for every branch, so the display message set here always wins over anything the
            // chosen error set itself.
            errorToReturn.DisplayMessage = message;
            // Details is overwritten unconditionally, including any Details a factory-produced
            // error already carried.
            errorToReturn.Details = errorDetail;

            return errorToReturn;
        }
    }
}
