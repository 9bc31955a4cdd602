// Stand-in for the runtime's service manager interface (Agilent.TMFramework.ComponentModel),
// which the host hands to its components through their site.
using System;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The host's service manager, reached through a component's site.
    /// </summary>
    public interface ITmServiceManager : IServiceProvider
    {
    }
}
