using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// Base of the serializers that save connection modules, paths and assets as XML and load them
    /// again. A serializer is found through the DesignerSerializer attribute of the type it serves.
    /// </summary>
    public abstract class ConnectionSerializer
    {
        private XmlNode m_node;

        public abstract object Serialize(IDesignerSerializationManager manager, object value);

        public abstract object Deserialize(IDesignerSerializationManager manager, object xml);

        /// <summary>
        /// Gets the node made by CreateElement.
        /// </summary>
        protected virtual XmlNode GetNode()
        {
            return m_node;
        }

        /// <summary>
        /// Whether an attribute has been written since this was last reset.
        /// </summary>
        protected bool NodeUsed { get; set; }

        /// <summary>
        /// Makes the element this serializer writes, in the manager's document.
        /// </summary>
        protected XmlElement CreateElement(IDesignerSerializationManager manager, string name)
        {
            XmlElement element = ((XmlDocument)manager.GetService(typeof(XmlDocument))).CreateElement(name);
            m_node = element;
            return element;
        }

        /// <summary>
        /// Adds an attribute to the node.
        /// </summary>
        protected XmlAttribute CreateAttribute(IDesignerSerializationManager manager, XmlNode node, string name)
        {
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
            node.Attributes.Append(attribute);
            NodeUsed = true;
            return attribute;
        }

        /// <summary>
        /// Adds an attribute, named Type unless another name is given, naming the type and its assembly.
        /// </summary>
        protected void CreateTypeAttribute(IDesignerSerializationManager manager, XmlNode node, Type type, string attributeName)
        {
            CreateAttribute(manager, node, attributeName ?? "Type").Value = type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Adds an attribute unless the value is null or the default.
        /// </summary>
        protected void AddAttribute(IDesignerSerializationManager manager, XmlNode node, string name, string value, string defaultValue)
        {
            if (value != null && value != defaultValue)
            {
                CreateAttribute(manager, node, name).Value = value;
            }
        }

        /// <summary>
        /// Writes the property to GetNode() as an attribute when CheckToSerialize allows it.
        /// </summary>
        protected void AddAttribute(IDesignerSerializationManager manager, string attributeName, object component, PropertyDescriptor property, bool serializeHidden)
        {
            if (CheckToSerialize(manager, component, property, serializeHidden))
            {
                object value = property.GetValue(component);
                // Booleans are written the XML way, which the asset reader's XmlConvert takes.
                AddAttribute(manager, GetNode(), attributeName,
                    value is bool ? XmlConvert.ToString((bool)value) : property.Converter.ConvertToInvariantString(value), null);
            }
        }

        /// <summary>
        /// Tells whether the property is written: it can be set, its converter reads text, its value is
        /// not the default, and it is not hidden from serialization unless serializeHidden is set.
        /// </summary>
        protected bool CheckToSerialize(IDesignerSerializationManager manager, object component, PropertyDescriptor property, bool serializeHidden)
        {
            return property != null && !property.IsReadOnly && property.Converter.CanConvertFrom(typeof(string))
                && (serializeHidden || property.SerializationVisibility != DesignerSerializationVisibility.Hidden)
                && property.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Sets the property from the attribute of the node, when the node has it.
        /// </summary>
        protected void SetAttributeValue(IDesignerSerializationManager manager, object component, PropertyDescriptor property,
            string attributeName, XmlNode node, bool serializeHidden)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null && property != null && !property.IsReadOnly
                && (serializeHidden || property.SerializationVisibility != DesignerSerializationVisibility.Hidden))
            {
                property.SetValue(component, property.Converter.ConvertFromInvariantString(attribute.Value));
            }
        }

        /// <summary>
        /// Tells whether the value is inherited from another design rather than defined here.
        /// </summary>
        protected bool IsImported(IDesignerSerializationManager manager, object value)
        {
            InheritanceAttribute inheritance = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
            return inheritance != null && inheritance.InheritanceLevel != InheritanceLevel.NotInherited;
        }

        /// <summary>
        /// Serializes the value with the serializer of its type.
        /// </summary>
        protected object SerializeObject(IDesignerSerializationManager manager, object value)
        {
            ConnectionSerializer serializer = value == null ? null : GetSerializer(manager, value.GetType());
            return serializer == null ? null : serializer.Serialize(manager, value);
        }

        /// <summary>
        /// Deserializes an object of the type with the serializer of that type.
        /// </summary>
        protected object DeserializeObject(IDesignerSerializationManager manager, Type type, object xml)
        {
            ConnectionSerializer serializer = GetSerializer(manager, type);
            return serializer == null ? null : serializer.Deserialize(manager, xml);
        }

        /// <summary>
        /// Reads the content of the node into an existing object, with the serializer of its type.
        /// </summary>
        protected void DeserializeObjectByContent(IDesignerSerializationManager manager, object instance, XmlNode node)
        {
            (GetSerializer(manager, instance.GetType()) ?? this).ReadContent(manager, instance, node);
        }

        /// <summary>
        /// Reads the properties of the object from the attributes of the node.
        /// </summary>
        protected virtual void ReadContent(IDesignerSerializationManager manager, object instance, XmlNode node)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(instance))
            {
                SetAttributeValue(manager, instance, property, property.Name, node, false);
            }
        }

        /// <summary>
        /// Writes the properties of the object to GetNode() as attributes.
        /// </summary>
        protected void SerializeProperties(IDesignerSerializationManager manager, object value)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value))
            {
                AddAttribute(manager, property.Name, value, property, false);
            }
        }

        /// <summary>
        /// Gets the child elements of the name.
        /// </summary>
        protected XmlNode[] FindNodes(XmlNode parent, string elementName)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.Name == elementName)
                {
                    nodes.Add(child);
                }
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// Gets the child element of the name whose Name attribute is the name given, or null.
        /// </summary>
        protected XmlNode FindNamedNode(XmlNode parent, string elementName, string name)
        {
            foreach (XmlNode node in FindNodes(parent, elementName))
            {
                if (node.Attributes["Name"] != null && node.Attributes["Name"].Value == name)
                {
                    return node;
                }
            }
            return null;
        }

        private static ConnectionSerializer GetSerializer(IDesignerSerializationManager manager, Type type)
        {
            return manager.GetSerializer(type, typeof(ConnectionSerializer)) as ConnectionSerializer;
        }
    }

    /// <summary>
    /// Serializer of paths: a ConnectionPath element with the path's properties as attributes, its
    /// ends (its PathEnd properties, by name) under PathEnds, an Element child for each asset along it and its Prompt.
    /// </summary>
    public class PathConnectionSerializer : ConnectionSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            Path path = value as Path;
            if (path == null)
            {
                return null;
            }
            XmlNode node = CreateElement(manager, "ConnectionPath");
            SerializeProperties(manager, path);
            XmlNode endsNode = node.AppendChild(node.OwnerDocument.CreateElement("PathEnds"));
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(path))
            {
                // Only the ends the path holds itself; an end its module holds is written by the module.
                if (property.PropertyType == typeof(PathEnd))
                {
                    XmlNode endNode = (XmlNode)SerializeObject(manager, property.GetValue(path));
                    AddAttribute(manager, endNode, "Name", property.Name, null);
                    endsNode.AppendChild(endNode);
                }
            }
            foreach (string asset in path.Elements)
            {
                XmlElement element = node.OwnerDocument.CreateElement("Element");
                element.SetAttribute("Asset", asset);
                node.AppendChild(element);
            }
            XmlNode[] promptNodes = (XmlNode[])SerializeObject(manager, path.Prompt) ?? new XmlNode[0];
            foreach (XmlNode promptNode in promptNodes)
            {
                node.AppendChild(promptNode);
            }
            return node;
        }

        /// <summary>
        /// Paths are made by their modules and filled in with DeserializeObjectByContent, so nothing is made here.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            return null;
        }

        protected override void ReadContent(IDesignerSerializationManager manager, object instance, XmlNode node)
        {
            base.ReadContent(manager, instance, node);
            Path path = (Path)instance;
            PathEndCollection ends = path.Ends;
            foreach (XmlNode endNode in node["PathEnds"] == null ? new XmlNode[0] : FindNodes(node["PathEnds"], "End"))
            {
                PathEnd end = ends[endNode.Attributes["Name"].Value];
                if (end != null)
                {
                    DeserializeObjectByContent(manager, end, endNode);
                }
            }
            path.Elements.Clear();
            foreach (XmlNode element in FindNodes(node, "Element"))
            {
                path.Elements.Add(element.Attributes["Asset"].Value);
            }
            XmlNode[] promptNodes = FindNodes(node, "Prompt");
            if (promptNodes.Length > 0)
            {
                path.Prompt = (Prompt)DeserializeObject(manager, typeof(Prompt), promptNodes);
            }
        }
    }
}
