// Stand-in for the designer's serialization manager (the designer host that loads and saves
// connection files is not available here): an IDesignerSerializationManager over an XmlDocument,
// which new nodes are made in, and a container, in which new components are sited under their
// names. Errors reported to it are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Agilent.TMFramework.ComponentModel.Serialization
{
    /// <summary>
    /// Serialization manager over an XmlDocument and a container.
    /// </summary>
    public class SerializationManager : IDesignerSerializationManager
    {
        private readonly XmlDocument m_document;
        private readonly IContainer m_container;
        private readonly ContextStack m_context = new ContextStack();

        public SerializationManager(XmlDocument document, IContainer container)
        {
            m_document = document;
            m_container = container;
            Errors = new List<object>();
        }

        /// <summary>
        /// The errors reported, in order.
        /// </summary>
        public List<object> Errors { get; private set; }

        public ContextStack Context
        {
            get { return m_context; }
        }

        public PropertyDescriptorCollection Properties
        {
            get { return PropertyDescriptorCollection.Empty; }
        }

        public event ResolveNameEventHandler ResolveName
        {
            add { }
            remove { }
        }

        public event EventHandler SerializationComplete
        {
            add { }
            remove { }
        }

        public void AddSerializationProvider(IDesignerSerializationProvider provider)
        {
        }

        public void RemoveSerializationProvider(IDesignerSerializationProvider provider)
        {
        }

        /// <summary>
        /// Creates an instance and sites it in the container under the name; with no type, the
        /// component of that name in the container is returned.
        /// </summary>
        public object CreateInstance(Type type, ICollection arguments, string name, bool addToContainer)
        {
            if (type == null)
            {
                return GetInstance(name);
            }
            object[] args = new object[arguments == null ? 0 : arguments.Count];
            if (arguments != null)
            {
                arguments.CopyTo(args, 0);
            }
            object instance = Activator.CreateInstance(type, args);
            if (addToContainer && instance is IComponent)
            {
                m_container.Add((IComponent)instance, name);
            }
            return instance;
        }

        public object GetInstance(string name)
        {
            return name == null ? null : m_container.Components[name];
        }

        public string GetName(object value)
        {
            IComponent component = value as IComponent;
            return component != null && component.Site != null ? component.Site.Name : null;
        }

        /// <summary>
        /// Makes the serializer that the type's DesignerSerializer attribute names for the serializer type.
        /// </summary>
        public object GetSerializer(Type objectType, Type serializerType)
        {
            foreach (Attribute attribute in TypeDescriptor.GetAttributes(objectType))
            {
                DesignerSerializerAttribute serializer = attribute as DesignerSerializerAttribute;
                if (serializer != null && Type.GetType(serializer.SerializerBaseTypeName) == serializerType)
                {
                    return Activator.CreateInstance(Type.GetType(serializer.SerializerTypeName, true));
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a type name, assembly-qualified or not, among the loaded assemblies.
        /// </summary>
        public Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = type ?? assembly.GetType(typeName);
            }
            return type;
        }

        public void ReportError(object errorInformation)
        {
            Errors.Add(errorInformation);
        }

        public void SetName(object instance, string name)
        {
            ((IComponent)instance).Site.Name = name;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(XmlDocument))
            {
                return m_document;
            }
            if (serviceType == typeof(IContainer))
            {
                return m_container;
            }
            IServiceProvider services = m_container as IServiceProvider;
            return services == null ? null : services.GetService(serviceType);
        }
    }
}
