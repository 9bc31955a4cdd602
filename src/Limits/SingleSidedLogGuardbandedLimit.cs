using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMComponents.Limits
{
	/// <summary>
	/// Represents a linear result and the single-sided, guard-banded log limit to which the result is compared.
	/// </summary>
	[Description("Represents a linear result and the single-sided, guard-banded log limit to which the result is compared. ")]
	[Designer("Agilent.TMDeveloper.Design.SingleSidedLogGuardbandedLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
		typeof(IDesigner))]
	public class SingleSidedLogGuardbandedLimit : SingleSidedGuardbandedLimit
	{
		private ResultConversionType m_resultConversionType;
		/// <summary>
		/// The impedance defaults to 50 and is used only by the VoltsToDbm conversion.
		/// </summary>
		private double m_impedance = 50.0;

        /// <summary>
		/// Constructor.
		/// </summary>
		public SingleSidedLogGuardbandedLimit()
			: base()
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The container that hosts this component.</param>
		public SingleSidedLogGuardbandedLimit(IContainer container)
			: base(container)
		{ }

		/// <summary>
		/// Gets or sets a value indicating the result conversion type to which the result 
		/// should be converted.
		/// </summary>
		[Category("Conversion"),
		DefaultValue(ResultConversionType.VoltsToDbm),
		Description("The result conversion type to which the result should be converted."),
		RefreshProperties(RefreshProperties.All)]
		public ResultConversionType ResultConversionType
		{
			get { return m_resultConversionType; }
			set { m_resultConversionType = value; }
		}

		/// <summary>
		/// Gets or sets the load used in the Volts to dBm conversion of the result.
		/// </summary>
		[Obsolete("The Load property is obsolete use the Impedance property.")]
		[DefaultValue(50.0),
		Browsable(false),
		Description("Gets or sets the load used in the Volts to dBm conversion of the result."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.Repaint)]
		public double Load
		{
			// Load forwards to Impedance, so both names share one stored value. It is hidden from
			// serialization so that only Impedance is saved.
			get { return Impedance; }
			set { Impedance = value; }
		}

		/// <summary>
		/// Gets or sets the impedance used in the Volts to dBm conversion of the result.
		/// </summary>
		[Category("Conversion"),
		DefaultValue(50.0),
		Description("Gets or sets the impedance used in the Volts to dBm conversion of the result."),
		RefreshProperties(RefreshProperties.Repaint)]
		public double Impedance
		{
			get { return m_impedance; }
			set { m_impedance = value; }
		}

		/// <summary>
		/// Retrieves the resultant value.
		/// </summary>
		/// <param name="result">The result before the resulting value is determined.</param>
		/// <returns>The converted value.</returns>
		protected override double GetResultValue(double result)
		{
			switch (ResultConversionType)
			{
				case ResultConversionType.VoltsToDbm:
					return TmMath.ConvertVoltsToDbm(result, m_impedance);
				case ResultConversionType.WattsToDbm:
					return TmMath.ConvertWattsToDbm(result);
				case ResultConversionType.VoltsRatioToDb:
					return TmMath.ConvertVoltsRatioToDb(result);
				case ResultConversionType.WattsRatioToDb:
					return TmMath.ConvertWattsRatioToDb(result);
				default:
					// For an unlisted conversion type, the default case uses the overload without
					// an impedance, not m_impedance.
					return TmMath.ConvertVoltsToDbm(result);
			}
		}

		/// <summary>
		/// The lower boundary of the measurement interval.
		/// </summary>
		/// <remarks>This value should always be negative.</remarks>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The intrinsic TPC limit uncertainty.</param>
		/// <returns>A value representing the lower boundary of the measurement uncertainty
		/// interval in dB.</returns>
		protected override double GetLowerResultMeasurementGuard(double result, double uncertainty)
		{
			double negVal, posVal;
			switch (ResultConversionType)
			{
				case ResultConversionType.VoltsToDbm:
				case ResultConversionType.VoltsRatioToDb:
					// The expanded uncertainty is turned into a ratio of the linear result before
					// conversion. For example, 0.1 V of uncertainty times coverage factor 2 on a 1
					// V result gives a ratio of 0.2. A result of zero makes this ratio infinite or
					// NaN.
					TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					// Only the negative dB offset is used here. In dB the interval is asymmetric,
					// so the lower and upper guards differ for the same ratio.
					return negVal;
				case ResultConversionType.WattsToDbm:
				case ResultConversionType.WattsRatioToDb:
					TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return negVal;
				default:
					TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return negVal;
			}
		}

		/// <summary>
		/// The upper boundary of the measurement interval.
		/// </summary>
		/// <remarks>This value should always be positive.</remarks>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The intrinsic TPC limit uncertany.</param>
		/// <returns>A value representing the upper boundary of the measurement uncertainty
		/// intervals in Db.</returns>
		protected override double GetUpperResultMeasurementGuard(double result, double uncertainty)
		{
			double negVal, posVal;
			switch (ResultConversionType)
			{
				case ResultConversionType.VoltsToDbm:
					// Volts-based types use the voltage ratio conversion and watts-based types use
					// the power ratio conversion. This matches the pairing in the lower guard.
					TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return posVal;
				case ResultConversionType.WattsToDbm:
					TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return posVal;
				case ResultConversionType.VoltsRatioToDb:
					TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return posVal;
				case ResultConversionType.WattsRatioToDb:
					TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return posVal;
				default:
					TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result, out posVal, out negVal);
					return posVal;
			}
		}

		/// <summary>
		/// Publishes results from the initial comparison of a result and a measurement uncertainty.
		/// </summary>
		/// <param name="result">The measured value.</param>
		/// <param name="uncertainty">The intrinsic TPC limit uncertainty.</param>
		/// <param name="measuredUncertainty">The measured uncertainty.</param>
		/// <param name="degreesOfFreedom">The degrees of freedom for the uncertainty.</param>
		/// <param name="allAttribute">All attribute published.</param>
		protected override void PublishUncertainty(double result, double uncertainty,
												   double measuredUncertainty, double degreesOfFreedom, Attribute[] allAttribute)
		{
			ResultsService.AddValue(this, "Result", GetResultValue(result), Decorations.Units, Decorations.Format);

			if (ApplyUncertainty)
			{
				NameValuePairAttribute cfa = new NameValuePairAttribute("CoverageFactor", CoverageFactor.ToString());
				NameValuePairAttribute dof = new NameValuePairAttribute("DegreesOfFreedom", degreesOfFreedom.ToString());
				// The impedance is published under the name Load.
				NameValuePairAttribute ld = new NameValuePairAttribute("Load", m_impedance.ToString());
				Attribute[] moreAttribute = { cfa, dof, ld };

				// Both the upper and lower guards are published because the dB interval is
				// asymmetric, unlike the single value published by the base class.
				ResultsService.AddValue(this, "UsedExpandedUpperUncertainty", GetUpperResultMeasurementGuard(result, uncertainty), moreAttribute);
				ResultsService.AddValue(this, "UsedExpandedLowerUncertainty", GetLowerResultMeasurementGuard(result, uncertainty), moreAttribute);
				ResultsService.AddValue(this, "ExpandedUpperMeasuredUncertainty", GetUpperResultMeasurementGuard(result, measuredUncertainty), moreAttribute);
				ResultsService.AddValue(this, "ExpandedLowerMeasuredUncertainty", GetLowerResultMeasurementGuard(result, measuredUncertainty), moreAttribute);
			}
		}
	}
}
