using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Agilent.TMComponents.Standard.Properties
{
    /// <summary>
    /// Strongly-typed resource class for looking up localized strings.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("Agilent.TMComponents.Standard.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ConnectionAssetNotImplementType
        {
            get
            {
                return ResourceManager.GetString("ConnectionAssetNotImplementType", resourceCulture);
            }
        }

        internal static string ConnectionIdentifierNotFound
        {
            get
            {
                return ResourceManager.GetString("ConnectionIdentifierNotFound", resourceCulture);
            }
        }

        internal static string ConnectionModuleDeserializationError
        {
            get
            {
                return ResourceManager.GetString("ConnectionModuleDeserializationError", resourceCulture);
            }
        }

        internal static string ConnectionNotEstablished
        {
            get
            {
                return ResourceManager.GetString("ConnectionNotEstablished", resourceCulture);
            }
        }

        internal static string ConnectionPathCollectionTypeInCompatible
        {
            get
            {
                return ResourceManager.GetString("ConnectionPathCollectionTypeInCompatible", resourceCulture);
            }
        }

        internal static string ConnectionPathTypeInCompatible
        {
            get
            {
                return ResourceManager.GetString("ConnectionPathTypeInCompatible", resourceCulture);
            }
        }

        internal static string ConnectionTypeNotDeterminable
        {
            get
            {
                return ResourceManager.GetString("ConnectionTypeNotDeterminable", resourceCulture);
            }
        }

        internal static string DuplicateConnectionPathAdd
        {
            get
            {
                return ResourceManager.GetString("DuplicateConnectionPathAdd", resourceCulture);
            }
        }

        internal static string ExpectedArrayType
        {
            get
            {
                return ResourceManager.GetString("ExpectedArrayType", resourceCulture);
            }
        }

        internal static string ExpectedValueType
        {
            get
            {
                return ResourceManager.GetString("ExpectedValueType", resourceCulture);
            }
        }

        internal static string InvalidArraySize
        {
            get
            {
                return ResourceManager.GetString("InvalidArraySize", resourceCulture);
            }
        }

        internal static string InvalidComparisonType
        {
            get
            {
                return ResourceManager.GetString("InvalidComparisonType", resourceCulture);
            }
        }

        internal static string InvalidCoverageFactor
        {
            get
            {
                return ResourceManager.GetString("InvalidCoverageFactor", resourceCulture);
            }
        }

        internal static string MissingIdentifierinMultiPath
        {
            get
            {
                return ResourceManager.GetString("MissingIdentifierinMultiPath", resourceCulture);
            }
        }

        internal static string MissingNameinConnectionModule
        {
            get
            {
                return ResourceManager.GetString("MissingNameinConnectionModule", resourceCulture);
            }
        }

        internal static string NoAssetInComponent
        {
            get
            {
                return ResourceManager.GetString("NoAssetInComponent", resourceCulture);
            }
        }
    }
}
