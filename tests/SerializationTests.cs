/*
 * Tests that connection modules and connection assets survive an XML save and load, and that
 * loading old or faulty XML is reported correctly. Build makes a sited module with paths that fit
 * its type. Save writes it through the serializer the manager finds for the component's runtime
 * type. Load reads it back with a ConnectionModuleSerializer into a separate TestHost. Describe
 * turns both modules into text so they can be compared. Save and Load each create their own
 * SerializationManager over a new XmlDocument, so the only thing the two sides share is the
 * XmlNode. Tests read load problems from the manager's Errors list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using Agilent.TMComponents.Connections;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMFramework.ComponentModel.Serialization;
using Xunit;
using Xunit.Abstractions;

namespace Agilent.TMComponents.Standard.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// Expected error messages are formatted from these resource strings by Text rather than
        /// written as literals, so the tests follow the resource text.
        /// </summary>
        private static readonly ResourceManager s_resources =
            new ResourceManager("Agilent.TMComponents.Standard.Properties.Resources", typeof(SimpleConnection).Assembly);

        /// <summary>
        /// Supplied by xUnit. It carries the saved XML into the test output so that a failed round
        /// trip shows what was written.
        /// </summary>
        private readonly ITestOutputHelper m_output;

        public SerializationTests(ITestOutputHelper output)
        {
            m_output = output;
        }

        /// <summary>
        /// Stands in for the designer: only its presence as a service matters.
        /// </summary>
        public class DesignerHostProxy : DispatchProxy
        {
            /// <summary>
            /// Returns null for every member called through the proxy.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return null;
            }
        }

        // Job 1: every stock module comes back equal.
        [Theory]
        [InlineData(typeof(SimpleConnection))]
        [InlineData(typeof(RfConnection))]
        [InlineData(typeof(RfTerminalConnection))]
        [InlineData(typeof(DirectPromptConnection))]
        [InlineData(typeof(MultiChannelConnection))]
        [InlineData(typeof(RfMultiChannelConnection))]
        [InlineData(typeof(RfTerminalMultiChannelConnection))]
        [InlineData(typeof(MultiPathConnection))]
        [InlineData(typeof(RfMultiPathConnection))]
        [InlineData(typeof(RfTerminalMultiPathConnection))]
        public void StockModuleSavedAndLoadedComesBackEqual(Type type)
        {
            // The module is built in one host and loaded into another, so the loaded copy is added
            // to a fresh container, apart from the original.
            ConnectionModule module = Build(type, new TestHost());

            XmlNode node = Save(module);
            m_output.WriteLine(node.OuterXml);
            ConnectionModule loaded = Load(node, new TestHost(), out SerializationManager manager);

            // An empty Errors list means the loader reported nothing, even though it returned a
            // module.
            Assert.Empty(manager.Errors);
            Assert.Equal(Describe(module), Describe(loaded));
        }

        // Job 2: legacy channeled names load as the multi-path types; the designer alone is warned.
        [Theory]
        [InlineData("SimpleChanneledConnection", typeof(MultiPathConnection))]
        [InlineData("RfChanneledConnection", typeof(RfMultiPathConnection))]
        [InlineData("RfTerminalChanneledConnection", typeof(RfTerminalMultiPathConnection))]
        public void LegacyChanneledModuleLoadsAsMultiPathAndWarnsOnlyTheDesigner(string stockType, Type expected)
        {
            string xml = "<ConnectionObject Ref='Old' Name='Old Switch' StockType='" + stockType + "'>"
                + "<ConnectionPath Name='P1' Identifier='Port1'/></ConnectionObject>";

            // This first load runs with no IDesignerHost service, which is the runtime case.
            MultiPathBaseConnection atRuntime = (MultiPathBaseConnection)Load(Xml(xml), new TestHost(), out SerializationManager runtime);
            TestHost designer = new TestHost();
            // Registering the proxy as IDesignerHost is all that makes this second load a designer
            // load.
            designer.Container.AddService(typeof(IDesignerHost), DispatchProxy.Create<IDesignerHost, DesignerHostProxy>());
            ConnectionModule inDesigner = Load(Xml(xml), designer, out SerializationManager design);

            Assert.Equal(expected, atRuntime.GetType());
            Assert.Equal(expected, inDesigner.GetType());
            // Ref becomes the site name, Name becomes AcquisitionName, and the path's Identifier
            // attribute is kept.
            Assert.Equal("Old", atRuntime.Site.Name);
            Assert.Equal("Old Switch", atRuntime.AcquisitionName);
            Assert.Equal("Port1", atRuntime.Paths[0].Identifier);
            Assert.Empty(runtime.Errors);
            DesignerTaskWarningException warning = Assert.IsType<DesignerTaskWarningException>(Assert.Single(design.Errors));
            // For example, for "RfChanneledConnection" the message must contain
            // "'RfChanneledConnection' to 'RfMultiPathConnection'".
            Assert.Contains("'" + stockType + "' to '" + expected.Name + "'", warning.Message);
        }

        [Fact]
        public void LegacySimplePromptModuleLoadsAsSimpleConnectionWithThePromptOnItsPath()
        {
            // The Prompt element is a child of the module, not of the path; the test checks that
            // it ends up on the single path.
            string xml = "<ConnectionObject Ref='Prompted' StockType='SimplePromptConnection'>"
                + "<ConnectionPath Name='Main'><PathEnds><End Name='End1' Asset='Source'/></PathEnds></ConnectionPath>"
                + "<Prompt Text='Plug the cable into port 2'/></ConnectionObject>";

            SimpleConnection loaded = Assert.IsType<SimpleConnection>(Load(Xml(xml), new TestHost(), out SerializationManager manager));

            Assert.Empty(manager.Errors);
            Assert.Equal("Prompted", loaded.Site.Name);
            Assert.Equal("Source", loaded.Path.End1.Asset);
            Assert.Equal("Plug the cable into port 2", loaded.Path.Prompt.Text);
        }

        [Fact]
        public void TypeAttributeIsResolvedThroughTheManager()
        {
            // No StockType is given, only an assembly-qualified Type name. Exclusive='True' must
            // still be read as true.
            string xml = "<ConnectionObject Ref='Typed' Exclusive='True' "
                + "Type='Agilent.TMComponents.Connections.SimpleConnection, Agilent.TMComponents.Standard'/>";

            ConnectionModule loaded = Load(Xml(xml), new TestHost(), out SerializationManager manager);

            Assert.IsType<SimpleConnection>(loaded);
            Assert.True(loaded.Exclusive);
            Assert.Empty(manager.Errors);
        }

        // Job 3: load errors.
        [Fact]
        public void ModuleWithNeitherNameNorRefIsReportedAndThrows()
        {
            string expected = Text("MissingNameinConnectionModule");

            // Set to null first because the lambda assigns it only through out. The compiler
            // cannot tell that the lambda ran, so the later read needs a definite value.
            SerializationManager manager = null;
            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // test.
            Exception error = Assert.Throws<Exception>(() => Load(Xml("<ConnectionObject StockType='SimpleConnection'/>"), new TestHost(), out manager));

            Assert.Equal(expected, error.Message);
            // Each reported error is stored as its message followed by Environment.NewLine, and is
            // compared as an object.
            Assert.Equal(new object[] { expected + Environment.NewLine }, manager.Errors);
        }

        [Fact]
        public void ModuleWithoutAnyTypeIsReportedAndThrows()
        {
            // The module's Ref value is passed into the resource message as its format argument.
            string expected = Text("ConnectionTypeNotDeterminable", "Ghost");

            SerializationManager manager = null;
            Exception error = Assert.Throws<Exception>(() => Load(Xml("<ConnectionObject Ref='Ghost'/>"), new TestHost(), out manager));

            Assert.Equal(expected, error.Message);
            Assert.Equal(new object[] { expected + Environment.NewLine }, manager.Errors);
        }

        [Theory]
        [InlineData("NoSuchConnection")]
        [InlineData("FooChanneledConnection")]
        public void UnknownStockTypeThrowsWithoutWarning(string stockType)
        {
            TestHost designer = new TestHost();
            // Loading runs in designer mode, so the test would catch any designer warning. The
            // second input ends in "ChanneledConnection" but has no known prefix.
            designer.Container.AddService(typeof(IDesignerHost), DispatchProxy.Create<IDesignerHost, DesignerHostProxy>());
            XmlNode node = Xml("<ConnectionObject Ref='Odd' StockType='" + stockType + "'/>");

            SerializationManager manager = null;
            // An unknown stock name ends in a KeyNotFoundException, and Errors stays empty:
            // nothing is reported for it.
            Assert.Throws<KeyNotFoundException>(() => Load(node, designer, out manager));

            Assert.Empty(manager.Errors);
        }

        /// <summary>
        /// In each case an End element has no Name attribute, across a multi-path module, a simple
        /// module and a multi-channel module.
        /// </summary>
        [Theory]
        [InlineData("<ConnectionObject Ref='Broken' StockType='MultiPathConnection'><ConnectionPath Name='A'><PathEnds><End Asset='Source'/></PathEnds></ConnectionPath></ConnectionObject>")]
        [InlineData("<ConnectionObject Ref='Broken' StockType='SimpleConnection'><ConnectionPath Name='Main'><PathEnds><End Asset='Source'/></PathEnds></ConnectionPath></ConnectionObject>")]
        [InlineData("<ConnectionObject Ref='Broken' StockType='MultiChannelConnection'><ConnectionPath Name='Ch1'><PathEnds><End Asset='Source'/></PathEnds></ConnectionPath></ConnectionObject>")]
        public void FailingPathIsReportedWithTheModuleNameAndRethrown(string xml)
        {
            SerializationManager manager = null;
            Exception error = Assert.Throws<NullReferenceException>(() => Load(Xml(xml), new TestHost(), out manager));

            // Two entries in this order: the module message naming the Ref "Broken", then the
            // message of the exception that was rethrown.
            Assert.Equal(new object[]
            {
                Text("ConnectionModuleDeserializationError", "Broken") + Environment.NewLine,
                error.Message + Environment.NewLine
            }, manager.Errors);
        }

        // Faults found while reading the code.
        [Fact]
        public void DirectPromptModuleWithoutPromptLoadsAndSavesAgain()
        {
            // NoPrompt is set and there is no Prompt child, so the module loads without a prompt.
            XmlNode node = Xml("<ConnectionObject Ref='Direct' NoPrompt='True' StockType='DirectPromptConnection'/>");
            DirectPromptConnection loaded = (DirectPromptConnection)Load(node, new TestHost(), out _);

            XmlNode saved = Save(loaded);

            // The input said 'True', but the saved attribute is written in lower case.
            Assert.Equal("true", saved.Attributes["NoPrompt"].Value);
        }

        [Fact]
        public void UnnamedChannelsComeBackAsSeparateChannels()
        {
            MultiChannelConnection module = new TestHost().Site(new MultiChannelConnection { AcquisitionName = "Switch" }, "Switch");
            // Both channels are left unnamed. Equal descriptions require two separate paths, with
            // Source1 and Source2 in order.
            module.Paths.Add().End1.Asset = "Source1";
            module.Paths.Add().End1.Asset = "Source2";

            MultiChannelConnection loaded = (MultiChannelConnection)Load(Save(module), new TestHost(), out _);

            Assert.Equal(Describe(module), Describe(loaded));
        }

        // Job 4: connection assets.
        [Fact]
        public void AssetSavesItsAttributesAndLoadsBackEqual()
        {
            ConnectionAsset asset = new TestHost().Site(new ConnectionAsset(), "Cable1");
            asset.AcquisitionName = "Bench Cable";
            asset.AssetType = typeof(Cable);
            asset.IsPathAsset = true;
            asset.IsLogicalAsset = true;

            XmlNode node = Save(asset);
            // The attributes come out in a fixed order. Type is written as the type's full name
            // plus the short assembly name, with no version.
            Assert.Equal("<Asset Name=\"Cable1\" AcquisitionName=\"Bench Cable\" IsPathAsset=\"true\" IsLogicalAsset=\"true\" "
                + "Type=\"Agilent.TMComponents.Standard.Tests.Cable, Agilent.TMComponents.Standard.Tests\" />", node.OuterXml);
            SerializationManager manager = new SerializationManager(new XmlDocument(), new TestHost().Container);
            // The asset is read directly with the asset serializer, not through DeserializeModule.
            ConnectionAsset loaded = (ConnectionAsset)AssetSerializer(manager).Deserialize(manager, node);

            Assert.Equal("Cable1", loaded.Site.Name);
            Assert.Equal("Bench Cable", loaded.AcquisitionName);
            Assert.Equal(typeof(Cable), loaded.AssetType);
            Assert.True(loaded.IsPathAsset);
            Assert.True(loaded.IsLogicalAsset);
        }

        [Fact]
        public void AssetWithOnlyDefaultsSavesNothing()
        {
            // When the asset has only default values, Save returns null instead of an element.
            Assert.Null(Save(new TestHost().Site(new ConnectionAsset(), "Cable1")));
        }

        [Theory]
        [InlineData("<Asset Name='Cable 1' AcquisitionName=''/>")]
        [InlineData("<Asset Name='Cable 1'/>")]
        public void LoadedAssetWithoutAcquisitionNameTakesItsName(string xml)
        {
            // Both inputs, an empty AcquisitionName and a missing one, must load the same way.
            SerializationManager manager = new SerializationManager(new XmlDocument(), new TestHost().Container);

            ConnectionAsset loaded = (ConnectionAsset)AssetSerializer(manager).Deserialize(manager, Xml(xml));

            // The space in the Name 'Cable 1' is gone from the site name, and that value,
            // "Cable1", is also used as the AcquisitionName.
            Assert.Equal("Cable1", loaded.Site.Name);
            Assert.Equal("Cable1", loaded.AcquisitionName);
        }

        [Fact]
        public void AssetReturnsTheStoreDescriptorOfItsAcquisitionName()
        {
            TestHost host = new TestHost();
            // The arguments are the name, 1.5 dB insertion loss, 0.01 uncertainty, and 20 and 22
            // dB input and output return loss.
            Cable cable = new Cable("BenchCable", 1.5, 0.01, 20, 22);
            // The host's asset store is registered as the IAssetDescriptorService, which is where
            // the asset's lookup finds the cable.
            host.Assets.Add(cable);
            ConnectionAsset asset = host.Site(new ConnectionAsset { AcquisitionName = "BenchCable", AssetType = typeof(Cable) }, "Cable1");

            AssetDescriptor found = asset.Asset;
            // Renaming to a name the store does not hold makes Asset return null. This shows the
            // descriptor is looked up on each read, not kept from the first one.
            asset.AcquisitionName = "OtherCable";

            Assert.Same(cable, found);
            Assert.Null(asset.Asset);
        }

        private static ConnectionModule Build(Type type, TestHost host)
        {
            // Every module is sited under the name "Switch" with the same common settings before
            // the type-specific setup below.
            ConnectionModule module = host.Site((ConnectionModule)Activator.CreateInstance(type), "Switch");
            module.AcquisitionName = "Bench Switch";
            module.Exclusive = true;
            // Set through TypeDescriptor because only some module types have this property. The
            // result is null when the property is absent, and the step is skipped.
            PropertyDescriptor model = TypeDescriptor.GetProperties(module)["UnderlyingUncertaintyModel"];
            if (model != null)
            {
                model.SetValue(module, UnderlyingUncertaintyModelTypes.KnownProbability);
            }
            // Only the first matching case runs, so a type that matches several cases gets just
            // the earliest case's setup. A type that matches none keeps only the common settings.
            switch (module)
            {
                case DirectPromptConnection direct:
                    direct.NoPrompt = true;
                    direct.Prompt.Text = "Probe pin 4";
                    break;
                case SimpleConnection simple:
                    // Fill returns the path typed as T, so End1 can be set inline.
                    Fill(simple.Path, "Main", null).End1.Asset = "Source";
                    simple.Path.End2.Asset = "Analyzer";
                    break;
                case RfTerminalConnection terminal:
                    Fill(terminal.Path, "Main", null);
                    terminal.Path.End.Asset = "Source";
                    break;
                case MultiChannelConnection channels:
                    channels.End2.Asset = "Analyzer";
                    // This gives "Channel 1" with Source1 and "Channel 2" with Source2. Fill gives
                    // only "Channel 1" a prompt, because "Channel 2" ends in "2".
                    for (int i = 1; i <= 2; i++)
                    {
                        Fill(channels.Paths.Add(), "Channel " + i, null).End1.Asset = "Source" + i;
                    }
                    break;
                case RfTerminalMultiChannelConnection terminals:
                    terminals.TerminatorAsset = "Load50";
                    for (int i = 1; i <= 2; i++)
                    {
                        ((RfTerminalMultiChannelConnection.TerminatedPath)Fill(terminals.Paths.Add(), "Channel " + i, null)).End.Asset = "Source" + i;
                    }
                    break;
                case MultiPathConnection paths:
                    for (int i = 1; i <= 2; i++)
                    {
                        // Only multi-path cases pass an identifier (Port1, Port2), because Fill
                        // casts the path to MultiPathPath whenever one is given.
                        MultiPathConnection.Path path = Fill(paths.Paths.Add(), "Path " + i, "Port" + i);
                        path.End1.Asset = "Source" + i;
                        path.End2.Asset = "Analyzer";
                    }
                    break;
                case RfTerminalMultiPathConnection terminalPaths:
                    for (int i = 1; i <= 2; i++)
                    {
                        ((RfTerminalMultiPathConnection.TerminatedPath)Fill(terminalPaths.Paths.Add(), "Path " + i, "Port" + i)).End.Asset = "Source" + i;
                    }
                    break;
            }
            return module;
        }

        /// <summary>
        /// Names the path, sets its identifier when given, and gives it two elements and, on the first path, a prompt.
        /// </summary>
        private static T Fill<T>(T path, string name, string identifier) where T : Path
        {
            path.Name = name;
            if (identifier != null)
            {
                ((MultiPathBaseConnection.MultiPathPath)(Path)path).Identifier = identifier;
            }
            // Each path gets two elements, for example "Cable Path 1" and "Adapter Path 1".
            path.Elements.Add("Cable " + name);
            path.Elements.Add("Adapter " + name);
            // Names ending in "2" get no prompt, so each round trip covers both a set prompt and a
            // null one.
            if (!name.EndsWith("2"))
            {
                path.Prompt = new Prompt { Text = "Connect " + name };
            }
            return path;
        }

        /// <summary>
        /// Everything a module saves, as text.
        /// </summary>
        private static string Describe(ConnectionModule module)
        {
            StringBuilder text = new StringBuilder();
            text.Append(module.GetType().Name).Append(" site=").Append(module.Site.Name)
                .Append(" acquisition=").Append(module.AcquisitionName).Append(" exclusive=").Append(module.Exclusive);
            // Properties that only some module types have are read by name and skipped when
            // absent, so one description covers every type.
            foreach (string name in new[] { "NoPrompt", "UnderlyingUncertaintyModel", "TerminatorAsset" })
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(module)[name];
                if (property != null)
                {
                    text.Append(' ').Append(name).Append('=').Append(property.GetValue(module));
                }
            }
            if (module is DirectPromptConnection direct)
            {
                text.Append(" prompt=").Append(direct.Prompt.Text);
            }
            if (module is MultiChannelConnection channels)
            {
                text.Append(" End2=").Append(channels.End2.Asset);
            }
            // Each path appends its name, its identifier if it is a multi-path path, each end, its
            // elements and its prompt.
            foreach (Path path in module.GetPaths())
            {
                text.Append(" | path ").Append(path.Name);
                if (path is MultiPathBaseConnection.MultiPathPath multiPath)
                {
                    text.Append(" identifier=").Append(multiPath.Identifier);
                }
                PathEndCollection ends = path.Ends;
                // The ends collection is enumerated by end name, and the indexer returns the end.
                // This gives text such as " End1=Source End2=Analyzer".
                foreach (string end in ends)
                {
                    text.Append(' ').Append(end).Append('=').Append(ends[end].Asset);
                }
                text.Append(" elements=").Append(string.Join(",", path.Elements));
                // A null prompt is written as "(none)", so a prompt lost on load shows up as a
                // difference.
                text.Append(" prompt=").Append(path.Prompt == null ? "(none)" : path.Prompt.Text);
            }
            return text.ToString();
        }

        private static XmlNode Save(IComponent component)
        {
            // Uses the component's Site.Container, so the component must be sited before it is
            // saved.
            SerializationManager manager = new SerializationManager(new XmlDocument(), component.Site.Container);
            ConnectionSerializer serializer = (ConnectionSerializer)manager.GetSerializer(component.GetType(), typeof(ConnectionSerializer));
            // The result can be null; an asset with only default values saves nothing.
            return (XmlNode)serializer.Serialize(manager, component);
        }

        private static ConnectionModule Load(XmlNode node, TestHost host, out SerializationManager manager)
        {
            // The out value is set before deserializing, so a caller still gets the manager and
            // its Errors when DeserializeModule throws.
            manager = new SerializationManager(new XmlDocument(), host.Container);
            // A serializer is created directly, and DeserializeModule is called on it instead of
            // going through GetSerializer.
            return (ConnectionModule)new ConnectionModuleSerializer().DeserializeModule(manager, node);
        }

        private static ConnectionSerializer AssetSerializer(SerializationManager manager)
        {
            return (ConnectionSerializer)manager.GetSerializer(typeof(ConnectionAsset), typeof(ConnectionSerializer));
        }

        private static XmlNode Xml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            // Returns the root element, which stays owned by its own document, apart from the
            // document the manager writes to.
            return document.DocumentElement;
        }

        private static string Text(string name, params object[] args)
        {
            // Looks up the named resource string and formats it with the given arguments.
            return string.Format(s_resources.GetString(name), args);
        }
    }
}
