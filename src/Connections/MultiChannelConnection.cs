using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

using Agilent.TMComponents.Connections;

using Agilent.TMComponents.Standard.Properties;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Represents a connection between to ports. This class implements a a multi-path connection without setup.
    /// Each path has a name identifier. The model uses the name identifiers to connect the desired 
    /// path for the named tests
    /// </summary>
    [Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.ChanneledDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [DesignerSerializer(typeof(MultiChannelConnection.MultiChannelConnectionSerializer), typeof(ConnectionSerializer))]

    [global::Agilent.TMDeveloper.ComponentModel.Explorable]
    public class MultiChannelConnection : MultiChannelBaseConnection, IMultiChannelConnection
    {
        //The common end 2 of all paths
        PathEnd m_End2 = new PathEnd();        
        
        /// <summary>
        /// A DesignerSerializer for MultiChannelConnection in Source Code
        /// </summary>
        internal class MultiChannelConnectionSerializer : MultiChannelBaseConnectionSerializer
        {
            /// <summary>
            /// Serializes the multiPath path and returns a node
            /// </summary>
            /// <param name="manager">The serialization manager</param>
            /// <param name="module">The connection module</param>
            /// <param name="path">The path to serialize</param>
            /// <returns>An XmlNode representing the multiPath path</returns>
            protected override XmlNode SerializePath(IDesignerSerializationManager manager, MultiChannelBaseConnection module, MultiChannelPath path)
            {
                // The path node is built first; the shared End2 node is added to it below.
                object serializedPath = base.SerializeObject(manager, path);
                // Imported paths skip the End2 node; for the others the serialized result is
                // assumed to be an XmlNode that has a PathEnds child, otherwise the cast or the
                // indexer fails.
                if (!base.IsImported(manager, path))
                {
                    // End2 belongs to the module, not the path, so it is serialized again inside
                    // every path node under the name End2.
                    XmlNode pathEndNode = (XmlNode)base.SerializeObject(manager, (module as MultiChannelConnection).End2);
                    // The Name attribute lets DeSerializePath find this node again through
                    // FindNamedNode.
                    base.AddAttribute(manager, pathEndNode, "Name", "End2", null);
                    (serializedPath as XmlNode)["PathEnds"].AppendChild(pathEndNode);
                }
                if (serializedPath != null)
                {
                    return serializedPath as XmlNode;
                }
                return null;
            }

            /// <summary>
            /// Derived classes should override this method to handle the desterilization of additional XML.  The path passed in will be
            /// identified by the string "Name"
            /// </summary>
            /// <param name="manager">The serialization manager</param>
            /// <param name="pathNode">The node of the name attribute that identifies the path</param>
            /// <param name="module">The connection module</param>
            protected override void DeSerializePath(IDesignerSerializationManager manager, XmlNode pathNode, MultiChannelBaseConnection module)
            {
                (module as MultiChannelConnection).End2 = (PathEnd)base.DeserializeObject(manager, typeof(PathEnd), base.FindNamedNode(pathNode["PathEnds"], "End", "End2"));
            }


            /// <summary>
            /// Deserializes an object from xml string.
            /// </summary>
            /// <param name="manager">Serialization manager.</param>
            /// <param name="xml">The xml holding the object to be deserialized.</param>
            /// <returns>The deserialized object.</returns>
            public override object Deserialize(IDesignerSerializationManager manager, Object xml)
            {
                // Create a new Instance
                MultiChannelConnection connection = (MultiChannelConnection)manager.CreateInstance(typeof(MultiChannelConnection), new object[0], this.GetName(xml as XmlNode), true);

                //Use base class to relate when deserializing
                base.DeserializeConnection(manager, connection, xml);
                // Deserialization goes through DeserializeConnection, so End2 is overwritten by
                // each path node that is read and the last one wins.
                return connection;
            }
        }

        /// <summary>
        /// Instantiates Connection empty connection
        /// </summary>
        public MultiChannelConnection()
        {
        }

        /// <summary>
        /// Instantiates Connection with listed components contained in container
        /// </summary>
        /// <param name="container">Container in which to place this component</param>
        public MultiChannelConnection(IContainer container)
            :
            base(container)
        {
        }

        /// <summary>
        /// Gets the Collection of paths held in this connection
        /// </summary>
        [Description("The collection of Paths contained in this connection object")]
        public new PathCollection Paths
        {
            // The cast holds because Initialize always installs a
            // MultiChannelConnection.PathCollection.
            get { return (PathCollection) base.Paths; }
        }

        /// <summary>
        /// Gets and Sets the common end 2 start object
        /// </summary>
        /// <remarks>This End is hidden from the serializer and designer display as it cannot be edited individually</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The common End End2 of all the Paths in the object")]
        public PathEnd End2
        {
            // Every path's Ends reads this single shared object, so changing it affects all paths.
            get { return this.m_End2; }
            // Null is replaced by a fresh PathEnd, so End2 is never null.
            set { this.m_End2 = (value == null ? new PathEnd() : value); }
        }

        /// <summary>
        /// Derived classes can override this functions to prepare the connection module
        /// </summary>
        protected override void Initialize()
        {
            // Runs from the base constructor, before the field initializer of any further derived
            // class has run.
            this.SetPathCollection(new PathCollection(this));
        }

        /// <summary>
        /// Derived classes can override this to hold resources such as GPIB interface
        /// or other resource.  This function is called after the connection module
        /// has initialized but before Connect or Disconnect are called
        /// </summary>
        protected override void ObtainResources()
        {
        }

        /// <summary>
        /// Clones the Multi-Channel Connection module
        /// </summary>
        /// <returns>A new Multi-Channel Connection Object</returns>
        public override ConnectionModule Clone()
        {
            // The base CopyTo replaces the new module's path collection with a clone of this one
            // and gives the copy a clone of End2.
            return this.CopyTo(new MultiChannelConnection());
        }

        #region IMultiChannelConnection Overrides

        /// <summary>
        /// Connect the nth Path
        /// </summary>
        /// <param name="index">The nth path to connect</param>
        void IMultiChannelConnection.Connect(int index)
        {
            // Explicit implementation, so index-based connect is reachable only through the
            // interface.
            base.Connect(index);
        }

        /// <summary>
        /// Disconnect the ends
        /// </summary>
        void IMultiChannelConnection.Disconnect()
        {
            base.Disconnect();
        }

        #endregion


        /// <summary>
        /// Structure used when connection, describes some aspects of the path
        /// </summary>
        [DesignerSerializer(typeof(MultiChannelConnection.PathSerializer), typeof(ConnectionSerializer))]
        public class Path : MultiChannelPath
        {
            PathEnd m_End1;

            /// <summary>
            /// Constructor
            /// </summary>
            public Path()
                :
                base(String.Empty)
            {
                // End1 starts as a fresh object so the Ends getter never adds a null end.
                this.m_End1 = new PathEnd();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name of the path</param>
            public Path(String name)
                :
                base(name)
            {
                this.m_End1 = new PathEnd();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name of the path</param>
            /// <param name="end">End End1 of the path</param>
            /// <param name="prompt">User prompt</param>
            public Path(String name, PathEnd end, Prompt prompt)
                :
                base(name, prompt)
            {
                // The End1 setter replaces a null end with a fresh PathEnd.
                this.End1 = end;
            }

            /// <summary>
            /// Gets or sets the end of the Path
            /// </summary>
            [Description("The End End1 of the Path")]
            public PathEnd End1
            {
                get { return this.m_End1; }
                // Null becomes a fresh PathEnd, keeping End1 non-null.
                set { this.m_End1 = (value == null ? new PathEnd() : value); }
            }

            /// <summary>
            /// Gets the End End1 and End End2 associated with the path
            /// </summary>
            public override PathEndCollection Ends
            {
                get 
                {
                    // A new collection is built on every read, so adding to it does not change the
                    // path.
                    PathEndCollection ends = new PathEndCollection();
                    ends.Add("End1", this.m_End1);
                    // A path with no module reports a throwaway End2; if the module is not a
                    // MultiChannelConnection the cast gives null and this throws.
                    ends.Add("End2", this.Module == null ? new PathEnd() : (this.Module as MultiChannelConnection).End2); 
                    return ends;
                }
            }

            /// <summary>
            /// Copys the contents of this channel connection to the destination connection
            /// </summary>
            /// <param name="path">The path to copy this one to</param>
            /// <returns>The destination connection</returns>
            protected override global::Agilent.TMDeveloper.ComponentModel.Connections.Path CopyTo(global::Agilent.TMDeveloper.ComponentModel.Connections.Path path)
            {
                // A destination path of another type gets only the base data, and null is
                // returned.
                Path result = base.CopyTo(path) as Path;
                if (result != null)
                {
                    // End1 is cloned, so the source and the copy do not share one End1 object.
                    result.End1 = this.End1.Clone();
                }
                return result;
            }

            /// <summary>
            /// Clones the path data
            /// </summary>
            /// <returns>A new instance of the path</returns>
            public override global::Agilent.TMDeveloper.ComponentModel.Connections.Path Clone()
            {
                return this.CopyTo(new Path());
            }
        }

        /// <summary>
        /// Collection of paths
        /// </summary>
        public class PathCollection : MultiChannelBaseConnection.PathCollection
        {
            /// <summary>
            /// Instantiates an empty PathCollection
            /// </summary>
            public PathCollection(MultiChannelConnection module)
                :
                base(module)
            {
            }

            /// <summary>
            /// Gets the Path at the specified index
            /// </summary>
            public new Path this[int idx]
            {
                get { return (Path)this.InnerList[idx]; }
            }

            /// <summary>
            /// Internal Add routine to add a path in the collection class.  Client code should use the class
            /// version of Add.  The derived version should return the base class path.
            /// </summary>
            /// <returns>The path that was created and added to the collection</returns>
            protected override global::Agilent.TMDeveloper.ComponentModel.Connections.Path InternalAdd()
            {
                // Paths made by Add start with an empty name, identifier and End1.
                Path path = new Path();
                // AddToModel attaches the path to the owning module, which Ends needs to reach
                // End2.
                this.AddToModel(path);
                return path;
            }

            /// <summary>
            /// Type specific version of add, should call internal add and cast the return result
            /// to the type referenced
            /// </summary>
            /// <returns>The path that was created and added to the collection</returns>
            public new Path Add()
            {
                return (Path)this.InternalAdd();
            }
        }

        /// <summary>
        /// Class specific serializer for the path structure
        /// </summary>
        internal class PathSerializer : PathConnectionSerializer
        {
        }
    }
}
