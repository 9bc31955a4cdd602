using System;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// Base of the connection interfaces that measurement code reaches connection modules through.
    /// </summary>
    public interface IConnection
    {
    }

    /// <summary>
    /// The status of a connection module.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }

    /// <summary>
    /// Describes an asset of the test system; asset drivers derive their descriptors from it.
    /// </summary>
    public class AssetDescriptor
    {
        public AssetDescriptor(string assetName)
        {
            AssetName = assetName;
        }

        /// <summary>
        /// The name of the asset.
        /// </summary>
        public string AssetName { get; private set; }
    }

    /// <summary>
    /// The host's service that hands out asset descriptors by asset name.
    /// </summary>
    public interface IAssetDescriptorService
    {
        /// <summary>
        /// Gets the descriptor of the asset, or null.
        /// </summary>
        object GetAssetDescriptor(object requestor, string assetName, Type assetType);

        /// <summary>
        /// Gets the descriptor of the asset; with throwIfMissing false, null when there is none.
        /// </summary>
        object GetAssetDescriptor(object requestor, string assetName, Type assetType, bool throwIfMissing);
    }

    /// <summary>
    /// Marks whether a property of a connection is inherited by the connections derived from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConnectionInheritanceAttribute : Attribute
    {
        public ConnectionInheritanceAttribute(bool inherited)
        {
            Inherited = inherited;
        }

        public bool Inherited { get; private set; }
    }

    /// <summary>
    /// Names the ends of a connection module's paths for the connection designer, comma-separated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConnectionDesignerDataAttribute : Attribute
    {
        public ConnectionDesignerDataAttribute(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }

    /// <summary>
    /// Data of a module's StatusChanged event.
    /// </summary>
    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        public ConnectionStatusChangedEventArgs(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath,
            int retryCount, object channel, Path[] pathsToDisconnect)
        {
            FromStatus = fromStatus;
            ToStatus = toStatus;
            ConnectedPath = connectedPath;
            RetryCount = retryCount;
            Channel = channel;
            PathsToDisconnect = pathsToDisconnect;
        }

        public ConnectionStatus FromStatus { get; private set; }

        public ConnectionStatus ToStatus { get; private set; }

        /// <summary>
        /// The path connected, or null after a disconnect.
        /// </summary>
        public Path ConnectedPath { get; private set; }

        public int RetryCount { get; private set; }

        /// <summary>
        /// The channel index or path identifier of the connected path, where the module has one.
        /// </summary>
        public object Channel { get; private set; }

        /// <summary>
        /// The other paths, which the host is to disconnect while it connects this one.
        /// </summary>
        public Path[] PathsToDisconnect { get; private set; }
    }

    /// <summary>
    /// Data of a module's PromptRequest event.
    /// </summary>
    public class PromptRequestEventArgs : EventArgs
    {
        public PromptRequestEventArgs(Prompt prompt, bool noPrompt)
        {
            Prompt = prompt;
            NoPrompt = noPrompt;
        }

        public Prompt Prompt { get; private set; }

        public bool NoPrompt { get; private set; }
    }
}
