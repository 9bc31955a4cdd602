/*
 * Tests of the connection modules with xUnit. Each test builds its own TestHost, sites a module in
 * it under a name, drives the module through its connection interface, and checks the status
 * events, losses, reflections and exceptions that result. NewHost registers two cables and two
 * terminations as assets that path elements can name. Record captures StatusChanged events in the
 * order they are raised, and Fill names a path and lists its elements. Expected losses are written
 * as linear coefficients and turned into dB with Db. No state is shared between tests.
 */
using System;
using System.Collections.Generic;
using Agilent.TMComponents.Connections;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMComponents.Standard.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Enum members used to connect and query by enum; the tests expect a member to select the
        /// path whose identifier equals the member's name, so PathA, PathB and Empty must match the
        /// identifiers that Fill produces.
        /// </summary>
        public enum Route { PathA, PathB, Empty }

        /// <summary>
        /// The one frequency passed to every loss and reflection query in these tests.
        /// </summary>
        private const double F = 1e9;
        /// <summary>
        /// Short aliases for the two port selectors of the return-loss queries.
        /// </summary>
        private const IRfConnectionPortType In = IRfConnectionPortType.InputPort;
        private const IRfConnectionPortType Out = IRfConnectionPortType.OutputPort;

        // C1 (transmission 0.9, input reflection 0.1, output 0.2) followed by C2 (0.8, 0.3, 0.1), cascaded by
        // hand as CombineElement does: the junction divides by 1 - 0.2 x 0.3 = 0.94.
        private static readonly double CascadeS11 = 0.1 + 0.9 * 0.3 * 0.9 / 0.94;
        /// <summary>
        /// C2's output reflection 0.1 plus C2's transmission squared times C1's output reflection
        /// 0.2, over the same 0.94: 0.1 + 0.128 / 0.94, about 0.2362; CascadeS11 works out to about
        /// 0.3585 the same way.
        /// </summary>
        private static readonly double CascadeS22 = 0.1 + 0.8 * 0.2 * 0.8 / 0.94;

        /// <summary>
        /// Turns a linear coefficient into a positive loss in dB, for example 0.9 to about 0.915 dB
        /// and 0.1 to 20 dB. A coefficient of 1 gives 0, and 0 gives positive infinity, which is
        /// the return loss the tests expect from an ideal path.
        /// </summary>
        private static double Db(double coefficient)
        {
            return -20 * Math.Log10(coefficient);
        }

        /// <summary>
        /// Builds a fresh host for each call, so assets never carry over from one test to another.
        /// </summary>
        private static TestHost NewHost()
        {
            TestHost host = new TestHost();
            // Arguments are name, transmission loss in dB, transmission uncertainty, input return
            // loss and output return loss; 0.009 is a relative uncertainty of 0.009 / 0.9 = 0.01
            // on C1's transmission, and 0.016 / 0.8 = 0.02 on C2's.
            host.Assets.Add(new Cable("C1", Db(0.9), 0.009, Db(0.1), Db(0.2)));
            host.Assets.Add(new Cable("C2", Db(0.8), 0.016, Db(0.3), Db(0.1)));
            // The argument is an SWR: 1.5 gives reflection (1.5 - 1) / (1.5 + 1) = 0.2, and T3's
            // SWR of 3 gives 0.5.
            host.Assets.Add(new Termination("T", 1.5));
            host.Assets.Add(new Termination("T3", 3.0));
            return host;
        }

        /// <summary>
        /// Subscribe before acting on the module; the handler keeps appending for as long as the
        /// module lives, so the list holds every event in the order raised.
        /// </summary>
        private static List<ConnectionStatusChangedEventArgs> Record(ConnectionModule module)
        {
            List<ConnectionStatusChangedEventArgs> events = new List<ConnectionStatusChangedEventArgs>();
            module.StatusChanged += (sender, e) => events.Add(e);
            return events;
        }

        // Names the path, gives a multi-path path its name without spaces as identifier, and adds the elements.
        private static Path Fill(Path path, string name, params string[] elements)
        {
            // The name is what connecting by string looks up; for a multi-path path the identifier
            // is that name with its spaces removed, so "Path A" becomes "PathA" and matches
            // Route.PathA and the Channel the tests expect.
            path.Name = name;
            MultiPathBaseConnection.MultiPathPath multiPath = path as MultiPathBaseConnection.MultiPathPath;
            if (multiPath != null)
            {
                multiPath.Identifier = name.Replace(" ", "");
            }
            // Elements are asset names that the module later looks up among the host's assets, in
            // this order.
            foreach (string element in elements)
            {
                path.Elements.Add(element);
            }
            return path;
        }

        /// <summary>
        /// A transmission of exactly 1, with no uncertainty and infinite degrees of freedom, is
        /// what the tests expect from a path that has no assets.
        /// </summary>
        private static void AssertIdeal(Estimate estimate)
        {
            Assert.Equal(1.0, estimate.Value);
            Assert.Equal(0.0, estimate.Uncertainty);
            Assert.Equal(double.PositiveInfinity, estimate.DegreesOfFreedom);
        }

        // 1. SimpleConnection

        [Fact]
        public void SimpleConnectionConnectsAndDisconnectsItsPath()
        {
            // A SimpleConnection has its own single Path; connecting then disconnecting should
            // raise exactly two events and nothing more.
            SimpleConnection module = new TestHost().Site(new SimpleConnection(), "Simple1");
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ((ISimpleConnection)module).Connect();
            ((ISimpleConnection)module).Disconnect();

            Assert.Equal(2, events.Count);
            Assert.Equal(ConnectionStatus.Disconnected, events[0].FromStatus);
            Assert.Equal(ConnectionStatus.Connected, events[0].ToStatus);
            // The connect event carries the module's one path, no channel, an empty list of paths
            // to disconnect and a retry count of 0.
            Assert.Same(module.Path, events[0].ConnectedPath);
            Assert.Equal(0, events[0].RetryCount);
            Assert.Null(events[0].Channel);
            Assert.Empty(events[0].PathsToDisconnect);
            Assert.Equal(ConnectionStatus.Connected, events[1].FromStatus);
            Assert.Equal(ConnectionStatus.Disconnected, events[1].ToStatus);
            Assert.Null(events[1].ConnectedPath);
        }

        // 2. DirectPromptConnection

        [Theory]
        [InlineData(false, "Connect the cable to port 1", true)]
        [InlineData(true, "Connect the cable to port 1", true)]
        [InlineData(false, "", true)]
        [InlineData(true, "", false)]
        public void DirectPromptConnectionPromptsUnlessNoPromptAndTheTextIsEmpty(bool noPrompt, string text, bool prompted)
        {
            // The table covers all four combinations; the prompt is skipped only when NoPrompt is
            // set and the text is empty, so a non-empty text is still prompted even with NoPrompt
            // set.
            DirectPromptConnection module = new TestHost().Site(new DirectPromptConnection(), "Prompt1");
            module.NoPrompt = noPrompt;
            module.Prompt.Text = text;
            List<PromptRequestEventArgs> prompts = new List<PromptRequestEventArgs>();
            module.PromptRequest += (sender, e) => prompts.Add(e);
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ((ISimpleConnection)module).Connect();

            if (prompted)
            {
                PromptRequestEventArgs prompt = Assert.Single(prompts);
                Assert.Equal(text, prompt.Prompt.Text);
                // The prompt event passes on the module's NoPrompt flag with the text, so the
                // handler decides what to do with it.
                Assert.Equal(noPrompt, prompt.NoPrompt);
            }
            else
            {
                Assert.Empty(prompts);
            }
            // Connecting through a prompt raises no status event; only the disconnect below raises
            // one.
            Assert.Empty(events);

            ((ISimpleConnection)module).Disconnect();

            ConnectionStatusChangedEventArgs disconnected = Assert.Single(events);
            Assert.Equal(ConnectionStatus.Disconnected, disconnected.ToStatus);
            Assert.Null(disconnected.ConnectedPath);
            // Disconnecting must not prompt a second time.
            Assert.Equal(prompted ? 1 : 0, prompts.Count);
        }

        // 3. MultiChannelConnection

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MultiChannelConnectionConnectsByIndexAndHandsOnTheOtherPathsWhenExclusive(bool exclusive)
        {
            // Paths take indices 0, 1, 2 in the order they are added.
            MultiChannelConnection module = new TestHost().Site(new MultiChannelConnection(), "Switch1");
            module.Exclusive = exclusive;
            Path p0 = module.Paths.Add();
            Path p1 = module.Paths.Add();
            Path p2 = module.Paths.Add();
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ((IMultiChannelConnection)module).Connect(1);

            ConnectionStatusChangedEventArgs connected = Assert.Single(events);
            Assert.Equal(ConnectionStatus.Connected, connected.ToStatus);
            Assert.Same(p1, connected.ConnectedPath);
            // The channel reported is the integer index; when Exclusive is set, the other paths
            // are listed in index order for disconnection, and otherwise the list is empty.
            Assert.Equal(1, connected.Channel);
            Assert.Equal(exclusive ? new[] { p0, p2 } : new Path[0], connected.PathsToDisconnect);
        }

        /// <summary>
        /// -1 and 3 lie just outside the three valid indices 0 to 2.
        /// </summary>
        [Theory]
        [InlineData(-1)]
        [InlineData(3)]
        public void MultiChannelConnectionRejectsAnIndexOutsideItsPaths(int index)
        {
            MultiChannelConnection module = new TestHost().Site(new MultiChannelConnection(), "Switch1");
            module.Paths.Add();
            module.Paths.Add();
            module.Paths.Add();
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ConnectionIdentifierNotFoundException error = Assert.Throws<ConnectionIdentifierNotFoundException>(
                () => ((IMultiChannelConnection)module).Connect(index));

            // The message quotes both the bad index and the module's site name, and the failed
            // attempt raises no event.
            Assert.Contains("'" + index + "'", error.Message);
            Assert.Contains("'Switch1'", error.Message);
            Assert.Empty(events);
        }

        // 4. MultiPathConnection

        [Fact]
        public void MultiPathConnectionConnectsByNameWithoutSpacesAndByEnum()
        {
            // Paths are named with spaces, so Fill gives them the identifiers "PathA" and "PathB".
            MultiPathConnection module = new TestHost().Site(new MultiPathConnection(), "Paths1");
            module.Exclusive = true;
            Path a = Fill(module.Paths.Add(), "Path A");
            Path b = Fill(module.Paths.Add(), "Path B");
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ((IMultiPathConnection)module).Connect("Path A");
            ((IMultiPathConnection)module).Connect(Route.PathB);
            ((IMultiPathConnection)module).Disconnect();

            // Connecting by "Path A" with its space finds the path with identifier PathA, and the
            // enum finds PathB. The second connect goes straight from Connected with no disconnect
            // event in between, and each exclusive connect lists the other path. The final
            // disconnect clears both path and channel.
            Assert.Equal(3, events.Count);
            Assert.Same(a, events[0].ConnectedPath);
            Assert.Equal("PathA", events[0].Channel);
            Assert.Equal(new[] { b }, events[0].PathsToDisconnect);
            Assert.Equal(ConnectionStatus.Connected, events[1].FromStatus);
            Assert.Same(b, events[1].ConnectedPath);
            Assert.Equal("PathB", events[1].Channel);
            Assert.Equal(new[] { a }, events[1].PathsToDisconnect);
            Assert.Equal(ConnectionStatus.Disconnected, events[2].ToStatus);
            Assert.Null(events[2].ConnectedPath);
            Assert.Null(events[2].Channel);
        }

        [Fact]
        public void MultiPathConnectionRejectsAnUnknownName()
        {
            MultiPathConnection module = new TestHost().Site(new MultiPathConnection(), "Paths1");
            Fill(module.Paths.Add(), "Path A");
            List<ConnectionStatusChangedEventArgs> events = Record(module);

            ConnectionIdentifierNotFoundException error = Assert.Throws<ConnectionIdentifierNotFoundException>(
                () => ((IMultiPathConnection)module).Connect("Path C"));

            // The unknown name is quoted with its space removed, showing that lookup strips spaces
            // before comparing.
            Assert.Contains("'PathC'", error.Message);
            Assert.Contains("'Paths1'", error.Message);
            Assert.Empty(events);
        }

        // 5. RfConnection

        [Fact]
        public void RfConnectionGivesTheLossesOfItsOnlyAsset()
        {
            // With a single asset there is no junction. The insertion loss comes back as a linear
            // 0.9 with NaN uncertainty, while the return losses come back in dB as the asset's own
            // values.
            RfConnection module = NewHost().Site(new RfConnection(), "Rf1");
            module.Path.Elements.Add("C1");
            IRfConnection connection = module;

            Estimate loss = connection.GetInsertionLoss(F);

            Assert.Equal(0.9, loss.Value, 12);
            Assert.True(double.IsNaN(loss.Uncertainty));
            Assert.Equal(Db(0.1), connection.GetReturnLoss(In, F), 12);
            Assert.Equal(Db(0.2), connection.GetReturnLoss(Out, F), 12);
        }

        // Relative transmission uncertainties 0.009 / 0.9 and 0.016 / 0.8 add 0.0001 + 0.0004; the junction of C1's
        // output (0.2) and C2's input (0.3) adds (0.06 / sqrt 2)^2 = 0.0018 or (sqrt 2 x 0.06)^2 = 0.0072.
        [Theory]
        [InlineData(UnderlyingUncertaintyModelTypes.EqualProbability, 0.0018)]
        [InlineData(UnderlyingUncertaintyModelTypes.KnownProbability, 0.0072)]
        public void RfConnectionCascadesTwoAssets(UnderlyingUncertaintyModelTypes model, double junctionVariance)
        {
            // The cascade's transmission is 0.9 x 0.8 = 0.72. Its uncertainty is 0.72 times the
            // root of the summed relative variances; with the known-probability model that is 0.72
            // x sqrt(0.0077), about 0.0632. The degrees of freedom are infinite.
            RfConnection module = NewHost().Site(new RfConnection(), "Rf1");
            module.Path.Elements.Add("C1");
            module.Path.Elements.Add("C2");
            IRfConnection connection = module;
            connection.UnderlyingUncertaintyModel = model;

            Estimate loss = connection.GetInsertionLoss(F);

            Assert.Equal(0.72, loss.Value, 12);
            Assert.Equal(0.72 * Math.Sqrt(0.0005 + junctionVariance), loss.Uncertainty, 12);
            Assert.Equal(double.PositiveInfinity, loss.DegreesOfFreedom);
            Assert.Equal(Db(CascadeS11), connection.GetReturnLoss(In, F), 9);
            Assert.Equal(Db(CascadeS22), connection.GetReturnLoss(Out, F), 9);

            // A third asset adds its own junction (C2's output 0.1, C1's input 0.1: a 36th of the first), not one
            // scaled by the junctions before it.
            module.Path.Elements.Add("C1");
            // With C1 added again the transmission is 0.72 x 0.9 = 0.648 and the transmission
            // variances sum to 0.0006. The new junction, 0.1 x 0.1 = 0.01, squares to 0.0001
            // against the first junction's 0.0036, which gives the factor 37 / 36.
            Assert.Equal(0.648 * Math.Sqrt(0.0006 + junctionVariance * 37 / 36), connection.GetInsertionLoss(F).Uncertainty, 12);
        }

        /// <summary>
        /// With no path elements, the transmission is ideal and the reflection is 0, which Db turns
        /// into infinite return loss.
        /// </summary>
        [Fact]
        public void RfConnectionWithoutAssetsIsIdeal()
        {
            IRfConnection connection = NewHost().Site(new RfConnection(), "Rf1");

            AssertIdeal(connection.GetInsertionLoss(F));
            Assert.Equal(double.PositiveInfinity, connection.GetReturnLoss(In, F));
        }

        /// <summary>
        /// "Missing" is not among the host's assets; "T" is found but holds termination data rather
        /// than cable data. The valid C1 placed first shows that one bad element fails the whole
        /// path.
        /// </summary>
        [Theory]
        [InlineData("Missing", typeof(RequiredAssetDataNotPresentException))]
        [InlineData("T", typeof(IncompatibleTypeException))]
        public void RfConnectionRejectsAnAssetWithoutCableData(string asset, Type expected)
        {
            RfConnection module = NewHost().Site(new RfConnection(), "Rf1");
            module.Path.Elements.Add("C1");
            module.Path.Elements.Add(asset);
            IRfConnection connection = module;

            Exception error = Assert.Throws(expected, () => connection.GetInsertionLoss(F));

            // The message names the module's site, and the return-loss query fails the same way.
            Assert.Contains("'Rf1'", error.Message);
            Assert.Throws(expected, () => connection.GetReturnLoss(In, F));
        }

        // 6. RfMultiChannelConnection

        [Fact]
        public void RfMultiChannelConnectionGivesLossesPerIndexAndForTheConnectedChannel()
        {
            // Indices follow the order of adding, and the third path has no elements. The model is
            // set to known probability so the cascade's junction variance is 0.0072.
            RfMultiChannelConnection module = NewHost().Site(new RfMultiChannelConnection(), "RfSwitch1");
            Fill(module.Paths.Add(), "One", "C1");
            Fill(module.Paths.Add(), "Two", "C1", "C2");
            module.Paths.Add();
            IRfMultiChannelConnection connection = module;
            connection.UnderlyingUncertaintyModel = UnderlyingUncertaintyModelTypes.KnownProbability;

            Assert.Equal(0.9, connection.GetInsertionLoss(0, F).Value, 12);
            Assert.Equal(Db(0.2), connection.GetReturnLoss(0, Out, F), 12);
            Estimate cascade = connection.GetInsertionLoss(1, F);
            Assert.Equal(0.72, cascade.Value, 12);
            Assert.Equal(0.72 * Math.Sqrt(0.0005 + 0.0072), cascade.Uncertainty, 12);
            Assert.Equal(Db(CascadeS11), connection.GetReturnLoss(1, In, F), 9);
            AssertIdeal(connection.GetInsertionLoss(2, F));
            Assert.Equal(double.PositiveInfinity, connection.GetReturnLoss(2, In, F));

            // Once a channel is connected, the queries without an index answer for it; switching
            // to channel 2 switches them to the ideal empty path.
            connection.Connect(1);
            Assert.Equal(0.72, connection.GetInsertionLoss(F).Value, 12);
            Assert.Equal(Db(CascadeS22), connection.GetReturnLoss(Out, F), 9);
            connection.Connect(2);
            AssertIdeal(connection.GetInsertionLoss(F));
            Assert.Equal(double.PositiveInfinity, connection.GetReturnLoss(Out, F));
        }

        [Fact]
        public void RfMultiChannelConnectionNeedsAConnectedChannelAndAKnownIndex()
        {
            RfMultiChannelConnection module = NewHost().Site(new RfMultiChannelConnection(), "RfSwitch1");
            Fill(module.Paths.Add(), "One", "C1");
            IRfMultiChannelConnection connection = module;

            // The queries without an index fail before any connect and fail again after a
            // disconnect, while an index outside the one path fails with the not-found exception
            // instead.
            ConnectionNotEstablishedException error = Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetInsertionLoss(F));
            Assert.Contains("'RfSwitch1'", error.Message);
            Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetReturnLoss(In, F));
            connection.Connect(0);
            connection.Disconnect();
            Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetInsertionLoss(F));
            Assert.Throws<ConnectionIdentifierNotFoundException>(() => connection.GetInsertionLoss(1, F));
            Assert.Throws<ConnectionIdentifierNotFoundException>(() => connection.GetReturnLoss(-1, In, F));
        }

        // 7. RfMultiPathConnection

        [Fact]
        public void RfMultiPathConnectionGivesLossesByNameByEnumAndForTheConnectedPath()
        {
            // These names have no spaces, so each identifier equals its name and the enum members
            // match them directly.
            RfMultiPathConnection module = NewHost().Site(new RfMultiPathConnection(), "RfPaths1");
            Fill(module.Paths.Add(), "PathA", "C1");
            Fill(module.Paths.Add(), "PathB", "C1", "C2");
            Fill(module.Paths.Add(), "Empty");
            IRfMultiPathConnection connection = module;
            connection.UnderlyingUncertaintyModel = UnderlyingUncertaintyModelTypes.KnownProbability;

            Estimate cascade = connection.GetInsertionLoss("PathB", F);
            Assert.Equal(0.72, cascade.Value, 12);
            Assert.Equal(0.72 * Math.Sqrt(0.0005 + 0.0072), cascade.Uncertainty, 12);
            Assert.Equal(Db(CascadeS11), connection.GetReturnLoss("PathB", In, F), 9);
            Assert.Equal(0.9, connection.GetInsertionLoss(Route.PathA, F).Value, 12);
            Assert.Equal(Db(0.2), connection.GetReturnLoss(Route.PathA, Out, F), 12);
            AssertIdeal(connection.GetInsertionLoss(Route.Empty, F));
            Assert.Equal(double.PositiveInfinity, connection.GetReturnLoss("Empty", In, F));

            // Connecting with a spaced name still finds PathB, and the queries without a name then
            // use that path until Route.Empty is connected.
            connection.Connect("Path B");
            Assert.Equal(0.72, connection.GetInsertionLoss(F).Value, 12);
            Assert.Equal(Db(CascadeS22), connection.GetReturnLoss(Out, F), 9);
            connection.Connect(Route.Empty);
            AssertIdeal(connection.GetInsertionLoss(F));
        }

        [Fact]
        public void RfMultiPathConnectionNeedsAConnectedPathAndAKnownName()
        {
            RfMultiPathConnection module = NewHost().Site(new RfMultiPathConnection(), "RfPaths1");
            Fill(module.Paths.Add(), "PathA", "C1");
            // A path added without Fill has no name or elements.
            module.Paths.Add();
            IRfMultiPathConnection connection = module;

            ConnectionNotEstablishedException error = Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetInsertionLoss(F));
            Assert.Contains("'RfPaths1'", error.Message);
            Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetReturnLoss(In, F));
            ConnectionIdentifierNotFoundException unknown = Assert.Throws<ConnectionIdentifierNotFoundException>(
                () => connection.GetInsertionLoss(Route.PathB, F));
            // The enum member's name is quoted when no path carries that identifier.
            Assert.Contains("'PathB'", unknown.Message);
            // An empty name is refused although the second path has an empty identifier.
            Assert.Throws<ConnectionIdentifierNotFoundException>(() => connection.GetReturnLoss(string.Empty, In, F));
        }

        // 8. Terminal modules: SWR 1.5 loads with reflection 0.5 / 2.5 = 0.2 (13.98 dB).

        [Theory]
        [InlineData("T", 0.2)]
        [InlineData("C1,T", 0.26875)] // 0.1 + 0.9 x 0.2 x 0.9 / (1 - 0.2 x 0.2)
        [InlineData("C1,C2,T", 0.48166592228673516)] // S11 + S21^2 x 0.2 / (1 - S22 x 0.2) of the C1, C2 cascade
        public void RfTerminalConnectionLoadsItsAssetsWithItsLastAsset(string elements, double reflection)
        {
            // The comma-separated elements are added in order, and the last one acts as the load
            // on the ones before it. The result is a return loss in dB, so it is compared with Db
            // of the expected reflection.
            RfTerminalConnection module = NewHost().Site(new RfTerminalConnection(), "Term1");
            foreach (string element in elements.Split(','))
            {
                module.Path.Elements.Add(element);
            }

            double returnLoss = ((IRfTerminalConnection)module).GetReflectionCoefficient(F, 0.001, 0.002);

            Assert.Equal(Db(reflection), returnLoss, 9);
        }

        [Fact]
        public void RfTerminalConnectionWithoutTerminatorThrows()
        {
            // With no elements there is no last asset to act as the load.
            IRfTerminalConnection connection = NewHost().Site(new RfTerminalConnection(), "Term1");

            Assert.Throws<RequiredAssetDataNotPresentException>(() => connection.GetReflectionCoefficient(F, 0, 0));
        }

        [Fact]
        public void RfTerminalMultiChannelConnectionLoadsEveryChannelWithItsTerminatorAsset()
        {
            RfTerminalMultiChannelConnection module = NewHost().Site(new RfTerminalMultiChannelConnection(), "TermSwitch1");
            // Here the load is named by TerminatorAsset rather than taken from the path.
            module.TerminatorAsset = "T";
            // The last element of each path is dropped; T3 (SWR 3) must not be used as the load.
            Fill(module.Paths.Add(), "One", "T3");
            Fill(module.Paths.Add(), "Two", "C1", "T3");
            IRfTerminalMultiChannelConnection connection = module;

            // Path "One" is left with nothing once T3 is dropped, so the result is T alone:
            // Db(0.2), about 13.98 dB. Path "Two" becomes C1 loaded by T, the same 0.26875 as
            // "C1,T" above.
            Assert.Equal(13.98, connection.GetReflectionCoefficient(0, F, 0, 0), 2);
            Assert.Equal(Db(0.26875), connection.GetReflectionCoefficient(1, F, 0, 0), 9);
            ConnectionNotEstablishedException error = Assert.Throws<ConnectionNotEstablishedException>(
                () => connection.GetReflectionCoefficient(F, 0, 0));
            Assert.Contains("'TermSwitch1'", error.Message);
            // Index 2 is past the two paths, so it fails as not found rather than as not
            // connected.
            Assert.Throws<ConnectionIdentifierNotFoundException>(() => connection.GetReflectionCoefficient(2, F, 0, 0));

            connection.Connect(1);
            Assert.Equal(Db(0.26875), connection.GetReflectionCoefficient(F, 0, 0), 9);
        }

        [Fact]
        public void RfTerminalMultiPathConnectionLoadsByNameByEnumAndForTheConnectedPath()
        {
            RfTerminalMultiPathConnection module = NewHost().Site(new RfTerminalMultiPathConnection(), "TermPaths1");
            // Without TerminatorAsset, the last element of each path, T, is the load: PathA is T
            // alone at 0.2, and PathB is C1 loaded by T.
            Fill(module.Paths.Add(), "PathA", "T");
            Fill(module.Paths.Add(), "PathB", "C1", "T");
            IRfTerminalMultiPathConnection connection = module;

            Assert.Equal(Db(0.26875), connection.GetReflectionCoefficient("PathB", F, 0, 0), 9);
            Assert.Equal(Db(0.2), connection.GetReflectionCoefficient(Route.PathA, F, 0, 0), 9);
            Assert.Throws<ConnectionNotEstablishedException>(() => connection.GetReflectionCoefficient(F, 0, 0));
            ConnectionIdentifierNotFoundException unknown = Assert.Throws<ConnectionIdentifierNotFoundException>(
                () => connection.GetReflectionCoefficient("PathC", F, 0, 0));
            // The not-found message for an unknown path name quotes the module's site name.
            Assert.Contains("'TermPaths1'", unknown.Message);

            connection.Connect("Path B");
            Assert.Equal(Db(0.26875), connection.GetReflectionCoefficient(F, 0, 0), 9);
        }

        // 9. Clone

        [Theory]
        [InlineData(typeof(SimpleConnection))]
        [InlineData(typeof(DirectPromptConnection))]
        [InlineData(typeof(MultiChannelConnection))]
        [InlineData(typeof(MultiPathConnection))]
        [InlineData(typeof(RfConnection))]
        [InlineData(typeof(RfMultiChannelConnection))]
        [InlineData(typeof(RfMultiPathConnection))]
        [InlineData(typeof(RfTerminalConnection))]
        [InlineData(typeof(RfTerminalMultiChannelConnection))]
        [InlineData(typeof(RfTerminalMultiPathConnection))]
        public void CloneCopiesPropertiesAndPathsWithoutSharingAPath(Type type)
        {
            // Each module type is made by reflection and sited under the same name, so one test
            // covers all ten.
            ConnectionModule module = new TestHost().Site((ConnectionModule)Activator.CreateInstance(type), "Module1");
            module.AcquisitionName = "Acquired1";
            module.Exclusive = true;
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { "UnderlyingUncertaintyModel", UnderlyingUncertaintyModelTypes.KnownProbability },
                { "NoPrompt", true },
                { "TerminatorAsset", "T" }
            };
            foreach (KeyValuePair<string, object> value in values)
            {
                // The null-conditional call skips properties that a type lacks, so only the types
                // that have UnderlyingUncertaintyModel, NoPrompt or TerminatorAsset get them set.
                type.GetProperty(value.Key)?.SetValue(module, value.Value);
            }
            DirectPromptConnection direct = module as DirectPromptConnection;
            MultiChannelConnection channels = module as MultiChannelConnection;
            if (direct != null)
            {
                direct.Prompt.Text = "Plug in the cable";
            }
            if (channels != null)
            {
                channels.End2.Asset = "Analyzer";
            }
            MultiChannelBaseConnection multiChannel = module as MultiChannelBaseConnection;
            MultiPathBaseConnection multiPath = module as MultiPathBaseConnection;
            // Multi-channel and multi-path modules get two new paths, and the other modules have
            // their existing paths filled. Each path gets the elements C1 and C2 or C3, a name
            // such as "Path 0" and therefore the identifier "Path0", plus its own prompt.
            Path[] paths = multiChannel != null ? new[] { multiChannel.Paths.Add(), multiChannel.Paths.Add() }
                : multiPath != null ? new[] { multiPath.Paths.Add(), multiPath.Paths.Add() }
                : module.GetPaths();
            for (int i = 0; i < paths.Length; i++)
            {
                Fill(paths[i], "Path " + i, "C1", "C" + (i + 2));
                paths[i].Prompt = new Prompt { Text = "Connect " + i };
            }

            // Every setting made above has to survive the clone, and nothing made above may be the
            // same object in the clone.
            ConnectionModule clone = module.Clone();

            Assert.IsType(type, clone);
            Assert.Equal("Acquired1", clone.AcquisitionName);
            Assert.True(clone.Exclusive);
            foreach (KeyValuePair<string, object> value in values)
            {
                if (type.GetProperty(value.Key) != null)
                {
                    Assert.Equal(value.Value, type.GetProperty(value.Key).GetValue(clone));
                }
            }
            if (direct != null)
            {
                Assert.Equal("Plug in the cable", ((DirectPromptConnection)clone).Prompt.Text);
                // The prompt must be a separate object with the same text, so editing one module's
                // prompt leaves the other's alone.
                Assert.NotSame(direct.Prompt, ((DirectPromptConnection)clone).Prompt);
            }
            if (channels != null)
            {
                Assert.Equal("Analyzer", ((MultiChannelConnection)clone).End2.Asset);
            }
            Path[] copies = clone.GetPaths();
            Assert.Equal(paths.Length, copies.Length);
            for (int i = 0; i < paths.Length; i++)
            {
                // Each copy must be a new object of the same path type, with the same name,
                // elements and end assets, and with its ends and prompt as new objects too.
                Assert.NotSame(paths[i], copies[i]);
                Assert.IsType(paths[i].GetType(), copies[i]);
                Assert.Equal(paths[i].Name, copies[i].Name);
                Assert.Equal(paths[i].Elements, copies[i].Elements);
                foreach (string end in paths[i].Ends.Keys)
                {
                    Assert.Equal(paths[i].Ends[end].Asset, copies[i].Ends[end].Asset);
                    Assert.NotSame(paths[i].Ends[end], copies[i].Ends[end]);
                }
                if (multiPath != null)
                {
                    Assert.Equal("Path" + i, ((MultiPathBaseConnection.MultiPathPath)copies[i]).Identifier);
                }
                Assert.Equal("Connect " + i, copies[i].Prompt.Text);
                Assert.NotSame(paths[i].Prompt, copies[i].Prompt);
            }
            // The cloned paths belong to the clone, not to the original.
            Assert.All(copies, copy => Assert.Same(clone, copy.Module));
        }

        // 10. The public math

        [Fact]
        public void CombineElementCascadesTheSecondElementAfterTheFirst()
        {
            // The constructor takes S11, S22, S12, S21; the junction divides by 1 - S22a x S11b = 1 - 0.1 x 0.2 = 0.98.
            RfConnectionElement first = new RfConnectionElement(0.05, 0.1, 0.7, 0.9);

            // CombineElement changes the first element in place. S21 is 0.9 x 0.9 / 0.98 and S12
            // is 0.7 x 0.6 / 0.98. S11 adds the first element's S12 x the second's S11 x the
            // first's S21, and S22 adds the second's S21 x the first's S22 x the second's S12,
            // each over the same 0.98.
            first.CombineElement(new RfConnectionElement(0.2, 0.15, 0.6, 0.9));

            Assert.Equal(0.81 / 0.98, first.S21, 12); // about 0.8265
            Assert.Equal(0.7 * 0.6 / 0.98, first.S12, 12);
            Assert.Equal(0.05 + 0.7 * 0.2 * 0.9 / 0.98, first.S11, 12);
            Assert.Equal(0.15 + 0.9 * 0.1 * 0.6 / 0.98, first.S22, 12);
        }

        [Fact]
        public void UncertaintyMathTakesNoAssetsAsIdealAndRefusesMissingInput()
        {
            // The static math is called directly with the same two cables, with no host or module
            // involved.
            IRfConnectionAsset[] cables =
            {
                new Cable("C1", Db(0.9), 0.009, Db(0.1), Db(0.2)),
                new Cable("C2", Db(0.8), 0.016, Db(0.3), Db(0.1))
            };

            // An empty asset array is ideal, whereas a null array throws.
            AssertIdeal(ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
                new IRfConnectionAsset[0], F, UnderlyingUncertaintyModelTypes.EqualProbability));
            Assert.Throws<RequiredAssetDataNotPresentException>(() => ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
                null, F, UnderlyingUncertaintyModelTypes.EqualProbability));
            Assert.Throws<RequiredAssetDataNotPresentException>(() => ConnectionMeasurementUncertaintyMath.CalculateRfConnectionReturnLoss(
                null, In, F));
            // Assert.Throws requires the exact type, so an undefined model value must raise a
            // plain Exception, and its message includes the value 7.
            Exception undefined = Assert.Throws<Exception>(() => ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
                cables, F, (UnderlyingUncertaintyModelTypes)7));
            Assert.Contains("7", undefined.Message);
        }
    }
}
