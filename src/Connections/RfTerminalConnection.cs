/*
 * Models an RF terminal reached over one path, and reports the terminal's reflection coefficient
 * from the assets on that path. The path is a TerminatedPath that splits the asset list of its
 * active path elements: the last asset is the terminator, and the rest are through assets.
 * GetReflectionCoefficient first switches the component to Active. It then resolves both groups of
 * names into descriptors through the asset descriptor service and passes them to
 * CalculateRfTerminatorReturnLoss. Initialize must install a TerminatedPath before anything reads
 * Path, because every path accessor casts to that type. Cloning runs through CopyTo on both the
 * module and the path.
 */
namespace Agilent.TMComponents.Connections
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Xml;

	using Agilent.TMDeveloper.ComponentModel;
	using Agilent.TMDeveloper.ComponentModel.Connections;
	using Agilent.TMDeveloper.ComponentModel.Exceptions;

	using Agilent.TMFramework.ComponentModel;
	using Agilent.TMComponents.Standard.Properties;

	/// <summary>
	/// Summary description for RfTerminalConnection.
	/// </summary>
	[Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.TerminalDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	[Description("Description for RfTerminalConnection")]
	[ExplorableAttribute()]
	[DesignerSerializer(typeof(RfTerminalConnection.RfTerminalConnectionSerializer), typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
	public class RfTerminalConnection : SinglePathBaseConnection, IRfTerminalConnection
	{
		#region Container Constructor

		/// <summary>
		/// Both constructors only forward to the base; the path is created later in Initialize.
		/// </summary>
		public RfTerminalConnection(IContainer container) : base(container)
		{
		}

		#endregion

		#region Constructor

		public RfTerminalConnection() : base()
		{
		}

		#endregion

		#region Properties

		[Description("The Path contained by this connection object.")]
		public RfTerminalConnection.TerminatedPath Path
		{
			// The cast relies on Initialize or the setter having stored a TerminatedPath; a base
			// path of any other type makes this getter throw InvalidCastException.
			get {return (RfTerminalConnection.TerminatedPath)base.Path;}
			set {SetPath(value);}
		}

		#endregion

		// Implement these functions to set up the module...
		#region Initialize

		protected override void Initialize()
		{
			// The path is set before InitializeComponent so that Path, Assets and TerminatorAsset
			// find a TerminatedPath as soon as setup ends.
			SetPath(new RfTerminalConnection.TerminatedPath());
			InitializeComponent();
		}

		#endregion

		// implement abstract methods, if they are defined...
		#region Clone

		public override ConnectionModule Clone()
		{
			// Delegate cloning to CopyTo()...
			return (CopyTo(new RfTerminalConnection()));
		}

		#endregion

		// These don't have to be overridden, but they are here for completeness...
		#region InitializeComponent

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// These overrides only forward to the base, so the base class still runs its own work at
		/// each life-cycle step.
		/// </summary>
		protected override void InitializeProperties()
		{
			base.InitializeProperties();
		}

		#endregion

		// These don't have to be overridden, but they are here for completeness...
		#region Life-Cycle Methods

		protected override void ObtainResources()
		{
		}

		protected override void CreateChildComponents()
		{
			base.CreateChildComponents();
		}

		protected override void InitializeChildComponents()
		{
			base.InitializeChildComponents();
		}

		#endregion

		#region IRfTerminalConnection Implementation

		/// <summary>
		/// Explicit interface members forward to the inherited Connect and Disconnect.
		/// </summary>
		void IRfTerminalConnection.Connect()
		{
			Connect();
		}

		void IRfTerminalConnection.Disconnect()
		{
			Disconnect();
		}
		double IRfTerminalConnection.GetReflectionCoefficient(
			double frequency,
			double avgPower,
			double peakPower
			)
		{
			// The state transition comes before the asset lookups, so the descriptors are read
			// with the component already Active.
			TransitionTo(TmComponentState.Active);

			// Through assets exclude the terminator, and are an empty array when the path has
			// none.
			IRfConnectionAsset[] rfConnAssets = GetRfAssetDescriptors();
			// This is null when the path names no terminator, and it is passed to the math
			// unchanged.
			IRfTerminationAsset rfTermAsset = GetRfTerminationAssetDescriptor();

			return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(rfTermAsset,
				rfConnAssets, frequency, avgPower, peakPower);
		}

		/// <summary>
		/// Path.Assets rebuilds its array on each read, so this method reads it up to three times.
		/// For example, a path with assets {"Cable1","Adapter","Load"} yields Assets
		/// {"Cable1","Adapter"}, and those two names go to GetAssetDescriptors.
		/// </summary>
		private IRfConnectionAsset[] GetRfAssetDescriptors()
		{
			if( Path.Assets == null || Path.Assets.Length <= 0 )
			{
				return new IRfConnectionAsset[0];
			}

			string[] assets = new string[Path.Assets.Length];
			Path.Assets.CopyTo(assets, 0);
			ArrayList retList = new ArrayList(
				ConnectionUtilities.GetAssetDescriptors(
				this, AssetDescriptorService, typeof(IRfConnectionAsset), assets
				)
				);

			// ToArray with an element type throws InvalidCastException if any returned descriptor
			// does not implement IRfConnectionAsset.
			return (IRfConnectionAsset[])retList.ToArray(typeof(IRfConnectionAsset));

		}

		/// <summary>
		/// A path with a single asset "Load" gives TerminatorAsset "Load" and empty Assets, so only
		/// the terminator is looked up here.
		/// </summary>
		private IRfTerminationAsset GetRfTerminationAssetDescriptor()
		{
			if( Path.TerminatorAsset == null	|| Path.TerminatorAsset == string.Empty )
			{
				return null;
			}

			// A non-null descriptor that does not implement IRfTerminationAsset makes this cast
			// throw.
			return (IRfTerminationAsset)ConnectionUtilities.GetAssetDescriptor(
				this, AssetDescriptorService, typeof(IRfTerminationAsset), Path.TerminatorAsset
				);

		}


		#endregion
		#region Internal Classes

		internal class RfTerminalConnectionSerializer : SinglePathBaseConnectionSerializer
		{
			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				// The manager creates the module under the name read from the XML node and adds it
				// to the container; DeserializeConnection then fills in its state.
				RfTerminalConnection module = (RfTerminalConnection)manager.CreateInstance(
					typeof(RfTerminalConnection), new object[]{}, 
					GetName(xml as XmlNode), true
					);
	
				DeserializeConnection(manager, module, xml);

				return module;
			}
		}

		[DesignerSerializer(typeof(RfTerminalConnection.TerminatedPathSerializer),
		 typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
		public class TerminatedPath : SinglePathBaseConnection.SimplePath
		{
			/// <summary>
			/// This field is never null: both constructors create a PathEnd, and the End setter
			/// replaces null with a new one.
			/// </summary>
			private PathEnd m_End;

			#region Constructor(s)

			public TerminatedPath() : base(string.Empty)
			{
				this.m_End = new PathEnd();
			}
			
			public TerminatedPath(string name) : base(name)
			{
				this.m_End = new PathEnd();
			}

			#endregion

			#region Properties

			[Description("The End to which this Path is connected")]		
			public Agilent.TMDeveloper.ComponentModel.Connections.PathEnd End
			{
				get { return m_End; }
				set {m_End = value == null? new Agilent.TMDeveloper.ComponentModel.Connections.PathEnd() : value; }
			}

			/// <summary>
			/// This value is computed from the path elements rather than stored, so it is hidden
			/// from serialization.
			/// </summary>
			[Description("The Terminator Assets of the path")]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string TerminatorAsset
			{
				get
				{
					PathElementCollection activePathElements = GetActivePathElements();
	
					// With no active elements, or no assets, the result is string.Empty, which
					// GetRfTerminationAssetDescriptor treats as no terminator.
					if((activePathElements != null) && activePathElements.GetAllAssets().Length > 0)
					{
						string[] assets = activePathElements.GetAllAssets();
						return assets[assets.Length - 1];
					}
					else 
					{
						return string.Empty;
					}
				}
			}

			[Description("The assets in this path. Note: This does not include the terminator Asset")]
			[TypeConverter(typeof(TmStringArrayTypeConverter))]
			public string[] Assets
			{
				get
				{
					PathElementCollection activePathElements = GetActivePathElements();

					if((activePathElements != null) && activePathElements.GetAllAssets().Length > 0)
					{
						string[] assets = activePathElements.GetAllAssets();
						ArrayList assetList = new ArrayList(assets);
						// Only the last entry is dropped, because it is the terminator. A
						// single-asset path therefore returns an empty array.
						assetList.RemoveAt(assets.Length - 1);
						return (string[])assetList.ToArray(typeof(string));
					}
					else
					{
						return new string[0];
					}
				}
			}

			public override Agilent.TMDeveloper.ComponentModel.Connections.PathEndCollection Ends
			{
				// Each read builds a new collection holding the one End under the key "End", so
				// adding to the returned collection never changes the path.
				get {PathEndCollection ends = new PathEndCollection(); ends.Add("End", this.m_End); return ends;}
			}
			#endregion

			#region Protected Methods

			protected override Agilent.TMDeveloper.ComponentModel.Connections.Path CopyTo(Agilent.TMDeveloper.ComponentModel.Connections.Path path)
			{
				// If the target is not a TerminatedPath, the as-cast yields null and the next line
				// throws NullReferenceException.
				RfTerminalConnection.TerminatedPath cloned = base.CopyTo(path) as RfTerminalConnection.TerminatedPath;
				cloned.End = End.Clone();
				return cloned;
			}
			#endregion

			#region Public Methods
	

			public override Agilent.TMDeveloper.ComponentModel.Connections.Path Clone()
			{
				// Passing a new TerminatedPath keeps the cast in CopyTo non-null.
				return this.CopyTo(new RfTerminalConnection.TerminatedPath());
			}
			#endregion
		} // class TerminatedPath

		/// <summary>
		/// This class adds nothing; all path serialization comes from PathConnectionSerializer.
		/// </summary>
		internal class TerminatedPathSerializer : Agilent.TMDeveloper.ComponentModel.Connections.PathConnectionSerializer
		{}

		#endregion
	}
}
