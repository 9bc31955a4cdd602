using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// A named value that goes with a published value.
    /// </summary>
    public class NameValuePairAttribute : Attribute
    {
        public NameValuePairAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    /// <summary>
    /// The label that goes with published values.
    /// </summary>
    public class LabelAttribute : Attribute
    {
        public LabelAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; private set; }
    }

    /// <summary>
    /// How a limit's published values are decorated: units, format and label.
    /// </summary>
    public class LimitDecorations
    {
        /// <summary>
        /// The units of the result and limit values, or null.
        /// </summary>
        public NameValuePairAttribute Units { get; set; }

        /// <summary>
        /// The display format of the result and limit values, or null.
        /// </summary>
        public NameValuePairAttribute Format { get; set; }

        /// <summary>
        /// The label of the limit.
        /// </summary>
        public string Label { get; set; }
    }
}
