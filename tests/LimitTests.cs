/*
 * Exercises the plain limits, equality, single-sided and two-sided, by setting a result and limit
 * values and calling Check, mostly without a host, then the 95 % coverage-factor lookup on
 * GuardbandedLimit, then publishing, which uses a sited limit. The Check tests pin how values
 * compare (numbers as doubles, the default when no ComparisonType is set, NotRun before
 * validation) and which mismatches throw. They also pin how an array result is checked element by
 * element against a scalar or same-length array limit and reduced to one outcome. Publishing
 * writes one decorated record for a scalar result and one "Row" record per element of an array
 * result.
 */
using System;
using System.Collections.Generic;
using Agilent.TMComponents.Limits;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.MeasurementServices;
using Xunit;

namespace Agilent.TMComponents.Standard.Tests
{
    public class LimitTests
    {
        // Equality

        [Theory]
        [InlineData(EqualityComparisonType.Equal, 5, 5.0, Outcome.Pass)]
        [InlineData(EqualityComparisonType.Equal, 5, 6.0, Outcome.Fail)]
        [InlineData(EqualityComparisonType.NotEqual, 5, 5.0, Outcome.Fail)]
        [InlineData(EqualityComparisonType.NotEqual, 5, 6.0, Outcome.Pass)]
        [InlineData(EqualityComparisonType.Equal, "abc", "abc", Outcome.Pass)]
        [InlineData(EqualityComparisonType.NotEqual, "abc", "abd", Outcome.Pass)]
        public void EqualityLimitComparesNumbersAsDoubles(EqualityComparisonType type, object result, object value, Outcome expected)
        {
            EqualityLimit limit = new EqualityLimit { ComparisonType = type, Result = result, Value = value };

            Assert.Equal(expected, limit.Check());
        }

        [Theory]
        [InlineData(5.0, Outcome.Fail)]
        [InlineData(new[] { 5.0, 6.0 }, Outcome.Pass)]
        [InlineData(new[] { 5.0, 7.0 }, Outcome.Fail)]
        public void EqualityLimitAccumulatesOverAnArrayResult(object value, Outcome expected)
        {
            // The result {5, 6} is checked element by element under the default type: a scalar 5.0
            // fails on the 6, {5, 6} passes, and {5, 7} fails because one element fails.
            EqualityLimit limit = new EqualityLimit { Result = new[] { 5, 6 }, Value = value };

            Assert.Equal(expected, limit.Check());
        }

        [Fact]
        public void EqualityLimitAlwaysRunGivesNotRunWithoutValidating()
        {
            // AlwaysRun returns NotRun without touching the null Result and Value.
            EqualityLimit limit = new EqualityLimit { ComparisonType = EqualityComparisonType.AlwaysRun, Result = null, Value = null };

            Assert.Equal(Outcome.NotRun, limit.Check());
        }

        [Fact]
        public void EqualityLimitWithNullValueThrows()
        {
            // A null Value against a scalar result surfaces as NullReferenceException, not
            // ArgumentException.
            EqualityLimit limit = new EqualityLimit { Result = 5, Value = null };

            Assert.Throws<NullReferenceException>(() => limit.Check());
        }

        [Fact]
        public void EqualityLimitWithArraysOfDifferentLengthsThrows()
        {
            // Three results against two limit elements throw an ArgumentException with exactly
            // this message.
            EqualityLimit limit = new EqualityLimit { Result = new[] { 1, 2, 3 }, Value = new[] { 1, 2 } };

            ArgumentException error = Assert.Throws<ArgumentException>(() => limit.Check());

            Assert.Equal("The limit array must have as many elements as the result array.", error.Message);
        }

        // Single-sided

        [Theory]
        [InlineData(null, 10.5, Outcome.Pass)]
        [InlineData(null, 10.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThan, 9.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.LessThan, 10.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 10.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 11.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 11.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 10.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 10.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 9.0, Outcome.Fail)]
        public void SingleSidedLimitComparesByItsType(SingleSidedComparisonType? type, double result, Outcome expected)
        {
            // The limit is an int, the result a double: numbers are compared as doubles.
            SingleSidedLimit limit = new SingleSidedLimit { Result = result, Limit = 10 };
            // With no type set, 10.5 passes and 10.0 fails against 10, so the default is strictly
            // greater-than.
            if (type.HasValue)
                limit.ComparisonType = type.Value;

            Assert.Equal(expected, limit.Check());
        }

        [Fact]
        public void SingleSidedLimitNoneGivesNotRunWithoutValidating()
        {
            // None gives NotRun even though Result and Limit are null.
            SingleSidedLimit limit = new SingleSidedLimit { ComparisonType = SingleSidedComparisonType.None, Result = null, Limit = null };

            Assert.Equal(Outcome.NotRun, limit.Check());
        }

