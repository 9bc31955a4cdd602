/*
 * Models an RF terminal with several channel paths, each a TerminatedPath, and a single
 * module-level terminator asset name shared by every channel. The reflection coefficient is
 * computed either for the currently connected path or for a given channel index. Both routes
 * switch to Active, resolve that channel's through assets and the shared terminator into
 * descriptors, and call CalculateRfTerminatorReturnLoss. Initialize installs a custom
 * PathCollection whose Add creates TerminatedPath items, which the casts in Paths, the indexer and
 * ConnectedPath depend on. The terminator name is not a path property. The serializer appends it
 * to each path's Asset attribute, and deserialization takes back the last comma-separated entry.
 */
namespace Agilent.TMComponents.Connections
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Xml;

	using Agilent.TMDeveloper.ComponentModel;
	using Agilent.TMDeveloper.ComponentModel.Connections;
	using Agilent.TMFramework.ComponentModel;
	using Agilent.TMDeveloper.ComponentModel.Exceptions;
	using Agilent.TMComponents.Standard.Properties;

	/// <summary>
	/// Summary description for RfTerminalMultiChannelConnection.
	/// </summary>
	[Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.TerminalChanneledDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	[Description("Description for RfTerminalMultiChannelConnection")]
	[ExplorableAttribute()]
	[DesignerSerializer(typeof(RfTerminalMultiChannelConnection.RfTerminalMultiChannelConnectionSerializer),
	 typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
	public class RfTerminalMultiChannelConnection :
		MultiChannelBaseConnection, IRfTerminalMultiChannelConnection
	{
		/// <summary>
		/// This field is never null. An empty value means no terminator, and the descriptor lookup
		/// then returns null.
		/// </summary>
		private string m_TerminatorAsset = string.Empty;

		#region Container Constructor

		/// <summary>
		/// Both constructors only forward to the base; the path collection is installed in
		/// Initialize.
		/// </summary>
		public RfTerminalMultiChannelConnection(IContainer container) : base(container) 
		{
		}

		#endregion

		#region Constructor

		public RfTerminalMultiChannelConnection() : base()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// This property is hidden from normal property serialization, because the custom
		/// serializer writes it into each path's Asset attribute instead.
		/// </summary>
		[Description("The Terminator Asset name in the Paths."),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TerminatorAsset
		{
			get {return m_TerminatorAsset;}
			set {m_TerminatorAsset = value == null ? string.Empty : value;}
		}

		[Description("The collection of Paths contained in this connection object")]
		public RfTerminalMultiChannelConnection.PathCollection Paths	//hide the base one
		{
			// The cast holds only after Initialize has called SetPathCollection with this class's
			// PathCollection.
			get {return (RfTerminalMultiChannelConnection.PathCollection)base.Paths;}
		}

		private TerminatedPath ConnectedPath
		{
			// The parameterless GetReflectionCoefficient checks this for null and throws
			// ConnectionNotEstablishedException in that case.
			get {return (TerminatedPath)base.ConnectedPath;}
		}

		private void InitializeComponent()
		{
		}

		#endregion

		// implement abstract methods, if they are defined...
		#region Clone

		public override Agilent.TMDeveloper.ComponentModel.Connections.ConnectionModule Clone()
		{
			// Delegate cloning to CopyTo()...
			return(CopyTo(new RfTerminalMultiChannelConnection()));
		}

		#endregion

		// These don't have to be overridden, but they are here for completeness...
		#region Life-Cycle Methods

		#region InitializeProperties

		protected override void InitializeProperties()
		{
			// These overrides forward to the base, so the base class's work at each life-cycle
			// step still runs.
			base.InitializeProperties();
		}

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
		#endregion

		#region Custom Nested Class "PathCollection"

		/// <summary>
		/// This collection replaces the base one so that every added path is a TerminatedPath;
		/// Initialize installs it.
		/// </summary>
		public new class PathCollection: MultiChannelBaseConnection.PathCollection
		{
			public PathCollection(RfTerminalMultiChannelConnection module) : base(module)
			{
			}

			// Hide the base class indexer...
			new public RfTerminalMultiChannelConnection.TerminatedPath this[int idx]
			{
				// The cast holds as long as items enter the list through InternalAdd.
				get {return (RfTerminalMultiChannelConnection.TerminatedPath)this.InnerList[idx];}
			}

			protected override Agilent.TMDeveloper.ComponentModel.Connections.Path InternalAdd()
			{
				// The new path is registered through AddToModel before it is returned, so callers
				// receive a path that is already part of the collection.
				Agilent.TMDeveloper.ComponentModel.Connections.Path path = new RfTerminalMultiChannelConnection.TerminatedPath();
				this.AddToModel(path);
				return path;
			}

			// Hide the base class Add()...
			new public Agilent.TMDeveloper.ComponentModel.Connections.Path Add()
			{
				// The hiding Add only routes to InternalAdd, so both entry points create the same
				// TerminatedPath.
				return this.InternalAdd();
			}
		}

		#endregion
		
		#region IRfTerminalMultiChannelConnection Implementation

		/// <summary>
		/// The channel index is handed to the base Connect, which selects the path that
		/// ConnectedPath later reports.
		/// </summary>
		void IRfTerminalMultiChannelConnection.Connect(int index)
		{
			Connect(index);
		}

		void IRfTerminalMultiChannelConnection.Disconnect()
		{
			Disconnect();
		}


		double IRfTerminalMultiChannelConnection.GetReflectionCoefficient(
			double frequency,
			double avgPower,
			double peakPower
			)
		{
			// The transition comes before the connection check, so the component becomes Active
			// even when the check then throws.
			TransitionTo(TmComponentState.Active);
			if(ConnectedPath == null)
			{
				throw new ConnectionNotEstablishedException(string.Format(Resources.ConnectionNotEstablished, Site.Name));
			}

			// The connected path is mapped back to its channel index, and the index-based helpers
			// are reused. Both helpers therefore apply the same range check and the same shared
			// terminator.
			IRfTerminationAsset rfTermAsset = GetRfTerminationAssetDescriptor(Paths.GetChannel(ConnectedPath));
			IRfConnectionAsset[] rfConnAssets = GetRfAssetDescriptors(Paths.GetChannel(ConnectedPath));
			// The helper returns an empty array when a channel has no through assets, so that case
			// passes this check; only a null result throws.
			if(rfConnAssets == null)
			{
				throw new RequiredAssetDataNotPresentException(string.Format(Resources.NoAssetInComponent, Site.Name));
			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(rfTermAsset,
				rfConnAssets, frequency, avgPower, peakPower);
		}

		double IRfTerminalMultiChannelConnection.GetReflectionCoefficient(
			int index,
			double frequency,
			double avgPower,
			double peakPower
			)
		{
			TransitionTo(TmComponentState.Active);

			// The terminator lookup runs first, so an out-of-range index raises
			// ConnectionIdentifierNotFoundException before any asset work is done.
			IRfTerminationAsset rfTermAsset = GetRfTerminationAssetDescriptor(index);
			IRfConnectionAsset[] rfConnAssets = GetRfAssetDescriptors(index);
			if(rfConnAssets == null)
			{
				throw new RequiredAssetDataNotPresentException(string.Format(Resources.NoAssetInComponent, Site.Name));
			}

			return ConnectionMeasurementUncertaintyMath.CalculateRfTerminatorReturnLoss(rfTermAsset,
				rfConnAssets, frequency, avgPower, peakPower);
		}

		#endregion
		#region Protected Methods

		protected override void Initialize()
		{
			SetPathCollection(new RfTerminalMultiChannelConnection.PathCollection(this));
			this.InitializeComponent();
		}
		#endregion

		#region Private Methods
		
		/// <summary>
		/// The index is checked against Paths.Count first. For example, with 3 paths, index 3
		/// throws, while index 1 with assets {"C1","Load"} gives Assets {"C1"}, and only that name
		/// is resolved.
		/// </summary>
		private IRfConnectionAsset[] GetRfAssetDescriptors(int index)
		{
			if((index < 0) || (index >= Paths.Count))
			{

				throw new ConnectionIdentifierNotFoundException(string.Format(Resources.ConnectionIdentifierNotFound, index, Site.Name)); 
			}

			if( Paths[index].Assets == null || Paths[index].Assets.Length <= 0 )
			{
				return new IRfConnectionAsset[0];
			}

			string[] assets = new string[Paths[index].Assets.Length];
			Paths[index].Assets.CopyTo(assets, 0);
			ArrayList retList = new ArrayList(
				ConnectionUtilities.GetAssetDescriptors(
				this, AssetDescriptorService, typeof(IRfConnectionAsset), assets
				)
				);

			return (IRfConnectionAsset[])retList.ToArray(typeof(IRfConnectionAsset));

		}

		/// <summary>
		/// Beyond the range check, the index is not used: every valid channel resolves the same
		/// module-level TerminatorAsset.
		/// </summary>
		private IRfTerminationAsset GetRfTerminationAssetDescriptor(int index)
		{
			if((index < 0) || (index >= Paths.Count))
			{

				throw new ConnectionIdentifierNotFoundException(string.Format(Resources.ConnectionIdentifierNotFound, index, Site.Name)); 
			}
			
			// An empty name yields null, which reaches CalculateRfTerminatorReturnLoss unchanged.
			if (TerminatorAsset == null
				|| TerminatorAsset == string.Empty
				)
			{
				return null;
			}

			return (IRfTerminationAsset)ConnectionUtilities.GetAssetDescriptor(
				this, AssetDescriptorService, typeof(IRfTerminationAsset), TerminatorAsset
				);

		}
		#endregion
		
		#region Custom Serialization Sub-Class

		internal class RfTerminalMultiChannelConnectionSerializer : MultiChannelBaseConnection.MultiChannelBaseConnectionSerializer
		{
			protected override System.Xml.XmlNode SerializePath(
				IDesignerSerializationManager manager, MultiChannelBaseConnection module, 
			MultiChannelBaseConnection.MultiChannelPath path)
			{
				XmlNode pathNode = null;
				// The base serializes the path itself; the terminator is added only if the result
				// is an XmlNode.
				object serialized = base.SerializeObject(manager, path);
				if (serialized != null)
					pathNode = serialized as XmlNode;

				System.ComponentModel.PropertyDescriptorCollection props = System.ComponentModel.TypeDescriptor.GetProperties(module);
				// The module's TerminatorAsset property descriptor decides, through
				// CheckToSerialize, whether the terminator is written at all.
				if (pathNode != null && base.CheckToSerialize(manager, module, props["TerminatorAsset"], true))
				{
					// The terminator is appended as the last entry. An Asset of "C1,C2" with
					// terminator "Load" becomes "C1,C2,Load", and a path with no Asset attribute
					// gets just "Load".
					string assetValue =  (pathNode.Attributes["Asset"] != null) ?
						pathNode.Attributes["Asset"].Value + "," 
						+ (module as RfTerminalMultiChannelConnection).TerminatorAsset 
						: (module as RfTerminalMultiChannelConnection).TerminatorAsset ;
					
					if(pathNode.Attributes["Asset"] != null)
					{
						pathNode.Attributes["Asset"].Value = assetValue;
					}
					else
					{
						// The attribute is created with an empty default value.
						base.AddAttribute(manager, pathNode, "Asset", assetValue, string.Empty);
					}
				}
				return pathNode;

			}

			protected override void DeSerializePath(IDesignerSerializationManager manager,
				XmlNode pathNode, MultiChannelBaseConnection module
				)
			{
				// The base restores the path first; only afterwards is the module's terminator
				// taken from the same node.
				base.DeSerializePath(manager, pathNode, module);

				if (pathNode.Attributes["Asset"] != null)
				{
					string valuesRead = pathNode.Attributes["Asset"].Value;
					// Only the last comma-separated entry is kept, so "C1,C2,Load" sets "Load".
					// Each path writes to the same module field, so the path read last decides the
					// value.
					string[] readValues = valuesRead.Split(new char[] {','});
					(module as RfTerminalMultiChannelConnection).TerminatorAsset = readValues[readValues.Length - 1];
				}
			}

			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				// The module is created under the XML node's name and added to the container
				// before DeserializeConnection restores its paths.
				RfTerminalMultiChannelConnection module = (RfTerminalMultiChannelConnection)manager.CreateInstance(
					typeof(RfTerminalMultiChannelConnection), new object[]{}, 
					GetName(xml as XmlNode), true
					);
	
				DeserializeConnection(manager, module, xml);

				return module;
			}
		}

		[DesignerSerializer(typeof(RfTerminalMultiChannelConnection.TerminatedPathSerializer),
		typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
		public class TerminatedPath : MultiChannelBaseConnection.MultiChannelPath
		{
			/// <summary>
			/// This field is never null, because both constructors and the End setter guarantee a
			/// PathEnd.
			/// </summary>
			private PathEnd m_End;

			#region Constructor(s)

			public TerminatedPath() : base(string.Empty)
			{
				m_End = new PathEnd();
			}
			
			public TerminatedPath(string name) : base(name)
			{
				m_End = new PathEnd();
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
			/// The last asset is dropped even here, where the terminator used for calculation comes
			/// from the module's TerminatorAsset rather than from the path.
			/// </summary>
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
				// Each read returns a new collection that wraps the single End.
				get {PathEndCollection ends = new PathEndCollection(); ends.Add("End", m_End); return ends;}
			}
			#endregion

			#region Protected Methods

			protected override Agilent.TMDeveloper.ComponentModel.Connections.Path CopyTo(Agilent.TMDeveloper.ComponentModel.Connections.Path path)
			{
				// A target that is not a TerminatedPath makes the as-cast null, and the next line
				// then throws NullReferenceException.
				RfTerminalMultiChannelConnection.TerminatedPath cloned = base.CopyTo(path) as RfTerminalMultiChannelConnection.TerminatedPath;
				cloned.End = this.End.Clone();
				return cloned;
			}
			#endregion


			#region Public Methods

			public override Agilent.TMDeveloper.ComponentModel.Connections.Path Clone()
			{
				// Passing a new TerminatedPath keeps the cast in CopyTo valid.
				return this.CopyTo(new RfTerminalMultiChannelConnection.TerminatedPath());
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
