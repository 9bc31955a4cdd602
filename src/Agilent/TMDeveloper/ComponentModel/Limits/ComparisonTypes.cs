namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// How a result is compared with one limit.
    /// </summary>
    public enum SingleSidedComparisonType
    {
        None,
        NotRun,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        GreaterThanLessThanOrEqual
    }

    /// <summary>
    /// How a result is compared with a lower and an upper limit.
    /// </summary>
    public enum TwoSidedComparisonType
    {
        None,
        LessThan,
        GreaterThanAndLessThan,
        GreaterThanEqualAndLessThanEqual,
        GreaterThanAndLessThanEqual,
        GreaterThanEqualAndLessThan
    }

    /// <summary>
    /// How a result is compared with a value.
    /// </summary>
    public enum EqualityComparisonType
    {
        Equal,
        NotEqual,
        AlwaysRun
    }

    /// <summary>
    /// Where the uncertainty of a guardbanded comparison comes from.
    /// </summary>
    public enum UncertaintySource
    {
        /// <summary>
        /// The limit's own Uncertainty.
        /// </summary>
        Intrinsic,

        /// <summary>
        /// The uncertainty of the Estimate given as the result.
        /// </summary>
        Explicit
    }
}