        [Theory]
        [InlineData(3.0, Outcome.Fail)]
        [InlineData(new[] { 2.0, 3.0, 4.0 }, Outcome.Pass)]
        public void SingleSidedLimitAccumulatesOverAnArrayResult(object limitValue, Outcome expected)
        {
            // Against {1, 2, 3}, the scalar limit 3 fails on the last element because 3 < 3 is
            // false, while {2, 3, 4} pairs each result with a larger limit and passes.
            SingleSidedLimit limit = new SingleSidedLimit
            {
                ComparisonType = SingleSidedComparisonType.LessThan,
                Result = new[] { 1.0, 2.0, 3.0 },
                Limit = limitValue
            };

            Assert.Equal(expected, limit.Check());
        }

        [Theory]
        [InlineData(1.0, new[] { 1.0, 2.0 })]
        [InlineData(new[] { 1.0, 2.0, 3.0 }, new[] { 1.0, 2.0 })]
        public void SingleSidedLimitRejectsAnArrayLimitThatDoesNotFit(object result, object limitValue)
        {
            // An array limit is rejected both against a scalar result and against a result array
            // of another length.
            SingleSidedLimit limit = new SingleSidedLimit { Result = result, Limit = limitValue };

            Assert.Throws<ArgumentException>(() => limit.Check());
        }

        // Two-sided

        [Theory]
        [InlineData(null, 1.0, Outcome.Pass)]
        [InlineData(null, 3.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.LessThan, 3.5, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 2.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 1.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 3.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 1.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 3.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 0.5, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 1.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 3.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, 1.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, 3.0, Outcome.Fail)]
        public void TwoSidedLimitComparesByItsTypeAndEnds(TwoSidedComparisonType? type, double result, Outcome expected)
        {
            // Lower 1 is an int and upper 3.0; with no type set both 1.0 and 3.0 pass, so the
            // default includes both ends; LessThan fails 3.5 against the upper end.
            TwoSidedLimit limit = new TwoSidedLimit { Result = result, LowerLimit = 1, UpperLimit = 3.0 };
            if (type.HasValue)
                limit.ComparisonType = type.Value;

            Assert.Equal(expected, limit.Check());
        }

        [Fact]
        public void TwoSidedLimitNoneGivesNotRunWithoutValidating()
        {
            // None gives NotRun although the lower limit is null, the upper a one-element array
            // and no result is set.
            TwoSidedLimit limit = new TwoSidedLimit { ComparisonType = TwoSidedComparisonType.None, LowerLimit = null, UpperLimit = new[] { 1.0 } };

            Assert.Equal(Outcome.NotRun, limit.Check());
        }

        [Theory]
        [InlineData(0.0, 2.0, Outcome.Fail)]
        [InlineData(new[] { 0.0, 4.0 }, new[] { 2.0, 6.0 }, Outcome.Pass)]
        [InlineData(new[] { 0.0, 5.5 }, new[] { 2.0, 6.0 }, Outcome.Fail)]
        public void TwoSidedLimitAccumulatesOverAnArrayResult(object lower, object upper, Outcome expected)
        {
            // Results {1, 5}: the scalar band 0..2 fails on 5; paired bands 0..2 and 4..6 pass;
            // raising the second lower end to 5.5 fails the 5.
            TwoSidedLimit limit = new TwoSidedLimit { Result = new[] { 1.0, 5.0 }, LowerLimit = lower, UpperLimit = upper };

            Assert.Equal(expected, limit.Check());
        }

        [Theory]
        [InlineData(new[] { 0.0, 0.0 }, 2.0, "UpperLimit")]
        [InlineData(0.0, new[] { 2.0, 2.0 }, "LowerLimit")]
        public void TwoSidedLimitWithOneArrayLimitNamesTheOther(object lower, object upper, string paramName)
        {
            // When only one limit is an array, the exception's ParamName names the other, scalar
            // one.
            TwoSidedLimit limit = new TwoSidedLimit { Result = new[] { 1.0, 1.0 }, LowerLimit = lower, UpperLimit = upper };

            ArgumentException error = Assert.Throws<ArgumentException>(() => limit.Check());

            Assert.Equal(paramName, error.ParamName);
        }

        // Coverage factor

        [Theory]
        [InlineData(1.0, 12.71)]
        [InlineData(2.0, 4.303)]
        [InlineData(30.0, 2.042)]
        [InlineData(35.0, 2.0315)]
        [InlineData(0.0, 1.96)]
        [InlineData(2000.0, 1.937556)]
        public void CoverageFactorIsLookedUpAndInterpolated(double degreesOfFreedom, double expected)
        {
            // Degrees of freedom 1, 2 and 30 give table values, 35 lies between rows and is
            // interpolated, and 0 gives 1.96; compared to 6 decimals.
            Assert.Equal(expected, GuardbandedLimit.ComputeCoverageFactor(95.0, degreesOfFreedom), 6);
        }

