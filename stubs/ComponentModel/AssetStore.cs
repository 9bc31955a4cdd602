// Stand-in for the host program's asset store (not available here): it hands out the asset
// descriptors that the host's asset drivers define, by asset name.
using System;
using System.Collections.Generic;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Asset descriptors by name. The type a caller asks for is left to the caller to check.
    /// </summary>
    public class AssetStore : IAssetDescriptorService
    {
        private readonly Dictionary<string, AssetDescriptor> m_descriptors = new Dictionary<string, AssetDescriptor>();

        /// <summary>
        /// Adds a descriptor under its asset name.
        /// </summary>
        public void Add(AssetDescriptor descriptor)
        {
            m_descriptors.Add(descriptor.AssetName, descriptor);
        }

        public object GetAssetDescriptor(object requestor, string assetName, Type assetType)
        {
            return GetAssetDescriptor(requestor, assetName, assetType, false);
        }

        public object GetAssetDescriptor(object requestor, string assetName, Type assetType, bool throwIfMissing)
        {
            AssetDescriptor descriptor;
            if (!m_descriptors.TryGetValue(assetName, out descriptor) && throwIfMissing)
            {
                throw new KeyNotFoundException(assetName);
            }
            return descriptor;
        }
    }
}
