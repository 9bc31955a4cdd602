using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// An end of a path: the asset at that end.
    /// </summary>
    [DesignerSerializer(typeof(PathEnd.PathEndSerializer), typeof(ConnectionSerializer))]
    public class PathEnd
    {
        /// <summary>
        /// The name of the asset at this end.
        /// </summary>
        [DefaultValue("")]
        [Description("The asset at this End")]
        public string Asset { get; set; } = string.Empty;

        public PathEnd Clone()
        {
            return (PathEnd)MemberwiseClone();
        }

        /// <summary>
        /// Writes an end as an End element; its name is added by the path.
        /// </summary>
        internal class PathEndSerializer : ConnectionSerializer
        {
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                XmlNode node = CreateElement(manager, "End");
                SerializeProperties(manager, value);
                return node;
            }

            public override object Deserialize(IDesignerSerializationManager manager, object xml)
            {
                XmlNode node = xml as XmlNode;
                if (node == null)
                {
                    return null;
                }
                PathEnd end = new PathEnd();
                DeserializeObjectByContent(manager, end, node);
                return end;
            }
        }
    }

    /// <summary>
    /// The ends of a path by name, in order.
    /// </summary>
    public class PathEndCollection : NameObjectCollectionBase
    {
        public void Add(string endName, PathEnd end)
        {
            BaseAdd(endName, end);
        }

        /// <summary>
        /// Gets the end of the name, or null.
        /// </summary>
        public PathEnd this[string endName]
        {
            get { return (PathEnd)BaseGet(endName); }
        }

        /// <summary>
        /// Gets the position of the end of the name, or -1.
        /// </summary>
        internal int IndexOf(string endName)
        {
            return Array.IndexOf(BaseGetAllKeys(), endName);
        }
    }
}
