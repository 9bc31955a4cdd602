using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Agilent.TMComponents.Standard.Properties;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.MeasurementServices;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Base of the limit components: a limit judges its Result with Check and publishes it with PublishResults.
    /// </summary>
    public abstract class Limit : MeasurementComponent
    {
        /// <summary>
        /// The result to judge.
        /// </summary>
        protected object m_result;

        private Outcome m_outcome;
        private string m_reportingName;
        private readonly LimitDecorations m_decorations = new LimitDecorations();
        private readonly List<Attribute> m_decorationAttribute = new List<Attribute>();

        protected Limit()
        {
        }

        protected Limit(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The result to judge.
        /// </summary>
        [Description("The result to compare with the limit.")]
        public object Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        /// <summary>
        /// The outcome of the last check.
        /// </summary>
        [Browsable(false)]
        public Outcome Outcome
        {
            get { return m_outcome; }
        }

        /// <summary>
        /// The name the results are published under; the component's name unless one is set.
        /// </summary>
        [Description("The name the results are published under.")]
        public string ReportingName
        {
            get { return m_reportingName ?? (Site == null ? null : Site.Name); }
            set { m_reportingName = value; }
        }

        /// <summary>
        /// The units, format and label of the published values.
        /// </summary>
        [Browsable(false)]
        public LimitDecorations Decorations
        {
            get { return m_decorations; }
        }

        /// <summary>
        /// The attributes that go with the record the limit publishes.
        /// </summary>
        protected List<Attribute> DecorationAttribute
        {
            get { return m_decorationAttribute; }
        }

        /// <summary>
        /// The host's results service.
        /// </summary>
        protected IResultsService ResultsService
        {
            get { return (IResultsService)GetService(typeof(IResultsService)); }
        }

        /// <summary>
        /// Judges the result.
        /// </summary>
        /// <returns>The outcome.</returns>
        public virtual Outcome Check()
        {
            UserCheck();
            return m_outcome;
        }

        /// <summary>
        /// Publishes the result and its judgement; the record still open for the limit is
        /// published with the decoration attributes added for this publish.
        /// </summary>
        public void PublishResults()
        {
            m_decorationAttribute.Clear();
            UserPublishResults();
            ResultsService.Publish(this, m_decorationAttribute.ToArray());
        }

        protected abstract void UserCheck();

        protected abstract void UserPublishResults();

        protected void SetOutcome(Outcome outcome)
        {
            m_outcome = outcome;
        }

        /// <summary>
        /// Gets a policy of the host, or the default value when the host has no such policy.
        /// </summary>
        protected object GetPolicy(string name, object defaultValue)
        {
            PolicyStore policies = GetService(typeof(PolicyStore)) as PolicyStore;
            object value;
            return policies != null && policies.TryGetValue(name, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Throws ArgumentException when the limit array is not as long as the result array.
        /// </summary>
        protected void ValidateComparisonArray(Array limits)
        {
            Array results = m_result as Array;
            if (results == null || results.Length != limits.Length)
            {
                throw new ArgumentException(Resources.InvalidArraySize);
            }
        }

        /// <summary>
        /// Tells whether two values are equal: numbers as doubles, other values by CompareTo.
        /// </summary>
        protected bool IsEqualTo(IComparable compareValue, IComparable result)
        {
            if (compareValue == null || result == null)
            {
                return compareValue == result;
            }
            return Compare(result, compareValue) == 0;
        }

        /// <summary>
        /// Converts a number, or the value of an Estimate, to a double.
        /// </summary>
        protected static double PromoteToDouble(object value)
        {
            Estimate estimate = value as Estimate;
            return estimate != null ? estimate.Value : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Compares the result with one limit.
        /// </summary>
        protected static Outcome DoSingleSidedComparison(SingleSidedComparisonType comparison, object result, object limit)
        {
            int? order = Compare(result, limit);
            switch (comparison)
            {
                case SingleSidedComparisonType.LessThan:
                    return Judge(order < 0);
                case SingleSidedComparisonType.LessThanOrEqualTo:
                    return Judge(order <= 0);
                case SingleSidedComparisonType.GreaterThan:
                case SingleSidedComparisonType.GreaterThanLessThanOrEqual:
                    return Judge(order > 0);
                case SingleSidedComparisonType.GreaterThanOrEqualTo:
                    return Judge(order >= 0);
                default:
                    return Outcome.Indeterminate;
            }
        }

        /// <summary>
        /// Compares the result with a lower and an upper limit; types without open ends include both ends.
        /// </summary>
        protected static Outcome DoTwoSidedComparison(TwoSidedComparisonType comparison, object result, object lowerLimit, object upperLimit)
        {
            bool lowerOpen = comparison == TwoSidedComparisonType.GreaterThanAndLessThan
                || comparison == TwoSidedComparisonType.GreaterThanAndLessThanEqual;
            bool upperOpen = comparison == TwoSidedComparisonType.GreaterThanAndLessThan
                || comparison == TwoSidedComparisonType.GreaterThanEqualAndLessThan;
            int? lower = Compare(lowerLimit, result);
            int? upper = Compare(result, upperLimit);
            return Judge((lowerOpen ? lower < 0 : lower <= 0) && (upperOpen ? upper < 0 : upper <= 0));
        }

        private static Outcome Judge(bool pass)
        {
            return pass ? Outcome.Pass : Outcome.Fail;
        }

        /// <summary>
        /// Orders two values, numbers as doubles; null when a number is NaN.
        /// </summary>
        private static int? Compare(object left, object right)
        {
            if (IsNumber(left) && IsNumber(right))
            {
                double x = PromoteToDouble(left);
                double y = PromoteToDouble(right);
                return double.IsNaN(x) || double.IsNaN(y) ? (int?)null : x.CompareTo(y);
            }
            return ((IComparable)left).CompareTo(right);
        }

        private static bool IsNumber(object value)
        {
            TypeCode code = Convert.GetTypeCode(value);
            return value is Estimate || (code >= TypeCode.SByte && code <= TypeCode.Decimal);
        }
    }
}
