// Stand-in for the host program's component container (the test executive that loads these
// components is not available here): components added to it are sited, and their sites hand out
// the services added to the container.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// A container whose sited components get the host's services.
    /// </summary>
    public class HostContainer : Container, IServiceProvider
    {
        private readonly ServiceContainer m_services = new ServiceContainer();

        /// <summary>
        /// Makes a service available to the components of this container.
        /// </summary>
        public void AddService(Type serviceType, object service)
        {
            m_services.AddService(serviceType, service);
        }

        protected override object GetService(Type service)
        {
            return m_services.GetService(service) ?? base.GetService(service);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }
    }
}
