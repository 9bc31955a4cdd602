/*
 * Describes an RF connection made of named paths, each ending in a terminator asset, and computes
 * the reflection coefficient seen through a chosen path or the currently connected path.
 * Initialize installs the typed PathCollection, so new paths are TerminatedPath instances, and the
 * typed Paths and ConnectedPath casts rely on it. For a calculation, the channel name is looked up
 * as a path identifier. The path's active assets are then split into the leading chain and the
 * last, terminating asset, and each name is resolved to a descriptor through the asset descriptor
 * service. Both results are handed to the return-loss routine.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMFramework;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.MeasurementServices;
using System.Xml;
using Agilent.TMComponents.Standard.Properties;
namespace Agilent.TMComponents.Connections
{
	/// <summary>
	///		Summary description for RfTerminalMultiPathConnection.
	/// </summary>
	[Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.TerminalMultipathDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	[Explorable]
    [DesignerSerializer(typeof(RfTerminalMultiPathConnectionSerializer), typeof(ConnectionSerializer))]
    [Description("Description for RfTerminalMutliPathConnection")]
	public class RfTerminalMultiPathConnection : MultiPathBaseConnection, IRfTerminalMultiPathConnection
	{
		#region class RfTerminalMultiPathConnectionSerializer
		/// <summary>
		/// Only deserialization is customised: the module is created through the manager under its
		/// stored name, and its paths and settings are restored by DeserializeConnection.
		/// </summary>
		internal class RfTerminalMultiPathConnectionSerializer : MultiPathBaseConnectionSerializer
		{
			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				RfTerminalMultiPathConnection connection = (RfTerminalMultiPathConnection) manager.CreateInstance(typeof(RfTerminalMultiPathConnection), new object[]{}, GetName(xml as XmlNode), true);
				this.DeserializeConnection(manager, connection, xml);
				return connection;
			}
		}
		#endregion
		/// <summary>
		///		PathCollection implementation
		/// </summary>
		public class PathCollection : MultiPathBaseConnection.PathCollection
		{
			/// <summary>
			///		Constructor for PathCollection
			/// </summary>
			public PathCollection(RfTerminalMultiPathConnection module) : base(module) {}

            /// <summary>
            ///		Returns the TerminatedPath at the given index
            /// </summary>
            public TerminatedPath this[int idx]
            {
                get
                {
                    // Items are returned as TerminatedPath; an item of any other type would raise
                    // an InvalidCastException here.
                    return (TerminatedPath)InnerList[idx];
                }
            }

            /// <summary>
            ///		Use this version to obtain a new instance of a 
            ///		Path.  It will be correctly added to the designer
            ///		and to the collection
            /// </summary>
            protected override Path InternalAdd()
            {
                // The new path is registered with the designer model and placed in the
                // collection.
                Path path = new TerminatedPath();
                AddToModel(path);
                return path;
            }

			/// <summary>
			///		Publicly accessible method for creating a new Path
			/// </summary>
			public Path Add()
			{
				// Goes through InternalAdd, so the new path is a TerminatedPath that is already
				// registered with the designer model.
				return InternalAdd();
			}
		}

        /// <summary>
        /// TerminatedPath implementation
        /// </summary>
        [DesignerSerializer(typeof(TerminatedPathSerializer), typeof(ConnectionSerializer))]
        public class TerminatedPath : MultiPathPath
        {
            /// <summary>
            /// Never null: both constructors create a PathEnd, and the End setter replaces a null
            /// value with a fresh one.
            /// </summary>
            private PathEnd m_End;

            /// <summary>
            ///		Default constructor for TerminatedPath
            /// </summary>
            public TerminatedPath()
                : base(String.Empty)
            {
                m_End = new PathEnd();
            }

            /// <summary>
            ///		Constructor for specifying a name
            /// </summary>
            public TerminatedPath(string name)
                : base(name)
            {
                m_End = new PathEnd();
            }

            /// <summary>
            ///		The End to which this Path is connected
            /// </summary>
            [Description("The End to which this Path is connected")]
            public PathEnd End
            {
                get { return m_End; }
                set { m_End = (value != null) ? value : new PathEnd(); }
            }

            /// <summary>
            ///		The Asset to terminate this path.  Normally this will be
            ///		a TerminationAsset,but it does not necessarily need to be.
            /// </summary>
            [Description("The Terminator Assets of the path")]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public string TerminatorAsset
            {
                get
                {
                    // The terminator is the last asset of the active path elements; for assets
                    // {"A", "B", "T"} this returns "T". With no active elements or no assets it
                    // returns an empty string rather than null.
                    PathElementCollection el = GetActivePathElements();
                    if (el != null && el.GetAllAssets().Length > 0)
                    {
                        string[] assets = el.GetAllAssets();
                        return assets[assets.Length - 1];
                    }
                    else
                        return string.Empty;
                }
            }

            /// <summary>
            /// All assets within this path, minus the Terminator
            /// </summary>
            [Description("The assets in this path. Note: This does not include the terminator Asset")]
            [TypeConverter(typeof(TmStringArrayTypeConverter))]
            public string[] Assets
            {
                get
                {
                    // Drops the last asset, which TerminatorAsset reports instead. For example,
                    // {"A", "B", "T"} gives {"A", "B"}, and a single asset gives an empty array. A
                    // new array is built on every read.
                    PathElementCollection el = GetActivePathElements();
                    if (el != null && el.GetAllAssets().Length > 0)
                    {
                        string[] assets = el.GetAllAssets();
                        ArrayList list = new ArrayList(assets);
                        list.RemoveAt(assets.Length - 1);
                        return (string[])list.ToArray(typeof(string));
                    }
                    else
                        return new string[] { };
                }
            }

            /// <summary>
            ///		Return a copy of our PathEnd in a MMPath friendly way
            /// </summary>
            public override PathEndCollection Ends
            {
                get
                {
                    // Builds a fresh collection on each read, holding the single end under the key
                    // "End".
                    PathEndCollection ends = new PathEndCollection();
                    ends.Add("End", m_End);
                    return ends;
                }
            }

            protected override Path CopyTo(Path path)
            {	
                TerminatedPath termPath = base.CopyTo(path) as TerminatedPath;
                // Clones the End so the copied path does not share it with this one.
                termPath.End = End.Clone();
                return termPath;
            }

            public override Path Clone()
            {
                return CopyTo(new TerminatedPath());
            }
        }

        /// <summary>
        /// Adds nothing to PathConnectionSerializer; it is the type named by the DesignerSerializer
        /// attribute on TerminatedPath.
        /// </summary>
        internal class TerminatedPathSerializer : PathConnectionSerializer
        { }

        #region Constructors
        /// <summary>
        /// Constructor for use with the container
        /// </summary>
        /// <param name="container"></param>
        public RfTerminalMultiPathConnection(IContainer container)
            : base(container)
        { }

        /// <summary>
        /// Constructor for use without the container
        /// </summary>
        public RfTerminalMultiPathConnection()
        { }
        #endregion

        [Description("The collection of Paths contained in this connection object")]
        public new PathCollection Paths
        {
            // Relies on Initialize having installed the typed PathCollection through
            // SetPathCollection.
            get { return (PathCollection)base.Paths; }
        }

        private new TerminatedPath ConnectedPath
        {
            // Null when no path is connected, which the connected-channel GetReflectionCoefficient
            // checks before using it.
            get { return (TerminatedPath)base.ConnectedPath; }
        }

        protected override void Initialize()
        {
            // The typed collection is set before InitializeComponent runs, so paths added from
            // then on are created by the TerminatedPath factory.
            SetPathCollection(new PathCollection(this));
            InitializeComponent();
        }

        private IRfConnectionAsset[] GetRfAssetDescriptors(String channelName)
        {
            // The lookup runs first, but an empty name or an identifier with no match both throw
            // ConnectionIdentifierNotFoundException. The message includes the name and this
            // component's site name. A path with no assets besides its terminator yields an empty
            // chain.
            TerminatedPath path = (TerminatedPath)Paths.LookupByIdentifier(channelName);
            if (channelName == String.Empty || path == null)
                throw new ConnectionIdentifierNotFoundException(String.Format(Standard.Properties.Resources.ConnectionIdentifierNotFound, channelName, this.Site.Name));
            
            // take off the termination asset
            if (path.Assets == null || path.Assets.Length <= 0)
                return new IRfConnectionAsset[]{};
            
            // Reached only when the path has at least one asset before its terminator. The names
            // are copied into a new array, each is resolved to an IRfConnectionAsset descriptor,
            // and the result is converted to a typed array.
            System.String[] assetArray = new string[path.Assets.Length];
            path.Assets.CopyTo(assetArray, 0);
            ArrayList assets = new ArrayList(ConnectionUtilities.GetAssetDescriptors(this, this.AssetDescriptorService, typeof(IRfConnectionAsset), assetArray));
            return (IRfConnectionAsset[])assets.ToArray(typeof(IRfConnectionAsset));
        }

        private IRfTerminationAsset GetRfTerminationAssetDescriptor(String channelName)
        {
            // Uses the same lookup and exceptions as GetRfAssetDescriptors. A path with no
            // terminator gives null, and the callers pass that null on to the return-loss
            // calculation unchanged.
            TerminatedPath path = (TerminatedPath)Paths.LookupByIdentifier(channelName);
            if (channelName == String.Empty || path == null)
                throw new ConnectionIdentifierNotFoundException(String.Format(Standard.Properties.Resources.ConnectionIdentifierNotFound, channelName, this.Site.Name));

            if (path.TerminatorAsset == null || path.TerminatorAsset == string.Empty)
                return null;

            // Resolves the single terminator name to an IRfTerminationAsset descriptor.
            return (IRfTerminationAsset)ConnectionUtilities.GetAssetDescriptor(this, this.AssetDescriptorService, typeof(IRfTerminationAsset), path.TerminatorAsset);
        }

        /// <summary>
        /// Duplicates a deep copy of the connection module
        /// </summary>
        public override ConnectionModule Clone()
        {
            // Copies this module's settings onto a new instance through the inherited CopyTo.
            return CopyTo(new RfTerminalMultiPathConnection());
        }

        private void InitializeComponent()
        {
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
        }

        protected override void ObtainResources()
        {
        }

        protected override void CreateChildComponents()
        {
            base.CreateChildComponents();
        }

        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
        }

        void IRfTerminalMultiPathConnection.Connect(Enum channelName)
        {
            // Uses the enum member's name as the channel identifier, so a member named Port1
            // connects the path whose identifier is "Port1".
            Connect(channelName.ToString());
        }
        void IRfTerminalMultiPathConnection.Connect(string channelName)
        {
            this.Connect(channelName);
        }

        void IRfTerminalMultiPathConnection.Disconnect()
        {
            this.Disconnect();
        }

        // for the connected channel
        double IRfTerminalMultiPathConnection.GetReflectionCoefficient(double frequency, double avgPower, double peakPower)
        {
            // The state transition comes first, and then a connected path is required; if there is
            // none, ConnectionNotEstablishedException is thrown.
            TransitionTo(TmComponentState.Initialized);
            if (ConnectedPath == null)
                throw new ConnectionNotEstablishedException(String.Format(Standard.Properties.Resources.ConnectionNotEstablished, this.Site.Name));
            // The terminator is resolved before the chain, so an unknown identifier is reported by
            // the terminator lookup.
            IRfTerminationAsset termAsset = GetRfTerminationAssetDescriptor(ConnectedPath.Identifier);
            IRfConnectionAsset[] assetChain = GetRfAssetDescriptors(ConnectedPath.Identifier);

            if (assetChain == null)
                throw new RequiredAssetDataNotPresentException(String.Format(Standard.Properties.Resources.NoAssetInComponent, this.Site.Name));
            return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(termAsset, assetChain, frequency, avgPower, peakPower);
        }

        // for the given channel
        double IRfTerminalMultiPathConnection.GetReflectionCoefficient(Enum channelName, double frequency, double avgPower, double peakPower)
        {
            // Works on any channel by name, whether or not it is connected; unlike the
            // connected-channel overload, there is no connected-path check here.
            TransitionTo(TmComponentState.Initialized);
            IRfTerminationAsset termAsset = GetRfTerminationAssetDescriptor(channelName.ToString());
            IRfConnectionAsset[] assetChain = GetRfAssetDescriptors(channelName.ToString());

            if (assetChain == null)
                throw new RequiredAssetDataNotPresentException(String.Format(Standard.Properties.Resources.NoAssetInComponent, this.Site.Name));
            return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(termAsset, assetChain, frequency, avgPower, peakPower);
        }

        // for the given channel
        double IRfTerminalMultiPathConnection.GetReflectionCoefficient(string channelName, double frequency, double avgPower, double peakPower)
        {
            // Follows the same steps as the Enum overload, with the name passed in directly; an
            // empty name throws ConnectionIdentifierNotFoundException.
            TransitionTo(TmComponentState.Initialized);
            IRfTerminationAsset termAsset = GetRfTerminationAssetDescriptor(channelName);
            IRfConnectionAsset[] assetChain = GetRfAssetDescriptors(channelName);

            if (assetChain == null)
                throw new RequiredAssetDataNotPresentException(String.Format(Standard.Properties.Resources.NoAssetInComponent, this.Site.Name));
            return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(termAsset, assetChain, frequency, avgPower, peakPower);
        }

	}
}
