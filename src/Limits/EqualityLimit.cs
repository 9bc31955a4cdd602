/*
 * Checks a result against a compare value for equality or inequality, sets the limit's outcome,
 * and then publishes the values. Scalars are compared directly. An array result is compared
 * element by element, either against a scalar reused for every element or against an array read in
 * step. The per-element outcomes are folded with Accumulate, starting from NotRun. UserCheck runs
 * Validation before CompareResult, and the AlwaysRun comparison type skips both and reports
 * NotRun.
 */
using System;
using System.Collections;

using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.TMFramework;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.MeasurementServices;
using Agilent.TMFramework.ComponentModel.Serialization;

using Agilent.TMComponents.Standard.Properties;

namespace Agilent.TMComponents.Limits
{
	/// <summary>
	///		Summary description for EqualityLimit.
	/// </summary>
	[Description("This component performs equality comparisons between a value and a result. ")]
	[Designer("Agilent.TMDeveloper.Design.EqualityLimitDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    public class EqualityLimit : Limit
	{
		protected EqualityComparisonType m_equalityComparison;
		private object m_nominalValue;
		private object m_value;
	
		public EqualityLimit()
		{		}

		public EqualityLimit(IContainer container) : base(container){}

		[Category("Limit"), DefaultValue(0)]
		[Description("The value against which the result is compared.")]
		public object Value
		{ 
			get { return m_value; }
			set { m_value = value; }
		}

		[Category("Limit"), DefaultValue(EqualityComparisonType.Equal)]
		[Description("Indicates the type of comparison to make between the result and limit.")]
		public EqualityComparisonType ComparisonType
		{
			get { return m_equalityComparison; }
			set { m_equalityComparison = value; }
		}

		[Description("The expected value of the result.")]
		[DefaultValue(null)]
		public object NominalValue
		{
			get { return m_nominalValue; }
			set	{ m_nominalValue = value; }
		}

		protected override void UserCheck()
		{
			// if we're doing an 'Always run' comparison, no need to do any checks - enable this via the outcome, it makes the code harder to programmatically change, 
			// but gives the user the ability to visually see that the limit always returns NotRun
			if (m_equalityComparison == EqualityComparisonType.AlwaysRun)
			{
				SetOutcome(Outcome.NotRun);
				return;
			}

			// Throws before any comparison when the inputs break the rules in Validation, so no
			// outcome is set on that path.
			Validation();

			CompareResult();
		}

		protected override void UserPublishResults()
		{
			// publish result data
			if (m_result is Array)
			{
				// Array values are read in step with the results, one per row. Scalar values are
				// reused for every row. A row past the end of a shorter nominal array reports none.
				IEnumerator cmpEnu = null;
				if (m_value is Array)
					cmpEnu = (m_value as Array).GetEnumerator();

				IEnumerator expEnu = null;
				if (m_nominalValue is Array)
					expEnu = (m_nominalValue as Array).GetEnumerator();

				int count = 0;

				// Row names come from the counter after it is incremented, so a three-element
				// result produces rows "1", "2" and "3".
				foreach (object result in (m_result as Array))
				{
					count++;
					ResultsService.Open(this, count.ToString(), "Row");

					object cmpVal = null;
					if (cmpEnu != null)
					{
						cmpEnu.MoveNext();
						cmpVal = cmpEnu.Current;
					}
					else
						cmpVal = m_value;

					object expVal = null;
					if (expEnu != null)
					{
						expVal = expEnu.MoveNext() ? expEnu.Current : null;
					}
					else
						expVal = m_nominalValue;

					// Each row carries the same ComparisonType, ReportingName and overall Outcome;
					// only the nominal, compare and result values vary from row to row.
					ResultsService.AddValue(this, "ComparisonType", ComparisonType);
					ResultsService.AddValue(this, "ReportingName", ReportingName);
					ResultsService.AddValue(this, "NominalValue", expVal, Decorations.Units, Decorations.Format);
					ResultsService.AddValue(this, "CompareValue", cmpVal, Decorations.Units, Decorations.Format);
					ResultsService.AddValue(this, "Result", result, Decorations.Units, Decorations.Format);
					ResultsService.AddValue(this, "Outcome", Outcome);
					ResultsService.Publish(this);
				}
			}
			else
			{
				ResultsService.AddValue(this, "ComparisonType", ComparisonType);
				ResultsService.AddValue(this, "ReportingName", ReportingName);
				ResultsService.AddValue(this, "NominalValue", NominalValue, Decorations.Units, Decorations.Format);
				ResultsService.AddValue(this, "CompareValue", m_value, Decorations.Units, Decorations.Format);
				ResultsService.AddValue(this, "Result", m_result, Decorations.Units, Decorations.Format);
				ResultsService.AddValue(this, "Outcome", Outcome);
			}
		}

		private void CompareResult()
		{
			if (m_result is Array)
			{
				// An array result against an array value pairs elements by position. An array
				// result against a scalar compares every element to that one value. A scalar
				// result is compared once.
				if (m_value is Array)
				{
					EvaluateMultipleComparisons();
					return;
				}
				EvaluateSingleComparison();
				return;
			}
			SetOutcome(DoEqualityComparison(m_result, m_value));
		}

		private void Validation()
		{
			//Invariant checking
			//throw certain exceptions if the invariants are not met
			if (m_result == null || m_value == null)
				throw new NullReferenceException();

			// A null result or compare value has already thrown NullReferenceException. An array
			// compare value needs an array result and is then checked by ValidateComparisonArray.
			// An array result with a scalar value passes, and a scalar result with an array value
			// throws ArgumentException.
			if (m_result is Array)
			{
				if (m_value is Array)
				{
					ValidateComparisonArray(m_value as Array);
					return;
				}
			}
			else if (m_value is Array)
				throw new ArgumentException(String.Format(Agilent.TMComponents.Standard.Properties.Resources.ExpectedValueType, "Limit"));
		}

		private void EvaluateMultipleComparisons()
		{
			Outcome currentOutcome = Outcome.NotRun;
			Outcome multOutcome = Outcome.NotRun;
			IEnumerator cmpEnu = (m_value as Array).GetEnumerator();
			foreach (object result in (m_result as Array))
			{
				// Advances the compare enumerator once per result element, so the nth result meets
				// the nth compare value.
				cmpEnu.MoveNext();
				object cmpVal = cmpEnu.Current;
				currentOutcome = DoEqualityComparison(result, cmpVal);
				multOutcome = multOutcome.Accumulate(currentOutcome);
			}
			SetOutcome(multOutcome);
		}

		protected void EvaluateSingleComparison()
		{
			Outcome currentOutcome = Outcome.NotRun;
			Outcome multOutcome = Outcome.NotRun;
			foreach (object result in (m_result as Array))
			{
				currentOutcome = DoEqualityComparison(result, m_value);
				multOutcome = multOutcome.Accumulate(currentOutcome);
			}
			SetOutcome(multOutcome);
		}

		protected Outcome DoEqualityComparison(object resultObject, object compareValueObject)
		{
			// Operands are cast with as, so a value that does not implement IComparable reaches
			// IsEqualTo as null. Note that the compare value is passed to IsEqualTo first.
			IComparable result = resultObject as IComparable;
			IComparable compareValue = compareValueObject as IComparable;

			switch (ComparisonType)
			{
				case EqualityComparisonType.Equal:
					if (!IsEqualTo(compareValue, result))
						return Outcome.Fail;
						return Outcome.Pass;
					
				case EqualityComparisonType.NotEqual:
					if (IsEqualTo(compareValue, result))
						return Outcome.Fail;
					else
						return Outcome.Pass;

				// Any comparison type other than Equal and NotEqual gives Incomplete, including
				// AlwaysRun when this method is called directly.
				default:
					return Outcome.Incomplete;
			}
		}

		protected override void InitializeProperties()
		{
			// These defaults match the DefaultValue attributes: Value 0, ComparisonType Equal and
			// NominalValue null. The result also starts at 0.
			m_value = 0;
			m_result = 0;
			m_nominalValue = null;
			this.m_equalityComparison = EqualityComparisonType.Equal;
			
			base.InitializeProperties ();
		}
	}
}
