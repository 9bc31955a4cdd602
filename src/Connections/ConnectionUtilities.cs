using System;

using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Connections
{
    /// <summary>
    /// Connection Utilities
    /// </summary>
    public class ConnectionUtilities
	{
        /// <summary>
        /// Gets the specified asset from the Asset descriptor service
        /// </summary>
        /// <param name="requestor">The requestor of the asset, may be null</param>
        /// <param name="assetService">The asset driver</param>
        /// <param name="type">Type to retrieve</param>
        /// <param name="assetName">Asset Name</param>
        /// <returns>The Asset</returns>
		public static AssetDescriptor GetAssetDescriptor(object requestor, IAssetDescriptorService assetService, Type type, string assetName)
		{
            // Returns null if the service returns nothing or an object that is not an
            // AssetDescriptor; unlike GetAssetDescriptors this overload does no check.
            return assetService.GetAssetDescriptor(requestor, assetName, type) as AssetDescriptor;
        }

        /// <summary>
        /// Gets the specified asset from the Asset descriptor service
        /// </summary>
        /// <param name="requestor">The requestor of the asset, may be null</param>
        /// <param name="assetService">The asset driver</param>
        /// <param name="type">Type to retrieve</param>
        /// <param name="assetNames">Asset Names</param>
        /// <returns>The Asset</returns>
        public static AssetDescriptor[] GetAssetDescriptors(object requestor, IAssetDescriptorService assetService, Type type, string[] assetNames)
        {
            // Results keep the order of assetNames, which the cascade math relies on as the
            // physical connection order.
            AssetDescriptor[] rfConnectionAssets = new AssetDescriptor[assetNames.Length];
            int i = 0;
            foreach (string name in assetNames)
            {
                rfConnectionAssets[i] = assetService.GetAssetDescriptor(requestor, name, type) as AssetDescriptor;
                // The requestor is used only to name the component in error messages; a non-module
                // requestor gives the generic text "Connection".
                ConnectionModule connection = requestor as ConnectionModule;
                if (rfConnectionAssets[i] == null)
                {
                    // A missing asset aborts the whole lookup; no partial array is returned.
                    throw new RequiredAssetDataNotPresentException(String.Format(Resources.NoAssetInComponent, (connection != null ? connection.Site.Name : "Connection")));
                }
                // The type check is on the descriptor's runtime type, so a descriptor of the wrong
                // kind is rejected instead of being returned.
                if (!type.IsAssignableFrom(rfConnectionAssets[i].GetType()))
                {
                    throw new IncompatibleTypeException(String.Format(Resources.ConnectionAssetNotImplementType, rfConnectionAssets[i].GetType(), rfConnectionAssets[i].AssetName,
                        (connection != null ? connection.Site.Name : "Connection"), type));
                }
                i++;
            }
            return rfConnectionAssets;
        }
	}
}
