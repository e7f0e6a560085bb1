/*
 * Registers the three companion service implementations in the supplied container with singleton
 * scope, so each binding yields one shared instance; a null container is rejected before any
 * binding is made.
 */
namespace JaldaLin.Companion
{
    using Ioc;
    using Validations;
    using Services;
    using Services.Implementations;
    using Configuration;

    public static class CommonCompanionBindings
    {
        public static void Register(IComponentContainer container)
        {
            Requires.NotNull(container, "container");

            // Services
            container.BindToImplementation<IGlobalCompanionCryptographyService, GlobalCompanionCryptographyService>(ComponentBindingScope.Singleton);
            container.BindToImplementation<IGlobalCompanionUpdatePackagingService, GlobalCompanionUpdatePackagingService>(ComponentBindingScope.Singleton);
            container.BindToImplementation<IGlobalCompanionOfflineConfigurationService, GlobalCompanionOfflineConfigurationService>(ComponentBindingScope.Singleton);
        }
    }
}
