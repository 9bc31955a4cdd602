using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// What the runtime does with a property when results are published.
    /// </summary>
    public enum PublishActions
    {
        Enable,
        Publish
    }

    /// <summary>
    /// How a property is implemented.
    /// </summary>
    public enum PropertyImplementationStyle
    {
        Default
    }

    /// <summary>
    /// How a property is shown at run time.
    /// </summary>
    public enum PropertyState
    {
        Hidden,
        ReadWrite
    }

    /// <summary>
    /// Marks whether a property is browsable at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RuntimeBrowsableAttribute : Attribute
    {
        public RuntimeBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; private set; }
    }

    /// <summary>
    /// Marks what is done with a property when results are published.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PublishActionAttribute : Attribute
    {
        public PublishActionAttribute(PublishActions action)
        {
            Action = action;
        }

        public PublishActions Action { get; private set; }
    }

    /// <summary>
    /// Marks how a property is implemented.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AutoImplementedAttribute : Attribute
    {
        public AutoImplementedAttribute(PropertyImplementationStyle style)
        {
            Style = style;
        }

        public PropertyImplementationStyle Style { get; private set; }
    }

    /// <summary>
    /// Marks how a property is shown at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyStateAttribute : Attribute
    {
        public PropertyStateAttribute(PropertyState state)
        {
            State = state;
        }

        public PropertyState State { get; private set; }
    }
}
