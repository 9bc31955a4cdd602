using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using System.Resources;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using System.Xml;
using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Connections
{
	/// <summary>
	///		Summary description for SimplePromptConnection.
	/// </summary>
	[Explorable(false)]
	[DesignerSerializer(typeof(SimplePromptConnectionSerializer), typeof(ConnectionSerializer))]
	internal class SimplePromptConnection : SinglePathBaseConnection
	{
		#region class SimplePromptConnectionSerializer
		/// <summary>
		/// Deserializes into a SimpleConnection instance, not a SimplePromptConnection. The prompt
		/// is stored on that connection's single path.
		/// </summary>
		internal class SimplePromptConnectionSerializer : SinglePathBaseConnectionSerializer
		{
			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				SimpleConnection module = (SimpleConnection) manager.CreateInstance(typeof(SimpleConnection), new object[]{}, GetName(xml as XmlNode), true);
				base.DeserializeConnection(manager, module, xml);
				module.Path.Prompt = (Prompt) base.DeserializeObject(manager, typeof(Prompt), base.FindNodes(xml as XmlNode, "Prompt"));
				return module;
			}
		}
		#endregion

		/// <summary>
		///		Gives the connection the path of a SimpleConnection, which holds its prompt
		/// </summary>
		protected override void Initialize()
		{
			SetPath(new SimpleConnection.SimplePath());
		}

		/// <summary>
		///		Duplicates a deep copy of connection module
		/// </summary>
		/// <returns>	a deep copy</returns>
		public override ConnectionModule Clone()
		{
			// Copies the settings and the path, with its prompt, to a new SimpleConnection.
			return CopyTo(new SimpleConnection());
		}
	}
}
