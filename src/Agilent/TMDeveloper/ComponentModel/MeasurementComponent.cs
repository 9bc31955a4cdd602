using System;
using System.ComponentModel;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Base of the measurement components: it initializes their properties on construction, runs
    /// their lifecycle steps and looks up the services of their host.
    /// </summary>
    public abstract class MeasurementComponent : Component
    {
        /// <summary>
        /// The furthest lifecycle state reached.
        /// </summary>
        private TmComponentState m_state = TmComponentState.Initialized;

        /// <summary>
        /// Constructs a component with its default property values.
        /// </summary>
        protected MeasurementComponent()
        {
            InitializeProperties();
        }

        /// <summary>
        /// Constructs a component with its default property values and adds it to the container.
        /// </summary>
        /// <param name="container">The container to add the component to.</param>
        protected MeasurementComponent(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Sets the properties to their default values.
        /// </summary>
        protected virtual void InitializeProperties()
        {
        }

        /// <summary>
        /// Obtains the resources the component needs; runs once, on reaching Online.
        /// </summary>
        protected virtual void ObtainResources()
        {
        }

        /// <summary>
        /// Creates the child components; runs once, on reaching Ready.
        /// </summary>
        protected virtual void CreateChildComponents()
        {
        }

        /// <summary>
        /// Initializes the child components; runs once, on reaching Ready, after CreateChildComponents.
        /// </summary>
        protected virtual void InitializeChildComponents()
        {
        }

        /// <summary>
        /// Moves the component to a state, running the lifecycle steps it has not run yet.
        /// </summary>
        /// <param name="state">The state to move to.</param>
        protected void TransitionTo(TmComponentState state)
        {
            TmComponentState reached = m_state;
            if (state > m_state)
            {
                m_state = state;
            }
            if (reached < TmComponentState.Ready && state >= TmComponentState.Ready)
            {
                CreateChildComponents();
                InitializeChildComponents();
            }
            if (reached < TmComponentState.Online && state >= TmComponentState.Online)
            {
                ObtainResources();
            }
        }

        /// <summary>
        /// Looks a service up on the site, then on the site's service manager, then among the defaults.
        /// </summary>
        /// <param name="service">The service to get.</param>
        /// <returns>The service, or null.</returns>
        protected override object GetService(Type service)
        {
            object found = null;
            if (Site != null)
            {
                IServiceProvider manager = Site.GetService(typeof(ITmServiceManager)) as IServiceProvider;
                found = Site.GetService(service) ?? (manager == null ? null : manager.GetService(service));
            }
            return found ?? TmDefaultServiceProvider.GetService(service);
        }
    }
}
