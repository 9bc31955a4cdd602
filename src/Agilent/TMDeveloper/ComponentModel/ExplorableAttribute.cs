using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Marks whether a component class is offered for exploring in the tools.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExplorableAttribute : Attribute
    {
        public ExplorableAttribute()
            : this(true)
        {
        }

        public ExplorableAttribute(bool explorable)
        {
            Explorable = explorable;
        }

        public bool Explorable { get; private set; }
    }
}
