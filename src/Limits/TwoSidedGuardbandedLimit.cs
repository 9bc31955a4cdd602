using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMComponents.Limits
{
    /// <summary>
    /// A Guardbanded <see cref="Limit"/> Component that uses a two-sided limit: upper and lower bounds.
    /// </summary>  
    [Description("Represents a result and the two-sided, guard-banded limit to which the result is compared. ")]
    [Designer("Agilent.TMDeveloper.Design.TwoSidedGuardbandedLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    [Explorable]
    public class TwoSidedGuardbandedLimit : GuardbandedLimit
    {

        // expose GuardbandedLimit standard published values

        /// <summary>
        /// Gets or sets the upper guardband value.
        /// </summary>
        /// <remarks>
        /// The guardbanded upper limit is computed from the limits UpperSpec less this value on every change to 
        ///   this value.  This allows increasing or decreasing (negative values) the tightness of a 
        ///   guardbanded limit without exposing the limit value.
        /// </remarks>
        /// <value>
        /// Used to reduce the UpperSpec to yield the UpperLimit to be used during tests.
        /// </value>
        [DefaultValue(0.0)]
        [Category("Guardband")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The amount by which to increase the UpperSpec to compute the UpperLimit used during comparison.")]
        public double UpperGuardband
        {
            // Setting a guardband recomputes UpperLimit at once, so the published limit follows
            // the change. For example, an UpperSpec of 10 with an UpperGuardband of 1 gives an
            // UpperLimit of 9 when guardbanding is applied.
            get
            {
                return m_upperGuardband;
            }
            set
            {
                m_upperGuardband = value;
                ComputeUpperLimit();
            }
        }


        /// <summary>
        /// Gets or sets the lower guardband value.
        /// </summary>
        /// <remarks>
        /// The guardbanded lower limit is computed from the limits LowerSpec plus this value on every change to 
        ///   this value.  This allows increasing or decreasing (negative values) the tightness of a 
        ///   guardbanded limit without exposing the limit value.
        /// </remarks>
        /// <value>
        /// Used to raise the LowerSpec to yield the LowerLimit to be used during tests.
        /// </value>
        [DefaultValue(0.0)]
        [Category("Guardband")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The amount by which to increase the LowerSpec to compute the LowerLimit used during comparison.")]
        public double LowerGuardband
        {
            // The limit is recomputed as LowerSpec plus the guardband. For example, a LowerSpec of
            // 2 with a LowerGuardband of 0.5 gives 2.5, and a negative guardband loosens the
            // limit.
            get
            {
                return m_lowerGuardband;
            }
            set
            {
                m_lowerGuardband = value;
                ComputeLowerLimit();
            }
        }


        /// <summary>
        /// Gets or sets the lower specification limit value.
        /// </summary>
        /// <value>
        /// Used to determine the goodness of results.
        /// <list type="table">
        /// <listheader> Value to result relationships</listheader>
        ///   <item> <description> result &gt;= LowerLimit</description></item>
        /// </list>
        /// </value>
        [DefaultValue(0.0)]
        [Category("Limit")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The minimum value, without guardband, required of the result to yield a pass outcome.")]
        public double LowerSpec
        {
            get
            {
                return m_lowerSpec;
            }
            set
            {
                m_lowerSpec = value;
                ComputeLowerLimit(); // resultValue based limit
            }
        }


        /// <summary>
        /// Gets or sets the upper specification limit value.
        /// </summary>
        /// <value>
        /// Used to determine the goodness of results.
        /// <list type="table">
        /// <listheader> Value to result relationships</listheader>
        ///   <item> <description> result &lt;= UpperLimit</description></item>
        /// </list>
        /// </value>
        [DefaultValue(0.0)]
        [Category("Limit")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The maximum value, without guardband, required of the result to yield a pass outcome.")]
        public double UpperSpec
        {
            get
            {
                return m_upperSpec;
            }
            set
            {
                m_upperSpec = value;
                ComputeUpperLimit(); // resultValue based limit
            }
        }


        /// <summary>
        /// Computed lower limit, include guardband if guardbanding is applied.
        /// </summary>
        [DefaultValue(0.0)]
        [Category("Limit")]
        [Description("The computed lower limit value, include guardband if guardbanding is applied.")]
        public double LowerLimit
        {
            // The getter recomputes the limit because ApplyGuardband can change without any setter
            // in this class running.
            get
            {
                // always compute up-to-date limit value.
                ComputeLowerLimit();

                return m_lowerLimit;
            }
        }


        /// <summary>
        /// Computed upper limit, include guardband if guardbanding is applied.
        /// </summary>
        [DefaultValue(0.0)]
        [Category("Limit")]
        [Description("The computed uppper limit value, include guardband if guardbanding is applied.")]
        public double UpperLimit
        {
            get
            {
                // always compute up-to-date limit value.
                ComputeUpperLimit();

                return m_upperLimit;
            }
        }



        /// <summary>
        /// Gets or sets the type of comparison that should be performed between the result and the limits.
        /// </summary>
        /// <value>
        /// The type of comparison to be done between result and limit.
        /// </value>
        [DefaultValue(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual)]
        [Category("Limit")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Indicates the type of comparison to perform.")]
        public TwoSidedComparisonType ComparisonType
        {
            get
            {
                return m_twoSidedComparison;
            }
            // Changing the comparison type recomputes both limits, since None sets them to NaN.
            set
            {
                m_twoSidedComparison = value;
                ComputeLowerLimit();
                ComputeUpperLimit();
            }
        }

        protected override void UserCheck()
        {
            // With None, the outcome is NotRun and the limits stay as they were last computed.
            if (m_twoSidedComparison == TwoSidedComparisonType.None)
            {
                SetOutcome(Outcome.NotRun);
            }
            else
            {
                // The limits are recomputed before comparing, so that the current ApplyGuardband
                // and spec values are used.
                ComputeLowerLimit();
                ComputeUpperLimit();
                CompareResult();
            }
        }

        /// <summary>
        /// Publish Guardbanded Limit
        /// </summary>
        protected override void UserPublishResults()
        {
            // For an Estimate, the value, uncertainty and degrees of freedom are published
            // separately. Any other result is published as it is, with NaN for the uncertainty and
            // degrees of freedom.
            object resultValue;
            double measuredUncertainty = double.NaN;
            double degreesOfFreedom = double.NaN;
            Estimate estimateResult = m_result as Estimate;
            if (estimateResult != null)
            {
                resultValue = estimateResult.Value;
                measuredUncertainty = estimateResult.Uncertainty;
                degreesOfFreedom = estimateResult.DegreesOfFreedom;
            }
            else
            {
                resultValue = m_result;
            }

            ResultsService.AddValue(this, "ComparisonType", ComparisonType);
            ResultsService.AddValue(this, "ReportingName", ReportingName);
            ResultsService.AddValue(this, "NominalValue", NominalValue, Decorations.Units, Decorations.Format);
            ResultsService.AddValue(this, "LowerSpec", m_lowerSpec, Decorations.Units,
                Decorations.Format);
            ResultsService.AddValue(this, "LowerLimit", m_lowerLimit, Decorations.Units,
                Decorations.Format);
            // Each guardband is published only when guardbanding is applied, while the spec and
            // the computed limit are always published.
            if (ApplyGuardband) 
                ResultsService.AddValue(this, "LowerGuardband", m_lowerGuardband, Decorations.Units,
                    Decorations.Format);
            if (ApplyUncertainty)
            {
                // With uncertainty applied, the result is published through PublishUncertainty
                // rather than as a plain "Result" value.
                PublishUncertainty(Limit.PromoteToDouble(resultValue), m_uncertainty, measuredUncertainty,
                    degreesOfFreedom, null);
            }
            else // !ApplyUncertainty
            {
                ResultsService.AddValue(this, "Result", resultValue, Decorations.Units,
                    Decorations.Format);
            }
            ResultsService.AddValue(this, "UpperSpec", m_upperSpec, Decorations.Units,
                Decorations.Format);
            ResultsService.AddValue(this, "UpperLimit", m_upperLimit, Decorations.Units,
                Decorations.Format);
            if (ApplyGuardband)
                ResultsService.AddValue(this, "UpperGuardband", m_upperGuardband, Decorations.Units, 
                    Decorations.Format);
            ResultsService.AddValue(this, "Outcome", Outcome);
        }

        private void ComputeLowerLimit()
        {
            // NaN marks a limit that does not apply when no comparison is configured.
            if (m_twoSidedComparison == TwoSidedComparisonType.None)
            {
                m_lowerLimit = double.NaN;
                return;
            }
            if (ApplyGuardband)
            {
                m_lowerLimit = m_lowerSpec + m_lowerGuardband;
            }
            else
            {
                m_lowerLimit = m_lowerSpec;
            }
        }

        private void ComputeUpperLimit()
        {
            if (m_twoSidedComparison == TwoSidedComparisonType.None)
            {
                m_upperLimit = double.NaN;
                return;
            }
            if (ApplyGuardband)
            {
                m_upperLimit = m_upperSpec - m_upperGuardband;
            }
            else
            {
                m_upperLimit = m_upperSpec;
            }
        }

        private void CompareResult()
        {
            // For an Estimate, only its Value is compared, and the configured Uncertainty is used,
            // not the measured one.
            Estimate resultEstimate = m_result as Estimate;
            if (resultEstimate != null)
            {
                if (ApplyUncertainty)
                {
                    SetOutcome(DoTwoSidedUncertaintyComparison(m_twoSidedComparison,
                        resultEstimate.Value, m_lowerLimit, m_upperLimit, Uncertainty));
                }
                else
                {
                    SetOutcome(Limit.DoTwoSidedComparison(m_twoSidedComparison, resultEstimate.Value,
                        m_lowerLimit, m_upperLimit));
                }
            }
            else
            {
                if (ApplyUncertainty)
                {
                    SetOutcome(DoTwoSidedUncertaintyComparison(m_twoSidedComparison,
                        Limit.PromoteToDouble(m_result), m_lowerLimit, m_upperLimit, Uncertainty));
                }
                else
                {
                    SetOutcome(Limit.DoTwoSidedComparison(m_twoSidedComparison, m_result, m_lowerLimit, m_upperLimit));
                }
            }
        }

        /// <summary>
        /// Perform a comparison of the measured result with uncertainty against the limits.
        /// </summary>
        /// <param name="minMaxComparison">Type of two-sided comparison to perform</param>
        /// <param name="result">Result value</param>
        /// <param name="min">Lower Limit value</param>
        /// <param name="max">Upper Limit value</param>
        /// <param name="uncertainty">Uncertainty in result</param>
        /// <returns>Outcome of the comparison</returns>
        protected Outcome DoTwoSidedUncertaintyComparison(TwoSidedComparisonType minMaxComparison, 
            double result, double min, double max, double uncertainty)
        {
            // The lower guard is added to form resultMin and the upper guard to form
            // resultMax, so each bound depends on the sign of the value that its guard method
            // returns.
            double resultMin = GetResultValue(result) + GetLowerResultMeasurementGuard(result, uncertainty);
            double resultMax = GetResultValue(result) + GetUpperResultMeasurementGuard(result, uncertainty);
            double resultRaw = GetResultValue(result);

            // A non-finite bound, such as one produced by a zero result in a ratio conversion,
            // only writes a trace warning. The comparison still runs, and every test against NaN
            // is false.
            if (double.IsNegativeInfinity(resultMin) || double.IsPositiveInfinity(resultMin) || double.IsNaN(resultMin))
            {
                Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this,
                    TmTraceSwitch.TestSwitch, TmTraceLevel.Warning,
                    "Computed Result Min Value {0} from {1} may not work properly", resultMin, result), "Limit");
            }
            if (double.IsNegativeInfinity(resultMax) || double.IsPositiveInfinity(resultMax) || double.IsNaN(resultMax))
            {
                Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this,
                    TmTraceSwitch.TestSwitch, TmTraceLevel.Warning,
                    "Computed Result Max Value {0} from {1} may not work properly", resultMax, result), "Limit");
            }
            if (double.IsNegativeInfinity(resultRaw) || double.IsPositiveInfinity(resultRaw) || double.IsNaN(resultRaw))
            {
                Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this,
                    TmTraceSwitch.TestSwitch, TmTraceLevel.Warning,
                    "Computed Result Raw Value {0} from {1} may not work properly", resultRaw, result), "Limit");
            }

            // Each case first checks for a clear Pass using the bounds, then a clear Fail, then
            // ProbablyPass when the raw value lies within the limits, and otherwise ProbablyFail.
            // Only the inclusive or exclusive ends differ between the cases.
            switch (minMaxComparison)
            {
                // Range without both end values
                case TwoSidedComparisonType.GreaterThanAndLessThan:
                    if (min < resultMin && resultMax < max)
                    {
                        return Outcome.Pass;
                    }
                    if (resultMax <= min || max < resultMin)
                    {
                        return Outcome.Fail;
                    }
                    if ((resultMin < min && min < resultRaw && resultMax < max) ||
                        (max < resultMax && resultRaw < max && min < resultMin) ||
                        (min < resultRaw && resultRaw < max))
                    {
                        return Outcome.ProbablyPass;
                    }
                    else
                    {
                        return Outcome.ProbablyFail;
                    }
                // Range with both end values
                case TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual:
                    if (min <= resultMin && resultMax <= max)
                    {
                        return Outcome.Pass;
                    }
                    if (resultMax <= min || max <= resultMin)
                    {
                        return Outcome.Fail;
                    }
                    if ((resultMin <= min && min <= resultRaw && resultMax <= max) ||
                        (max <= resultMax && resultRaw <= max && min <= resultMin) ||
                        (min <= resultRaw && resultRaw <= max))
                    {
                        return Outcome.ProbablyPass;
                    }
                    else
                    {
                        return Outcome.ProbablyFail;
                    }
                // Range with the upper end value only
                case TwoSidedComparisonType.GreaterThanAndLessThanEqual:
                    if (min < resultMin && resultMax <= max)
                    {
                        return Outcome.Pass;
                    }
                    if (resultMax < min || max <= resultMin)
                    {
                        return Outcome.Fail;
                    }
                    if ((resultMin < min && min < resultRaw && resultMax <= max) ||
                        (max <= resultMax && resultRaw <= max && min < resultMin) ||
                        (min < resultRaw && resultRaw <= max))
                    {
                        return Outcome.ProbablyPass;
                    }
                    else
                    {
                        return Outcome.ProbablyFail;
                    }
                // Range with the lower end value only
                case TwoSidedComparisonType.GreaterThanEqualAndLessThan:
                    if (min <= resultMin && resultMax < max)
                    {
                        return  Outcome.Pass;
                    }
                    if (resultMax <= min || max < resultMin)
                    {
                        return Outcome.Fail;
                    }
                    if ((resultMin <= min && min <= resultRaw && resultMax < max) ||
                        (max < resultMax && resultRaw < max && min <= resultMin) ||
                        (min <= resultRaw && resultRaw < max))
                    {
                        return Outcome.ProbablyPass;
                    }
                    else
                    {
                        return Outcome.ProbablyFail;
                    }
                // Default to ranges with both end values
                default:
                    // Unlisted comparison types use inclusive ends and return only Pass or Fail,
                    // never a probable outcome.
                    if (min <= resultMin && resultMax <= max) return Outcome.Pass;
                    return Outcome.Fail;
            }
        }


        /// <summary>
        /// Initialize properties to a default state from any previous configuration.
        /// </summary>
        protected override void InitializeProperties()
        {
            m_lowerLimit = 0.0;
            m_upperLimit = 0.0;
            m_lowerSpec = 0.0;
            m_upperSpec = 0.0;
            m_lowerGuardband = 0.0;
            m_upperGuardband = 0.0;
            // The default coverage factor of 2 scales the uncertainty into the expanded
            // uncertainty used by the guard methods.
            m_coverageFactor = 2.0;
            m_result = 0.0;
            m_twoSidedComparison = TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual;

            base.InitializeProperties();
        }

        /// <summary>
        /// Create an instance.
        /// </summary>
        public TwoSidedGuardbandedLimit()
        {
        }

        /// <summary>
        /// Create an instance; used by containers.
        /// </summary>
        /// <param name="container">The parent object which contains additional relevant information.</param>
        public TwoSidedGuardbandedLimit(IContainer container)
            : base(container)
        {
        }

        // Protected Members
        #region Protected Members
        /// <summary>
        /// Lowest value a result can be before it is outside of specifications.
        /// </summary>
        protected double m_lowerLimit;

        /// <summary>
        /// Highest value a result can be before it is outside of specifications.
        /// </summary>
        protected double m_upperLimit;

        /// <summary>
        /// Lower value a result can be before it is outside of specifications.
        /// </summary>
        protected double m_lowerSpec;

        /// <summary>
        /// Upper value a result can be before it is outside of specifications.
        /// </summary>
        protected double m_upperSpec;

        /// <summary>
        /// Lower band inside the specification within which a result may fall and still yield a pass outcome without considering measurement variability.
        /// </summary>
        protected double m_lowerGuardband;

        /// <summary>
        /// Upper band inside the specification within which a result may fall and still yield a pass outcome without considering measurement variability.
        /// </summary>
        protected double m_upperGuardband;

        /// <summary>
        /// Comparison relationship between result and limit
        /// </summary>
        protected TwoSidedComparisonType m_twoSidedComparison;
        #endregion
    }
}
