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
	/// Represents a result and the single-sided, guard-banded limit to which the result is compared.
	/// </summary>
	[Explorable]
	[Description("Represents a result and the single-sided, guard-banded limit to which the result is compared. ")]
	[Designer("Agilent.TMDeveloper.Design.SingleSidedGuardbandedLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
		typeof(IDesigner))]
	public class SingleSidedGuardbandedLimit : GuardbandedLimit
	{
		/// <summary>
		/// The amount by which the spec is adjusted to determine the limit.
		/// </summary>
		protected double m_guardband;

		/// <summary>
		/// Indicates whether the limit is the minimum (true) or maximum (false). 
		/// </summary>
		private bool m_isMin;

		/// <summary>
		/// Indicates the limit against which the comparison occurs.
		/// </summary>
		protected double m_limit;

		/// <summary>
		/// Determines the type of comparison to perform.
		/// </summary>
		protected SingleSidedComparisonType m_singleSidedComparison;

		/// <summary>
		/// Indicates the spec value.
		/// </summary>
		protected double m_spec;

        /// <summary>
		/// Constructor.
		/// </summary>
		public SingleSidedGuardbandedLimit()
			: base()
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The container that hosts this component.</param>
		public SingleSidedGuardbandedLimit(IContainer container)
			: base(container)
		{ }

		/// <summary>
		/// Gets or sets the amount to be added to (or subtracted from) the spec.
		/// </summary>
		[Description("The amount to increase or decrease the Spec, depending upon the ComparisonType, when performing the comparison."),
		Category("Guardband"), DefaultValue(0), RefreshProperties(RefreshProperties.Repaint)]
		public double Guardband
		{
			get { return m_guardband; }
			// The limit is recomputed on every set so that the published Limit follows the Spec
			// and the Guardband.
			set { m_guardband = value; ComputeLimit(); }
		}

		/// <summary>
		/// Gets or sets the spec limit against which the comparison is performed.
		/// </summary>
		[Description("The value against which the comparison is performed."),
		Category("Limit"), DefaultValue(0.0), RefreshProperties(RefreshProperties.Repaint)]
		public double Spec
		{
			get { return m_spec; }
			set { m_spec = value; ComputeLimit(); }
		}

		/// <summary>
		/// Gets the limit to which the result is expected to be compared.
		/// </summary>
		[Description("The computed limit value against which the comparison is performed; includes guardband if applied."),
		 Category("Limit"), DefaultValue(0.0)]
		public double Limit
		{
			get
			{
				// The limit is recomputed on every read because the ApplyGuardband policy can
				// change without any setter being called.
				ComputeLimit();
				return m_limit;
			}
		}

		/// <summary>
		/// Gets or sets how the comparison is made.
		/// </summary>
		[Description("Indicates the type of comparison to perform."),
		 Category("Limit"), RefreshProperties(RefreshProperties.Repaint), DefaultValue(SingleSidedComparisonType.LessThan)]
		public SingleSidedComparisonType ComparisonType
		{
			get { return m_singleSidedComparison; }
			set {
				//  Get out our isMin value 1st, used in computing the limit.
				m_singleSidedComparison = value;
				// m_isMin must be updated before ComputeLimit runs, because it chooses whether the
				// guardband is added or subtracted.
				m_isMin = (m_singleSidedComparison == SingleSidedComparisonType.GreaterThan ||
						   m_singleSidedComparison == SingleSidedComparisonType.GreaterThanOrEqualTo);
				ComputeLimit();
			}
		}

		/// <summary>
		/// Checks the result.
		/// </summary>
		protected override void UserCheck()
		{
			//  Add a check for the NotRun case...
			//  Provide initial results
			if (m_singleSidedComparison == SingleSidedComparisonType.NotRun)
			{
				// NotRun skips the comparison entirely. In this case ComputeLimit has set the
				// limit to NaN.
				SetOutcome(Outcome.NotRun);
			}
			else
			{
				// The limit is recomputed right before the comparison so that it reflects the
				// current guardband policy.
				ComputeLimit();
				CompareResult();
			}
		}

		/// <summary>
		/// Publishes the results.
		/// </summary>
		protected override void UserPublishResults()
		{
			// overridden because limit has a 'specialty' label, that needs to get integrated into the regular label ...
			LabelAttribute labelAttribute = new LabelAttribute(Decorations.Label);
			// The Label decoration is added before any values are published so that it applies to
			// all of them.
			DecorationAttribute.Add(labelAttribute);

			object resultValue;
			// When the result is not an Estimate, the measured uncertainty and degrees of freedom
			// are published as NaN.
			double uncertainty = Double.NaN;
			double degreesOfFreedom = Double.NaN;

			Estimate measuredEstimate = m_result as Estimate;
			if (null != measuredEstimate)
			{
				resultValue = measuredEstimate.Value;
				uncertainty = measuredEstimate.Uncertainty;
				degreesOfFreedom = measuredEstimate.DegreesOfFreedom;
			}
			else
				resultValue = m_result;

			ResultsService.AddValue(this, "ComparisonType", ComparisonType, (Attribute[])null);
			ResultsService.AddValue(this, "ReportingName", ReportingName, (Attribute[])null);

			ResultsService.AddValue(this, "NominalValue", NominalValue, Decorations.Units, Decorations.Format);
			ResultsService.AddValue(this, "Spec", m_spec, Decorations.Units, Decorations.Format);
			// This publishes the stored m_limit without calling ComputeLimit, so it holds the
			// value computed during the last check.
			ResultsService.AddValue(this, "Limit", m_limit, Decorations.Units, Decorations.Format);

			if (ApplyGuardband)
				ResultsService.AddValue(this, "Guard", m_guardband, Decorations.Units, Decorations.Format);

			if (ApplyUncertainty)
				PublishUncertainty(PromoteToDouble(resultValue), m_uncertainty, uncertainty, degreesOfFreedom, null);
			else
				ResultsService.AddValue(this, "Result", resultValue, Decorations.Units, Decorations.Format);

			ResultsService.AddValue(this, "Outcome", Outcome, (Attribute[])null);
		}

		/// <summary>
		/// Computes the limit, based on the ComparisonType.
		/// This is an internal function and should not be called from outside the scope of the
		/// class.
		/// </summary>
		private void ComputeLimit()
		{
			if (ComparisonType == SingleSidedComparisonType.NotRun)
			{
				m_limit = Double.NaN;
				return;
			}

			double guardband = 0.0;
			if (ApplyGuardband)
				guardband = m_guardband;

			// For a minimum limit the guardband raises the Spec; for a maximum limit it lowers it.
			// For example, with Spec 10 and Guardband 1, a GreaterThan comparison uses 11 and a
			// LessThan comparison uses 9. A negative guardband loosens the limit instead.
			m_limit = m_isMin
						  ? m_spec + guardband
						  : m_spec - guardband;
		}

		/// <summary>
		/// Performs the comparison of the result with the limit.
		/// </summary>
		private void CompareResult()
		{
			// An Estimate with uncertainty disabled is still unwrapped, so that its Value is
			// compared rather than the Estimate object itself.
			if (ApplyUncertainty || m_result.GetType().Equals(typeof(Estimate)))
			{
				Estimate measEstimate = m_result as Estimate;
				if (measEstimate != null)
				{
					if (ApplyUncertainty)
						SetOutcome(DoSingleSidedUncertaintyComparison(m_singleSidedComparison, measEstimate.Value, m_limit, Uncertainty));
					else
						SetOutcome(DoSingleSidedComparison(m_singleSidedComparison, measEstimate.Value, m_limit));
				}
				else
				{
					SetOutcome(DoSingleSidedUncertaintyComparison(m_singleSidedComparison, PromoteToDouble(m_result), m_limit, Uncertainty));
				}
			}
			else
				SetOutcome(DoSingleSidedComparison(m_singleSidedComparison, m_result, m_limit));
		}

		/// <summary>
		/// Performs a single-sided aperture comparison of the result and the limit.
		/// This is an internal function and should not be called from outside the scope of the
		/// class.
		/// </summary>
		/// <param name="singleSidedComparison">The type of comparison to perform.</param>
		/// <param name="result">The value of the result.</param>
		/// <param name="spec">The expected (spec) value for the result.</param>
		/// <param name="uncertainty">The uncertainty associated with measuring the result.</param>
		/// <remarks>This method requires an understanding of how aperature limits and
		/// <paramref name="result"/> uncertainty relationships define measuremetn uncertainty.</remarks>
		/// <returns>A pass/fail value representing the outcome of the limit test.</returns>
		protected Outcome DoSingleSidedUncertaintyComparison(SingleSidedComparisonType singleSidedComparison,
													   double result, double spec, double uncertainty)
		{
			// Both bounds are offsets added to the converted result. For example, with result 5,
			// uncertainty 0.5 and coverage factor 2, the interval is 4 to 6.
			double lowerValue = GetResultValue(result) + GetLowerResultMeasurementGuard(result, uncertainty);
			double upperValue = GetResultValue(result) + GetUpperResultMeasurementGuard(result, uncertainty);
			double rawValue = GetResultValue(result);

			// Non-finite bounds are only traced, not rejected, so the comparison still runs on
			// them.
			if (Double.IsNegativeInfinity(lowerValue) || Double.IsPositiveInfinity(lowerValue) || Double.IsNaN(lowerValue))
			{
				Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this, TmTraceSwitch.TestSwitch, TmTraceLevel.LevelWarning, "Computed Result Min Value {0} from {1} may not work properly", new object[] { lowerValue, result }), "Limit");
			}

			if (Double.IsNegativeInfinity(upperValue) || Double.IsPositiveInfinity(upperValue) || Double.IsNaN(upperValue))
			{
				Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this, TmTraceSwitch.TestSwitch, TmTraceLevel.LevelWarning, "Computed Result Max Value {0} from {1} may not work properly", new object[] { upperValue, result }), "Limit");
			}

			if (Double.IsNegativeInfinity(rawValue) || Double.IsPositiveInfinity(rawValue) || Double.IsNaN(rawValue))
			{
				Trace.WriteLineIf(TmTraceSwitch.TestSwitch.TraceVerbose, new TmTraceEntry(this, TmTraceSwitch.TestSwitch, TmTraceLevel.LevelWarning, "Computed Result Raw Value {0} from {1} may not work properly", new object[] { rawValue, result }), "Limit");
			}

			switch (singleSidedComparison)
			{
				case SingleSidedComparisonType.LessThan:
					// For example, with a limit of 5.5, an upper bound of 6 and a raw value of 5,
					// LessThan gives ProbablyPass. A raw value exactly equal to the limit falls
					// through to Fail.
					if (upperValue < spec)
						return Outcome.Pass;
					else if (upperValue >= spec && rawValue < spec)
						return Outcome.ProbablyPass;
					else if (lowerValue < spec && rawValue > spec)
						return Outcome.ProbablyFail;
					else
						return Outcome.Fail;

				case SingleSidedComparisonType.GreaterThan:
					if (lowerValue > spec)
						return Outcome.Pass;
					else if (upperValue > spec && rawValue > spec)
						return Outcome.ProbablyPass;
					else if (upperValue > spec && rawValue < spec)
						return Outcome.ProbablyFail;
					else
						return Outcome.Fail;

				case SingleSidedComparisonType.LessThanOrEqualTo:
					if (upperValue <= spec)
						return Outcome.Pass;
					else if (upperValue > spec && rawValue <= spec)
						return Outcome.ProbablyPass;
					else if (lowerValue <= spec && rawValue >= spec)
						return Outcome.ProbablyFail;
					else
						return Outcome.Fail;

				case SingleSidedComparisonType.GreaterThanOrEqualTo:
					if (lowerValue >= spec)
						return Outcome.Pass;
					else if (lowerValue <= spec && rawValue >= spec)
						return Outcome.ProbablyPass;
					else if (upperValue >= spec && rawValue < spec)
						return Outcome.ProbablyFail;
					else
						return Outcome.Fail;
			}

			// should never get here
			return Outcome.Indeterminate;
		}

		/// <summary>
		/// Initializes the properties of a given instance of a limit of this
		/// class type to prepare for release; used primarily when reset()
		/// is called, however can be called during the constructor process
		/// should the need arise.
		/// </summary>
		protected override void InitializeProperties()
		{
			// The fields are reset directly rather than through the setters, to avoid recomputing
			// the limit with partial state. m_isMin is reset together with the comparison type so
			// the two stay consistent.
			m_spec = 0.0;
			m_guardband = 0.0;
			m_result = 0.0;
			m_limit = 0.0;
			m_coverageFactor = 2.0;
			m_isMin = false;
			m_singleSidedComparison = SingleSidedComparisonType.LessThan;
			base.InitializeProperties();
		}
	}
}
