using System;
using System.ComponentModel;
using System.Collections;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Limits
{
	/// <summary>
	/// GuardbandedLimits are a base class for Limits that can explicitly
	/// maintain "guardband" information.  Essentially, an expected result
	/// can be decreased or increased and measurement uncertainty values
	/// can be used in making the comparison between the result and the limit
	/// value.
	/// </summary>
	[Explorable(false)]
	public class GuardbandedLimit : Limit
	{
		///<summary>Initial table mapping 95% CL CoverageFactors to Degrees of Freedom is empty.</summary>
		private static ArrayList m_cfTable = null;

		protected double m_uncertainty;
		protected double m_coverageFactor = 2.0;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GuardbandedLimit()
			: base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The container that hosts this component.</param>
		public GuardbandedLimit(IContainer container)
			: base(container)
		{
		}

		/// <summary>
		/// Overridden to perform no action.  This method is used to perform the check(s) 
		/// that occur when the owner element's Check() method is called.
		/// </summary>
		protected override void UserCheck()
		{
		}

		/// <summary>
		/// Overridden to perform no action.  This method is used to publish results that occur
		/// when the owner element's PublishResults() method is called.  PublishResults() is 
		/// called after Check().
		/// </summary>
		protected override void UserPublishResults()
		{
		}

		[Category("Guardband"),
		Description("Indicates if guardbanding is applied during comparison.  This property is set through a policy.")]
		public virtual bool ApplyGuardband
		{
			get { return (bool)GetPolicy("GuardbandedLimit.ApplyGuardband", true); }
		}

		[Category("Guardband"),
		Description("Indicates if measurement uncertainty is applied during comparison. This property is set through a policy.")]
		public bool ApplyUncertainty
		{
			get { return (bool)GetPolicy("GuardbandedLimit.ApplyUncertainty", true); }
		}

		[Category("Guardband"),
		Description("Indicates the source of the uncertainty, either explicit or intrinsic.  This property is set through a policy.")]
		public UncertaintySource UncertaintySource
		{
			get { return (UncertaintySource)GetPolicy("GuardbandedLimit.UncertaintySource", UncertaintySource.Intrinsic); }

		}

		/// <summary>
		/// Used in calculating the result bounds (e.g. ResultMaxValue, ResultMinValue).
		/// Must be non-negative.
		/// </summary>
		[Category("Guardband"),
		  Description("A value representing standard uncertainty used in the determination of the guardband."),
		  DefaultValue(0)]
		public double Uncertainty
		{
			get { return m_uncertainty; }
			set { m_uncertainty = value; }
		}

		/// <summary>
		/// Used in calculating the result bounds (e.g. ResultMaxValue, ResultMinValue).
		/// Must be greater than zero.
		/// </summary>
		[Category("Guardband"),
		  Description("The multiplier applied to the standard uncertainty to determine the expanded uncertainty."),
		  DefaultValue(2.0)]
		public double CoverageFactor
		{
			get { return m_coverageFactor; }
			set { m_coverageFactor = value; }
		}

		/// <summary>The Nominal value</summary>
		[DefaultValue(0.0),
		  Description("The expected value of the result.")]
		public double NominalValue { get; set; }
		/// <summary>
		/// Overridden to check the result.
		///
		/// This method is used to perform the check(s) that occurs when the model element's
		/// Check() method is called.
		///
		/// This method is not intended to be called by any entity other than the model element
		/// instance (the sequence element instance for this sequence element instance).
		///
		/// Note, if overridden, this method will be called twice.  Once from the test system
		/// context and once from the model element context.  If the user overrides this method,
		/// this member must be called from the overridden method.
		/// </summary>
		/// <returns>An integer value that indicates the result of the component/control check.
		/// See Outcome Class for values.</returns>
		public override Outcome Check()
		{
			//  get the measurement estimate if passed
			Estimate measEstimate = m_result as Estimate;
			// A result that is not an Estimate is promoted to a double here, so later comparisons
			// see a number rather than the raw object. An Estimate is left in place so that
			// UserPublishResults can still read its value, uncertainty and degrees of freedom.
			if (null == measEstimate)
				//  If not, attempt to use the normal process.
				m_result = PromoteToDouble(m_result);
			else
				if (UncertaintySource == UncertaintySource.Explicit)
				//  Just use the new uncertainty value.
				m_uncertainty = measEstimate.Uncertainty;

			// The base check is called last so that the promoted result and any replaced
			// uncertainty are already in place when the comparison runs.
			return base.Check();
		}

		/// <summary>Computes the 95% confidence coverage factor for the specified Degrees of Freedom.</summary>
		/// <param name="confidence">Must be 95% </param>
		/// <param name="degreesOfFreedom">The degrees of freedom of the uncertainty.</param>
		/// <returns>The coverage factor.</returns>
		public static double ComputeCoverageFactor(double confidence, double degreesOfFreedom)
		{
			// Zero degrees of freedom is treated as the large-sample case and returns 1.96
			// directly, without going through the table.
			if (confidence == 95.0 && degreesOfFreedom == 0.0)
				return 1.96;
			if (confidence == 95.0)
			{
				// The table is built once, on first use, and then shared by every instance because
				// the field is static.
				if (m_cfTable == null)
				{
					m_cfTable = new ArrayList();
					m_cfTable.Add(new xyPair(1.0, 12.71));
					m_cfTable.Add(new xyPair(2.0, 4.303));
					m_cfTable.Add(new xyPair(3.0, 3.182));
					m_cfTable.Add(new xyPair(4.0, 2.776));
					m_cfTable.Add(new xyPair(5.0, 2.571));
					m_cfTable.Add(new xyPair(6.0, 2.447));
					m_cfTable.Add(new xyPair(7.0, 2.364));
					m_cfTable.Add(new xyPair(8.0, 2.306));
					m_cfTable.Add(new xyPair(9.0, 2.262));
					m_cfTable.Add(new xyPair(10.0, 2.228));
					m_cfTable.Add(new xyPair(11.0, 2.201));
					m_cfTable.Add(new xyPair(12.0, 2.179));
					m_cfTable.Add(new xyPair(13.0, 2.160));
					m_cfTable.Add(new xyPair(14.0, 2.145));
					m_cfTable.Add(new xyPair(15.0, 2.131));
					m_cfTable.Add(new xyPair(16.0, 2.12));
					m_cfTable.Add(new xyPair(17.0, 2.11));
					m_cfTable.Add(new xyPair(18.0, 2.101));
					m_cfTable.Add(new xyPair(19.0, 2.093));
					m_cfTable.Add(new xyPair(20.0, 2.086));
					m_cfTable.Add(new xyPair(21.0, 2.08));
					m_cfTable.Add(new xyPair(22.0, 2.074));
					m_cfTable.Add(new xyPair(23.0, 2.069));
					m_cfTable.Add(new xyPair(24.0, 2.064));
					m_cfTable.Add(new xyPair(25.0, 2.060));
					m_cfTable.Add(new xyPair(26.0, 2.056));
					m_cfTable.Add(new xyPair(27.0, 2.052));
					m_cfTable.Add(new xyPair(28.0, 2.048));
					m_cfTable.Add(new xyPair(29.0, 2.045));
					m_cfTable.Add(new xyPair(30.0, 2.042));
					// Above 30 the table is sparse, so factors in between come from linear
					// interpolation. For example, 35 degrees of freedom gives 2.042 + (2.021 -
					// 2.042) * 5 / 10 = 2.0315.
					m_cfTable.Add(new xyPair(40.0, 2.021));
					m_cfTable.Add(new xyPair(50.0, 2.009));
					m_cfTable.Add(new xyPair(60.0, 2.0));
					m_cfTable.Add(new xyPair(80.0, 1.99));
					m_cfTable.Add(new xyPair(100.0, 1.984));
					m_cfTable.Add(new xyPair(1000.0, 1.962));
				}
				// Degrees of freedom above 1000 are extrapolated along the line from 100 to 1000.
				// Values below 1 are extrapolated along the line from 1 to 2.
				return LookUpResult(m_cfTable, degreesOfFreedom);
			}
			else
				throw new ArgumentException(string.Format(Resources.InvalidCoverageFactor), "CoverageFactor");
		}

		/// <summary>An (x,y) value pair of the coverage factor table.</summary>
		private class xyPair
		{
			readonly private double m_y;

			public xyPair(){}

			public xyPair(double x, double y)
			{
				this.x = x;
				m_y = y;
			}

			public double x { get; set; }

			public double y {
				get { return m_y; }
				set { value = m_y; }
			}
		}

		/// <summary>Returns the value of a dependent variable (y) based on the given value of
		/// an independent variable (x).  Lineraly interpolates the value for (x) along
		/// a monotonically non-decreasing ArrayList of (x,y) value pairs.</summary>
		/// <param name="arrayList">Monotonically non-decreasing ArrayList of (x,y)
		/// value pairs.</param>
		/// <param name="cond">The independent value x, for which the corresponding y value
		/// is desired</param>
		/// <returns>The resulting linearly interpolated dependent value, y.</returns>
		private static double LookUpResult(ArrayList arrayList, double cond)
		{
			int i;
			// The list needs at least two entries, because both the first and second pairs are
			// read before any check on its size.
			double xlower = ((xyPair)arrayList[0]).x;
			double xhigher = ((xyPair)arrayList[1]).x;

			if (xlower == cond)
				return ((xyPair)arrayList[0]).y;
			else if (xhigher == cond)
				return ((xyPair)arrayList[1]).y;

			i = 1;
			// The walk stops at the last pair, so any value beyond the final x is extrapolated
			// from the last two pairs. The walk also stops if an x value is zero or negative.
			while (cond > xhigher && i < arrayList.Count - 1 && xhigher > 0.0)
			{
				i++;
				xlower = xhigher;
				xhigher = ((xyPair)arrayList[i]).x;

				if (xhigher == cond)
					return ((xyPair)arrayList[i]).y;
			}

			double ylower = ((xyPair)arrayList[i - 1]).y;
			double yhigher = ((xyPair)arrayList[i]).y;

			// Two pairs with the same x would make this a division by zero, so x values must be
			// strictly increasing wherever interpolation can land.
			double slope = (yhigher - ylower) / (xhigher - xlower);
			double yResult = slope * (cond - xlower) + ylower;
			return yResult;
		}


		/// <summary>
		/// Retrieves the resultant value.
		/// </summary>
		/// <param name="result">The result before the resulting value is determined.</param>
		/// <returns>The resulting value.</returns>
		virtual protected double GetResultValue(double result)
		{
			return result;
		}

		/// <summary>
		/// The lower boundary of the measurement interval.
		/// </summary>
		/// <remarks>This value should always be negative.</remarks>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The measurement uncertainty.  Typically, this is the intrinsic TPC Limit uncertainty.</param>
		/// <returns>A value representing the lower boundary of the measurement uncertainty interval.</returns>
		virtual protected double GetLowerResultMeasurementGuard(double result, double uncertainty)
		{
			// The guard is symmetric and does not depend on result. A derived class can override
			// it to give a result-dependent or asymmetric interval.
			return -(uncertainty * m_coverageFactor);
		}

		/// <summary>
		/// The upper boundary of the measurement interval.
		/// </summary>
		/// <remarks>This value should always be positive.</remarks>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The measurement uncertainty.  Typically, this is the intrinsic TPC Limit uncertainty.</param>
		/// <returns>A value representing the upper boundary of the measurement uncertainty interval.</returns>
		virtual protected double GetUpperResultMeasurementGuard(double result, double uncertainty)
		{
			return (uncertainty * m_coverageFactor);
		}

		/// <summary>
		/// Published results from the initial comparison of a result and a measurement uncertainty.
		/// </summary>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The measurement uncertainty.  Typically, this is the intrinsic TPC Limit uncertainty.</param>
		/// <param name="measuredUncertainty">The uncertainty measured through an explicit estimate.</param>
		/// <param name="degreesOfFreedom">The uncertainty DOF.</param>
		/// <param name="allAttribute">All attribute already published..</param>
		virtual protected void PublishUncertainty(double result, double uncertainty, double measuredUncertainty, double degreesOfFreedom, Attribute[] allAttribute)
		{
			// The published Result goes through GetResultValue, so derived classes publish the
			// converted value rather than the raw reading.
			ResultsService.AddValue(this, "Result", GetResultValue(result), Decorations.Units, Decorations.Format);

			if (ApplyUncertainty)
			{
				// Both attributes are attached to each uncertainty value so that the published
				// value can be traced back to how it was expanded.
				NameValuePairAttribute cfa = new NameValuePairAttribute("CoverageFactor", CoverageFactor.ToString());
				NameValuePairAttribute dof = new NameValuePairAttribute("DegreesOfFreedom", degreesOfFreedom.ToString());
				Attribute[] moreAttribute = { cfa, dof };

				// UsedExpandedUncertainty uses the configured uncertainty, which is the one used
				// in the comparison. ExpandedMeasuredUncertainty uses the Estimate's own
				// uncertainty, which is NaN when no Estimate was supplied.
				ResultsService.AddValue(this, "UsedExpandedUncertainty", GetUpperResultMeasurementGuard(result, uncertainty), moreAttribute);
				ResultsService.AddValue(this, "ExpandedMeasuredUncertainty", GetUpperResultMeasurementGuard(result, measuredUncertainty), moreAttribute);
			}
		}
	}
}
