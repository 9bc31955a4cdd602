using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.TMComponents.Standard.Properties;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMComponents.Limits
{
    /// <summary>
    /// A <see cref="Limit"/> Component that uses a single-sided limit: either an upper or lower bound.
    /// </summary>
    [Description("Represents a result and the single-sided limit to which the result is compared. ")]
    [Designer("Agilent.TMDeveloper.Design.SingleSidedLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    public class SingleSidedLimit : Limit
    {
        // Public Members
        #region Public Members

        /// <summary>
        /// Create an instance.
        /// </summary>
        public SingleSidedLimit() 
        {
        }

        /// <summary>
        /// Create an instance
        /// </summary>
        public SingleSidedLimit(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Gets or sets the limit to be used in the comparison against the result.
        /// </summary>
        [Category("Limit")]
        [DefaultValue(0.0)]
        [Description("The limit against which the result is compared.")]
        public object Limit
        {
            get
            {
                return m_limit;
            }
            set
            {
                m_limit = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of comparison to make between the result and the limit.
        /// </summary>
        [Category("Limit")]
        [Description("Indicates the type of comparison to make between the result and limit.")]
        [DefaultValue(SingleSidedComparisonType.GreaterThanLessThanOrEqual)]
        public SingleSidedComparisonType ComparisonType
        {
            get
            {
                return m_singleSidedComparison;
            }
            set
            {
                m_singleSidedComparison = value;
            }
        }

        /// <summary>
        /// Gets or sets the expected value of the result being compared
        /// </summary>
        [Description("The expected value of the result.")]
        [DefaultValue(null)]
        public object NominalValue
        {
            get
            {
                return m_nominalValue;
            }
            set
            {
                m_nominalValue = value;
            }
        }

        #endregion

        // Protected Members
        #region Protected Members

        protected override void UserCheck()
        {
            // With comparison type None the component reports NotRun and skips validation, so a
            // missing result or limit raises no exception in that mode.
            if (m_singleSidedComparison == SingleSidedComparisonType.None)
            {
                SetOutcome(Outcome.NotRun);
            }
            else
            {
                // Validate the configuration of the limit component.
                Validation();

                // Compare the result with the configured limits.
                CompareResult();
            }
        }

        protected override void UserPublishResults()
        {
            // An array result is published as one "Row" per element, with the row id counting up
            // from 1.
            if (m_result is Array)
            {
                IEnumerator limitEnumerator = null;
                // An array limit is read in step with the result array, while a scalar limit is
                // repeated on every row.
                if (m_limit is Array)
                {
                    limitEnumerator = (m_limit as Array).GetEnumerator();
                }
                IEnumerator nominalValueEnumerator = null;
                // The nominal value follows the same rule as the limit: an array is read in step
                // with the results, and a scalar is repeated on every row. It is only reported, so
                // a row past the end of a shorter array reports none.
                if (m_nominalValue is Array)
                {
                    nominalValueEnumerator = (m_nominalValue as Array).GetEnumerator();
                }

                // Variable to mark the index count in the array row
                int i = 0;
                foreach (object value in (m_result as Array))
                {
                    object limit;
                    object nominalValue;
                    // Increase the count as each value in the array is
                    //   visited
                    i++;

                    // Open the results service and set the id to the index 
                    //   value.
                    ResultsService.Open(this, i.ToString(), "Row");


                    if (limitEnumerator != null)
                    {
                        // The return value of MoveNext is not checked, so this relies on the array
                        // limit holding at least as many elements as the result array.
                        limitEnumerator.MoveNext();
                        limit = limitEnumerator.Current;
                    }
                    else
                    {
                        limit = m_limit;
                    }
                    if (nominalValueEnumerator != null)
                    {
                        nominalValue = nominalValueEnumerator.MoveNext() ? nominalValueEnumerator.Current : null;
                    }
                    else
                    {
                        nominalValue = m_nominalValue;
                    }

                    ResultsService.AddValue(this, "ComparisonType", ComparisonType);
                    ResultsService.AddValue(this, "ReportingName", ReportingName);
                    ResultsService.AddValue(this, "NominalValue", nominalValue, Decorations.Units,
                        Decorations.Format);
                    ResultsService.AddValue(this, "Limit", limit, Decorations.Units,
                        Decorations.Format);
                    ResultsService.AddValue(this, "Result", value, Decorations.Units, Decorations.Format);
                    ResultsService.AddValue(this, "Outcome", Outcome);

                    ResultsService.Publish(this);
                }
            }
            else // Not an array, publish the single values
            {
                ResultsService.AddValue(this, "ComparisonType", ComparisonType);
                ResultsService.AddValue(this, "ReportingName", ReportingName);
                ResultsService.AddValue(this, "NominalValue", NominalValue, Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "Limit", m_limit, Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "Result", m_result, Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "Outcome", Outcome);
            }
        }

        /// <summary>
        /// Compares the result to the limit.
        /// </summary>
        private void CompareResult()
        {
            // An array result with a scalar limit compares every element against that one limit,
            // and a scalar result compares once.
            if (m_result is Array)
            {
                if (m_limit is Array)
                {
                    EvaluateMultipleComparisons();
                }
                else
                {
                    EvaluateSingleComparison();
                }
            }
            else
            {
                SetOutcome(DoSingleSidedComparison(m_singleSidedComparison, m_result, m_limit));
            }
        }

        /// <summary>
        /// Ensures the result and limit are set, that an array limit fits an array result,
        ///   and that an array limit is not used with a single result.
        /// </summary>
        /// <exception cref="NullReferenceException">The result or the limit is not set</exception>
        /// <exception cref="ArgumentException">The limit is an array while the result is not</exception>
        private void Validation()
        {
            // ensure result set is valid
            if (m_result == null || m_limit == null)
            {
                // A missing result or limit raises an exception here, before any comparison runs.
                throw new NullReferenceException();
            }

            if (m_result is Array)
            {
                if (m_limit is Array)
                {
                    // Only when both the result and the limit are arrays is the limit array
                    // checked against the result array.
                    ValidateComparisonArray(m_limit as Array);
                }
            }
            else if (m_limit is Array)
            {
                // An array limit cannot pair with a single result, because there would be no
                // one-to-one mapping between them.
                throw new ArgumentException(string.Format(Resources.ExpectedValueType, "Limit"));
            }
        }

        /// <summary>
        /// One-to-one comparison of the members of a result array with each member of another array in order.
        /// </summary>
        private void EvaluateMultipleComparisons()
        {
            // The outcome starts at NotRun, so an empty result array leaves the outcome at NotRun.
            Outcome outcome = Outcome.NotRun;
            IEnumerator limitEnumerator = (m_limit as Array).GetEnumerator();
            foreach (object testValueObj in (m_result as Array))
            {
                // move to next factor
                limitEnumerator.MoveNext();

                // get the compare factor
                object limit = limitEnumerator.Current;

                // do the test
                Outcome currentOutcome = DoSingleSidedComparison(m_singleSidedComparison,
                    testValueObj, limit);

                // Accumulate the outcome
                outcome = outcome.Accumulate(currentOutcome);
            }

            SetOutcome(outcome);
        }

        /// <summary>
        /// Compare each of the results in a result array with a limit.
        /// </summary>
        protected void EvaluateSingleComparison()
        {
            // The outcome starts at NotRun and every element's outcome is accumulated into it, so
            // an empty array leaves NotRun.
            Outcome outcome = Outcome.NotRun;
            foreach (object testValueObj in (m_result as Array))
            {
                // do the test
                Outcome currentOutcome = DoSingleSidedComparison(m_singleSidedComparison,
                    testValueObj, m_limit);

                // accumulate the outcome
                outcome = outcome.Accumulate(currentOutcome);
            }

            SetOutcome(outcome);
        }


        /// <summary>
        /// Initialize properties to a default state from any previous configuration.
        /// </summary>
        protected override void InitializeProperties()
        {
            // These resets run before the base initialization, so a previous configuration does
            // not leak into the next check.
            m_limit = 0.0;
            m_result = 0.0;
            m_nominalValue = null;
            m_singleSidedComparison = SingleSidedComparisonType.GreaterThanLessThanOrEqual;

            base.InitializeProperties();
        }
        #endregion

        // Private Members
        #region Private Members
        private object m_limit;
        private object m_nominalValue;

        /// <summary>
        /// Type of single sided comparison to perform
        /// </summary>
        protected SingleSidedComparisonType m_singleSidedComparison;
        #endregion
    }
}
