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
    /// The standard multi-channel Rf switched connection module. 
    /// </summary>
    [Description("Connection Module RfMultiChannelConnection")]
    [Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.ChanneledDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [DesignerSerializer(
		typeof(RfMultiChannelConnectionSerializer),
		typeof(ConnectionSerializer))]
    [Explorable]
    public class RfMultiChannelConnection : MultiChannelConnection, IRfMultiChannelConnection
    {
        #region private fields
    
        // Property backing fields are stored as private fields to improve readability,
        // simplify maintenance and allow easier and safer refactoring of names.

        private UnderlyingUncertaintyModelTypes m_underlyingUncertaintyModel;

        #endregion

        #region constructors
        
        /// <summary>
        /// Initializes a new instance of the RfMultiChannelConnection module.
        /// </summary>
        /// <param name="container">The container that this module is added to.</param>
        public RfMultiChannelConnection(IContainer container)
            : base(container)
        {			
        }

        /// <summary>
        /// Initializes a new instance of the RfMultiChannelConnection module.
        /// </summary>
        public RfMultiChannelConnection()
        {
        }

        #endregion

        #region connected items

        /// <summary>
        /// Gets the currently connected Path, or null if none are connected.
        /// </summary>
        new private Path ConnectedPath
        {
            // The cast relies on Initialize having installed a PathCollection that only creates
            // RfMultiChannelConnection.Path items.
            get { return (Path)base.ConnectedPath; }
        }

        /// <summary>
        /// Gets the collection of Paths defined in this connection module.
        /// </summary>
        [Description("The collection of Paths contained in this connection object")]
        public PathCollection Paths
        {
            get { return (PathCollection)base.Paths; }
        }

        #endregion

        #region public methods

        #region rfSwitchedConnection implementation
        void IRfMultiChannelConnection.Connect(int index)
        {
            ((IMultiChannelConnection)this).Connect(index);
        }

        void IRfMultiChannelConnection.Disconnect()
        {
            // Moves the component to Online before disconnecting, matching the state the loss
            // queries require.
            base.TransitionTo(TmComponentState.Online);

            base.OnDisconnect();
        }

        Estimate IRfMultiChannelConnection.GetInsertionLoss(double frequency)
        {
            // Every query first moves the component to Online, so it can change component state
            // even when it later throws.
            base.TransitionTo(TmComponentState.Online);

            if(this.ConnectedPath == null)
            {
                throw new ConnectionNotEstablishedException(
                    string.Format(Resources.ConnectionNotEstablished, Site.Name));
            }

            // The channel index is looked up from the connected path, so the same range check in
            // GetRfAssetDescriptors applies to the connected route as to an index passed in.
            var CalInfo = GetRfAssetDescriptors(this.Paths.GetChannel(ConnectedPath));
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// No descriptors and no assets means the route is treated as lossless, giving a
				// linear gain of 1.0 with zero uncertainty. Assets that exist but yield no
				// descriptors mean calibration data is missing, and that case throws instead.
				if (ConnectedPath.Assets.Length == 0)
				{
					// Connected path has no assets, so make this a zero length connection
					return new Estimate(1.0, 0, double.PositiveInfinity);
				}
				// Reached only when the path names assets but none of them resolve to an
				// IRfConnectionAsset descriptor.
				throw new RequiredAssetDataNotPresentException(
						string.Format(Resources.NoAssetInComponent, this.Site.Name));
			}

			// The result depends on UnderlyingUncertaintyModel, which defaults to EqualProbability
			// in InitializeProperties. Changing that default changes every reported uncertainty.
			return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss(
					CalInfo, frequency, UnderlyingUncertaintyModel);
        }

        double IRfMultiChannelConnection.GetReturnLoss(IRfConnectionPortType port, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            if(this.ConnectedPath == null)
            {
                throw new ConnectionNotEstablishedException(
                    string.Format(Resources.ConnectionNotEstablished, Site.Name));
            }

            var CalInfo = GetRfAssetDescriptors(this.Paths.GetChannel(ConnectedPath));
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// A lossless route reports infinite return loss, meaning no reflection, which
				// pairs with the 1.0 insertion loss estimate.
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

        Estimate IRfMultiChannelConnection.GetInsertionLoss(int index, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            // An index out of range throws ConnectionIdentifierNotFoundException here, before
            // Paths[index] below is read. That keeps the indexer from ever seeing a bad index.
            var CalInfo = GetRfAssetDescriptors(index);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				// This repeats the asset check made inside GetRfAssetDescriptors. It separates "no
				// assets" from "assets without descriptors".
				if (Paths[index].Assets.Length == 0)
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

        double IRfMultiChannelConnection.GetReturnLoss(int index, IRfConnectionPortType port, double frequency)
        {
            base.TransitionTo(TmComponentState.Online);

            var CalInfo = GetRfAssetDescriptors(index);
			if (CalInfo == null || CalInfo.Length == 0)
			{
				if (Paths[index].Assets.Length == 0)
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

		#endregion

        #region overridden methods

        /// <summary>
        /// Overridden to initialize the Rf multi-channel switched connection component.
        /// </summary>
		protected override void Initialize()
		{
			// Replaces the base collection with the RF-typed one, so the casts in Paths,
			// ConnectedPath and the indexer hold.
			SetPathCollection(new PathCollection(this));
		}

        #endregion

        #region helper methods

        /// <summary>
        /// Returns an empty array rather than null when the path has no assets, so callers must
        /// test Length as well as null.
        /// </summary>
        private IRfConnectionAsset[] GetRfAssetDescriptors(int index)
        {
            // Valid indexes run from 0 to Paths.Count - 1. For example, with 3 paths, index 3
            // throws.
            if ((index < 0) || (index >= this.Paths.Count))
            {
                throw new ConnectionIdentifierNotFoundException(
                        string.Format(Resources.ConnectionIdentifierNotFound,
                        index, Site.Name));
            }

            // If there are no assets in the path, just return an empty array.
			if (this.Paths[index].Assets == null || this.Paths[index].Assets.Length == 0)
			{
				return new IRfConnectionAsset[0];
			}

            // The descriptors go through an ArrayList so they can be copied into a strongly typed
            // IRfConnectionAsset array.
            var descriptors = new ArrayList(ConnectionUtilities.GetAssetDescriptors(this, AssetDescriptorService,
						typeof(IRfConnectionAsset),this.Paths[index].Assets));

            return (IRfConnectionAsset[]) descriptors.ToArray(typeof(IRfConnectionAsset));
        }

        #endregion

        #region Clone, IsCompatibleWith
        /// <summary>
        /// Gets a clone of this component (i.e. a new component
        /// with the same properties and child components).
        /// </summary>
        /// <returns>The cloned component</returns>
        public override ConnectionModule Clone()
        {
            return CopyTo(new RfMultiChannelConnection());
        }
        #endregion
        #endregion

        #region public properties

        /// <summary>
        /// The uncertainty model used in calculations for this connection.
        /// </summary>
        [PublishAction(PublishActions.Publish)]
        [Description("The uncertainty model used in calculations for this Rf connection")]
        [PropertyState(PropertyState.ReadWrite)]
        [AutoImplemented(PropertyImplementationStyle.Default)]
        [RuntimeBrowsable(true)]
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
            // Set before the base call, so any base initialization that reads the property already
            // sees EqualProbability.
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

        #region path child class
        /// <summary>
        /// Defines the members of a <see cref="RfMultiChannelConnection"/>
        /// <see cref="Path"/> object.
        /// </summary>
        /// <seealso cref="PathCollection" />
        /// <seealso cref="Path" />
        [DesignerSerializer(typeof(PathSerializer), typeof(ConnectionSerializer))]
        public class Path : MultiChannelConnection.Path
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
                    // Assets are computed from the active path elements on each read. Each read
                    // builds a new array, and the result is an empty array when no elements are
                    // active.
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
                return CopyTo(new RfMultiChannelConnection.Path());
            }
        }
        #endregion
        #region path collection
        /// <summary>
        /// Defines the members of a <see cref="RfMultiChannelConnection"/>
        /// <see cref="PathCollection"/>.
        /// </summary>
        public class PathCollection : MultiChannelConnection.PathCollection
        {
            #region constructors
            #region public constructors
            /// <summary>
            /// Initializes a new instance of <see cref="PathCollection"/>
            /// for a newly created <see cref="RfMultiChannelConnection"/>
            /// </summary>
            /// <param name="module">The <see cref="RfMultiChannelConnection"/>
            /// parent object.</param>
            public PathCollection(RfMultiChannelConnection module)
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
            public new RfMultiChannelConnection.Path this[int idx]
            {
                get { return (RfMultiChannelConnection.Path)InnerList[idx]; }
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
                // Creating the RF-typed Path here is what makes the casts in the indexer and Add
                // valid.
                RfMultiChannelConnection.Path newPath =
                    new RfMultiChannelConnection.Path();
                AddToModel(newPath);
                return newPath;
            }

			/// <summary>
			/// Adds a new Path to the Paths collection, and returns the newly
			/// created child typed object.
			/// </summary>
			/// <returns>The newly added path.</returns>
			public new RfMultiChannelConnection.Path Add()
			{
				return (RfMultiChannelConnection.Path)InternalAdd();
			}

			
            #endregion
        }
        #endregion

		#region serializer
		internal class RfMultiChannelConnectionSerializer : MultiChannelConnectionSerializer
		{
			public override object Deserialize(
				System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager,
				object xml)
			{
				// The module is created through the serialization manager so it is named and sited
				// in the container before the base class reads its connection data.
				var newModule = (RfMultiChannelConnection)manager.CreateInstance(
					typeof(RfMultiChannelConnection),
					new object[0],
					GetName(xml as System.Xml.XmlNode),
					true);

				DeserializeConnection(manager, newModule, xml);

				return newModule;
			}
		}

		internal class PathSerializer : MultiChannelConnection.PathSerializer
		{
		}
		#endregion
    }
}
