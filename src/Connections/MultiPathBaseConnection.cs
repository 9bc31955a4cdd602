using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Xml;

using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMFramework.ComponentModel;

using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Represents a collection of paths identified by a source and destination device
    /// </summary>
    [global::Agilent.TMDeveloper.ComponentModel.Explorable(false)]
    public abstract class MultiPathBaseConnection : ConnectionModule
    {
        /// <summary>
        /// Structure used when connection, describes some aspects of the path
        /// </summary>
        public abstract class MultiPathPath : Path
        {
            /// <summary>
            /// Starts empty rather than null so identifier comparisons in LookupByIdentifier never
            /// see a null identifier.
            /// </summary>
            string m_identifier = string.Empty;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name of the path</param>
            protected MultiPathPath(string name)
                :
                base(name)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name of the path</param>
            /// <param name="prompt">User prompt</param>
            protected MultiPathPath(string name,Prompt prompt)
                :
                base(name,prompt)
            {
            }

            /// <summary>
            /// Gets or sets the identifier used to change paths in the case of a channeled connection object
            /// </summary>
            [global::Agilent.TMDeveloper.ComponentModel.Connections.ConnectionInheritance(true)]
            [Description("Identifies the Path when a client requests a connection on MultiPath Connection Objects")]
            public string Identifier
            {
                get { return this.m_identifier; }
                // Null is stored as the empty string, so Identifier is never null after
                // construction.
                set { this.m_identifier = (value == null ? string.Empty : value); }
            }

            /// <summary>
            /// Copys the contents of this channeled connection to the destination connection
            /// </summary>
            /// <param name="path">The path to copy this one to</param>
            /// <returns>The destination connection</returns>
            protected override Path CopyTo(Path path)
            {
                // The base copy may hand back a different path type; the cast then yields null and
                // null is returned, so the identifier is copied only between MultiPathPath
                // instances.
                MultiPathPath result = base.CopyTo(path) as MultiPathPath;
                if (result != null)
                {
                    result.Identifier = this.Identifier;
                }
                return result;
            }
        }

        /// <summary>
        /// Collection of paths
        /// </summary>
        public abstract class PathCollection : global::Agilent.TMDeveloper.ComponentModel.Connections.PathCollection
        {
            /// <summary>
            /// Instantiates an empty PathCollection
            /// </summary>
            /// <param name="module">Connection Module that will hold this collection</param>
            protected PathCollection(MultiPathBaseConnection module)
                :
                base(module)
            {
            }

            /// <summary>
            /// Gets the MultiPathPath at the specified index
            /// </summary>
            public new MultiPathPath this[int idx]
            {
                get
                {
                    // The cast throws InvalidCastException if the inner list holds a path that is
                    // not a MultiPathPath; an index out of range throws from the inner list.
                    return (MultiPathPath) this.InnerList[idx];
                }
            }

            /// <summary>
            /// Gets the path that has the specified identifier string
            /// </summary>
            /// <param name="identifier">The identifier used to locate to path</param>
            /// <returns>The path that matched the identifier string</returns>
            public MultiPathPath LookupByIdentifier(string identifier)
            {
                // Linear scan in list order; with duplicate identifiers the first matching path
                // wins.
                foreach (MultiPathPath path in this.InnerList)
                {
                    // Ordinal, case-sensitive comparison with no trimming, so callers must
                    // normalize the identifier (Connect strips spaces) before looking it up.
                    if (path.Identifier == identifier)
                    {
                        return path;
                    }
                }
                // Null means no match; Connect turns this into
                // ConnectionIdentifierNotFoundException.
                return null;
            }
        }

        /// <summary>
        /// DesignerSerializer for MultiPathBaseConnection in Source Code
        /// </summary>
        public class MultiPathBaseConnectionSerializer : ConnectionModuleSerializer
        {
            /// <summary>
            /// Creates a MultiPathPath Node
            /// </summary>
            /// <param name="manager">The serialization manager</param>
            /// <param name="module">The multiPath connection module</param>
            /// <param name="path">The multiPath path</param>
            /// <returns>An XmlNode representing the passed in multiPath path</returns>
            protected virtual XmlNode SerializePath(IDesignerSerializationManager manager, MultiPathBaseConnection module, MultiPathPath path)
            {
                // Returns null when the result is not an XmlNode, so the caller skips the path
                // instead of appending a foreign object.
                object serializedPath = SerializeObject(manager, path);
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
            /// <param name="module">The MultiPath connection module</param>
            protected virtual void DeSerializePath(IDesignerSerializationManager manager, XmlNode pathNode, MultiPathBaseConnection module)
            {
            }

            /// <summary>
            /// Serializes the object
            /// </summary>
            /// <param name="manager">Serialization manager</param>
            /// <param name="value">The object to serialize</param>
            /// <returns>The serialized object</returns>
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                // The serializer assumes value is a MultiPathBaseConnection; any other type gives
                // a null here and the Paths loop below throws NullReferenceException.
                MultiPathBaseConnection module = value as MultiPathBaseConnection;

                // The base call must run first because it creates the module node that GetNode
                // returns and the path nodes are appended to.
                base.Serialize(manager, module);

                // Paths are written in collection order, which is the order they are rebuilt in on
                // load.
                foreach (MultiPathPath path in module.Paths)
                {
                    XmlNode pathNode = this.SerializePath(manager, module, path);
                    if (pathNode != null)
                    {
                        this.GetNode().AppendChild(pathNode);
                    }
                }
                
                // When the base serializer did not use its node, nothing is emitted even if path
                // nodes were appended to it.
                if (!base.NodeUsed)
                {
                    return null;
                }

                return this.GetNode();
            }

            /// <summary>
            /// Deserializes the given connection module with the specified serialized data.	
            /// </summary>
            /// <param name="manager">Designer serialization manager</param>
            /// <param name="connection">Object to serialize this connection into</param>
            /// <param name="xml">Type specific serialization object</param>
            protected override void DeserializeConnection(IDesignerSerializationManager manager, ConnectionModule connection, Object xml)
            {
                // A non-XmlNode payload leaves moduleNode null; FindNodes then gets null.
                XmlNode moduleNode = xml as XmlNode;
                // Base data is applied before the paths so the module and its Paths collection
                // exist when paths are matched and added.
                base.DeserializeConnection(manager, connection, xml);
                try
                {
                    //Deserialize Paths
                    foreach (XmlNode pathNode in FindNodes(moduleNode, "ConnectionPath"))
                    {
                        // An existing path with the same name is reused so loading does not
                        // duplicate paths created by the constructor or Initialize.
                        Path path = null;
                        //Identify if path already exists
                        if (pathNode.Attributes["Name"] != null)
                        {
                            // Spaces are removed from the stored name before lookup, matching the
                            // space-free form Connect uses for identifiers.
                            path = (connection as MultiPathBaseConnection).Paths.FindPath(pathNode.Attributes["Name"].Value.Replace(" ", ""));
                        }
                        if (path == null)
                        {
                            // A node with no matching path appends a new path, so unknown names
                            // grow the collection.
                            path = (connection as MultiPathBaseConnection).Paths.Add();
                        }
                        // Generic content is applied first, then the subclass hook reads any extra
                        // XML for the same node.
                        this.DeserializeObjectByContent(manager, path, pathNode);
                        this.DeSerializePath(manager, pathNode, connection as MultiPathBaseConnection);
                    }
                }
                catch (Exception)
                {
                    // The error is reported to the designer with the component's site name and
                    // then rethrown, so the load still fails. Site must be set or this line itself
                    // throws.
                    manager.ReportError(string.Format(CultureInfo.CurrentCulture, Resources.ConnectionModuleDeserializationError, connection.Site.Name) + Environment.NewLine);
                    throw;
                }
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected MultiPathBaseConnection()
        {
            // Initialize is a virtual call from the constructor, so derived overrides run before
            // their own constructor bodies; they must use only field initializers.
            this.Initialize();
        }

        /// <summary>
        /// Constructs connection module in container.
        /// </summary>
        /// <param name="container">Container in which to place this component.</param>
        protected MultiPathBaseConnection(IContainer container)
            :
            base(container)
        {
            // Same as the default constructor: derived Initialize creates the Paths collection
            // here, and Paths stays null until it does.
            this.Initialize();
        }

        /// <summary>
        /// Gets the Collection of paths held in this connection
        /// </summary>
        [Description("The collection of Paths contained in this connection object")]
        public PathCollection Paths { get; private set; }

        /// <summary>
        /// Gets the paths held in this object as an array
        /// </summary>
        /// <returns>Returns the contents of Paths data member as an array</returns>
        public override Path[] GetPaths()
        {
            // Returns a snapshot array; changing it does not change the collection.
            return this.Paths.ToArray();
        }

        /// <summary>
        /// Sets the paths collection
        /// </summary>
        /// <param name="paths">The collection to hold all the paths</param>
        protected void SetPathCollection(PathCollection paths)
        {
            // Private setter on Paths means derived classes can replace the collection only
            // through this method.
            this.Paths = paths;
            paths.SetModule(this);
        }


        /// <summary>
        /// This function is used to initialize any private data used in multiPath connections
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Connects the path identified by the string parameter
        /// </summary>
        /// <param name="channelName">Identifier of the path to connect</param>
        protected virtual void Connect(String channelName)
        {
            // Set State
            this.TransitionTo(TmComponentState.OnExecuteStart);

            //Remove spaces from the channel name.  This will ensure the correct path is found
            channelName = channelName.Replace(" ", "");

            // Lookup End from Name
            MultiPathPath path = this.Paths.LookupByIdentifier(channelName);
            // Thrown after the state transition, so the component is already in OnExecuteStart
            // when the exception leaves.
            if (path == null)
            {
                throw new ConnectionIdentifierNotFoundException(String.Format(CultureInfo.CurrentCulture, Resources.ConnectionIdentifierNotFound, channelName, this.Site.Name));
            }
            // Exclusive mode passes every other path to OnConnect so they are disconnected while
            // this one connects.
            if (this.Exclusive)
            {
                // Sized Count - 1 because the found path is in the collection exactly once; a
                // reference present twice would leave only one slot for it and the fill would
                // overflow.
                Path[] removedPaths = new Path[this.Paths.Count - 1];
                int removedCount = 0;
                foreach (Path p in this.Paths)
                {
                    // Reference comparison, so the selected path is excluded even if another path
                    // shares its identifier.
                    if (p != path)
                    {
                        removedPaths[removedCount] = p;
                        removedCount++;
                    }
                }
                //Disconnect all other paths
                this.OnConnect(path, removedPaths);
            }
            else
            {
                this.OnConnect(path);
            }
        }

        /// <summary>
        /// This method calls OnDisconnect to disconnect the end of the path
        /// </summary>
        protected virtual void Disconnect()
        {
            // Set State
            this.TransitionTo(TmComponentState.OnExecuteStart);

            // The state transition happens before OnDisconnect, mirroring Connect.
            this.OnDisconnect();
        }

        /// <summary>
        /// Copys the contents of this channel connection to the destination connection
        /// </summary>
        /// <param name="connectionModule">The connection to copy this one to</param>
        /// <returns>The destination connection</returns>
        protected override ConnectionModule CopyTo(ConnectionModule connectionModule)
        {
            // Throws NullReferenceException if the destination is not a MultiPathBaseConnection,
            // because the result of the cast is used without a check.
            MultiPathBaseConnection channeledConnection = base.CopyTo(connectionModule) as MultiPathBaseConnection;
            // The destination gets a cloned collection instead of sharing this module's Paths.
            channeledConnection.SetPathCollection(Paths.Clone() as PathCollection);
            return channeledConnection;
        }

        /// <summary>
        /// Holds any additional handling when status changes
        /// </summary>
        /// <param name="fromStatus">Previous status</param>
        /// <param name="toStatus">New status</param>
        /// <param name="connectedPath">Path that did the connecting or Null if no paths connected</param>
        /// <param name="retryCount">Connection retry count</param>
        protected override void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath, int retryCount)
        {
            // Passes the path identifier as the extra status argument; a connected path that is
            // not a MultiPathPath throws here.
            base.OnStatusChanged(fromStatus, toStatus, connectedPath, retryCount, connectedPath == null ? null : (connectedPath as MultiPathPath).Identifier);
        }
    }
}
