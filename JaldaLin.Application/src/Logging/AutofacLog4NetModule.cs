using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using JaldaLin.Validations;
using log4net;

namespace JaldaLin.Application.Logging
{
    /// <summary>
    /// Provides an Autofac Module that injects log4net.ILog dependencies.
    /// </summary>
    public partial class AutofacLog4NetModule : Autofac.Module
    {
        /// <summary>
        /// Every registration gets the Preparing handler. The Activated handler is added only when
        /// the component type has settable ILog properties.
        /// </summary>
        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            base.AttachToComponentRegistration(componentRegistry, registration);

            registration.Preparing += OnComponentPreparing;

            var componentType = registration.Activator.LimitType;
            var injectors = BuildInjectors(componentType)
                .ToArray();
            if (!injectors.Any()) return;

            // Properties are injected after activation, so an ILog property is still null inside
            // the component's constructor.
            registration.Activated += (s, e) =>
            {
                foreach (var injector in injectors)
                    injector(e.Context, e.Instance);
            };
        }

        /// <summary>
        /// Finds public writable, non-indexed ILog instance properties. Each one receives a logger
        /// named after the concrete component type, not the declaring type.
        /// </summary>
        private static IEnumerable<Action<IComponentContext, object>> BuildInjectors(Type componentType)
        {
            var properties =
                componentType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanWrite && p.PropertyType == typeof(ILog))
                    .Where(p => !p.GetIndexParameters().Any())
                    .Where(p =>
                    {
                        var accessors = p.GetAccessors(false);

                        // The array length is never -1, so this filter passes every property it is
                        // given.
                        return accessors.Length != -1 || accessors[0].ReturnType == typeof(void);
                    });

            foreach (var propInfo in properties)
            {
                var prop = propInfo;
                Action<IComponentContext, object> injector =
                    (ctx, instance) => prop.SetValue(instance, LogManager.GetLogger(componentType), null);

                yield return injector;
            }
        }
    }
}
