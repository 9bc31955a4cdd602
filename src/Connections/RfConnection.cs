using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMComponents.Standard.Properties;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

namespace Agilent.TMComponents.Connections
{

    /// <summary>
    /// Summary description for RfConnectionModule.
    /// </summary>
    [DesignerSerializer(typeof(RfConnection.RfConnectionSerializer), typeof(ConnectionSerializer))]
    [Explorable]
    [Description("Connection Module RfConnectionModule")]
    [System.ComponentModel.Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.SimpleDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    public class RfConnection : SimpleConnection, IRfConnection
    {
        #region RfConnection Fields
        private UnderlyingUncertaintyModelTypes m_underlyingUncertaintyModel;
        #endregion

        /// <summary>
        /// Construct the RfConnectionModule and adds it to the specified container
        /// </summary>
        /// <param name="container"></param>
        public RfConnection(IContainer container)
            : base(container)
        {
        }
        public RfConnection() { }

        #region RfConnection Path Property
        [Description("The Path contained by this connection object.")]
        public new RfConnection.SimplePath Path
        {
            // The cast holds while Initialize, or any caller of the setter, supplies an
            // RfConnection.SimplePath; a path of another type would throw InvalidCastException
            // here.
            get { return (RfConnection.SimplePath)base.Path; }
            set { SetPath(value); }
        }
        #endregion

        #region RfConnection Initialize Method

        /// <summary>
        /// Initializes this connection module.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize the Path property of this connection module.
            SetPath(new RfConnection.SimplePath());
        }

        #endregion

        #region RfConnection GetRfConnectionDescriptors Method

        /// <summary>
        /// Gets the RF Connection descriptors from the Paths that have been set to the connection
        /// </summary>
        private IRfConnectionAsset[] GetRfAssetDescriptors()
        {
            // The Assets getter builds a new array each time; with no assets, an empty array is
            // returned without calling the descriptor service.
            if (Path.Assets == null || Path.Assets.Length == 0)
            {
                return new IRfConnectionAsset[] { };
            }
            else
            {
                ArrayList rfDescriptors =
                    new ArrayList(ConnectionUtilities.GetAssetDescriptors(this, AssetDescriptorService,
                    typeof(IRfConnectionAsset),
                    Path.Assets));

                // Only descriptors that implement IRfConnectionAsset are requested, so the result
                // may be shorter than Path.Assets.
                return (IRfConnectionAsset[])rfDescriptors.ToArray(typeof(IRfConnectionAsset));
            }

        }
        #endregion

        #region RfConnection Clone Method

        public override ConnectionModule Clone()
        {
            return CopyTo(new RfConnection());
        }

        #endregion


        /// <summary>
        /// Returns the uncertainty model type used to calculate uncertainty estimates 
        /// </summary>
        [RuntimeBrowsable(true)]
        [PublishAction(PublishActions.Enable)]
        [AutoImplemented(PropertyImplementationStyle.Default)]
        [PropertyState(PropertyState.Hidden)]
        [Description("The uncertainty model used in calculations for this Rf connection")]
        public virtual UnderlyingUncertaintyModelTypes UnderlyingUncertaintyModel
        {
            get { return m_underlyingUncertaintyModel; }
            set { m_underlyingUncertaintyModel = value; }
        }



        #region RfConnection InitializeProperties Method
        protected override void InitializeProperties()
        {
            // The model is set before the base call, so the base initialization already sees
            // EqualProbability as the default.
            m_underlyingUncertaintyModel = UnderlyingUncertaintyModelTypes.EqualProbability;

            base.InitializeProperties();
        }
        #endregion

        #region RfConnection ObtainResources Method
        protected override void ObtainResources()
        {
        }
        #endregion

        #region RfConnectionModule CreateChildComponents Method

        protected override void CreateChildComponents()
        {
            base.CreateChildComponents ();
        }
        #endregion

        #region RfConnectionModule InitializeChildComponents Method

        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents ();
        }
        #endregion

        #region IRfConnection Interface


        void IRfConnection.Connect()
        {
            Connect();
        }

        void IRfConnection.Disconnect()
        {
            Disconnect();
        }

