using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// The text the operator is prompted with to make a connection.
    /// </summary>
    [DesignerSerializer(typeof(Prompt.PromptSerializer), typeof(ConnectionSerializer))]
    public class Prompt
    {
        [DefaultValue("")]
        [Description("The text the operator is prompted with")]
        public string Text { get; set; } = string.Empty;

        public Prompt Clone()
        {
            return (Prompt)MemberwiseClone();
        }

        /// <summary>
        /// Writes a prompt as the Prompt elements of its owner, and reads it from them; no Prompt
        /// element reads as an empty prompt.
        /// </summary>
        internal class PromptSerializer : ConnectionSerializer
        {
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                XmlNode node = CreateElement(manager, "Prompt");
                SerializeProperties(manager, value);
                return new XmlNode[] { node };
            }

            public override object Deserialize(IDesignerSerializationManager manager, object xml)
            {
                XmlNode[] nodes = xml as XmlNode[];
                if (nodes == null)
                {
                    return null;
                }
                Prompt prompt = new Prompt();
                if (nodes.Length > 0)
                {
                    DeserializeObjectByContent(manager, prompt, nodes[0]);
                }
                return prompt;
            }
        }
    }
}
