using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

using Agilent.TMFramework.ComponentModel;

using Agilent.TMComponents.Standard.Properties;
using System.Collections;

namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// The standard multi-path Rf switched connection module. 
    /// </summary>
    [Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.MultipathDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [DesignerSerializer(
        typeof(RfMultiPathConnectionSerializer),
        typeof(ConnectionSerializer))]
    [Description("Connection Module RfMultiChannelConnection")]
    [Explorable]
    public class RfMultiPathConnection : MultiPathConnection, IRfMultiPathConnection
    {
        #region private fields
    
        // Property backing fields are stored as private fields to improve readability,
        // simplify maintenance and allow easier and safer refactoring of names.

        private UnderlyingUncertaintyModelTypes m_underlyingUncertaintyModel;

        #endregion

        #region constructors
        
        /// <summary>
        /// Initializes a new instance of the RfMultiPathConnection module.
        /// </summary>
        /// <param name="container">The container that this module is added to.</param>
        public RfMultiPathConnection(IContainer container)
            : base(container)
        {			
        }

        /// <summary>
        /// Initializes a new instance of the RfMultiPathConnection module.
        /// </summary>
        public RfMultiPathConnection()
        {
        }

        #endregion

        #region connected items

        /// <summary>
        /// Gets the collection of Paths defined in this connection module.
        /// </summary>
        [Description("The collection of Paths contained in this connection object")]
        public PathCollection Paths
        {
            get { return (PathCollection)base.Paths; }
        }

        /// <summary>
        /// Gets the currently connected Path, or null if none are connected.
        /// </summary>
        private Path ConnectedPath
        {
            get { return (Path)base.ConnectedPath; }
        }

        #endregion // connected items

        #region overridden methods

        /// <summary>
        /// Overridden to initialize the Rf multi-path switched connection component.
        /// </summary>
		protected override void Initialize()
		{
			// Installs the RF-typed collection, which the casts in Paths, ConnectedPath and the
			// indexer depend on.
			SetPathCollection(new PathCollection(this));
		}

        #endregion

        #region helper methods

        private IRfConnectionAsset[] GetRfAssetDescriptors(string channelName)
        {
            // The lookup runs before the empty-name check, so an empty name is rejected even if
            // some path has an empty identifier.
            var connectedPath = this.Paths.LookupByIdentifier(channelName) as Path;
            // A null result also covers a path that exists but is not the RF Path type, because
            // the "as" cast yields null.
            if ((channelName == string.Empty) || connectedPath == null)
            {
                throw new ConnectionIdentifierNotFoundException(
                        string.Format(Resources.ConnectionIdentifierNotFound,
                        channelName, Site.Name));
            }

            // If there are no assets in the path, just return an empty array.
            if (connectedPath.Assets == null || connectedPath.Assets.Length == 0)
            {
                // An empty array rather than null; callers check Length to choose between the
                // lossless result and an exception.
                return new IRfConnectionAsset[0];
            }
            
            // Only descriptors implementing IRfConnectionAsset are requested, so the typed ToArray
            // below matches the requested type.
            var descriptors = new ArrayList(ConnectionUtilities.GetAssetDescriptors(this, AssetDescriptorService,
						typeof(IRfConnectionAsset),connectedPath.Assets));

            return (IRfConnectionAsset[]) descriptors.ToArray(typeof(IRfConnectionAsset));
        }
        #endregion // helper methods

        #region Clone, IsCompatibleWith
        /// <summary>
        /// Gets a clone of this component (i.e. a new component
        /// with the same properties and child components).
        /// </summary>
        /// <returns>The cloned component</returns>
        public override ConnectionModule Clone()
        {
            return CopyTo(new RfMultiPathConnection());
        }
        #endregion

        #region public properties

        /// <summary>
        /// The uncertainty model used in calculations for this connection.
        /// </summary>
        [RuntimeBrowsable(true)]
        [PublishAction(PublishActions.Publish)]
        [AutoImplemented(PropertyImplementationStyle.Default)]
        [Description("The uncertainty model used in calculations for this Rf connection")]
        [PropertyState(PropertyState.ReadWrite)]
        public virtual UnderlyingUncertaintyModelTypes UnderlyingUncertaintyModel
        {
            get { return m_underlyingUncertaintyModel; }
            set { m_underlyingUncertaintyModel = value; }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Called the first time a component is added to the container and after the constructor. Initialize its default values here.
        /// </summary>
        protected override void InitializeProperties()
        {
            // Assigned before the base call so base initialization sees the default model.
            m_underlyingUncertaintyModel = UnderlyingUncertaintyModelTypes.EqualProbability;
            base.InitializeProperties();
        }

        /// <summary>
        /// Called when the component should obtain resources. This module obtains none.
        /// </summary>
        protected override void ObtainResources()
        {
        }

        /// <summary>
        /// Override CreateChildComponents Method to add this Module's child component elements to its collection.
        /// </summary>
        protected override void CreateChildComponents()
        {
            base.CreateChildComponents();
        }

        /// <summary>
        /// Override InitializeChildComponents to initialize the settings for the child components.
        /// </summary>
        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
        }

        #endregion

        #region IRfMultiPathConnection implementation
        void IRfMultiPathConnection.Connect(Enum channelName)
        {
            ((IMultiPathConnection)this).Connect(channelName);
        }

        void IRfMultiPathConnection.Connect(string channelName)
        {
            // The string overload goes straight to the base Connect. The enum overload goes
            // through the IMultiPathConnection interface.
            base.Connect(channelName);
        }

        void IRfMultiPathConnection.Disconnect()
        {
            // Moves the component to Online before the disconnect runs.
            base.TransitionTo(TmComponentState.Online);

            base.OnDisconnect();
        }

        Estimate IRfMultiPathConnection.GetInsertionLoss(double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            if(this.ConnectedPath == null)
            {
                throw new ConnectionNotEstablishedException(
                    string.Format(Resources.ConnectionNotEstablished, Site.Name));
            }

            // Resolves the connected path again by its identifier, so the connected route follows
            // the same lookup and checks as a route chosen by name.
            var CalInfo = GetRfAssetDescriptors(this.ConnectedPath.Identifier);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// Assets are recomputed from the active path elements, so this check reflects the
				// current element state, not a stored list.
				if (ConnectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return new Estimate(1.0, 0, double.PositiveInfinity);
				}
				// Reached only when assets are named but none resolve to an RF descriptor.
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
					CalInfo, frequency, UnderlyingUncertaintyModel);
        }

        double IRfMultiPathConnection.GetReturnLoss(IRfConnectionPortType port, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            if(this.ConnectedPath == null)
            {
                throw new ConnectionNotEstablishedException(
                    string.Format(Resources.ConnectionNotEstablished, Site.Name));
            }

            var CalInfo = GetRfAssetDescriptors(this.ConnectedPath.Identifier);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				if (ConnectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return double.PositiveInfinity;
				}
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}
			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionReturnLoss(
					CalInfo, port, frequency);
        }

        Estimate IRfMultiPathConnection.GetInsertionLoss(Enum channelName, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            // The enum's ToString text must equal a path Identifier. Renaming an enum member
            // breaks the lookup, which then throws ConnectionIdentifierNotFoundException.
            var CalInfo = GetRfAssetDescriptors(channelName.ToString());
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// This lookup always succeeds here, because GetRfAssetDescriptors already threw
				// for an unknown or non-RF path.
				var connectedPath = this.Paths.LookupByIdentifier(channelName.ToString()) as Path;
				if (connectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return new Estimate(1.0, 0, double.PositiveInfinity);
				}
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));

			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
					CalInfo, frequency, UnderlyingUncertaintyModel);
        }

        double IRfMultiPathConnection.GetReturnLoss(Enum channelName, IRfConnectionPortType port, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            var CalInfo = GetRfAssetDescriptors(channelName.ToString());
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// Succeeds for the same reason as the lookup in the enum insertion loss query: an
				// unknown name has already thrown.
				var connectedPath = this.Paths.LookupByIdentifier(channelName.ToString()) as Path;
				if (connectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return Double.PositiveInfinity;
				}
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionReturnLoss(
					CalInfo, port, frequency);
        }

        Estimate IRfMultiPathConnection.GetInsertionLoss(string channelName, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            // An empty string or unknown name throws ConnectionIdentifierNotFoundException before
            // any asset check.
            var CalInfo = GetRfAssetDescriptors(channelName);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// Non-null here, since GetRfAssetDescriptors has already validated the name and
				// the path type.
				var connectedPath = this.Paths.LookupByIdentifier(channelName) as Path;
				if (connectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return new Estimate(1.0, 0, double.PositiveInfinity);
				}
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}

			// The result depends on UnderlyingUncertaintyModel, which defaults to
			// EqualProbability.
			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
					CalInfo, frequency, UnderlyingUncertaintyModel);
        }

        double IRfMultiPathConnection.GetReturnLoss(string channelName, IRfConnectionPortType port, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            var CalInfo = GetRfAssetDescriptors(channelName);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				var connectedPath = this.Paths.LookupByIdentifier(channelName) as Path;
				if (connectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return Double.PositiveInfinity;
				}
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionReturnLoss(
					CalInfo, port, frequency);
        }

        #endregion // IRfMultiPathConnection implementation

        #region path child class
        /// <summary>
        /// Defines the members of a <see cref="RfMultiPathConnection"/>
        /// <see cref="Path"/> object.
        /// </summary>
        /// <seealso cref="PathCollection" />
        /// <seealso cref="Path" />
        [DesignerSerializer(typeof(PathSerializer), typeof(ConnectionSerializer))]
        public class Path : MultiPathConnection.Path
        {
            /// <summary>
            /// Initialize a new instance of Path.
            /// </summary>
            public Path()
            : base(string.Empty)
            { }

            /// <summary>
            /// Initialize a new instance of Path.
            /// </summary>
            /// <param name="name">the name of the switched path.</param>
            public Path(string name)
            : base(name)
            { }

            /// <summary>
            /// The assets that comprise this path.
            /// </summary>
            [Description("The assets that are part of the path")]
            [TypeConverter(typeof(TmStringArrayTypeConverter))]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new string[] Assets
            {
                get
                {
                    // Assets are recomputed from the active path elements on each read, giving an
                    // empty array when none are active.
                    PathElementCollection pes = this.GetActivePathElements();
                    if (pes != null)
                    {
                        // return the RF assets from the same direction as End1 and End2
                        return pes.GetAssets("End1", "End2");
                    }
                    return new String[0];
                }
            }

            /// <summary>
            /// Gets a copy of this path.
            /// </summary>
            /// <returns>A copy of this object.</returns>
            public override Agilent.TMDeveloper.ComponentModel.Connections.Path Clone()
            {
                return CopyTo(new RfMultiPathConnection.Path());
            }
        }
        #endregion
        #region path collection
        /// <summary>
        /// Defines the members of a <see cref="RfMultiPathConnection"/>
        /// <see cref="PathCollection"/>.
        /// </summary>
        public class PathCollection : MultiPathConnection.PathCollection
        {
            #region constructors
            #region public constructors
            /// <summary>
            /// Initializes a new instance of <see cref="PathCollection"/>
            /// for a newly created <see cref="RfMultiPathConnection"/>
            /// </summary>
            /// <param name="module">The <see cref="RfMultiPathConnection"/>
            /// parent object.</param>
            public PathCollection(RfMultiPathConnection module)
                : base(module)
            {
            }
            #endregion
            #endregion

            #region properties
            #region public properties

            /// <summary>
            /// Returns one of a collection of paths defined for this connection
            /// module.
            /// </summary>
            public new RfMultiPathConnection.Path this[int idx]
            {
                get { return (RfMultiPathConnection.Path)InnerList[idx]; }
            }
            #endregion
            #endregion

            #region public methods

            /// <summary>
            /// This method uses InternalAdd to add a new Path to the path collection
            /// and the method AddToModel to add the new Path to the type. A new 
            /// object is instantiated and returned.
            /// </summary>
            /// <returns>The newly created Path object.</returns>
            protected override Agilent.TMDeveloper.ComponentModel.Connections.Path InternalAdd()
            {
                // Only RF-typed paths are created here, so the casts in the indexer and Add hold.
                RfMultiPathConnection.Path newPath =
                    new RfMultiPathConnection.Path();
                AddToModel(newPath);
                return newPath;
            }

			/// <summary>
			/// Adds a new Path to the Paths collection, and returns the newly
			/// created child typed object.
			/// </summary>
			/// <returns>The newly added path.</returns>
			public new RfMultiPathConnection.Path Add()
			{
				return (RfMultiPathConnection.Path)InternalAdd();
			}
            #endregion
        }
        #endregion

        #region serializer
        internal class RfMultiPathConnectionSerializer : MultiPathConnectionSerializer
        {
            public override object Deserialize(
                System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager,
                object xml)
            {
                // The module is created through the manager so it is named and sited before
                // DeserializeConnection fills in its paths.
                var newModule = (RfMultiPathConnection)manager.CreateInstance(
                    typeof(RfMultiPathConnection),
                    new object[0],
                    GetName(xml as System.Xml.XmlNode),
                    true);

                DeserializeConnection(manager, newModule, xml);

                return newModule;
            }
        }

        internal class PathSerializer : MultiPathConnection.PathSerializer
        {
        }
        #endregion
    }
}
