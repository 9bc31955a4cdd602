// Stand-in for the host program's policy store (not available here): named policy values that
// the host sets and that components read as a service.
using System.Collections.Generic;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The host's policies by name.
    /// </summary>
    public class PolicyStore : Dictionary<string, object>
    {
    }
}
