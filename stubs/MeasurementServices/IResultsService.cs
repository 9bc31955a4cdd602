// Stand-in for the runtime's results service (Agilent.TMFramework.MeasurementServices), which is
// not available here, and an in-memory results store that the host can hand out as that service.
using System;
using System.Collections.Generic;

namespace Agilent.TMFramework.MeasurementServices
{
    /// <summary>
    /// Takes the values a component publishes, in records.
    /// </summary>
    public interface IResultsService
    {
        /// <summary>
        /// Opens a record for the component, nested in the one it has open.
        /// </summary>
        void Open(object component, string id, string kind, params Attribute[] attributes);

        /// <summary>
        /// Adds a value to the innermost open record of the component, opening one if none is open.
        /// </summary>
        void AddValue(object component, string name, object value, params Attribute[] attributes);

        /// <summary>
        /// Closes the innermost open record of the component and hands it on; does nothing if none is open.
        /// </summary>
        void Publish(object component, params Attribute[] attributes);
    }

    /// <summary>
    /// One named value of a record, with its attributes.
    /// </summary>
    public class ResultValue
    {
        public ResultValue(string name, object value, List<Attribute> attributes)
        {
            Name = name;
            Value = value;
            Attributes = attributes;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public List<Attribute> Attributes { get; private set; }
    }

    /// <summary>
    /// A record of published values.
    /// </summary>
    public class ResultRecord
    {
        public ResultRecord(object component, string id, string kind)
        {
            Component = component;
            Id = id;
            Kind = kind;
            Attributes = new List<Attribute>();
            Values = new List<ResultValue>();
        }

        public object Component { get; private set; }

        public string Id { get; private set; }

        public string Kind { get; private set; }

        public List<Attribute> Attributes { get; private set; }

        public List<ResultValue> Values { get; private set; }

        /// <summary>
        /// Gets the value added under the name, or null.
        /// </summary>
        public ResultValue this[string name]
        {
            get { return Values.Find(value => value.Name == name); }
        }
    }

    /// <summary>
    /// An in-memory results service that keeps every record published.
    /// </summary>
    public class ResultsStore : IResultsService
    {
        private readonly List<ResultRecord> m_open = new List<ResultRecord>();

        /// <summary>
        /// The records published, in order.
        /// </summary>
        public List<ResultRecord> Published { get; } = new List<ResultRecord>();

        public void Open(object component, string id, string kind, params Attribute[] attributes)
        {
            ResultRecord record = new ResultRecord(component, id, kind);
            record.Attributes.AddRange(Given(attributes));
            m_open.Add(record);
        }

        public void AddValue(object component, string name, object value, params Attribute[] attributes)
        {
            if (Innermost(component) == null)
            {
                Open(component, null, null);
            }
            Innermost(component).Values.Add(new ResultValue(name, value, Given(attributes)));
        }

        public void Publish(object component, params Attribute[] attributes)
        {
            ResultRecord record = Innermost(component);
            if (record != null)
            {
                m_open.Remove(record);
                record.Attributes.AddRange(Given(attributes));
                Published.Add(record);
            }
        }

        private ResultRecord Innermost(object component)
        {
            return m_open.FindLast(record => record.Component == component);
        }

        private static List<Attribute> Given(Attribute[] attributes)
        {
            // Unset decorations come in as null attributes and are left out.
            return new List<Attribute>(attributes ?? new Attribute[0]).FindAll(attribute => attribute != null);
        }
    }
}
