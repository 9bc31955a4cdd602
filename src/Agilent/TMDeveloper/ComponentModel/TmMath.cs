using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Conversions between linear and logarithmic measurement quantities. Losses are positive dB.
    /// </summary>
    public static class TmMath
    {
        /// <summary>
        /// The impedance that volts are taken across when none is given, in ohms.
        /// </summary>
        private const double DefaultImpedance = 50.0;

        public static double ConvertInsertionLossDbToTransmissionCoefficient(double insertionLossDb)
        {
            return Math.Pow(10.0, -insertionLossDb / 20.0);
        }

        public static double ConvertReturnLossDbToReflectionCoefficient(double returnLossDb)
        {
            return Math.Pow(10.0, -returnLossDb / 20.0);
        }

        public static double ConvertReflectionCoefficientToReturnLossDb(double reflectionCoefficient)
        {
            return -20.0 * Math.Log10(reflectionCoefficient);
        }

        /// <summary>
        /// Converts RMS volts across 50 ohms to dBm.
        /// </summary>
        public static double ConvertVoltsToDbm(double volts)
        {
            return ConvertVoltsToDbm(volts, DefaultImpedance);
        }

        /// <summary>
        /// Converts RMS volts across the impedance to dBm.
        /// </summary>
        public static double ConvertVoltsToDbm(double volts, double impedance)
        {
            return ConvertWattsToDbm(volts * volts / impedance);
        }

        public static double ConvertWattsToDbm(double watts)
        {
            return 10.0 * Math.Log10(watts) + 30.0;
        }

        public static double ConvertVoltsRatioToDb(double ratio)
        {
            return 20.0 * Math.Log10(ratio);
        }

        public static double ConvertWattsRatioToDb(double ratio)
        {
            return 10.0 * Math.Log10(ratio);
        }

        /// <summary>
        /// Converts a relative voltage uncertainty to the dB offsets above and below the value.
        /// </summary>
        public static void ConvertVoltsUncertaintyRatioToDbUncertainties(double ratio, out double positiveDb, out double negativeDb)
        {
            ConvertUncertaintyRatio(20.0, ratio, out positiveDb, out negativeDb);
        }

        /// <summary>
        /// Converts a relative power uncertainty to the dB offsets above and below the value.
        /// </summary>
        public static void ConvertWattsUncertaintyRatioToDbUncertainties(double ratio, out double positiveDb, out double negativeDb)
        {
            ConvertUncertaintyRatio(10.0, ratio, out positiveDb, out negativeDb);
        }

        private static void ConvertUncertaintyRatio(double factor, double ratio, out double positiveDb, out double negativeDb)
        {
            positiveDb = factor * Math.Log10(1.0 + ratio);
            negativeDb = factor * Math.Log10(1.0 - ratio);
        }
    }
}
