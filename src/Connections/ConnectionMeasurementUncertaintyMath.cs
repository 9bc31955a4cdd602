using System;

using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMComponents.Standard;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Uses data in an RF Connection to determine insertion loss and return loss values for the Connection (An
    /// N-Port RF Connection) 
    /// </summary>
    public class ConnectionMeasurementUncertaintyMath
    {


        /// <summary>
        /// Calculates the RF Connection Insertion Loss value.  Takes the transmission coefficients from each connection, converts them to dB values,
        /// and sums the dB values to calculate the value returned
        /// </summary>
        /// <param name="rfConnectionAssets">A set of N-Port RF Connections, expected to be serially connected</param>
        /// <param name="frequency">Frequency of measurement</param>
        /// <returns>The insertion loss from the RF Connection Assets in dB</returns>
        public static Estimate CalculateRfConnectionInsertionLoss(IRfConnectionAsset[] rfConnectionAssets, double frequency, UnderlyingUncertaintyModelTypes underlyingUncertainty)
        {
            // A null array is rejected but an empty one is not; with no assets the loop leaves the
            // coefficient at 1.0 with zero variance.
            if (rfConnectionAssets == null)
            {
                throw new RequiredAssetDataNotPresentException("There were no asset descriptors identified with this component.");
            }
            if (rfConnectionAssets.Length == 1)
            {
                // A single connection returns its transmission coefficient with NaN uncertainty
                // and NaN degrees of freedom, so no uncertainty is propagated.
                return new Estimate(TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[0].GetInsertionLoss(frequency)), Double.NaN, Double.NaN);
            }

            // The coefficients multiply because linear transmission through cascaded stages is the
            // product of the stages, the same as summing their dB losses.
            double coeffVal = 1.0;
            double coeffVariance = 0.0;
            // The mismatch term of one junction at a time; each junction's term is taken on its own
            // and added in quadrature below.
            double reflCoeffProductVariance = 1.0;

                Estimate insertionLoss;
                double reflCoeffUnc = 0.0;
                foreach (IRfConnectionAsset path in rfConnectionAssets)
                {
                    // Each stage's linear transmission coefficient multiplies into the total; for
                    // example 0.9 × 0.8 gives 0.72.
                    coeffVal *= TmMath.ConvertInsertionLossDbToTransmissionCoefficient(path.GetInsertionLoss(frequency));
                    insertionLoss = path.GetInsertionLoss_Std(frequency);
                    // Relative uncertainties are added in quadrature; a stage reporting value 0
                    // divides by zero and gives Infinity or NaN.
                    double relCoeffUncertainty = insertionLoss.Uncertainty / insertionLoss.Value;
                    coeffVariance = coeffVariance + Math.Pow(relCoeffUncertainty, 2);
                }

                double gammaL1, gammaL2;
                double dbValDouble = 0.0;
                double unitNum = 1.0; //Unit number for the reflecion coefficient product
                switch (underlyingUncertainty)
                {
                    // ML1 is unknown, equalProb bounding case
                    case UnderlyingUncertaintyModelTypes.EqualProbability:
                        // Loops over the Length - 1 junctions between neighbouring assets, pairing
                        // one asset's output port with the next one's input port.
                        for (int i = 0; i < rfConnectionAssets.Length - 1; i++)
                        {
                            gammaL1 = TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency));
                            gammaL2 = TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i + 1].GetReturnLoss(IRfConnectionPortType.InputPort, frequency));
                            // Under the equal-probability model each junction adds |Γ1|·|Γ2|/√2;
                            // for example 0.1 × 0.1 / 1.414 ≈ 0.00707.
                            reflCoeffProductVariance = (Math.Abs(gammaL1) * Math.Abs(gammaL2) / Math.Sqrt(2));
                            // unitNum is 1, so this division leaves the value unchanged.
                            dbValDouble = reflCoeffProductVariance / unitNum;
                            reflCoeffUnc = reflCoeffUnc + Math.Pow(dbValDouble, 2);
                        }
                        break;

                    // ML1 unknown except for probability distritubion, uses equation 6.16.  
                    case UnderlyingUncertaintyModelTypes.KnownProbability:
                        for (int i = 0; i < rfConnectionAssets.Length - 1; i++)
                        {
                            gammaL1 = TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency));
                            gammaL2 = TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i + 1].GetReturnLoss(IRfConnectionPortType.InputPort, frequency));
                            // The known-probability model scales each junction by √2 instead; for
                            // example √2 × 0.1 × 0.1 ≈ 0.01414.
                            reflCoeffProductVariance = (Math.Sqrt(2) * Math.Abs(gammaL1) * Math.Abs(gammaL2));
                            dbValDouble = reflCoeffProductVariance / unitNum;
                            reflCoeffUnc = reflCoeffUnc + Math.Pow(dbValDouble, 2);
                        }
                        break;
                    default:
                        // Any other enum value throws a plain Exception instead of falling back to
                        // a default model.
                        throw new Exception("The defined underlying uncertainty enumeration, " + underlyingUncertainty + ", does not have the measurement uncertainty calculation defined.");
                }
                // Combines the relative terms in quadrature and scales back to an absolute value;
                // for example with coeffVal 0.72 and a total of 0.0004, 0.72 × 0.02 = 0.0144.
                double uncertaintyVal = coeffVal * Math.Sqrt(coeffVariance + reflCoeffUnc);

            // Infinite degrees of freedom are reported for the cascaded estimate.
            return new Estimate(coeffVal, uncertaintyVal, Double.PositiveInfinity);
        }


        /// <summary>
        /// Calculates the RF Connection Return Loss value based on the return loss of each connection.  The algorithm determines an effective S-parameter
        /// combination based on combining all the connections into a final combined connection.
        /// </summary>
        /// <param name="rfConnectionAssets">A set of N-Port RF Connections, expected to be serially connected</param>
        /// <param name="port">Port to calculate return loss from, used to determine which port to used for input or output reflection coefficient</param>
        /// <param name="frequency">Frequency of measurement</param>
        /// <returns>The return loss from the RF Connection Assets in dB</returns>
        public static double CalculateRfConnectionReturnLoss(IRfConnectionAsset[] rfConnectionAssets, IRfConnectionPortType port, double frequency)
        {
            if (rfConnectionAssets == null)
            {
                throw new RequiredAssetDataNotPresentException("There were no asset descriptors identified with this component.");
            }
            if (rfConnectionAssets.Length == 1)
            {
                // A single asset returns its stored return loss directly for the requested port,
                // with no conversion.
                return rfConnectionAssets[0].GetReturnLoss(port, frequency);
            }
            // The same insertion-loss coefficient is used for both S12 and S21, so each stage is
            // treated as reciprocal.
            RfConnectionElement cascadedElement = new RfConnectionElement(
                TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[0].GetReturnLoss(IRfConnectionPortType.InputPort, frequency)),
                TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[0].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency)),
                TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[0].GetInsertionLoss(frequency)),
                TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[0].GetInsertionLoss(frequency)));
            // Stages are combined in array order, so the array order must match the physical chain
            // from input to output.
            for (int i = 1; i < rfConnectionAssets.Length; i++)
            {
                cascadedElement.CombineElement(new RfConnectionElement(
                    TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.InputPort, frequency)),
                    TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency)),
                    TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[i].GetInsertionLoss(frequency)),
                    TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[i].GetInsertionLoss(frequency))));
            }
            // Any port other than InputPort reads the output-side reflection S22.
            if (port != IRfConnectionPortType.InputPort)
            {
                return TmMath.ConvertReflectionCoefficientToReturnLossDb(cascadedElement.S22);
            }
            return TmMath.ConvertReflectionCoefficientToReturnLossDb(cascadedElement.S11);
        }

        /// <summary>
        /// Computes the new return loss introduced by a termination to an RF connection
        /// </summary>
        /// <param name="rfTerminationAssets">The asset definition for this termination</param>
        /// <param name="rfConnectionAssets">All the RF Connection Assets that are to be combined, ordered in the direction of
        /// input --> tuner (this)-->termination --> RF connection0 --> ... RF connection n </param>
        /// <param name="frequency">Frequency of measurement</param>
        /// <param name="avgPower">Average power over the measurement period, usually in the test setup analyzer</param>
        /// <param name="peakPower">Peak power over the mesaurement period, usually in the test setup source</param>
        /// <returns>The return loss offset given the frequency and termination power requirements and the RF Connection that is attached
        /// to the termination</returns>
        public static double CalculateRfTerminatorReturnLoss(IRfTerminationAsset rfTerminationAssets, IRfConnectionAsset[] rfConnectionAssets, double frequency, double avgPower, double peakPower)
        { 
            if (rfTerminationAssets == null)
            {
                throw new RequiredAssetDataNotPresentException("There were no asset descriptors identified with this component.");
            }
            double swr = rfTerminationAssets.GetSWR(frequency, avgPower, peakPower);
            // Converts SWR to reflection magnitude; for example SWR 1.5 gives 0.5/2.5 = 0.2.
            double gammaL = (swr-1)/(swr+1);
            // With no connections the result is the termination's own return loss. A null array
            // throws here because only the termination is null-checked.
            if (rfConnectionAssets.Length == 0)
            {
                return TmMath.ConvertReflectionCoefficientToReturnLossDb(gammaL);
            }
            RfConnectionElement cascadedElement = new RfConnectionElement(
               TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[0].GetReturnLoss(IRfConnectionPortType.InputPort, frequency)),
               TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[0].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency)),
               TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[0].GetInsertionLoss(frequency)),
               TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[0].GetInsertionLoss(frequency)));
            if (rfConnectionAssets.Length > 1)
            {
                for (int i = 1; i < rfConnectionAssets.Length; i++)
                {
                    cascadedElement.CombineElement(new RfConnectionElement(
                        TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.InputPort, frequency)),
                        TmMath.ConvertReturnLossDbToReflectionCoefficient(rfConnectionAssets[i].GetReturnLoss(IRfConnectionPortType.OutputPort, frequency)),
                        TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[i].GetInsertionLoss(frequency)),
                        TmMath.ConvertInsertionLossDbToTransmissionCoefficient(rfConnectionAssets[i].GetInsertionLoss(frequency))));
                }
            }
            
            // Input reflection of the cascade loaded by the termination: S11 + S12·S21·ΓL / (1 −
            // S22·ΓL), computed with real magnitudes only, so phase is ignored.
            double resultantReflectionPhasor = cascadedElement.S11 + cascadedElement.S12 * gammaL * cascadedElement.S21 / (1 - cascadedElement.S22 * gammaL);
            return TmMath.ConvertReflectionCoefficientToReturnLossDb(resultantReflectionPhasor);
        }
    }
}
