using System;
using Agilent.TMComponents.Connections;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.MeasurementServices;

namespace Agilent.TMComponents.Standard.Tests
{
    /// <summary>
    /// The host's part for the tests: a container with an asset store, a results store and a policy store.
    /// </summary>
    internal class TestHost
    {
        public readonly HostContainer Container = new HostContainer();
        public readonly AssetStore Assets = new AssetStore();
        public readonly ResultsStore Results = new ResultsStore();
        public readonly PolicyStore Policies = new PolicyStore();

        public TestHost()
        {
            Container.AddService(typeof(IAssetDescriptorService), Assets);
            Container.AddService(typeof(IResultsService), Results);
            Container.AddService(typeof(PolicyStore), Policies);
        }

        /// <summary>
        /// Adds the component to the container under the name and returns it.
        /// </summary>
        public T Site<T>(T component, string name) where T : System.ComponentModel.IComponent
        {
            Container.Add(component, name);
            return component;
        }
    }

    /// <summary>
    /// An RF cable as an asset driver describes it, with losses in dB set by the test.
    /// </summary>
    internal class Cable : AssetDescriptor, IRfConnectionAsset
    {
        public Cable(string name, double insertionLossDb, double uncertainty, double inputReturnLossDb, double outputReturnLossDb)
            : base(name)
        {
            InsertionLossDb = insertionLossDb;
            Uncertainty = uncertainty;
            InputReturnLossDb = inputReturnLossDb;
            OutputReturnLossDb = outputReturnLossDb;
        }

        public double InsertionLossDb { get; }
        public double Uncertainty { get; }
        public double InputReturnLossDb { get; }
        public double OutputReturnLossDb { get; }

        public double GetReturnLoss(IRfConnectionPortType port, double frequency)
        {
            return port == IRfConnectionPortType.InputPort ? InputReturnLossDb : OutputReturnLossDb;
        }

        public double GetInsertionLoss(double frequency)
        {
            return InsertionLossDb;
        }

        public Estimate GetInsertionLoss_Std(double frequency)
        {
            return new Estimate(Math.Pow(10, -InsertionLossDb / 20), Uncertainty, double.PositiveInfinity);
        }
    }

    /// <summary>
    /// An RF termination as an asset driver describes it, with its SWR set by the test.
    /// </summary>
    internal class Termination : AssetDescriptor, IRfTerminationAsset
    {
        public Termination(string name, double swr)
            : base(name)
        {
            Swr = swr;
        }

        public double Swr { get; }

        public double GetSWR(double frequency, double avgPower, double peakPower)
        {
            return Swr;
        }
    }
}
