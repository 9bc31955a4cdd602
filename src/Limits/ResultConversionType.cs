using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMComponents.Limits
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Specifies the types of built-in units conversion supported by <see cref="ResultConversion"/>.
    /// </summary>
    public enum ResultConversionType
    {
        /// <summary>
        /// Specifies volts to dBm conversion.
        /// </summary>
        VoltsToDbm = 0,
        /// <summary>
        /// Specifies watts to dBm conversion.
        /// </summary>
        WattsToDbm = 1,
        /// <summary>
        /// Specifies voltage ratio in volts to dB conversion.
        /// </summary>
        VoltsRatioToDb = 2,
        /// <summary>
        /// Specifies power ratio in watts to dB conversion.
        /// </summary>
        WattsRatioToDb = 3
    }
}
