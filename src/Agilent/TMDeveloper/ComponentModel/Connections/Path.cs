using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// A path of a connection module: its ends, the assets along it and the prompt for it.
    /// </summary>
    public abstract class Path
    {
        private readonly PathElementCollection m_elements;

        protected Path(string name)
            : this(name, null)
        {
        }

        protected Path(string name, Prompt prompt)
        {
            Name = name;
            Prompt = prompt;
            m_elements = new PathElementCollection(this);
        }

        /// <summary>
        /// The name of the path.
        /// </summary>
        [DefaultValue("")]
        [Description("The name of the Path")]
        public string Name { get; set; }

        /// <summary>
        /// The prompt for the operator, or null.
        /// </summary>
        [Description("The prompt for the operator when the Path is connected")]
        public Prompt Prompt { get; set; }

        /// <summary>
        /// The module the path belongs to.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConnectionModule Module { get; set; }

        /// <summary>
        /// The names of the assets along the path, from its first end to its last.
        /// </summary>
        [Description("The assets along the Path, from its first End to its last")]
        public PathElementCollection Elements
        {
            get { return m_elements; }
        }

        /// <summary>
        /// The ends of the path by name.
        /// </summary>
        public abstract PathEndCollection Ends { get; }

        public abstract Path Clone();

        /// <summary>
        /// Copies the name, prompt and elements to the path.
        /// </summary>
        protected virtual Path CopyTo(Path path)
        {
            path.Name = Name;
            path.Prompt = Prompt == null ? null : Prompt.Clone();
            path.Elements.Clear();
            foreach (string asset in m_elements)
            {
                path.Elements.Add(asset);
            }
            return path;
        }

        /// <summary>
        /// Gets the elements the path is made of.
        /// </summary>
        protected PathElementCollection GetActivePathElements()
        {
            return m_elements;
        }
    }

    /// <summary>
    /// The names of the assets along a path, in order from its first end to its last.
    /// </summary>
    public class PathElementCollection : Collection<string>
    {
        private readonly Path m_path;

        internal PathElementCollection(Path path)
        {
            m_path = path;
        }

        /// <summary>
        /// Gets the assets in the order they are held.
        /// </summary>
        public string[] GetAllAssets()
        {
            string[] assets = new string[Count];
            CopyTo(assets, 0);
            return assets;
        }

        /// <summary>
        /// Gets the assets in the direction from the first end named to the last.
        /// </summary>
        public string[] GetAssets(params string[] endNames)
        {
            string[] assets = GetAllAssets();
            PathEndCollection ends = m_path.Ends;
            if (endNames.Length > 1 && ends.IndexOf(endNames[0]) > ends.IndexOf(endNames[endNames.Length - 1]))
            {
                System.Array.Reverse(assets);
            }
            return assets;
        }
    }
}
