/*
 * Acts as a host for connection modules: it registers asset descriptors, a results store and a
 * policy store as services, loads each module from an XML file, and connects modules through their
 * connection interfaces. Each status change is printed as it happens. An RF module's insertion
 * loss is judged against a guardbanded limit, and a terminal module's reflection is printed.
 * Unless a ConnectionException ends the run with exit code 1, all modules are saved back to XML on
 * the console.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Agilent.TMComponents.Connections;
using Agilent.TMComponents.Limits;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Serialization;
using Agilent.TMFramework.MeasurementServices;

namespace Agilent.TMComponents.Example
{
    /// <summary>
    /// An RF cable or adapter, as its asset driver describes it: losses in dB.
    /// </summary>
    internal class RfPart : AssetDescriptor, IRfConnectionAsset
    {
        private readonly double m_lossDb, m_lossUncertainty, m_returnLossDb;

        public RfPart(string name, double lossDb, double lossUncertainty, double returnLossDb) : base(name)
        {
            m_lossDb = lossDb;
            m_lossUncertainty = lossUncertainty;
            m_returnLossDb = returnLossDb;
        }

        public double GetReturnLoss(IRfConnectionPortType port, double frequency) { return m_returnLossDb; }

        public double GetInsertionLoss(double frequency) { return m_lossDb; }

        /// <summary>
        /// Converts the loss in dB to a linear transmission coefficient, 10^(-dB/20); for Cable1's
        /// 0.5 dB this gives about 0.9441. The uncertainty is passed on unconverted.
        /// </summary>
        public Estimate GetInsertionLoss_Std(double frequency)
        {
            return new Estimate(Math.Pow(10, -m_lossDb / 20), m_lossUncertainty, double.PositiveInfinity);
        }
    }

    /// <summary>
    /// A termination, as its asset driver describes it: its SWR.
    /// </summary>
    internal class Load : AssetDescriptor, IRfTerminationAsset
    {
        private readonly double m_swr;

        public Load(string name, double swr) : base(name) { m_swr = swr; }

        public double GetSWR(double frequency, double avgPower, double peakPower) { return m_swr; }
    }

    /// <summary>
    /// Does the host's part: loads the connection modules of a file, connects, measures, judges and saves.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Passed to every frequency-dependent call; the descriptors here ignore it and return
        /// fixed values.
        /// </summary>
        private const double Frequency = 1e9;

        private static int Main(string[] args)
        {
            HostContainer host = new HostContainer();
            AssetStore assets = new AssetStore();
            // Registered as the IAssetDescriptorService, whose lookups go by asset name, so these
            // are the names a connection file's paths can refer to.
            assets.Add(new RfPart("Cable1", 0.5, 0.002, 26.0));
            assets.Add(new RfPart("Adapter", 0.1, 0.001, 30.0));
            assets.Add(new RfPart("Cable2", 1.2, 0.004, 22.0));
            assets.Add(new Load("Load50", 1.2));
            ResultsStore results = new ResultsStore();
            PolicyStore policies = new PolicyStore();
            // Set before any module or limit is made, so whatever reads this policy sees Explicit.
            policies["GuardbandedLimit.UncertaintySource"] = UncertaintySource.Explicit;
            host.AddService(typeof(IAssetDescriptorService), assets);
            host.AddService(typeof(IResultsService), results);
            host.AddService(typeof(PolicyStore), policies);

            XmlDocument file = new XmlDocument();
            // Uses the first argument as the file path, or connections.xml beside the executable
            // when there is none.
            file.Load(args.Length > 0 ? args[0] : System.IO.Path.Combine(AppContext.BaseDirectory, "connections.xml"));
            SerializationManager loading = new SerializationManager(file, host);
            List<ConnectionModule> modules = new List<ConnectionModule>();
            // Only ConnectionObject elements directly under the root are loaded, in document
            // order, which is also the order they are saved in.
            foreach (XmlNode node in file.DocumentElement.SelectNodes("ConnectionObject"))
            {
                ConnectionModule module = (ConnectionModule)new ConnectionModuleSerializer().DeserializeModule(loading, node);
                // Subscribed before any Connect call, so every status change is printed; a
                // disconnect carries a null path, shown as "-".
                module.StatusChanged += (sender, e) => Console.WriteLine("  {0}: {1} -> {2}, path {3}, channel {4}",
                    ((IComponent)sender).Site.Name, e.FromStatus, e.ToStatus, e.ConnectedPath == null ? "-" : e.ConnectedPath.Name, e.Channel);
                modules.Add(module);
                Console.WriteLine("Loaded {0} ({1})", module.Site.Name, module.GetType().Name);
            }

            try
            {
                // Uses the first multi-path module only; its first path must be a MultiPathPath,
                // because the cast needs that when no channel name is given as the second
                // argument.
                ConnectionModule byName = modules.Find(m => m is IMultiPathConnection);
                if (byName != null)
                {
                    string channel = args.Length > 1 ? args[1] : ((MultiPathBaseConnection.MultiPathPath)byName.GetPaths()[0]).Identifier;
                    Console.WriteLine("Connect {0} by name '{1}':", byName.Site.Name, channel);
                    ((IMultiPathConnection)byName).Connect(channel);
                }
                IRfMultiChannelConnection rf = modules.Find(m => m is IRfMultiChannelConnection) as IRfMultiChannelConnection;
                if (rf != null)
                {
                    // Connects the module's last path by its zero-based index; with three paths
                    // this is index 2.
                    int index = ((ConnectionModule)rf).GetPaths().Length - 1;
                    Console.WriteLine("Connect {0} by index {1}:", ((IComponent)rf).Site.Name, index);
                    rf.Connect(index);
                    // The Estimate is a linear transmission coefficient, not dB, which is why the
                    // lower spec in Judge is a fraction.
                    Estimate loss = rf.GetInsertionLoss(Frequency);
                    Console.WriteLine("Insertion loss: {0:F5} +/- {1:F5} (transmission coefficient)", loss.Value, loss.Uncertainty);
                    Console.WriteLine("Return loss: {0:F3} dB in, {1:F3} dB out",
                        rf.GetReturnLoss(IRfConnectionPortType.InputPort, Frequency), rf.GetReturnLoss(IRfConnectionPortType.OutputPort, Frequency));
                    Judge(host, results, loss);
                }
                IRfTerminalConnection terminal = modules.Find(m => m is IRfTerminalConnection) as IRfTerminalConnection;
                if (terminal != null)
                {
                    Console.WriteLine("Terminal reflection of {0}: {1:F3} dB return loss", ((IComponent)terminal).Site.Name,
                        terminal.GetReflectionCoefficient(Frequency, 0.001, 0.002));
                }
            }
            catch (ConnectionException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            XmlDocument saved = new XmlDocument();
            saved.AppendChild(saved.CreateElement("Connections"));
            SerializationManager saving = new SerializationManager(saved, host);
            foreach (ConnectionModule module in modules)
            {
                // Asks the manager for the ConnectionSerializer of each module's own type, so each
                // module type is written by its own serializer.
                ConnectionSerializer serializer = (ConnectionSerializer)saving.GetSerializer(module.GetType(), typeof(ConnectionSerializer));
                saved.DocumentElement.AppendChild((XmlNode)serializer.Serialize(saving, module));
            }
            // Indents the saved modules and omits the XML declaration, since the output goes to
            // the console.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(Console.Out, settings))
            {
                saved.Save(writer);
            }
            Console.WriteLine();
            return 0;
        }

        /// <summary>
        /// Judges the transmission coefficient with a guardbanded limit and prints what it published.
        /// </summary>
        private static void Judge(HostContainer host, ResultsStore results, Estimate loss)
        {
            TwoSidedGuardbandedLimit limit = new TwoSidedGuardbandedLimit();
            // Named and added to the host before its limits are set, the same way the loaded
            // modules are sited.
            host.Add(limit, "InsertionLossLimit");
            // The window is on the transmission coefficient: 0.7 corresponds to about 3.1 dB of
            // loss, and 1.0 to no loss.
            limit.LowerSpec = 0.7;
            limit.UpperSpec = 1.0;
            limit.LowerGuardband = 0.01;
            limit.Result = loss;
            Console.WriteLine("Outcome: {0}", limit.Check());
            limit.PublishResults();
            // Takes the last published entry as the one PublishResults just added.
            foreach (ResultValue value in results.Published[results.Published.Count - 1].Values)
            {
                Console.WriteLine("  {0} = {1}", value.Name, value.Value);
            }
        }
    }
}
