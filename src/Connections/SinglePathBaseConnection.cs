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
    ///
    /// This connection module represents a connection with one path.
    /// </summary>
    [Explorable(false)]
    public abstract class SinglePathBaseConnection : ConnectionModule
    {
        #region "Constructors"

        /// <summary>
        /// Constructs an instance of the SinglePathBaseConnection object
        /// within a container.  This construct is used when a component is
        /// created within the context of a Site.
        /// </summary>
        /// <param name="container">
        /// The <see cref="System.ComponentModel.Container"/> holding this AssetConnectionService.
        /// </param>
        protected SinglePathBaseConnection(IContainer container)
            : base(container)
        {
            // Runs after the base constructor, so an override sees a fully constructed
            // ConnectionModule; a derived constructor body has not run yet, so Initialize is where
            // a derived class calls SetPath before anything reads Path.
            Initialize();
        }

        /// <summary>
        /// Constructs an instance of a SinglePathBaseConnection object.
        /// </summary>
        protected SinglePathBaseConnection()
            : base()
        {
            // Same as the container constructor: both paths call Initialize so Path is set up
            // however the component is created.
            Initialize();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns the supported paths for a service. This API returns the public representation
        /// of the Path which can be used for connection selectors and other meta programming support
        /// </summary>
        /// <returns>An enumerable of Path objects that represent the supported paths into the device</returns>
        public override Path[] GetPaths()
        {
            // The single path is wrapped in a one-element array so callers can treat single and
            // multi-path modules alike; if Path was never set, the element is null.
            SimplePath[] paths = new SimplePath[1];
            paths[0] = Path;
            return paths;
        }

        /// <summary>
        /// Override to complete any final initialization after ensuring that Path
        /// has been created
        /// </summary>
        protected virtual void Initialize()
        { }

        /// <summary>
        /// Provides a protected method to set the path for the conneciton
        /// </summary>
        /// <param name="path">the path</param>
        protected void SetPath(SimplePath path)
        {
            // Path and its Module back-reference are set together so the path always points at the
            // module that owns it; a null path throws on the second line after Path is already
            // assigned.
            Path = path;
            path.Module = this;
        }

        /// <summary>
        /// Invokes the connection of the single path. 
        /// </summary>
        protected virtual void Connect()
        {
            // Transition to the Connecting state if not already there.
            // The connecting state can occur when connection commands
            // are invoked prior to implicit Measurement start
            TransitionTo(TmComponentState.Connecting);
            // The state transition happens before OnConnect so the module is in Connecting even
            // when the connect command comes before the measurement has started.
            OnConnect(Path);
        }

        /// <summary>
        /// Invokes the disconnection of the single path.
        /// </summary>
        protected virtual void Disconnect()
        {
            // Disconnect also moves to Connecting first, matching Connect, so OnDisconnect always
            // runs from that state.
            TransitionTo(TmComponentState.Connecting);
            OnDisconnect();
        }

        /// <summary>
        /// Copies the internals of the simple connection and registers the simple connection
        /// module with the service.
        /// </summary>
        /// <param name="connectionModule">The SimpleConnection to copy to.</param>
        /// <returns>The SimpleConnection said that connection module.</returns>
        protected override ConnectionModule CopyTo(ConnectionModule connectionModule)
        {
            // The base copy may return a module of another type; the as-cast yields null then, and
            // null is returned without touching paths.
            SinglePathBaseConnection connection = (base.CopyTo(connectionModule)) as SinglePathBaseConnection;
            if (connection != null)
            {
                // The path is cloned rather than shared, and SetPath points the clone's Module at
                // the copy, so the copy and the source never hold the same path object.
                connection.SetPath((Path.Clone()) as SinglePathBaseConnection.SimplePath);
            }
            return connection;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Represents the path accessor.
        /// </summary>
        public SimplePath Path { get; private set; }

        #endregion

        #region "Path"

        /// <summary>
        /// Base class for the single path of this connection. Derived connections provide
        /// the concrete path.
        /// </summary>
        public abstract class SimplePath : Agilent.TMDeveloper.ComponentModel.Connections.Path
        {
            /// <summary>
            /// Constructs a path with the given name.
            /// </summary>
            /// <param name="name">The name of the path.</param>
            protected SimplePath(string name)
                : base(name)
            {
            }

            /// <summary>
            /// Constructs a path with the given name and prompt.
            /// </summary>
            /// <param name="name">The name of the path.</param>
            /// <param name="prompt">The prompt of the path.</param>
            protected SimplePath(string name, Prompt prompt)
                : base(name, prompt)
            {
            }
        }

        #endregion

        #region "Serialization"

        /// SinglePathConnection XML schema:
        /// 
        ///      	<!-- 
        ///		ConnectionModule: This element defines a Connection module consisting of zero connections,
        ///						  a single connection, or multiple connections.
        ///	    -->
        ///     <ConnectionObject StockType="SimpleConnection" or Type="" name="name">
        ///         <ConnectionPath Name="Connection1">
        ///             <ConnectDestination AssetRef="Asset1"
        ///                                 TransducerName="BoardA3.In"
        ///                                 OutputName="Connection1A3In"/>  OR  
        ///             <ConnectDestination AssetName="Asset1"  
        ///                                 TransducerName="BoardA3.In"
        ///                                 OutputName="Connection1A3In"/>  OR
        ///             <CommandInterface>                                  OR
        ///                 <ConnectDestination AssetRef="Asset1"
        ///                                     TransducerName="BoardA3.In"
        ///                                     OutputName="Connection1A3In"/>
        ///             </CommandInterface>                                 OR
        ///             <CommandInterface>                                 
        ///                 <ConnectDestination AssetName="Asset1"
        ///                                     TransducerName="BoardA3.In"
        ///                                     OutputName="Connection1A3In"/>
        ///             </CommandInterface>
        ///         </ConnectionPath>
        ///     </ConnectionObject>
        /// 

        /// <summary>
        /// The designer serializer for the SimpleConnection.  The Serializer is invoked by the Designer
        /// CodeDom infrastructure based on the Serializer type information on the Connection.  The UI
        /// design experience is transitioned through the serializer.
        /// </summary>
        public abstract class SinglePathBaseConnectionSerializer : ConnectionModuleSerializer
        {
            /// <summary>
            /// Manages serialization of this object to XML
            /// </summary>
            /// <param name="manager">IDesignerSerializationManager object</param>
            /// <param name="value">value to be serialized</param>
            /// <returns>response object</returns>
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                // The base call builds the ConnectionObject node and its attributes; the path
                // element is appended to that same node afterwards, so the order matters.
                base.Serialize(manager, value);
                SinglePathBaseConnection connection = (value) as SinglePathBaseConnection;
                if (connection == null)
                {
                    return null;
                }
                // The path is serialized by its own serializer; when that yields nothing, no
                // ConnectionPath child is added.
                XmlNode pathNode = this.SerializeObject(manager, connection.Path) as XmlNode;
                if (pathNode != null)
                    this.GetNode().AppendChild(pathNode);

                // NodeUsed is set by the base when any attribute was written; an unused node means
                // nothing worth saving, so null is returned.
                if (this.NodeUsed)
                {
                    return this.GetNode();
                }

                return null;
            }

            /// <summary>
            /// Reads deserialized connection
            /// </summary>
            /// <param name="manager">IDesignerSerializationManager object</param>
            /// <param name="connection">connection to deserialize</param>
            /// <param name="xml">XML to deserialize to</param>
            protected override void DeserializeConnection(IDesignerSerializationManager manager, ConnectionModule connection, object xml)
            {
                // Module attributes are read first so Site and AcquisitionName exist before the
                // path is filled and before the error message uses Site.Name.
                base.DeserializeConnection(manager, connection, xml);
                XmlNode node = xml as XmlNode;
                try
                {
                    SinglePathBaseConnection simpleConnection = (connection) as SinglePathBaseConnection;
                    // A missing ConnectionPath element leaves the path as created by Initialize
                    // rather than failing.
                    if (node != null && node["ConnectionPath"] != null && simpleConnection != null)
                    {
                        base.DeserializeObjectByContent(manager, simpleConnection.Path, node["ConnectionPath"]);
                    }
                }
                catch (System.Exception)
                {
                    // The error names the module for the user, then the original exception is
                    // rethrown unchanged.
                    manager.ReportError(String.Format(Resources.ConnectionModuleDeserializationError, connection.Site.Name) + System.Environment.NewLine);
                    throw;
                }
            }
        }

        #endregion
    }
}