        [Fact]
        public void CoverageFactorForAnotherConfidenceThrows()
        {
            // Only 95 % is accepted; another level throws with ParamName "CoverageFactor" and a
            // message starting with this text.
            ArgumentException error = Assert.Throws<ArgumentException>(() => GuardbandedLimit.ComputeCoverageFactor(99.0, 10.0));

            Assert.StartsWith("Coverage factors can only be computed for a 95 % confidence level.", error.Message);
            Assert.Equal("CoverageFactor", error.ParamName);
        }

        // Publishing

        public static IEnumerable<object[]> ScalarLimits()
        {
            // Each row gives the limit, the field names its limit values are published under, and
            // those values; EqualityLimit publishes Value as "CompareValue". All three results
            // pass.
            yield return new object[] { new EqualityLimit { Result = 5, Value = 5.0, NominalValue = 5 }, new[] { "CompareValue" }, new object[] { 5.0 } };
            yield return new object[] { new SingleSidedLimit { Result = 11.0, Limit = 10.0, NominalValue = 12.0 }, new[] { "Limit" }, new object[] { 10.0 } };
            yield return new object[] { new TwoSidedLimit { Result = 2.0, LowerLimit = 1.0, UpperLimit = 3.0, NominalValue = 2.0 }, new[] { "LowerLimit", "UpperLimit" }, new object[] { 1.0, 3.0 } };
        }

        [Theory]
        [MemberData(nameof(ScalarLimits))]
        public void ScalarLimitPublishesOneDecoratedRecord(Limit limit, string[] limitNames, object[] limitValues)
        {
            TestHost host = new TestHost();
            // Units and Format are set after siting; the test expects both, in that order, on
            // every limit field, NominalValue and Result, and none on Outcome.
            host.Site(limit, "Vout");
            NameValuePairAttribute units = new NameValuePairAttribute("Units", "V");
            NameValuePairAttribute format = new NameValuePairAttribute("Format", "F3");
            limit.Decorations.Units = units;
            limit.Decorations.Format = format;

            limit.Check();
            limit.PublishResults();

            ResultRecord record = Assert.Single(host.Results.Published);
            Assert.NotNull(record["ComparisonType"]);
            Assert.Equal("Vout", record["ReportingName"].Value);
            Assert.Equal(limit.Result, record["Result"].Value);
            Assert.Equal(Outcome.Pass, record["Outcome"].Value);
            Assert.Empty(record["Outcome"].Attributes);
            for (int i = 0; i < limitNames.Length; i++)
                Assert.Equal(limitValues[i], record[limitNames[i]].Value);
            foreach (string name in new List<string>(limitNames) { "NominalValue", "Result" })
                Assert.Equal(new Attribute[] { units, format }, record[name].Attributes);
        }

        public static IEnumerable<object[]> ArrayLimits()
        {
            // Limits and results have three elements each, the nominal values only two.
            double[] steps = { 0.0, 1.0, 2.0 };
            // The nominal value is only reported: a row past its end reports none.
            double[] nominal = { 7.0, 8.0 };
            yield return new object[] { new EqualityLimit { Value = steps, NominalValue = nominal }, "CompareValue", steps };
            yield return new object[] { new SingleSidedLimit { Limit = steps, NominalValue = nominal }, "Limit", steps };
            yield return new object[] { new TwoSidedLimit { LowerLimit = steps, UpperLimit = new[] { 5.0, 5.0, 5.0 }, NominalValue = nominal }, "LowerLimit", steps };
        }

        [Theory]
        [MemberData(nameof(ArrayLimits))]
        public void ArrayResultPublishesOneRowPerElement(Limit limit, string limitName, double[] limitValues)
        {
            TestHost host = new TestHost();
            host.Site(limit, "Trace");
            // The last result 2.5 differs from the last step, 2.0.
            double[] results = { 0.0, 1.0, 2.5 };
            limit.Result = results;
            Outcome outcome = limit.Check();

            limit.PublishResults();

            // One record per element, with Id "1" to "3", Kind "Row", the element's result and
            // limit value, and the overall outcome repeated on every row.
            Assert.Equal(3, host.Results.Published.Count);
            for (int i = 0; i < 3; i++)
            {
                ResultRecord row = host.Results.Published[i];
                Assert.Equal((i + 1).ToString(), row.Id);
                Assert.Equal("Row", row.Kind);
                Assert.Equal("Trace", row["ReportingName"].Value);
                Assert.Equal(results[i], row["Result"].Value);
                Assert.Equal(limitValues[i], row[limitName].Value);
                // Rows 0 and 1 report 7 and 8; row 2 has no nominal entry and reports null.
                Assert.Equal(i < 2 ? 7.0 + i : null, row["NominalValue"].Value);
                Assert.Equal(outcome, row["Outcome"].Value);
            }
        }
    }
}
