/*
 * Models a connection that has no switch paths and only asks for a prompt. Connecting raises a
 * prompt request that carries the stored Prompt and the NoPrompt flag, and disconnecting raises
 * the disconnect notification. A nested serializer writes the Prompt as extra child nodes under
 * the module's XML node and reads it back from nodes named "Prompt". CopyTo gives each copy its
 * own cloned Prompt.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using System.Resources;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using System.Xml;
using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Connections
{
	/// <summary>
	///		Summary description for DirectPromptConnection.
	/// </summary>
	[Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.DirectPromptDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [DesignerSerializer(typeof(DirectPromptConnectionSerializer), typeof(ConnectionSerializer))]
	public class DirectPromptConnection : ConnectionModule, ISimpleConnection
	{
		#region class DirectPromptConnectionSerializer
		/// <summary>
		/// Round-trips the module through XML: the base serializer handles the shared connection
		/// settings, and this class adds the Prompt on top of them.
		/// </summary>
		internal class DirectPromptConnectionSerializer : ConnectionModuleSerializer
		{
            public override object Serialize(IDesignerSerializationManager manager, Object value)
            {
                DirectPromptConnection module = value as DirectPromptConnection;
                XmlNode node = (XmlNode)base.Serialize(manager, module);

                // The Prompt property is hidden from designer serialization, so it is written here
                // explicitly, and each node returned for it becomes a child of the module node.
                XmlNode[] nodes = (XmlNode[])base.SerializeObject(manager, module.Prompt);
                foreach (XmlNode child in nodes)
                    node.AppendChild(child);
                
                return node;
            }

			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				XmlNode node = xml as XmlNode;
				// The module is created through the manager under the name stored in the node, and
				// the base connection settings are filled in before the Prompt is read.
				DirectPromptConnection module = (DirectPromptConnection) manager.CreateInstance(typeof(DirectPromptConnection), new object[] { }, GetName(node), true);
				base.DeserializeConnection(manager, module, node);

				module.Prompt = (Prompt) base.DeserializeObject(manager, typeof(Prompt), base.FindNodes(node, "Prompt"));
			
				return module;
			}
		}
		#endregion

		/// <summary>
		/// Starts as an empty Prompt so a new module has one to report; the setter stores whatever
		/// value it is given.
		/// </summary>
		private Prompt m_prompt = new Prompt();

		#region Constructors
		/// <summary>
		///		Constructor for use with the container
		/// </summary>
		/// <param name="container"></param>
		public DirectPromptConnection(IContainer container) : base(container){}

		/// <summary>
		///		Constructor for use without the container
		/// </summary>
		public DirectPromptConnection () : base(){}
	
		#endregion

		[ConnectionInheritanceAttribute(true)]
		[Description("Defines the Prompts on the connection module")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Prompt Prompt
		{
			get { return m_prompt; }
			set { m_prompt = value;}
		}
	
		/// <summary>
		///		Defines if there may be no Prompt for this connection. 
		///		(Useful for filters that have no effect)
		/// </summary>
		[ConnectionInheritanceAttribute(true)]
		[Description("Defines whether there can be no prompts due to filtering")]
		public bool NoPrompt
		{
			get;
			set;
		}

		public override Path[] GetPaths()
		{
            // Exposes no paths, because connecting this module does nothing but raise a prompt.
            return new Path[] { };
		}

		protected override void InitializeProperties()
		{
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

		protected override ConnectionModule CopyTo(ConnectionModule connectionModule)
		{
			DirectPromptConnection retVal = base.CopyTo(connectionModule) as DirectPromptConnection;
			// Clones the Prompt so the copy and the original can be edited independently.
			retVal.Prompt = Prompt.Clone();
			return retVal;
		}

		/// <summary>
		///		Duplicates a deep copy of connection module
		/// </summary>
		/// <returns>	a deep copy</returns>
		public override ConnectionModule Clone()
		{
			return CopyTo(new DirectPromptConnection());
		}

		void ISimpleConnection.Connect()
		{
			// Both Connect and Disconnect bring the component to the Initialized state before
			// raising their event.
			TransitionTo(TmComponentState.Initialized);
			OnPromptRequest(Prompt, NoPrompt);
		}
		
		void ISimpleConnection.Disconnect()
		{
			TransitionTo(TmComponentState.Initialized);
			OnDisconnect();
		}
	}
}
