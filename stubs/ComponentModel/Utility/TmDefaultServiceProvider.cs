// Stand-in for the runtime's default service provider (Agilent.TMFramework.ComponentModel.Utility),
// which is not available here: the services a component gets when its site has none.
using System;
using System.ComponentModel.Design;

namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    /// Default service instances, filled by the host.
    /// </summary>
    public static class TmDefaultServiceProvider
    {
        private static readonly ServiceContainer s_services = new ServiceContainer();

        /// <summary>
        /// Makes a default service available to every component.
        /// </summary>
        public static void AddService(Type serviceType, object service)
        {
            s_services.AddService(serviceType, service);
        }

        /// <summary>
        /// Gets the default instance of a service, or null.
        /// </summary>
        public static object GetService(Type serviceType)
        {
            return s_services.GetService(serviceType);
        }
    }
}
