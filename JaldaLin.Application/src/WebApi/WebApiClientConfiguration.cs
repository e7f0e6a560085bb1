using JaldaLin.Serialization;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Represents a set of general Web API client configurations.
    /// </summary>
    public class WebApiClientConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebApiClientConfiguration"/> class.
        /// </summary>
        public WebApiClientConfiguration(Uri baseApiUrl, Version apiVersion)
        {
            // Both values are stored as given, with no null check.
            BaseApiUrl = baseApiUrl;
            ApiVersion = apiVersion;
            // The binder is created once per configuration and exposed only through a getter, so
            // further assemblies are registered on this same instance.
            SerializationBinder = new DtoSimpleTypeNameSerializationBinder();
            // Registers the assemblies holding the validation error types and the service contract
            // DTOs, so the binder knows the types of both.
            SerializationBinder.RegisterAssemblies(typeof(Validations.Errors.Error).GetTypeInfo().Assembly,
                typeof(Services.Contracts.Authentication.AuthenticatedUserDto).GetTypeInfo().Assembly);
            // The default is the executable file name without its extension, e.g. "Client.exe"
            // gives "Client"; the setter can replace it.
            ApplicationName = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
            // The default comes from the assembly that contains this class, not from the entry
            // executable.
            ApplicationVersion = typeof(WebApiClientConfiguration).Assembly.GetName().Version;
        }

        /// <summary>
        /// Gets the API base URI.
        /// </summary>
        public Uri BaseApiUrl { get; }

        /// <summary>
        /// Gets the default API version to be used.
        /// </summary>
        public Version ApiVersion { get; }

        /// <summary>
        /// Gets or sets the name of the application to be used when calling the API.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the version of the application to be used when calling the API.
        /// </summary>
        public Version ApplicationVersion { get; set; }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Gets or sets the Http override.
        /// </summary>
        /// <remarks>
        /// Use to avoid using the default client when testing.
        /// </remarks>
        public HttpMessageHandler HttpMessageHandlerOverride { get; set; }

        /// <summary>
        /// Gets the serialization binder to use when serializing/deserializing types between JSON and JaldaLin.
        /// </summary>
        public DtoSimpleTypeNameSerializationBinder SerializationBinder { get; }

        /// <summary>
        /// Gets or sets the credentials to use when authenticating with the Web Api server.
        /// </summary>
        public ICredentials Credentials { get; set; }

        /// <summary>
        /// Gets or sets the request timeout
        /// </summary>
        public TimeSpan? RequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets the client certificate thumbprint to use when authenticating with the Web Api server.
        /// </summary>
        public string AuthenticationClientCertificateThumbprint { get; set; }

        /// <summary>
        /// Gets or sets the client authentication secret.
        /// </summary>
        public string AuthenticationSecret { get; set; }
    }
}
