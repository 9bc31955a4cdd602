// Stand-in for the runtime's tracing types (Agilent.TMFramework.ComponentModel), which are not
// available here. They sit on System.Diagnostics tracing.
using System.Diagnostics;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Trace levels; LevelWarning is the older name of Warning.
    /// </summary>
    public enum TmTraceLevel
    {
        Warning = 2,
        LevelWarning = Warning
    }

    /// <summary>
    /// A trace switch of the runtime.
    /// </summary>
    public class TmTraceSwitch : TraceSwitch
    {
        /// <summary>
        /// The switch for tracing of test execution.
        /// </summary>
        public static readonly TmTraceSwitch TestSwitch = new TmTraceSwitch("TestSwitch", "Traces test execution.");

        public TmTraceSwitch(string displayName, string description)
            : base(displayName, description)
        {
        }
    }

    /// <summary>
    /// One trace message, written through its ToString.
    /// </summary>
    public class TmTraceEntry
    {
        private readonly string m_message;

        public TmTraceEntry(object source, TmTraceSwitch traceSwitch, TmTraceLevel level, string format, params object[] args)
        {
            m_message = string.Format("{0} {1} [{2}]: {3}", level, source, traceSwitch.DisplayName, string.Format(format, args));
        }

        public override string ToString()
        {
            return m_message;
        }
    }
}
