using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMComponents.Standard.Properties;


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// ConnectionAssetCollection provides a strong-typed collection
    /// of ConnectionAssets for a MeasurementPlugIn.
    /// </summary>
    public class ConnectionAssetCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Gets/Sets a ConnectionAsset object for a MeasurementConnection by index.
        /// </summary>
        public ConnectionAsset this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if something other than a ConnectionAsset
                // was stored through the untyped list.
                return (ConnectionAsset)InnerList[index];
            }
            set
            {
                InnerList[index] = value;
            }
        }

        /// <summary>
        /// Adds an ConnectionAsset to a MeasurementConnection.
        /// </summary>
        public void Add(ConnectionAsset asset)
        {
            InnerList.Add(asset);
        }
    }

    /// <summary>
    /// ConnectionAsset defines an Asset within a Measurement Connection.
    /// </summary>
    [Designer("Agilent.TMDeveloper.Design.Connections.ConnectionAssetDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [DesignerSerializer(typeof(ConnectionAssetConnectionSerializer), typeof(ConnectionSerializer))]
    public class ConnectionAsset : System.ComponentModel.Component
    {
        #region "Properties"

        private String m_acquisitionName = string.Empty;

        /// <summary>
        /// The type of asset.
        /// </summary>
        [TypeConverter(typeof(AssetTypeConverter))]
        [Description("Type of Asset.")]
        public Type AssetType { get; set; }

        /// <summary>
        /// Defines whether the Asset is a PathAsset like Cable, Adapter etc or an End equipment
        /// like PNA, Frequency counter etc.
        /// </summary>
        [Description("Defines whether the Asset is a PathAsset like Cable, Adapter etc or an End equipment like PNA, Frequency counter etc.")]
        [DefaultValue(false)]
        public bool IsPathAsset { get; set; }

        /// <summary>
        /// Defines whether the Asset is a LogicalAsset used because of the Connection decomposition 
        /// to match the Measurement decomposition.
        /// </summary>
        [Description("Defines whether the Asset is a LogicalAsset used because of the Connection decomposition to match the Measurement decomposition.")]
        [DefaultValue(false)]
        public bool IsLogicalAsset { get; set; }

        /// <summary>
        /// The name of the Asset in the context of the Measurement.
        /// </summary>
        [Description("Identifies an asset configuration within a configuration store.")]
        [DefaultValue("")]
        [TypeConverter("Agilent.TMDeveloper.Design.NoEmptyStringConverter, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
        [ConnectionInheritance(true)]
        public String AcquisitionName
        {
            get 
            { 
                return m_acquisitionName; 
            }
            set
            {
                // Null is stored as an empty string so the empty-string checks elsewhere, such as
                // in Asset, also cover null.
                m_acquisitionName = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns the AssetDescriptor for this given asset, null if none was defined.
        /// </summary>
        [Browsable(false)]
        public AssetDescriptor Asset
        {
            get
            {
                // With an empty AcquisitionName or no descriptor service there is nothing to look
                // up, so null is returned instead of asking the service.
                IAssetDescriptorService symbolicNameService = (IAssetDescriptorService)GetService(typeof(IAssetDescriptorService));
                if (AcquisitionName != string.Empty && symbolicNameService != null)
                {
                    return symbolicNameService.GetAssetDescriptor(this, AcquisitionName, AssetType, false) as AssetDescriptor;
                }

                return null;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Overridden to provide a service on the current Asset's site for its subClass.  If the site or service
        /// is unavailable, a default instance is provided for the service.
        /// </summary>
        /// <param name="service">Service to get</param>
        /// <returns>Provided service</returns>
        protected override object GetService(Type service)
        {
            //Return default service instance when Site is unavailable
            if (Site == null)
            {
                // Without a site, lookups fall straight to the default provider.
                return TmDefaultServiceProvider.GetService(service);
            }
            // Lookup order: the site itself, then the ITmServiceManager on the site, then the
            // default provider; the first non-null result wins.
            Object serviceObject = Site.GetService(service);
            if (serviceObject != null)
            {
                return serviceObject;
            }
            ITmServiceManager serviceManager = Site.GetService(typeof(ITmServiceManager)) as ITmServiceManager;
            if (serviceManager != null)
            {
                serviceObject = ((IServiceProvider)serviceManager).GetService(service);
            }
            if (serviceObject != null)
            {
                return serviceObject;
            }

            return TmDefaultServiceProvider.GetService(service);
        }

        #endregion
    }

    /// <summary>
    /// Serializer for ConnectionAssets.
    /// </summary>
    internal class ConnectionAssetConnectionSerializer : ConnectionSerializer
    {

        /// <summary>
        /// Method that takes an XmlNode and deserializes an object from
        /// that object.
        /// </summary>
        /// <param name="manager">The IDesignerSerializationManager to use.</param>
        /// <param name="xml">The XmlNode to deserialize from.</param>
        /// <returns>The object deserialized.</returns>
        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            XmlNode node = xml as XmlNode;
            if (node == null)
            {
                return null;
            }
            // Spaces are stripped so the name can serve as a component site name; a missing Name
            // attribute throws a NullReferenceException here.
            String name = node.Attributes["Name"].Value.Replace(" ", "");
            ConnectionAsset asset = (ConnectionAsset)manager.CreateInstance(
                        typeof(ConnectionAsset), new object[] { }, name, true);

            if (node.Attributes["AcquisitionName"] != null)
            {
                // An empty or absent AcquisitionName falls back to the stripped name, so after
                // loading the asset always has a non-empty acquisition name unless Name was itself
                // empty.
                asset.AcquisitionName = (node.Attributes["AcquisitionName"].Value == string.Empty) ? name : node.Attributes["AcquisitionName"].Value;
            }
            else
            {
                asset.AcquisitionName = name;
            }
            if (node.Attributes["Type"] != null)
            {
                // An unresolvable type name leaves AssetType null.
                asset.AssetType = manager.GetType(node.Attributes["Type"].Value);
            }
            if (node.Attributes["IsPathAsset"] != null)
            {
                // XmlConvert accepts only "true", "false", "1" and "0"; other text throws a
                // FormatException.
                asset.IsPathAsset = XmlConvert.ToBoolean(node.Attributes["IsPathAsset"].Value);
            }
            if (node.Attributes["IsLogicalAsset"] != null)
            {
                asset.IsLogicalAsset = XmlConvert.ToBoolean(node.Attributes["IsLogicalAsset"].Value);
            }

            return asset;
        }

        XmlNode m_assetNode;

        /// <summary>
        /// Gets the DOM node created by this serializer.
        /// </summary>
        protected override XmlNode GetNode()
        {
            // The base call is kept for its side effects, but the asset node built by this
            // serializer is returned instead of the base node.
            base.GetNode();
            return m_assetNode;
        }


        /// <summary>
        /// Method that serializes an object to an XMLNode.
        /// </summary>
        /// <param name="manager">The IDesignerSerializationManager used to serialize.</param>
        /// <param name="value">The object being serialized.</param>
        /// <returns>An XML Node representing an object or null.</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            ConnectionAsset model = value as ConnectionAsset;
            if (model == null)
            {
                return null;
            }

            // The node is stored in a field so the four-argument AddAttribute overloads, which go
            // through GetNode, write into this asset element.
            m_assetNode = CreateElement(manager, "Asset");

            AddAttribute(manager,m_assetNode, "Name", model.Site.Name, null);

            // NodeUsed is reset after Name is written so the Name attribute alone does not count;
            // only a non-default property or the Type attribute keeps the element.
            NodeUsed = false;

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(model);
            AddAttribute(manager,"AcquisitionName", model, props["AcquisitionName"], false);
            AddAttribute(manager,"IsPathAsset", model, props["IsPathAsset"], false);
            AddAttribute(manager,"IsLogicalAsset", model, props["IsLogicalAsset"], false);

            if (model.AssetType != null && !IsImported(manager, value))
            {
                AddAttribute(manager,m_assetNode, "Type",
                    String.Join(",", model.AssetType.AssemblyQualifiedName.Split(new char[] { ',' }), 0, 2), null);
            }

            if (!NodeUsed)
            {
                // just empty...
                return null;
            }

            return m_assetNode;
        }
    }
}
