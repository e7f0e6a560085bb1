/*
 * Binds each service interface to its concrete type on a component container, so that callers
 * resolve services through interfaces. The launcher runner, the message dispatcher, the
 * inter-process server and client, and the global services each get one shared instance. The
 * client context and the client-facing web, configuration, file system, file watcher and router
 * services are bound InstancePerContext instead.
 */
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Launcher;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.Ioc;
using JaldaLin.Validations;

// This file maps the specific service's types to the interface types.
//
// The caller/consumer of a service must depend on the interface instead of the type.
// This is to facilitate the Service caller/Service caller/Unit testing

namespace JaldaLin.Companion
{
  public static class CompanionNetStandardServiceBindings
  {
    public static void RegisterServices(IComponentContainer container)
    {
      // Rejects a null container before any binding is made, so a failed call registers nothing.
      Requires.NotNull(container, nameof(container));

      // SingleInstance means every resolution of this interface returns the same runner.
      container.BindToImplementation<ILauncherActionSetRunner, LauncherActionSetRunner>(ComponentBindingScope.SingleInstance);

      // *** Out of process message handling ***

      container.BindToImplementation<IGlobalMessageDispatcher, GlobalMessageDispatcher>(ComponentBindingScope.SingleInstance);
      container.BindToImplementation<IGlobalInterProcessMessageServer, GlobalInterProcessMessageServer>(ComponentBindingScope.SingleInstance);
      container.BindToImplementation<IGlobalInterProcessMessageClient, GlobalInterProcessMessageClient>(ComponentBindingScope.SingleInstance);
      
      // *** GlobalService shared across processes ***

      container.BindToImplementation<IGlobalConfigurationService, GlobalConfigurationService>(ComponentBindingScope.SingleInstance);
      // The global serializer interface maps to MessageSerializer, which has no Global prefix
      // unlike its neighbours.
      container.BindToImplementation<IGlobalMessageSerializer, MessageSerializer>(ComponentBindingScope.SingleInstance);
      container.BindToImplementation<IGlobalHostEnvironmentService, GlobalHostEnvironmentService>(ComponentBindingScope.SingleInstance);
      container.BindToImplementation<IGlobalMessageServiceRouter, GlobalMessageServiceRouter>(ComponentBindingScope.SingleInstance);
      container.BindToImplementation<IGlobalLoggingService, GlobalLoggingService>(ComponentBindingScope.SingleInstance);

      // *** ClientService shared across processes ***

      container.BindToImplementation<IClientContext, AssignableClientContext, AssignableClientContext>(ComponentBindingScope.InstancePerContext);
      // These bindings, like the IClientContext binding above, yield one instance per context
      // rather than one shared across the container.
      container.BindToImplementation<IWebClientService, WebClientService>(ComponentBindingScope.InstancePerContext);
      container.BindToImplementation<IClientConfigurationService, ClientConfigurationService>(ComponentBindingScope.InstancePerContext);
      container.BindToImplementation<IClientFileSystemService, ClientFileSystemService>(ComponentBindingScope.InstancePerContext);
      container.BindToImplementation<IClientFileWatcherService, ClientFileWatcherService>(ComponentBindingScope.InstancePerContext);
      container.BindToImplementation<IClientMessageServiceRouter, ClientMessageServiceRouter>(ComponentBindingScope.InstancePerContext);
    }
  }
}
