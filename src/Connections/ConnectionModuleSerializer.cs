using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Class to serialize and deserialize a ConnectionModule object
    /// </summary>
    public class ConnectionModuleSerializer : ConnectionSerializer
    {
        #region Methods

        /// <summary>
        /// Method that takes an XmlNode and deserializes an object from
        /// that object.
        /// </summary>
        /// <param name="manager">The IDesignerSerializationManager to use.</param>
        /// <param name="xml">The XmlNode to deserialize from.</param>
        /// <returns>The object deserialized.</returns>
        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            //The ConnectionModule deserialization is handled separately
            return null;
        }

        /// <summary>
        /// This method is used to return the Xml version of the object so that the
        /// derived classes can append data to this. For classes that does not have
        /// to add more contents, this method can be used directly to do the 
        /// serialization also.
        /// </summary>
        /// <param name="manager">the IDesignerSerializationManager used to serialize</param>
        /// <param name="value">the object being serialized</param>
        /// <returns>node that represents the serialize object or null when nothing was serialized.</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            ConnectionModule module = value as ConnectionModule;
            m_moduleNode = CreateElement(manager, "ConnectionObject");

            // Ref holds the site name, which GetName reads back as the component name on load.
            AddAttribute(manager, m_moduleNode, "Ref", module.Site.Name, null);

            // Reset after Ref so a module with only its Ref written returns null below.
            NodeUsed = false;

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(module);

            // The acquisition name goes out as the Name attribute; the true flag differs from the
            // other calls and governs how this one is written.
            AddAttribute(manager, "Name", module, props["AcquisitionName"], true);


            // serialize all Browsable properties that are assignable.
            foreach (PropertyDescriptor prop in props)
            {
                // Path-typed properties are skipped here because each connection type writes its
                // paths as child elements, not attributes.
                if (prop.Name == "AcquisitionName" || (prop.SerializationVisibility == DesignerSerializationVisibility.Hidden) 
                    || prop.DesignTimeOnly || typeof(Path).IsAssignableFrom(prop.PropertyType))
                {
                    continue;
                }

                AddAttribute(manager, prop.Name, module, prop, false);
            } 

            // Imported modules get no type attribute; their type is taken from elsewhere on load.
            if (!IsImported(manager, module))
            {
                SerializeTypeAttribute(manager, module);
            }

            if (!NodeUsed)
            {
                // just empty...
                return null;
            }

            return m_moduleNode;
        }

        XmlNode m_moduleNode;

        /// <summary>
        /// Gets the DOM node created by this serializer.
        /// </summary>
        protected override XmlNode GetNode()
        {
            base.GetNode();
            return m_moduleNode;
        }

        /// <summary>
        /// Track used connection modeule names in an effort to create uniqueness where possible.
        /// </summary>
        private readonly ArrayList nameColl = new ArrayList();
        /// <summary>
        /// Gets a guaranteed unique name in an effort to better support legacy configurations that
        /// may not have unique connection module names.
        /// </summary>
        /// <example>
        /// Call the method n times to get a list of guaranteed unique names of the form baseName1, 
        /// baseName2, baseName3...and so on.
        /// </example>
        private string GetUniqueName(string baseName)
        {
            // Numbering starts at 1 and the suffix is appended directly, so "X_Filtered" yields
            // "X_Filtered1", then "X_Filtered2". Names are only remembered for this serializer
            // instance.
            int uniqueMarker = 1;
            string name = baseName + uniqueMarker;
            while (nameColl.Contains(name))
            {
                uniqueMarker++;
                name = baseName + uniqueMarker;
            }
            nameColl.Add(name);
            return name;
        }

        /// <summary>
        /// Gets the name of the module given an element.
        /// </summary>
        /// <param name="node">The XmlNode to get the name from.</param>
        /// <returns>The string representing the name.</returns>
        protected virtual string GetName(XmlNode node)
        {
            // Determine acquisition name first
            string name = string.Empty;
            if (node.Attributes["Name"] != null)
            {
                // Spaces are removed from Name, but a Ref value is used exactly as written.
                name = node.Attributes["Name"].Value.Replace(" ", "");
            }
            string acquisitionName = name;
            // Determine component site name second
            if (node.Attributes["Ref"] != null)
            {
                // Ref takes priority over Name as the component name; Filter is only consulted
                // when Ref is absent.
                acquisitionName = node.Attributes["Ref"].Value;
            }
            else if (node.Attributes["Filter"] != null)
            {
                // When encountering a simple filter, our best guess is that it is part of
                // of a chained filter used by a multiRfChannel connection module
                // To get a unique referable name
                acquisitionName = GetUniqueName(name + "_Filtered"); // For network connections that use a PNA and filters
            }

            return acquisitionName;
        }
    
        /// <summary>
        /// Reads deserialized connection
        /// </summary>
        /// <param name="manager">IDesignerSerializationManager object</param>
        /// <param name="connection">connection to deserialize</param>
        /// <param name="xml">XML to deserialize to</param>
        protected virtual void DeserializeConnection(IDesignerSerializationManager manager, ConnectionModule connection, object xml)
        {
            XmlNode node = xml as XmlNode;

            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(connection);

            SetAttributeValue(manager, connection, propertyCollection["AcquisitionName"], "Name", node, false);

            // An empty Name attribute falls back to the site name so the module always has an
            // acquisition name once it has a site.
            if (connection.AcquisitionName == string.Empty && connection.Site != null)
            {
                connection.AcquisitionName = connection.Site.Name;
            }

            // Deserialize all Browsable properties that are assignable.
            foreach (PropertyDescriptor prop in propertyCollection)
            {
                // Unlike Serialize, design-time-only and Path-typed properties are not skipped
                // here; SetAttributeValue is called for them with their own names.
                if (prop.Name == "AcquisitionName" || (prop.SerializationVisibility == DesignerSerializationVisibility.Hidden))
                {
                    continue;
                }
                SetAttributeValue(manager, connection, prop, prop.Name, node, false);
            }
        }

        /// <summary>
        /// Method that takes an XmlNode and deserializes an object from
        /// that object.
        /// </summary>
        /// <param name="manager">The IDesignerSerializationManager to use.</param>
        /// <param name="xml">The XmlNode to deserialize from.</param>
        /// <returns>The object deserialized.</returns>
        public object DeserializeModule(IDesignerSerializationManager manager, object xml)
        {
            XmlNode node = xml as XmlNode;
            // A module needs either Name or Ref to get a component name; with neither the error is
            // reported and an exception thrown.
            if(node.Attributes["Name"] == null && node.Attributes["Ref"] == null)
            {
                manager.ReportError(
                            String.Format(Resources.MissingNameinConnectionModule) +
                            System.Environment.NewLine);
                throw new Exception(String.Format(Resources.MissingNameinConnectionModule));
            }
            string name = GetName(node);

            Type t = null;
            if (node.Attributes["StockType"] != null)
            {
                string stockName = node.Attributes["StockType"].Value;

                // Fixup old channeled terminal conneciton types to new multi path terminal connection types
                if (stockName.EndsWith("ChanneledConnection"))
                {
                    // Old channeled stock names are mapped to the multi-path types; any other name
                    // ending this way falls through to the stock lookup below.
                    if (stockName == "SimpleChanneledConnection")
                    {
                        t = typeof(MultiPathConnection);
                    }
                    else if (stockName == "RfChanneledConnection")
                    {
                        t = typeof(RfMultiPathConnection);
                    }
                    else if (stockName == "RfTerminalChanneledConnection")
                    {
                        t = typeof(RfTerminalMultiPathConnection);
                    }

                    // Report an error if we are in the designer only.
                    if (manager.GetService(typeof(IDesignerHost)) != null && t != null)
                    {
                        manager.ReportError(new Agilent.TMDeveloper.ComponentModel.Serialization.DesignerTaskWarningException(
                            String.Format("The connection editor has changed '{0}' to '{1}'. The Measurement/Test that uses this " +
                            "connection has to be changed to use the Enumeration in the Connect method rather than the string overload." +
                            " Note: Usage of Connect method that takes an enumeration is recommended than the string overload for designability.", 
                            stockName, t.Name)));                                                   
                    }                    
                }

                if (t == null)
                {
                    // The stock lookup uses the dictionary indexer, so an unknown StockType throws
                    // KeyNotFoundException rather than leaving t null.
                    t = ConnectionModuleSerializer.GetStockType(stockName);
                }
            }
            else if (node.Attributes["Type"] != null)
            {
                t = manager.GetType(node.Attributes["Type"].Value);
            }

            if (t == null)
            {
                // With no usable type attribute, the manager is asked for an instance by name
                // alone; only its type is used.
                object instance = manager.CreateInstance(null, new object[] { }, name, false);

                if (instance == null)
                {
                    manager.ReportError(
                               String.Format(Resources.ConnectionTypeNotDeterminable, name) +
                               System.Environment.NewLine);
                    throw new Exception(String.Format(Resources.ConnectionTypeNotDeterminable, name));
                }

                t = instance.GetType();
            }

            try
            {
                return DeserializeObject(manager, t, xml);
            }
            catch (System.Exception exp)
            {
                manager.ReportError(exp.Message + System.Environment.NewLine);
                // The message is reported to the designer and the original exception is rethrown
                // with its stack intact.
                throw;
            }
        }

        /// <summary>
        /// Serializes Connection Types
        /// </summary>
        /// <param name="manager">IDesignerSerializationManager object</param>
        /// <param name="connection">Connection M=to serialize</param>
        protected void SerializeTypeAttribute(IDesignerSerializationManager manager, ConnectionModule connection)
        {
            string stockType = GetStockTypeName(connection.GetType());

            if (stockType != null)
            {
                // A stock name is written when one matches the exact runtime type; derived types
                // get a full Type attribute instead.
                XmlAttribute attrib = CreateAttribute(manager, GetNode(), "StockType");
                attrib.Value = stockType;
            }
            else
            {
                CreateTypeAttribute(manager, GetNode(), connection.GetType(), null);
            }
        }

        /// <summary>
        /// Gets the stock type.
        /// </summary>
        /// <param name="stockTypeName">Name of the stock type.</param>
        /// <returns>The Type of the stock type.</returns>
        public static Type GetStockType(string stockTypeName)
        {
            return ConnectionModuleSerializer.GetStockTypes()[stockTypeName];
        }

        /// <summary>
        /// Gets the name of the stock type.
        /// </summary>
        /// <param name="type">The Type to return the name of.</param>
        /// <returns>A string representing the type.</returns>
        public static string GetStockTypeName(Type type)
        {
            // Matching uses type equality, not assignability, so a subclass of a stock type gets
            // no stock name.
            foreach (KeyValuePair<string, Type> pair in ConnectionModuleSerializer.GetStockTypes())
            {
                if (pair.Value == type)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        static Dictionary<string, Type> s_stockTypes;
        private static Dictionary<string, Type> GetStockTypes()
        {
            // Lazy fill without locking; concurrent first calls could each build a dictionary.
            if (s_stockTypes == null)
            {
                s_stockTypes = new Dictionary<string, Type>();
                s_stockTypes.Add("SimpleConnection", typeof(SimpleConnection));
                s_stockTypes.Add("RfConnection", typeof(RfConnection));
                s_stockTypes.Add("RfTerminalConnection", typeof(RfTerminalConnection));
                s_stockTypes.Add("DirectPromptConnection", typeof(DirectPromptConnection));
                s_stockTypes.Add("MultiChannelConnection", typeof(MultiChannelConnection));
                s_stockTypes.Add("RfMultiChannelConnection", typeof(RfMultiChannelConnection));
                s_stockTypes.Add("RfTerminalMultiChannelConnection", typeof(RfTerminalMultiChannelConnection));
                s_stockTypes.Add("MultiPathConnection", typeof(MultiPathConnection));
                s_stockTypes.Add("RfMultiPathConnection", typeof(RfMultiPathConnection));
                s_stockTypes.Add("RfTerminalMultiPathConnection", typeof(RfTerminalMultiPathConnection));
                s_stockTypes.Add("SimplePromptConnection", typeof(SimplePromptConnection));
            }
            return s_stockTypes;
        }

        #endregion
    }
}
