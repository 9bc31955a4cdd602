using System;
using System.ComponentModel;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMComponents.Connections
{
    //------------------------------------------------------------------------
    [MultiPathConnectionAttribute(true)]
    [Description("Represents a simple channeled connection.")]
    public interface IMultiChannelConnection : IConnection
    {
        /// <summary>
        /// A channel is selected by an integer index. Every index-selected interface in this file
        /// passes true to MultiPathConnectionAttribute, while the name-selected ones use its
        /// default constructor.
        /// </summary>
        void Connect(int index);
        /// <summary>
        /// Disconnect takes no channel argument, so it cannot name which channel to release.
        /// </summary>
        void Disconnect();
    }

    //------------------------------------------------------------------------
    [MultiPathConnectionAttribute()]
    [Description("Represents a simple channeled connection.")]
    public interface IMultiPathConnection : IConnection
    {
        /// <summary>
        /// A channel is selected by name, given either as an enum value or as a string. Both
        /// overloads must be supported by an implementer.
        /// </summary>
        void Connect(Enum channelName);
        void Disconnect();
        void Connect(string channelName);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Defines the supported simple RF connection ports
    /// </summary>
    public enum IRfConnectionPortType
    {
        /// <summary>
        /// Specifies the port where energy enters the connection
        /// </summary>
        InputPort,
        /// <summary>
        /// Specifies the port where energy exits the connection
        /// </summary>
        OutputPort
    }

    /// <summary>
    ///  Specifies the types of underlying uncertainty models
    /// </summary>
    public enum UnderlyingUncertaintyModelTypes
    {
        /// <summary>
        /// This value is returned through UnderlyingUncertaintyModel on the RF connection
        /// interfaces, where the implementer states which model its uncertainties follow.
        /// </summary>
        EqualProbability,
        KnownProbability
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a simple 2-port connection with RF characteristics.
    /// </summary>
    [Description("Represents a simple 2-port connection with RF characteristics.")]
    public interface IRfConnection : IConnection
    {
        /// <summary>
        /// Gets or sets the model implemented by the custom implementer for the underlying uncertanties.
        /// </summary>
        UnderlyingUncertaintyModelTypes UnderlyingUncertaintyModel { get; set; }
        /// <summary>
        /// Connects to the output connection
        /// </summary>
        void Connect();
        
        /// <summary>
        /// Disconnects from the output connection
        /// </summary>
        void Disconnect();
        
        /// <summary>
        /// Retrieves a double value corresponding to the return loss applicable to the connection at the specified frequency.
        /// </summary>
        /// <param name="port">Port where the return loss is to be measured, either input or output</param>
        /// <param name="frequency">Frequency in hertz</param>
        /// <returns>Double value corresponding to the return loss applicable to the connection at the specified frequency</returns>
        double GetReturnLoss(IRfConnectionPortType port, double frequency); 
         
        /// <summary>
        /// Retrieves an estimate including measurement uncertainty for the insertion loss applicable to the connection at the specified frequency.
        /// </summary>
        /// <param name="frequency">Frequency in hertz</param>
        /// <returns>Estimate including measurement uncertainty for the insertion loss applicable to the connection at the specified frequency</returns>
        Estimate GetInsertionLoss(double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a simple channeled connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute(true)]
    [Description("Represents a simple channeled connection with RF characteristics.")]
    public interface IRfMultiChannelConnection : IConnection
    {
        /// <summary>
        /// Gets or sets the model implemented by the custom implementer for the underlying uncertanties.
        /// </summary>
        UnderlyingUncertaintyModelTypes UnderlyingUncertaintyModel { get; set; }
        /// <summary>
        /// These members repeat the single-path IRfConnection shape, but this interface derives
        /// only from IConnection, so an implementer is not an IRfConnection.
        /// </summary>
        void Connect(int index); 
        void Disconnect(); 
        /// <summary>
        /// The overloads without an index carry no channel argument. Any channel they refer to
        /// cannot come from the call itself.
        /// </summary>
        double GetReturnLoss(IRfConnectionPortType port, double frequency);
        Estimate GetInsertionLoss(double frequency);

        /// <summary>
        /// The indexed overloads query a given channel's data through the index argument, with
        /// frequency in hertz as on IRfConnection.
        /// </summary>
        double GetReturnLoss(int index, IRfConnectionPortType port, double frequency);
        Estimate GetInsertionLoss(int index, double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a simple channeled connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute()]
    [Description("Represents a simple channeled connection with RF characteristics.")]
    public interface IRfMultiPathConnection : IConnection
    {
        /// <summary>
        /// Gets or sets the model implemented by the custom implementer for the underlying uncertanties.
        /// </summary>
        UnderlyingUncertaintyModelTypes UnderlyingUncertaintyModel { get; set; }
        /// <summary>
        /// Both the Enum and the string forms of Connect and the queries appear here, whereas the
        /// mixer and splitter path interfaces offer only the Enum form.
        /// </summary>
        void Connect(Enum channelName);
        void Disconnect();
        double GetReturnLoss(IRfConnectionPortType port, double frequency);
        Estimate GetInsertionLoss(double frequency);

        double GetReturnLoss(Enum channelName, IRfConnectionPortType port, double frequency);
        Estimate GetInsertionLoss(Enum channelName, double frequency);

        void Connect(string channelName);
        double GetReturnLoss(string channelName, IRfConnectionPortType port, double frequency);
        Estimate GetInsertionLoss(string channelName, double frequency);
    }

    //------------------------------------------------------------------------

    /// <summary>
    /// Defines the supported RF mixer connection ports
    /// </summary>
    public enum IRfMixerConnectionPortType
    {
        /// <summary>
        /// The mixer has three ports rather than two. The RF and LO ports are inputs and the IF
        /// port is an output.
        /// </summary>
        RfInputPort,
        LOInputPort,
        IFOutputPort
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a mixer with RF characteristics.
    /// </summary>
    [Description("Represents a mixer with RF characteristics.")]
    public interface IRfMixerConnection : IConnection
    {
        void Connect();
        void Disconnect();
        /// <summary>
        /// Conversion loss and isolation come with uncertainty as Estimates. The reflection
        /// coefficients are complex estimates, carrying magnitude and phase.
        /// </summary>
        Estimate GetConversionLoss(double frequency);
        /// <summary>
        /// Isolation is given between a pair of ports and takes no frequency argument.
        /// </summary>
        Estimate GetIsolation(IRfMixerConnectionPortType port1, IRfMixerConnectionPortType port2);
        ComplexEstimate GetRFInputReflectionCoefficient(double frequency);
        ComplexEstimate GetLOInputReflectionCoefficient(double frequency);
        ComplexEstimate GetIFOutputReflectionCoefficient(double frequency);
    }
    //------------------------------------------------------------------------    
    /// <summary>
    /// Represents a channeled mixer connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute(true)]
    [Description("Represents a channeled mixer connection with RF characteristics.")]
    public interface IRfMixerMultiChannelConnection : IConnection
    {
        void Connect(int index);
        void Disconnect();
        Estimate GetConversionLoss(double frequency);
        Estimate GetIsolation(IRfMixerConnectionPortType port1, IRfMixerConnectionPortType port2);
        ComplexEstimate GetRFInputReflectionCoefficient(double frequency);
        ComplexEstimate GetLOInputReflectionCoefficient(double frequency);
        ComplexEstimate GetIFOutputReflectionCoefficient(double frequency);

        /// <summary>
        /// The indexed overloads take the channel index as their first argument, ahead of the ports
        /// or the frequency.
        /// </summary>
        Estimate GetConversionLoss(int index, double frequency);
        Estimate GetIsolation(int index, IRfMixerConnectionPortType port1, IRfMixerConnectionPortType port2);
        ComplexEstimate GetRFInputReflectionCoefficient(int index, double frequency);
        ComplexEstimate GetLOInputReflectionCoefficient(int index, double frequency);
        ComplexEstimate GetIFOutputReflectionCoefficient(int index, double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a channeled mixer connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute()]
    [Description("Represents a channeled mixer connection with RF characteristics.")]
    public interface IRfMixerMultiPathConnection : IConnection
    {
        void Connect(Enum channelName);
        void Disconnect();

        Estimate GetConversionLoss(double frequency);
        Estimate GetIsolation(IRfMixerConnectionPortType port1, IRfMixerConnectionPortType port2);
        ComplexEstimate GetRFInputReflectionCoefficient(double frequency);
        ComplexEstimate GetLOInputReflectionCoefficient(double frequency);
        ComplexEstimate GetIFOutputReflectionCoefficient(double frequency);

        Estimate GetConversionLoss(Enum channelName, double frequency);
        Estimate GetIsolation(Enum channelName, IRfMixerConnectionPortType port1, IRfMixerConnectionPortType port2);
        ComplexEstimate GetRFInputReflectionCoefficient(Enum channelName, double frequency);
        ComplexEstimate GetLOInputReflectionCoefficient(Enum channelName, double frequency);
        ComplexEstimate GetIFOutputReflectionCoefficient(Enum channelName, double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Defines the supported RF resistor splitter connection ports
    /// </summary>
    public enum IRfResistorSplitterConnectionPortType
    {
        /// <summary>
        /// The splitter has one input and two outputs. Insertion loss and SWR are therefore asked
        /// for per port.
        /// </summary>
        InputPort,
        OutputPortA,
        OutputPortB
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a splitter with RF characteristics.
    /// </summary>
    [Description("Represents a splitter with RF characteristics.")]
    public interface IRfResistorSplitterConnection : IConnection
    {
        void Connect();
        void Disconnect();
        Estimate GetSWR(IRfResistorSplitterConnectionPortType port, double frequency);
        /// <summary>
        /// Power and phase tracking take only a frequency and no port, so each describes the two
        /// outputs together.
        /// </summary>
        Estimate PowerTracking(double frequency);
        Estimate PhaseTracking(double frequency);
        Estimate GetInsertionLoss(IRfResistorSplitterConnectionPortType port, double frequency);
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a channeled splitter connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute(true)]
    [Description("Represents a channeled splitter connection with RF characteristics.")]
    public interface IRfResistorSplitterMultiChannelConnection : IConnection
    {
        void Connect(int index);
        void Disconnect();
        Estimate GetSWR(IRfResistorSplitterConnectionPortType port, double frequency);
        Estimate PowerTracking(double frequency);
        Estimate PhaseTracking(double frequency);
        Estimate GetInsertionLoss(IRfResistorSplitterConnectionPortType port, double frequency);

        Estimate GetSWR(int index, IRfResistorSplitterConnectionPortType port, double frequency);
        Estimate PowerTracking(int index, double frequency);
        Estimate PhaseTracking(int index, double frequency);
        Estimate GetInsertionLoss(int index, IRfResistorSplitterConnectionPortType port, double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a channeled splitter connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute()]
    [Description("Represents a channeled splitter connection with RF characteristics.")]
    public interface IRfResistorSplitterMultiPathConnection : IConnection
    {
        void Connect(Enum channelName);
        void Disconnect();

        Estimate GetSWR(IRfResistorSplitterConnectionPortType port, double frequency);
        Estimate PowerTracking(double frequency);
        Estimate PhaseTracking(double frequency);
        Estimate GetInsertionLoss(IRfResistorSplitterConnectionPortType port, double frequency);

        Estimate GetSWR(Enum channelName, IRfResistorSplitterConnectionPortType port, double frequency);
        Estimate PowerTracking(Enum channelName, double frequency);
        Estimate PhaseTracking(Enum channelName, double frequency);
        Estimate GetInsertionLoss(Enum channelName, IRfResistorSplitterConnectionPortType port, double frequency);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a termiantor with RF characteristics.
    /// </summary>
    [Description("Represents a termiantor with RF characteristics.")]
    public interface IRfTerminalConnection : IConnection
    {
        void Connect();
        void Disconnect();
        /// <summary>
        /// The reflection coefficient depends on average and peak power as well as on frequency. It
        /// is a plain double with no uncertainty.
        /// </summary>
        double GetReflectionCoefficient(double frequency, double avgPower, double peakPower);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a channeled terminator connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute(true)]
    [Description("Represents a channeled terminator connection with RF characteristics.")]
    public interface IRfTerminalMultiChannelConnection : IConnection
    {
        void Connect(int index);
        void Disconnect();

        double GetReflectionCoefficient(double frequency, double avgPower, double peakPower);
        /// <summary>
        /// The indexed overload puts the channel index ahead of the frequency and power arguments.
        /// </summary>
        double GetReflectionCoefficient(int index, double frequency, double avgPower, double peakPower);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a channeled terminator connection with RF characteristics.
    /// </summary>
    [MultiPathConnectionAttribute()]
    [Description("Represents a channeled terminator connection with RF characteristics.")]
    public interface IRfTerminalMultiPathConnection : IConnection
    {
        void Connect(Enum channelName);
        void Disconnect();

        double GetReflectionCoefficient(double frequency, double avgPower, double peakPower);
        double GetReflectionCoefficient(Enum channelName, double frequency, double avgPower, double peakPower);

        /// <summary>
        /// Only the terminator and the simple RF path interfaces add string channel names alongside
        /// Enum names.
        /// </summary>
        void Connect(string channelName);
        double GetReflectionCoefficient(string channelName, double frequency, double avgPower, double peakPower);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Asset Interface <see cref="IRfTerminationAsset"/> used to provide a terminating devices
    /// specification data to Connection modules. This information is used as well to compute
    /// measurement uncertainty values.
    /// </summary>
    [Description("Asset Interface " +
                 "IRfTerminationAsset used to provide a terminating devices " +
                 "specification data to Connection " +
                 "modules. This information is used as well to compute " +
                 "measurement uncertainty values.")]
    public interface IRfTerminationAsset
    {
        /// <summary>
        /// A termination asset supplies SWR, which takes the same frequency and power arguments as
        /// GetReflectionCoefficient on the terminator connections.
        /// </summary>
        double GetSWR(double frequency, double avgPower, double peakPower); 
    }
    
    //------------------------------------------------------------------------
    /// <summary>
    ///  Asset Interface <see cref="IRfConnectionAsset"/> used to provide cable, asset or adapter
    /// specification data to Connection modules. This information is used as well
    /// to compute measurement uncertainty values.
    /// </summary>
    [Description("Asset Interface " +
                 "IRfConnectionAsset used to provide cable, asset or adapter " +
                 "specification data to Connection " +
                 "modules. This information is used as well to compute " +
                 "measurement uncertainty values.")]
    public interface IRfConnectionAsset
    {
        double GetReturnLoss(IRfConnectionPortType port, double frequency);
        /// <summary>
        /// Insertion loss is offered both as a plain double and, through the _Std form, as an
        /// Estimate with uncertainty. An implementer must provide both.
        /// </summary>
        double GetInsertionLoss(double frequency);
        Estimate GetInsertionLoss_Std(double frequency);
    }
    
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a simple 2-port connection.
    /// </summary>
    [Description("Represents a simple 2-port connection.")]
    public interface ISimpleConnection : IConnection
    {
        /// <summary>
        /// This simple connection has no RF data and no channel selection, only Connect and
        /// Disconnect.
        /// </summary>
        void Connect();
        void Disconnect();
    }
}
