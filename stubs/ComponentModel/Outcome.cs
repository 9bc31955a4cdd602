// Stand-in for the runtime's Outcome enumeration (Agilent.TMFramework.ComponentModel), which is
// not available here. The members are in order of severity, least first.
using System;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The verdict of a check, from the least to the most severe.
    /// </summary>
    public enum Outcome
    {
        NotRun,
        Pass,
        ProbablyPass,
        Indeterminate,
        Incomplete,
        ProbablyFail,
        Fail
    }

    /// <summary>
    /// Combines outcomes.
    /// </summary>
    public static class OutcomeExtensions
    {
        /// <summary>
        /// Returns the more severe of two outcomes, so NotRun leaves the other unchanged.
        /// </summary>
        public static Outcome Accumulate(this Outcome outcome, Outcome other)
        {
            return (Outcome)Math.Max((int)outcome, (int)other);
        }
    }
}
