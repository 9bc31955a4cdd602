// Stand-in for the runtime's component state enumeration (Agilent.TMFramework.ComponentModel),
// which is not available here. The members are in lifecycle order.
namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The lifecycle states a measurement component passes through.
    /// </summary>
    public enum TmComponentState
    {
        Initialized,
        Ready,
        Online,
        Connecting,
        OnExecuteStart,
        Active
    }
}
