// Stand-in for the host program's asset store (not available here): it hands out the asset
// descriptors that the host's asset drivers define, by asset name.
using System;
using System.Collections.Generic;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Asset descriptors by name; where a type is asked for, a descriptor of the asset of that
    /// type comes first, and any other of the asset after it, for the caller to check.
    /// </summary>
    public class AssetStore : IAssetDescriptorService
    {
        private readonly List<AssetDescriptor> m_descriptors = new List<AssetDescriptor>();

        /// <summary>
        /// Adds a descriptor of the asset it names.
        /// </summary>
        public void Add(AssetDescriptor descriptor)
        {
            m_descriptors.Add(descriptor);
        }

        public object GetAssetDescriptor(object requestor, string assetName, Type assetType)
        {
            return GetAssetDescriptor(requestor, assetName, assetType, false);
        }

        public object GetAssetDescriptor(object requestor, string assetName, Type assetType, bool throwIfMissing)
        {
            AssetDescriptor descriptor = m_descriptors.Find(d => d.AssetName == assetName && (assetType == null || assetType.IsInstanceOfType(d)))
                ?? m_descriptors.Find(d => d.AssetName == assetName);
            if (descriptor == null && throwIfMissing)
            {
                throw new KeyNotFoundException(assetName);
            }
            return descriptor;
        }
    }
}
