using System;
using System.ComponentModel;
using System.Reflection;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// Base of the connection modules: a module offers paths to an asset, and asks its host to
    /// connect them through its StatusChanged and PromptRequest events.
    /// </summary>
    public abstract class ConnectionModule : MeasurementComponent
    {
        private ConnectionStatus m_status = ConnectionStatus.Disconnected;
        private Path[] m_pathsToDisconnect = new Path[0];

        protected ConnectionModule()
        {
        }

        protected ConnectionModule(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Raised when a path is connected or disconnected.
        /// </summary>
        public event EventHandler<ConnectionStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Raised when the operator is to be prompted to make a connection.
        /// </summary>
        public event EventHandler<PromptRequestEventArgs> PromptRequest;

        /// <summary>
        /// The name of the module in the asset configuration.
        /// </summary>
        [DefaultValue("")]
        [Description("Identifies the connection module within a configuration store.")]
        public string AcquisitionName { get; set; } = string.Empty;

        /// <summary>
        /// Whether connecting one path disconnects the others.
        /// </summary>
        [DefaultValue(false)]
        [Description("Defines whether connecting a path disconnects the other paths.")]
        public bool Exclusive { get; set; }

        /// <summary>
        /// The path connected, or null.
        /// </summary>
        protected Path ConnectedPath { get; private set; }

        /// <summary>
        /// The host's asset descriptor service.
        /// </summary>
        protected IAssetDescriptorService AssetDescriptorService
        {
            get { return (IAssetDescriptorService)GetService(typeof(IAssetDescriptorService)); }
        }

        public abstract ConnectionModule Clone();

        public abstract Path[] GetPaths();

        /// <summary>
        /// Copies the public read/write properties of the module classes, paths aside, to the module;
        /// a path end is copied as a clone of its own.
        /// </summary>
        /// <param name="connectionModule">The module to copy to.</param>
        /// <returns>The module copied to.</returns>
        protected virtual ConnectionModule CopyTo(ConnectionModule connectionModule)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (typeof(ConnectionModule).IsAssignableFrom(property.DeclaringType) && property.GetGetMethod() != null
                    && property.GetSetMethod() != null && !typeof(Path).IsAssignableFrom(property.PropertyType))
                {
                    object value = property.GetValue(this);
                    property.SetValue(connectionModule, value is PathEnd ? ((PathEnd)value).Clone() : value);
                }
            }
            return connectionModule;
        }

        /// <summary>
        /// Connects the path.
        /// </summary>
        protected void OnConnect(Path path)
        {
            OnConnect(path, new Path[0]);
        }

        /// <summary>
        /// Connects the path, handing on the paths to disconnect with it.
        /// </summary>
        protected void OnConnect(Path path, Path[] pathsToDisconnect)
        {
            ChangeStatus(ConnectionStatus.Connected, path, pathsToDisconnect);
        }

        /// <summary>
        /// Disconnects the connected path.
        /// </summary>
        protected void OnDisconnect()
        {
            ChangeStatus(ConnectionStatus.Disconnected, null, new Path[0]);
        }

        /// <summary>
        /// Asks the host to prompt the operator; nothing is asked when there may be no prompt and the prompt is empty.
        /// </summary>
        protected void OnPromptRequest(Prompt prompt, bool noPrompt)
        {
            if (noPrompt && (prompt == null || string.IsNullOrEmpty(prompt.Text)))
            {
                return;
            }
            EventHandler<PromptRequestEventArgs> handler = PromptRequest;
            if (handler != null)
            {
                handler(this, new PromptRequestEventArgs(prompt, noPrompt));
            }
        }

        /// <summary>
        /// Raises StatusChanged; modules with channels override this to add the channel.
        /// </summary>
        protected virtual void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath, int retryCount)
        {
            OnStatusChanged(fromStatus, toStatus, connectedPath, retryCount, null);
        }

        /// <summary>
        /// Raises StatusChanged with the channel index or path identifier of the connected path.
        /// </summary>
        protected void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath, int retryCount, object channel)
        {
            EventHandler<ConnectionStatusChangedEventArgs> handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new ConnectionStatusChangedEventArgs(fromStatus, toStatus, connectedPath, retryCount, channel, m_pathsToDisconnect));
            }
        }

        private void ChangeStatus(ConnectionStatus toStatus, Path path, Path[] pathsToDisconnect)
        {
            ConnectionStatus fromStatus = m_status;
            m_status = toStatus;
            m_pathsToDisconnect = pathsToDisconnect;
            ConnectedPath = path;
            OnStatusChanged(fromStatus, toStatus, path, 0);
        }
    }
}
