/*
 * Compares a measured result, which may be a single value or an array, against a lower and an
 * upper limit using the selected two-sided comparison, and publishes the values that took part.
 * UserCheck validates the result and limits, then sends control to one of three comparison paths
 * depending on which of them are arrays. Each path folds the per-element outcomes into a single
 * outcome passed to SetOutcome. UserPublishResults reads the same result, limit and nominal fields
 * together with that outcome. The limits and nominal value are untyped objects, so their shape is
 * checked only when UserCheck runs, not when the properties are set.
 */
using System;
using System.ComponentModel;
using System.Collections;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;

namespace Agilent.TMComponents.Limits
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents a result and the two-sided limit to which the result is
    /// compared.
    /// </summary>
    [Description("Represents a result and the two-sided limit to which the " +
                 "result is compared. ")]
    [System.ComponentModel.Designer(
        "Agilent.TMDeveloper.Design.TwoSidedLimitDesigner, " +
        "Agilent.TMDeveloper.Design, " +
        "Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof(System.ComponentModel.Design.IDesigner))]
    public class TwoSidedLimit : Limit
    {
        #region Variables
        
        /// <summary>
        /// Holds a single value or an Array. When the result is an array, an array here must be
        /// paired with an array upper limit, as Validation enforces.
        /// </summary>
        protected object m_lowerLimit;
        /// <summary>
        /// Only read when publishing. No comparison path reads it, so it may be null, scalar, or an
        /// array of any length.
        /// </summary>
        private object m_nominalValue;
        /// <summary>
        /// When this is None, UserCheck skips validation and comparison entirely and the outcome is
        /// NotRun.
        /// </summary>
        protected TwoSidedComparisonType m_twoSidedComparison;
        protected object m_upperLimit;

        #endregion

        #region Construction

        public TwoSidedLimit()
            : base()
        {
        }

        //---------------------------------------------------------------------
        public TwoSidedLimit(IContainer container)
            : base (container)
        {
        }

        #endregion

        #region Public Properties
        
        //---------------------------------------------------------------------
        [Category("Limit")]
        [DefaultValue((double)0)]
        [Description("The minimum allowable value of the result " +
                     "that results in a pass outcome.")]
        public object LowerLimit
        {
            get
            {
                return m_lowerLimit;
            }
            set
            {
                // No type or shape check happens here. A mismatched scalar/array combination is
                // rejected only when UserCheck runs Validation.
                m_lowerLimit = value;
            }
        }

        //---------------------------------------------------------------------
        [Category("Limit")]
        [Description("The maximum allowable value that indicates a Pass outcome.")]
        [DefaultValue((double)0)]
        public object UpperLimit
        {
            get
            {
                return m_upperLimit;
            }
            set
            {
                m_upperLimit = value;
            }
        }

        //---------------------------------------------------------------------
        [DefaultValue(TwoSidedComparisonType.LessThan)]
        [Description("Indicates the type of comparison to perform.")]
        [Category("Limit")]
        public TwoSidedComparisonType ComparisonType
        {
            get
            {
                return m_twoSidedComparison;
            }
            set
            {
                m_twoSidedComparison = value;
            }
        }

        //---------------------------------------------------------------------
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

        #region Component State Implementation

        //---------------------------------------------------------------------
        protected override void UserCheck()
        {
            if (m_twoSidedComparison == TwoSidedComparisonType.None)
            {
                SetOutcome(Outcome.NotRun);
            }
            else
            {
                // Validation must come first: it throws on null or mismatched scalar/array
                // combinations, so CompareResult can assume the result and limits have consistent
                // shapes.
                Validation();   
                CompareResult();
            }
        }

        //---------------------------------------------------------------------
        protected override void UserPublishResults()
        {
            // An array result is published as one row per element. An array limit or nominal value
            // is stepped through alongside the result, while a scalar one is repeated on every
            // row. The nominal value is only reported, so a row past the end of a shorter nominal
            // array reports none.
            if (m_result is Array)
            {
                // Each limit that is an array gets its own enumerator, so its elements advance one
                // step per result row. A null enumerator means the scalar value is reused on every
                // row.
                IEnumerator lowerEnumerator = null;
                if (m_lowerLimit is Array)
                {
                    lowerEnumerator = (m_lowerLimit as Array).GetEnumerator();
                }
                IEnumerator upperEnumerator = null;
                if (m_upperLimit is Array)
                {
                    upperEnumerator = (m_upperLimit as Array).GetEnumerator();
                }
                IEnumerator nominalValueEnumerator = null;
                if (m_nominalValue is Array)
                {
                    nominalValueEnumerator = (m_nominalValue as Array).GetEnumerator();
                }

                // Row labels are one-based strings, so a three-element result produces rows "1",
                // "2" and "3". Each row is opened, filled and published before the next element is
                // taken.
                int rowNumber = 0;
                foreach (object resultToCompare in (m_result as Array))
                {
                    rowNumber++;
                    ResultsService.Open(this, rowNumber.ToString(), "Row", null);

                    // Unbox the lower limit.
                    object lowerLimit = null;
                    if (lowerEnumerator != null)
                    {
                        // Advanced once per row in step with the result. For result {1,2,3} with
                        // lower limit 0 and upper limit {5,6,7}, the rows report the
                        // lower/result/upper triples (0,1,5), (0,2,6) and (0,3,7).
                        lowerEnumerator.MoveNext();
                        lowerLimit = lowerEnumerator.Current;
                    }
                    else
                    {
                        lowerLimit = m_lowerLimit;
                    }

                    // Unbox the upper limit.
                    object upperLimit = null;
                    if (upperEnumerator != null)
                    {
                        upperEnumerator.MoveNext();
                        upperLimit = upperEnumerator.Current;
                    }
                    else
                    {
                        upperLimit = m_upperLimit;
                    }

                    // Unbox the nominal value.
                    object nominalValue = null;
                    if (nominalValueEnumerator != null)
                    {
                        nominalValue = nominalValueEnumerator.MoveNext() ? nominalValueEnumerator.Current : null;
                    }
                    else
                    {
                        nominalValue = m_nominalValue;
                    }

                    // ComparisonType and ReportingName do not vary by element, so they are
                    // repeated unchanged on every row.
                    ResultsService.AddValue(this, "ComparisonType", ComparisonType);
                    ResultsService.AddValue(this, "ReportingName", ReportingName);
                    ResultsService.AddValue(this, "NominalValue", nominalValue,
                        Decorations.Units, Decorations.Format);
                    ResultsService.AddValue(this, "LowerLimit", lowerLimit,
                        Decorations.Units, Decorations.Format);
                    ResultsService.AddValue(this, "Result", resultToCompare,
                        Decorations.Units, Decorations.Format);
                    ResultsService.AddValue(this, "UpperLimit", upperLimit,
                        Decorations.Units, Decorations.Format);
                    // Every row carries the one overall Outcome set by the comparison, not an
                    // outcome for that element alone.
                    ResultsService.AddValue(this, "Outcome", Outcome);
                    ResultsService.Publish(this);
                }
            }
            else
            {
                // A scalar result writes a single set of values directly, without opening a
                // numbered row or calling Publish as the array branch does.
                ResultsService.AddValue(this, "ComparisonType", ComparisonType);
                ResultsService.AddValue(this, "ReportingName", ReportingName);
                ResultsService.AddValue(this, "NominalValue", NominalValue,
                    Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "LowerLimit", m_lowerLimit,
                    Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "Result", m_result,
                    Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "UpperLimit", m_upperLimit,
                    Decorations.Units, Decorations.Format);
                ResultsService.AddValue(this, "Outcome", Outcome);
            }
        }

        #endregion

        #region UserCheck Implementation

        /// <summary>
        /// Object-oriented method for result comparison.
        /// </summary>
        private void CompareResult()
        {
            // An array result with array limits is compared element by element. An array result
            // with scalar limits compares every element against the same pair. A scalar result is
            // compared directly. For example, result {1,2,3} with limits 0 and 10 makes
            // EvaluateSingleComparison run three comparisons against 0 and 10.
            if (m_result is Array)
            {
                if (m_lowerLimit is Array && m_upperLimit is Array)
                {
                    //  Individual comparison pairs
                    EvaluateMultipleComparisons();
                }
                else
                {
                    //  Single comparison (e.g. lowerLimit & UpperLimit are single values)
                    EvaluateSingleComparison();
                }
            }
            else
            {
                //  Straight comparison
                SetOutcome(DoTwoSidedComparison(m_twoSidedComparison,
                    m_result, m_lowerLimit, m_upperLimit));
            }
        }

        /// <summary>
        /// Perform input validation check for all the member variables
        /// </summary>
        private void Validation()
        {
            // The null checks come before the shape checks because the error messages below call
            // GetType on the limits.
            if (m_result == null ||
                m_lowerLimit == null ||
                m_upperLimit == null)
            {
                throw new System.NullReferenceException();
            }

            // With an array result, the limits must be both arrays or both scalars. One array and
            // one scalar throws ArgumentException naming the property that is not an array.
            if (m_result is Array)
            {
                if (m_lowerLimit is Array)
                {
                    if (!(m_upperLimit is Array))
                    {
                        throw new System.ArgumentException(
                            string.Format(Agilent.TMComponents.Standard.Properties.Resources.ExpectedArrayType,
                                m_upperLimit.GetType().FullName), "UpperLimit");
                    }
                    // ValidateComparisonArray is applied to each array limit here, before
                    // CompareResult uses it.
                    ValidateComparisonArray(m_lowerLimit as Array);
                }
                if (m_upperLimit is Array)
                {
                    if (!(m_lowerLimit is Array))
                    {
                        throw new System.ArgumentException(
                            string.Format(Agilent.TMComponents.Standard.Properties.Resources.ExpectedArrayType,
                                m_lowerLimit.GetType().FullName), "LowerLimit");
                    }
                    ValidateComparisonArray(m_upperLimit as Array);
                }
            }
            else
            {
                // A scalar result cannot be compared against an array limit, so either limit being
                // an array throws ArgumentException naming that property.
                if (m_lowerLimit is Array)
                {
                    throw new System.ArgumentException(
                        string.Format(Agilent.TMComponents.Standard.Properties.Resources.ExpectedValueType,
                            "LowerLimit"));
                }
                if (m_upperLimit is Array)
                {
                    throw new System.ArgumentException(
                        string.Format(Agilent.TMComponents.Standard.Properties.Resources.ExpectedValueType,
                            "UpperLimit"));
                }
            }
        }

        /// <summary>
        /// This method will evaluate the Result against both the LowerLimit and
        /// UpperLimit properties.
        /// </summary>
        private void EvaluateMultipleComparisons()
        {
            Array toCompare = m_result as Array;
            // The running outcome starts at NotRun. Each element's outcome is folded in with
            // Accumulate, and only the final accumulated value is passed to SetOutcome.
            Outcome outcome = Outcome.NotRun;
            IEnumerator lowerEnumerator = (m_lowerLimit as Array).GetEnumerator();
            IEnumerator upperEnumerator = (m_upperLimit as Array).GetEnumerator();

            foreach (object resultToCompare in toCompare)
            {
                // The limit enumerators advance in lockstep with the result, so the i-th result
                // element is compared with the i-th lower and upper limit.
                lowerEnumerator.MoveNext();
                upperEnumerator.MoveNext();

                object lowerLimit = lowerEnumerator.Current;
                object upperLimit = upperEnumerator.Current;

                Outcome result = DoTwoSidedComparison(m_twoSidedComparison,
                    resultToCompare, lowerLimit, upperLimit);

                outcome = outcome.Accumulate(result);            
            }            
            SetOutcome(outcome);
        }

        /// <summary>
        /// This method compares the result of the measurement to both the Lower
        /// and Upper limits.
        /// </summary>
        protected void EvaluateSingleComparison()
        {
            // Uses the same accumulation as EvaluateMultipleComparisons, but the scalar limits are
            // reused for every element. It assumes the result is an array, and being protected, it
            // can also be called by derived classes.
            Outcome outcome = Outcome.NotRun;

            Array toCompare = m_result as Array;

            // Array can not be null at this point
            System.Diagnostics.Debug.Assert(toCompare != null);

            foreach (object resultToCompare in toCompare)
            {
                Outcome result = DoTwoSidedComparison(m_twoSidedComparison,
                    resultToCompare, m_lowerLimit, m_upperLimit);

                outcome = outcome.Accumulate(result);            
            }
            SetOutcome(outcome);
        }

        #endregion

        #region Implementation

        protected override void InitializeProperties()
        {
            // These values match the DefaultValue attributes on the properties: 0.0 for both
            // limits, null for the nominal value and LessThan for the comparison. Because Result
            // is also a scalar 0.0, a fresh instance takes the scalar path through Validation.
            LowerLimit = 0.0;
            UpperLimit = 0.0;
            Result = 0.0;
            NominalValue = null;
            // Assigned through the field. The ComparisonType setter performs the same assignment.
            m_twoSidedComparison = TwoSidedComparisonType.LessThan;

            base.InitializeProperties();
        }

        #endregion
    }
}
