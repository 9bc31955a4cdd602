using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;

namespace Agilent.TMComponents.Limits
{
    /// <summary>
    /// A <see cref="TwoSidedGuardbandedLimit"/> <see cref="Limit"/> class that converts linear
    ///   results to Db and applies the limit in Db space. 
    /// </summary>
    [Description("Represents a linear result and the two-sided, guard-banded log limit to which the result is compared. ")]
    [Designer("Agilent.TMDeveloper.Design.TwoSidedLogGuardbandedLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    public class TwoSidedLogGuardbandedLimit : TwoSidedGuardbandedLimit
    {
        /// <summary>
        /// Create an instance.
        /// </summary>
        public TwoSidedLogGuardbandedLimit()
        {
            // Both constructors set the same defaults, so a component created with or without a
            // container converts the result the same way.
            ResultConversionType = ResultConversionType.VoltsToDbm;
            Impedance = 50.0;
        }

        /// <summary>
        /// Create an instance.
        /// </summary>
        public TwoSidedLogGuardbandedLimit(System.ComponentModel.IContainer container)
            : base(container)
        {
            ResultConversionType = ResultConversionType.VoltsToDbm;
            Impedance = 50.0;
        }

        #region Public Members

        /// <summary>
        /// Gets or sets the type of conversion to apply to the result.
        /// </summary>
        [Description("The result conversion type to which the result should be converted.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Conversion")]
        [DefaultValue(ResultConversionType.VoltsToDbm)]
		public ResultConversionType ResultConversionType { get; set; }

        /// <summary>
        /// Gets or sets the load value in ohms for dBm calculations.
        /// </summary>
        [Obsolete("The Load property is obsolete use the Impedance property.", false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(50.0)]
        [Description("Gets or sets the load used in the Volts to dBm conversion of the result.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public double Load
        {
            get
            {
                // Load is kept as an alias of Impedance, so old configurations still set the
                // impedance.
                return Impedance;
            }
            set
            {
                Impedance = value;
            }
        }

        /// <summary>
        /// Gets or sets the impedance value in ohms for dBm calculations.
        /// </summary>
        [DefaultValue(50.0)]
        [Description("Gets or sets the impedance used in the Volts to dBm conversion of the result.")]
        [Category("Conversion")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public double Impedance { get; set; }

        #endregion

        #region Protected Members

        /// <summary>
        /// Converts the result to the specified form by the <see cref="ResultConversionType"/> and impedence.
        /// </summary>
        protected override double GetResultValue(double result)
        {
            // The result is converted to dB before the comparison, so the specs and guardbands are
            // read in dB or dBm.
            switch (ResultConversionType)
            {
                case ResultConversionType.VoltsToDbm:
                    return TmMath.ConvertVoltsToDbm(result, Impedance);
                case ResultConversionType.WattsToDbm:
                    return TmMath.ConvertWattsToDbm(result);
                case ResultConversionType.VoltsRatioToDb:
                    return TmMath.ConvertVoltsRatioToDb(result);
                case ResultConversionType.WattsRatioToDb:
                    return TmMath.ConvertWattsRatioToDb(result);
                default:
                    // The default case omits the impedance argument, so it does not use the
                    // configured Impedance.
                    return TmMath.ConvertVoltsToDbm(result);
            }
        }

        /// <summary>
        /// Converts the uncertainty to the specified form by the <see cref="ResultConversionType"/> and impedence.
        /// </summary>
        protected override double GetLowerResultMeasurementGuard(double result, double uncertainty)
        {
            double lower, upper;
            switch (ResultConversionType)
            {
                case ResultConversionType.VoltsToDbm:
                case ResultConversionType.VoltsRatioToDb:
                    // The expanded uncertainty is passed as a fraction of the result. For example,
                    // an uncertainty of 0.01, a coverage factor of 2 and a result of 1 give a
                    // ratio of 0.02. A zero result makes this division non-finite.
                    TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return lower;
                case ResultConversionType.WattsToDbm:
                case ResultConversionType.WattsRatioToDb:
                    TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return lower;
                default:
                    TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return lower;
            }

        }

        /// <summary>
        /// Converts the uncertainty to the specified form by the <see cref="ResultConversionType"/> and impedence.
        /// </summary>
        protected override double GetUpperResultMeasurementGuard(double result, double uncertainty)
        {
            double lower, upper;
            switch (ResultConversionType)
            {
                case ResultConversionType.VoltsToDbm:
                case ResultConversionType.VoltsRatioToDb:
                    TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return upper;
                case ResultConversionType.WattsToDbm:
                case ResultConversionType.WattsRatioToDb:
                    TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return upper;
                default:
                    TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(uncertainty * m_coverageFactor / result,
                        out upper, out lower);
                    return upper;
            }
        }

        /// <summary>
        /// Publish the results those limits and result that involve uncertainty.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="uncertainty">The uncertainty.</param>
        /// <param name="measuredUncertainty">The measured uncertainty.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom.</param>
        /// <param name="allAttribute">The array of attributes to apply to all values</param>
        protected override void PublishUncertainty(double result, double uncertainty, double measuredUncertainty, double degreesOfFreedom, Attribute[] allAttribute)
        {
            // The published "Result" is the converted value, not the linear measurement.
            ResultsService.AddValue(this, "Result", GetResultValue(result), Decorations.Units,
                Decorations.Format);
            if (ApplyUncertainty)
            {
                // The coverage factor, degrees of freedom and impedance are attached to every
                // uncertainty value, so that the values can be reproduced.
                var attributes = new Attribute[3];
                attributes[0] = new NameValuePairAttribute("CoverageFactor", CoverageFactor.ToString());
                attributes[1] = new NameValuePairAttribute("DegreesOfFreedom", degreesOfFreedom.ToString());
                attributes[2] = new NameValuePairAttribute("Load", Impedance.ToString());

                // The "Used" values come from the configured uncertainty that drives the
                // comparison, and the "Measured" values come from the Estimate.
                ResultsService.AddValue(this, "UsedExpandedUpperUncertainty",
                    GetUpperResultMeasurementGuard(result, uncertainty), attributes);
                ResultsService.AddValue(this, "UsedExpandedLowerUncertainty",
                    GetLowerResultMeasurementGuard(result, uncertainty),
                    attributes);
                ResultsService.AddValue(this, "ExpandedUpperMeasuredUncertainty",
                    GetUpperResultMeasurementGuard(result, measuredUncertainty), attributes);
                ResultsService.AddValue(this, "ExpandedLowerMeasuredUncertainty",
                    GetLowerResultMeasurementGuard(result, measuredUncertainty), attributes);
            }
        }
        #endregion
    }
}