        /// <summary>
        /// Returns  the estimate for the insertion loss of the RF connection module configuration.
        /// This insertion loss is calculated using the asset descriptor calculation model.
        /// </summary>
        /// <param name="frequency">The frequency in Hz to calculate the insertion loss at.</param>
        /// <returns>The insertion loss of the connection.</returns>
        Estimate IRfConnection.GetInsertionLoss(double frequency)
        {

            // The component is moved to Ready before assets are read, so that descriptor lookup
            // has a prepared component to work with.
            TransitionTo(TmComponentState.Ready);

            IRfConnectionAsset[] assetDescriptors = GetRfAssetDescriptors();

            if (assetDescriptors == null || assetDescriptors.Length == 0)
            {
                // With no assets at all, the connection counts as ideal; otherwise, assets that
                // supply no RF data are treated as an error rather than as zero loss.
                if (Path.Assets.Length == 0)
                {
                    // The ideal case returns an Estimate of 1.0, 0.0 and positive infinity, as
                    // passed here.
                    return new Estimate(1.0, 0.0, double.PositiveInfinity);

                }
                else
                {
                    throw new RequiredAssetDataNotPresentException(
                    string.Format(Resources.NoAssetInComponent, Site.Name));
                }
            }

            return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionInsertionLoss
                (assetDescriptors, frequency, UnderlyingUncertaintyModel);
        }

        /// <summary>
        /// Get the Return Loss of the connection.
        /// </summary>
        /// <param name="port">The port to return the return loss for.</param>
        /// <param name="frequency">The frequency to calculate the return loss at.</param>
        /// <returns>The return loss in db for the connection</returns>
        double IRfConnection.GetReturnLoss(IRfConnectionPortType port, double frequency)
        {

            // The component is moved to Ready before assets are read, as in GetInsertionLoss.
            TransitionTo(TmComponentState.Ready);

            IRfConnectionAsset[] assetDescriptors = GetRfAssetDescriptors();

            if (assetDescriptors == null || assetDescriptors.Length == 0)
            {
                if (Path.Assets.Length == 0)
                {
                    // With no assets, the return loss is positive infinity, meaning no reflection.
                    return double.PositiveInfinity;

                }
                else
                {
                    // Assets exist but none supplies RF data, so the error is raised with the site
                    // name; this requires the component to be sited.
                    throw new RequiredAssetDataNotPresentException(
                    string.Format(Resources.NoAssetInComponent, Site.Name));
                }
            }
            else
            {
                return ConnectionMeasurementUncertaintyMath.CalculateRfConnectionReturnLoss(assetDescriptors, port, frequency);
            }
        }

        #endregion

        #region Serializers

        internal class RfConnectionSerializer : SinglePathBaseConnection.SinglePathBaseConnectionSerializer
        {
            public override object Deserialize(IDesignerSerializationManager manager, object xml)
            {
                // The instance is created through the manager under the name from the XML before
                // its contents are deserialized into it.
                RfConnection result = (RfConnection)manager.CreateInstance(typeof(RfConnection), new Object[] { }, GetName(xml as System.Xml.XmlNode), true);
                DeserializeConnection(manager, result, xml);
                return result;
            }
        }


        /// <summary>
        /// The SimplePath class is the path that an RF connection uses to make measurements.
        /// </summary>
        [DesignerSerializer(typeof(SimplePathSerializer), typeof(ConnectionSerializer))]
        public new class SimplePath : SimpleConnection.SimplePath
        {

            /// <summary>
            /// This Is a constructor for a Path object
            /// </summary>
            public SimplePath()
                : base(string.Empty)
            {
            }


            public SimplePath(string name)
                : base(name)
            {
            }

            /// <summary>
            /// Assets is derived from the active path ends and is hidden from serialization, so it
            /// is never persisted.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [TypeConverter(typeof(TmStringArrayTypeConverter))]
            [Description("The assets that are part of the path")]
            public string[] Assets
            {
                get
                {
                    PathElementCollection activeEnds = GetActivePathElements();
                    // When no path elements are active, an empty array is returned rather than
                    // null.
                    if (activeEnds != null)
                    {
                        return activeEnds.GetAssets(new string[] { "End1", "End2" });
                    }
                    return new string[] { };
                }

            }

            public override Path Clone()
            {
                // Cloning uses this subclass, so the copy keeps the Assets property; CopyTo in the
                // base class clones both ends.
                return CopyTo(new RfConnection.SimplePath());
            }
        }

        internal class SimplePathSerializer : SimpleConnection.SimplePathSerializer
        {
        }

        #endregion
    }
}
