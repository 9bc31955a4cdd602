using System;
using System.Collections;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// The paths of a connection module; derived collections make the module's own path type.
    /// </summary>
    public abstract class PathCollection : CollectionBase
    {
        private ConnectionModule m_module;

        protected PathCollection(ConnectionModule module)
        {
            m_module = module;
        }

        public Path this[int index]
        {
            get { return (Path)InnerList[index]; }
        }

        /// <summary>
        /// Adds a new path of the module's path type.
        /// </summary>
        public Path Add()
        {
            return InternalAdd();
        }

        /// <summary>
        /// Makes a new path and adds it with AddToModel.
        /// </summary>
        protected abstract Path InternalAdd();

        /// <summary>
        /// Appends the path to the collection and makes it a path of the module.
        /// </summary>
        protected void AddToModel(Path path)
        {
            path.Module = m_module;
            InnerList.Add(path);
        }

        public Path[] ToArray()
        {
            return (Path[])InnerList.ToArray(typeof(Path));
        }

        /// <summary>
        /// Gets the path of the name, or null.
        /// </summary>
        public Path FindPath(string name)
        {
            foreach (Path path in InnerList)
            {
                if (path.Name == name)
                {
                    return path;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the index of the path, or -1.
        /// </summary>
        public int GetChannel(Path path)
        {
            return InnerList.IndexOf(path);
        }

        /// <summary>
        /// Makes the collection and its paths belong to the module.
        /// </summary>
        internal void SetModule(ConnectionModule module)
        {
            m_module = module;
            foreach (Path path in InnerList)
            {
                path.Module = module;
            }
        }

        /// <summary>
        /// Makes a collection of the same type holding a clone of each path, for a module to take over.
        /// </summary>
        public PathCollection Clone()
        {
            PathCollection clone = (PathCollection)Activator.CreateInstance(GetType(), m_module);
            foreach (Path path in InnerList)
            {
                clone.AddToModel(path.Clone());
            }
            return clone;
        }
    }
}
