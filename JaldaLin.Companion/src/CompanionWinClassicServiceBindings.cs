using System;

using JaldaLin.Companion.Platform;
using JaldaLin.Companion.Services;
using JaldaLin.Ioc;
using JaldaLin.Validations;

namespace JaldaLin.Companion
{
    /// <summary>
    /// Includes the static helper method to use for registering the Windows classic host service layer
    /// services with the DI container implementation.
    /// </summary>
    public static class CompanionWinClassicServiceBindings
    {
        /// <summary>
        /// Registers all host services required by the Windows Classic host service layer.
        /// </summary>
        /// <param name="container">
        /// The DI container instance to register the services into.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        ///     The <paramref name="container"/> parameter is <see langword="null"/>.
        /// </para>
        /// </exception>
        public static void RegisterServices(IComponentContainer container)
        {
            // Fails fast before any binding is made, so a null container never leaves a partly
            // registered set of services.
            Requires.NotNull(container, nameof(container));

            container.BindToImplementation<IPlatformEnvVarResolver, WinClassicEnvVarResolver>();
            container.BindToImplementation<IPlatformUtilities, WinClassicPlatformUtilities>();
            container.BindToImplementation<IGlobalUserAccountDataEncryptionService, GlobalUserAccountDataEncryptionService>();
            container.BindToImplementation<IGlobalHostExtensionManagementService, GlobalHostExtensionManagementService>();
            // The handshake service is bound per instance, unlike the others, which use the
            // container's default scope.
            container.BindToImplementation<IClientHostHandshakeService, ClientHostHandshakeService>(ComponentBindingScope.Instancewise);
        }
    }
}
