// Stand-in for the runtime's measurement estimate types (Agilent.TMFramework.ComponentModel),
// which are not available here.
namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// A measured value with its standard uncertainty and the degrees of freedom of that uncertainty.
    /// </summary>
    public class Estimate
    {
        public Estimate(double value, double uncertainty, double degreesOfFreedom)
        {
            Value = value;
            Uncertainty = uncertainty;
            DegreesOfFreedom = degreesOfFreedom;
        }

        public double Value { get; private set; }

        public double Uncertainty { get; private set; }

        public double DegreesOfFreedom { get; private set; }
    }

    /// <summary>
    /// A complex-valued estimate; only named as a return type by the mixer connection interfaces.
    /// </summary>
    public class ComplexEstimate
    {
    }
}
