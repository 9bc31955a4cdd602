using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMComponents.Standard.Properties;


namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Class that represents a MeasurementComponent that provides
    /// connection services to an asset.  Connection Modules provide interfaces defining
    /// acceptable paths to an asset from an asset to be connected.
    /// This Connection module represents a connection with Multiple paths, each being
    /// identified by a channel number. 
    /// </summary>
    [Explorable(false)]
    public abstract class MultiChannelBaseConnection : ConnectionModule
    {
        /// <summary>
        /// Constructs an instance of the MultiChannelBaseConnection object
        /// within a container.  This construct is used when a component is
        /// created within the context of a Site.
        /// </summary>
        /// <param name="container">
        /// The <see cref="System.ComponentModel.Container"/> holding this ConnectionModule.
        /// </param>
        protected MultiChannelBaseConnection(IContainer container)
            : base(container)
        {
            // Initialize is where derived classes call SetPathCollection; until then Paths is
            // null.
            Initialize();
        }

        /// <summary>
        /// Constructs an instance of a MultiChannelBaseConnection object.
        /// </summary>
        protected MultiChannelBaseConnection()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Returns the supported paths for a service. This API returns the public representation
        /// of the Path which can be used for connection selectors and other meta programming support
        /// </summary>
        /// <returns>An enumerable of Path objects that represent the supported paths into the device</returns>
        public override Path[] GetPaths()
        {
            return Paths.ToArray();
        }

        /// <summary>
        /// Override to complete any final initialization after ensuring that Path
        /// has been created
        /// </summary>
        protected virtual void Initialize()
        { }

        /// <summary>
        /// Provides a protected method to set the path collection for the conneciton
        /// </summary>
        /// <param name="paths">the path collection</param>
        protected void SetPathCollection(PathCollection paths)
        {
            m_Paths = paths;
            paths.SetModule(this);
        }

        /// <summary>
        /// Invokes the connection of the path at the given index. 
        /// </summary>
        protected virtual void Connect(int index)
        {
            // Transition to the Connecting state if not already there.
            // The connecting state can occur when connection commands
            // are invoked prior to implicit Measurement start
            TransitionTo(TmComponentState.Connecting);

            // The state change happens before the index check, so a bad index still leaves the
            // module in Connecting.
            if (index < 0 || index >= m_Paths.Count)
            {
                throw new ConnectionIdentifierNotFoundException(string.Format(Resources.ConnectionIdentifierNotFound, index, Site.Name));
            }

            Path connectingPath = m_Paths[index];
            // In exclusive mode every other path is passed for disconnection. With 4 paths and
            // index 2, the array holds paths 0, 1 and 3.
            if (Exclusive)
            {
                // Sized Count - 1 on the assumption that the connecting path appears exactly once;
                // an extra copy of that path leaves unused null slots.
                Path[] disconnectPaths = new Path[m_Paths.Count - 1];
                int remainingPaths = 0;
                foreach (Path path in m_Paths)
                {
                    if (path != connectingPath)
                    {                        
                        disconnectPaths[remainingPaths] = path;
                        remainingPaths++;                     
                    }
                }
                OnConnect(connectingPath, disconnectPaths);
            }
            else
            {
                OnConnect(connectingPath);
            }
        }

        /// <summary>
        /// Invokes the disconnection of the connection.
        /// </summary>
        protected virtual void Disconnect()
        {
            TransitionTo(TmComponentState.Connecting);
            OnDisconnect();
        }

        /// <summary>
        /// Copies the internals of the simple connection and registers the simple connection
        /// module with the service.
        /// </summary>
        /// <param name="connectionModule">The ConnectionModule to copy to.</param>
        /// <returns>The connectionModule said that connection module.</returns>
        protected override ConnectionModule CopyTo(ConnectionModule connectionModule)
        {
            MultiChannelBaseConnection connection = (base.CopyTo(connectionModule)) as MultiChannelBaseConnection;
            if (connection != null)
            {
                // The collection is cloned so the copy never shares paths with the source.
                connection.SetPathCollection((Paths.Clone()) as PathCollection);
            }
            return connection;
        }

        /// <summary>
        /// Raises the StatusChanged event for the multi-channel connection module.
        /// </summary>
        /// <param name="fromStatus">The status before the status change</param>
        /// <param name="toStatus">The status after the status change</param>
        /// <param name="connectedPath">The current connected path</param>
        /// <param name="retryCount">The connect/disconnect retry count</param>
        protected override void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, 
            Path connectedPath, int retryCount)
        {
            // The channel of the connected path is added so subscribers of the multi-channel
            // overload learn which channel changed.
            OnStatusChanged(fromStatus, toStatus, connectedPath, retryCount, Paths.GetChannel(connectedPath));
        }

        /// <summary>
        /// Field that contains the path collection
        /// </summary>
        private PathCollection m_Paths;

        /// <summary>
        /// The PathCollection that is used by Multi-channel connection classes.
        /// </summary>
        [Description("The collection of Paths contained in this connection object")]
        public PathCollection Paths
        {
            get { return m_Paths; }           
        }

        /// <summary>
        /// Base class for the paths of a multi-channel connection. This class should be used by the derived classes.
        /// </summary>
        public abstract class MultiChannelPath : Agilent.TMDeveloper.ComponentModel.Connections.Path
        {
            /// <summary>
            /// Constructs a path with the given name.
            /// </summary>
            protected MultiChannelPath(string name)
                : base(name)
            {
            }

            /// <summary>
            /// Constructs a path with the given name and prompt.
            /// </summary>
            protected MultiChannelPath(string name, Prompt prompt)
                : base(name, prompt)            
            {
            }
        }

        /// <summary>
        /// This class is the base class for path collection. 
        /// </summary>
        public abstract class PathCollection : Agilent.TMDeveloper.ComponentModel.Connections.PathCollection
        {
            /// <summary>
            /// Constructs an instance of a PathCollection object.
            /// </summary>
            protected PathCollection(MultiChannelBaseConnection module)
                : base(module) 
            {
            }


            /// <summary>
            /// Indexed accessor for the PathCollection.
            /// </summary>
            /// <param name="idx">The index for the Path.</param>
            /// <returns>The requested Path. </returns>
            public new MultiChannelPath this[int idx]
            {
                get
                {
                    // The cast throws if the collection holds a path that is not a
                    // MultiChannelPath.
                    return (MultiChannelPath)base.InnerList[idx];
                }
            }
        }

        /// <summary>
        /// The designer serializer for the Connection.  The Serializer is invoked by the Designer
        /// CodeDom infrastructure based on the Serializer type information on the Connection.  The UI
        /// design experience is transitioned through the serializer.
        /// </summary>
        public class MultiChannelBaseConnectionSerializer : ConnectionModuleSerializer
        {
#region XML Schema

            /// 
            /// MultiChannelBaseConnection XML schema:
            /// 
            ///      	<!-- 
            ///		ConnectionModule: This element defines a Connection module consisting of zero connections,  
            ///						  a single connection, or multiple connections.
            ///	    -->
            ///     <ConnectionObject StockType="MultiChannelConnection|RfMultiChannelConnection" Type="" name="name">
            ///         <ConnectionPath Array="Connection1,Connection2,Connection3,Connection4">
            ///             <ConnectDestination AssetRef="Asset1"
            ///                                 TransducerName="BoardA3.In"
            ///                                 OutputName="TermState"/>    OR          
            ///             <ConnectDestination AssetName="Asset1"  
            ///                                 TransducerName="BoardA3.In"
            ///                                 OutputName="TermState"/>    OR
            ///             <CommandInterface>                              OR
            ///                 <ConnectDestination AssetRef="Asset1"
            ///                                     TransducerName="BoardA3.In"
            ///                                     OutputName="TermState"/>
            ///             </CommandInterface>                             OR
            ///             <CommandInterface>                              
            ///                 <ConnectDestination AssetName="Asset1"
            ///                                     TransducerName="BoardA3.In"
            ///                                     OutputName="TermState"/>
            ///             </CommandInterface>
            ///         </ConnectionPath>
            ///     </ConnectionObject>
            /// 
#endregion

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
                MultiChannelBaseConnection module = value as MultiChannelBaseConnection;

                // Write all values into the document
                base.Serialize(manager, module);
                
                // Index counts every path, including skipped ones, so indexes are 1-based
                // positions in Paths and may have gaps when a path serializes to null.
                int pathIndex = 0;
                if (module != null)
                {
                    foreach(MultiChannelPath connectionPath in module.Paths)
                    {
                        pathIndex++;                            
                        XmlNode pathNode = this.SerializePath(manager, module, connectionPath);
                        if (pathNode != null)
                        {
                            this.AddAttribute(manager, pathNode, "Index", pathIndex.ToString(), null);
                            this.GetNode().AppendChild(pathNode);
                        }
                    }
                }              
                // A module with only path children still counts, because adding the Index
                // attribute marks the node as used.
                if(!this.NodeUsed)
                {
                    // just empty...
                    return null;
                }                
                return this.GetNode();                
            }


            /// <summary>
            /// Serializes the Multi-channel connection path. 
            /// Connection modules overriding this method need to assure that the XML document structure
            /// conforms to the XML Schema mentioned above, otherwise Measurement PlugIns will not
            /// be able to deserialize the connection module
            /// </summary>
            /// <param name="manager">the IDesignerSerializationManager used to serialize</param>
            /// <param name="module">the connection module</param>
            /// <param name="path">the connection path </param>
            /// <returns>node that represents the serialized path or null.</returns>
            protected virtual XmlNode SerializePath(IDesignerSerializationManager manager, MultiChannelBaseConnection module, MultiChannelPath path)
            {
                object pathInfo = this.SerializeObject(manager, path);
                return pathInfo != null ? pathInfo as System.Xml.XmlNode : null;
            }


            /// <summary>
            /// Reads deserialized connection
            /// </summary>
            /// <param name="manager">IDesignerSerializationManager object</param>
            /// <param name="connection">connection to deserialize</param>
            /// <param name="xml">XML to deserialize to</param>
            protected override void DeserializeConnection(IDesignerSerializationManager manager, ConnectionModule connection, object xml)
            {
                base.DeserializeConnection(manager, connection, xml);
                System.Xml.XmlNode rootNode = xml as System.Xml.XmlNode;

                try
                {
                    foreach (XmlNode aPathNode in FindNodes(rootNode, "ConnectionPath"))
                    {
                        // The hook runs before the path is looked up, so an override can add or
                        // change paths that the name lookup then finds.
                        this.DeSerializePath(manager, aPathNode, connection as MultiChannelBaseConnection);
                        Path path = null;

                        if(aPathNode.Attributes["Name"] != null)
                        {
                            // Paths are matched by name with spaces removed; an unnamed or
                            // unmatched node gets a new path appended.
                            path = (connection as MultiChannelBaseConnection).Paths.FindPath(aPathNode.Attributes["Name"].Value.Replace(" ", ""));
                        }
                        
                        if (path == null)
                        {
                            path = (connection as MultiChannelBaseConnection).Paths.Add();
                        }

                        // Deserialize the connection path from this node
                        base.DeserializeObjectByContent(manager, path, aPathNode);
                    }
                }
                catch (System.Exception)
                {
                    // The failing module is named for the user and the exception rethrown; paths
                    // already read stay in the collection.
                    manager.ReportError(String.Format(Resources.ConnectionModuleDeserializationError, connection.Site.Name) + System.Environment.NewLine);
                    throw;
                }
            }


            /// <summary>
            /// Deserializes the path of a Multi-channel connection.
            /// </summary>
            /// <param name="manager">the IDesignerSerializationManager used to serialize</param>
            /// <param name="pathNode">The XMLNode that contains the path information</param>
            /// <param name="module">the connection module to deserialze the path to or null</param>
            protected virtual void DeSerializePath(IDesignerSerializationManager manager, XmlNode pathNode, MultiChannelBaseConnection module)
            {
            }           
           
        }
    }
}
