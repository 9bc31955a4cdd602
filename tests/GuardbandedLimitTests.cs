/*
 * Exercises guardbanded limits, single- and two-sided and their log variants, by siting each in a
 * TestHost whose named policies are set first and then calling Check. The guardband policy pulls
 * each spec inward to form the limit that is checked. An uncertainty, taken from the limit or from
 * an Estimate result and scaled by a coverage factor, turns the result into an interval that can
 * yield ProbablyPass or ProbablyFail. The publishing tests call PublishResults and read the single
 * ResultRecord from host.Results.Published by field name, checking which fields and attributes the
 * policies and inputs produce.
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
    public class GuardbandedLimitTests
    {
        /// <summary>
        /// Host policy keys; with the guardband key false the tests expect the limit to equal the
        /// spec, and with both keys false the guardband and uncertainty fields are absent from the
        /// published record.
        /// </summary>
        private const string ApplyGuardband = "GuardbandedLimit.ApplyGuardband";
        private const string ApplyUncertainty = "GuardbandedLimit.ApplyUncertainty";

        // Sites the limit in a new host with the given policies and checks it.
        private static Outcome Check(Limit limit, params (string Name, object Value)[] policies)
        {
            // A fresh host per call keeps one check's policies out of the next, which matters
            // where one policy list is used for both a single-sided and a two-sided limit.
            TestHost host = new TestHost();
            foreach ((string name, object value) in policies)
                host.Policies[name] = value;
            host.Site(limit, "Limit");
            return limit.Check();
        }

        /// <summary>
        /// Spec 10 and guardband 1: with the policy on, LessThan types get limit 10 - 1 = 9 so 9.5
        /// fails, and GreaterThan types get 10 + 1 = 11 so 10.5 fails; with it off the limit stays
        /// 10 and both results pass.
        /// </summary>
        [Theory]
        [InlineData(SingleSidedComparisonType.LessThan, 9.5, true, 9.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 9.5, true, 9.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 10.5, true, 11.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 10.5, true, 11.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThan, 9.5, false, 10.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 10.5, false, 10.0, Outcome.Pass)]
        public void SingleSidedGuardbandTightensTheSpec(SingleSidedComparisonType type, double result, bool applyGuardband, double expectedLimit, Outcome expected)
        {
            SingleSidedGuardbandedLimit limit = new SingleSidedGuardbandedLimit { ComparisonType = type, Spec = 10.0, Guardband = 1.0, Result = result };

            Assert.Equal(expected, Check(limit, (ApplyGuardband, applyGuardband)));
            Assert.Equal(expectedLimit, limit.Limit);
        }

        /// <summary>
        /// Specs 0 and 10 with guardbands of 1 narrow to 1..9 when applied, so 9.5 fails; without
        /// the policy the band stays 0..10 and 9.5 passes under the default comparison type.
        /// </summary>
        [Theory]
        [InlineData(true, 1.0, 9.0, Outcome.Fail)]
        [InlineData(false, 0.0, 10.0, Outcome.Pass)]
        public void TwoSidedGuardbandTightensBothSpecs(bool applyGuardband, double expectedLower, double expectedUpper, Outcome expected)
        {
            TwoSidedGuardbandedLimit limit = new TwoSidedGuardbandedLimit { LowerSpec = 0.0, LowerGuardband = 1.0, UpperSpec = 10.0, UpperGuardband = 1.0, Result = 9.5 };

            Assert.Equal(expected, Check(limit, (ApplyGuardband, applyGuardband)));
            Assert.Equal(expectedLower, limit.LowerLimit);
            Assert.Equal(expectedUpper, limit.UpperLimit);
        }

        /// <summary>
        /// The single-sided limit is switched off with NotRun and the two-sided one with None; both
        /// report NotRun and leave their computed limits NaN.
        /// </summary>
        [Fact]
        public void NoComparisonGivesNotRunAndNoLimit()
        {
            SingleSidedGuardbandedLimit single = new SingleSidedGuardbandedLimit { Spec = 10.0, ComparisonType = SingleSidedComparisonType.NotRun };
            TwoSidedGuardbandedLimit two = new TwoSidedGuardbandedLimit { UpperSpec = 10.0, ComparisonType = TwoSidedComparisonType.None };

            Assert.Equal(Outcome.NotRun, Check(single));
            Assert.Equal(Outcome.NotRun, Check(two));
            Assert.True(double.IsNaN(single.Limit));
            Assert.True(double.IsNaN(two.LowerLimit) && double.IsNaN(two.UpperLimit));
        }

        // Spec 10, expanded uncertainty 0.25 * 4 = 1: the result interval is result - 1 to result + 1.
        [Theory]
        [InlineData(SingleSidedComparisonType.LessThan, 8.5, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.LessThan, 9.5, Outcome.ProbablyPass)]
        [InlineData(SingleSidedComparisonType.LessThan, 10.0, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThan, 10.5, Outcome.ProbablyFail)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 11.5, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 10.5, Outcome.ProbablyPass)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 9.5, Outcome.ProbablyFail)]
        [InlineData(SingleSidedComparisonType.GreaterThan, 8.5, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 9.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 10.0, Outcome.ProbablyPass)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 11.0, Outcome.ProbablyFail)]
        [InlineData(SingleSidedComparisonType.LessThanOrEqualTo, 11.5, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 11.0, Outcome.Pass)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 10.0, Outcome.ProbablyPass)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 9.0, Outcome.ProbablyFail)]
        [InlineData(SingleSidedComparisonType.GreaterThanOrEqualTo, 8.5, Outcome.Fail)]
        [InlineData(SingleSidedComparisonType.GreaterThanLessThanOrEqual, 10.0, Outcome.Indeterminate)]
        public void SingleSidedUncertaintyGivesProbableOutcomes(SingleSidedComparisonType type, double result, Outcome expected)
        {
            // LessThan at 8.5 gives 7.5..9.5, wholly under 10, so Pass; 9.5 gives 8.5..10.5,
            // crossing the spec with the result inside, so ProbablyPass; 10.5 crosses with the
            // result outside, so ProbablyFail; a result exactly on the spec under strict LessThan
            // is Fail. Under LessThanOrEqualTo, 9.0 (8..10) is Pass and 11.0 (10..12) is
            // ProbablyFail. GreaterThanLessThanOrEqual gives Indeterminate here.
            SingleSidedGuardbandedLimit limit = new SingleSidedGuardbandedLimit { ComparisonType = type, Spec = 10.0, Uncertainty = 0.25, CoverageFactor = 4.0, Result = result };

            Assert.Equal(expected, Check(limit));
        }

        // Specs 0 and 10, expanded uncertainty 0.25 * 4 = 1.
        [Theory]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 5.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 9.0, Outcome.ProbablyPass)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, 10.0, Outcome.ProbablyFail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThan, -1.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 9.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 10.0, Outcome.ProbablyPass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 10.5, Outcome.ProbablyFail)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThanEqual, 11.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 9.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 1.0, Outcome.ProbablyPass)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 0.0, Outcome.ProbablyFail)]
        [InlineData(TwoSidedComparisonType.GreaterThanAndLessThanEqual, 11.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, 1.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, 9.0, Outcome.ProbablyPass)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, 10.0, Outcome.ProbablyFail)]
        [InlineData(TwoSidedComparisonType.GreaterThanEqualAndLessThan, -1.0, Outcome.Fail)]
        [InlineData(TwoSidedComparisonType.LessThan, 9.0, Outcome.Pass)]
        [InlineData(TwoSidedComparisonType.LessThan, 9.5, Outcome.Fail)]
        public void TwoSidedUncertaintyGivesProbableOutcomes(TwoSidedComparisonType type, double result, Outcome expected)
        {
            // For GreaterThanAndLessThan, 9.0 (8..10) is ProbablyPass, 10.0 on the upper spec is
            // ProbablyFail and -1.0 (-2..0) is Fail. GreaterThanEqualAndLessThanEqual gives Pass
            // at 9.0 and Fail at 11.0 (10..12). The LessThan type gives no probable outcome: 9.0
            // passes and 9.5 fails.
            TwoSidedGuardbandedLimit limit = new TwoSidedGuardbandedLimit { ComparisonType = type, LowerSpec = 0.0, UpperSpec = 10.0, Uncertainty = 0.25, CoverageFactor = 4.0, Result = result };

            Assert.Equal(expected, Check(limit));
        }

        // Result 9.5 against 10 (single) and 0..10 (two-sided); an uncertainty of 0.5 * 2 makes both ProbablyPass.
        [Theory]
        [InlineData(UncertaintySource.Explicit, 0.0, true, true, Outcome.ProbablyPass)]
        [InlineData(UncertaintySource.Intrinsic, 0.0, true, true, Outcome.Pass)]
        [InlineData(UncertaintySource.Intrinsic, 0.5, true, false, Outcome.ProbablyPass)]
        [InlineData(UncertaintySource.Intrinsic, 0.5, false, false, Outcome.Pass)]
        [InlineData(UncertaintySource.Intrinsic, 0.5, false, true, Outcome.Pass)]
        public void UncertaintyComesFromTheLimitOrTheEstimate(UncertaintySource source, double uncertainty, bool applyUncertainty, bool estimate, Outcome expected)
        {
            // The cast lets the ternary mix an Estimate with a plain double. The rows show where
            // the interval comes from: under Explicit a limit Uncertainty of 0 still gives
            // ProbablyPass with an Estimate, so the Estimate's 0.5 is used; under Intrinsic the
            // limit's 0 gives Pass and its 0.5 alone gives ProbablyPass. With the apply policy off
            // both rows are Pass.
            object result = estimate ? new Estimate(9.5, 0.5, 10.0) : (object)9.5;
            (string, object)[] policies = { ("GuardbandedLimit.UncertaintySource", source), (ApplyUncertainty, applyUncertainty) };
            SingleSidedGuardbandedLimit single = new SingleSidedGuardbandedLimit { ComparisonType = SingleSidedComparisonType.LessThan, Spec = 10.0, Uncertainty = uncertainty, Result = result };
            // No ComparisonType is set, so the two-sided limit uses its default type, under which
            // 9.5 lies inside 0..10.
            TwoSidedGuardbandedLimit two = new TwoSidedGuardbandedLimit { LowerSpec = 0.0, UpperSpec = 10.0, Uncertainty = uncertainty, Result = result };

            Assert.Equal(expected, Check(single, policies));
            Assert.Equal(expected, Check(two, policies));
        }

        // Log variants: result converted to dB; an expanded uncertainty ratio of 0.5 gives the guards up and down.
        [Theory]
        [InlineData(ResultConversionType.VoltsToDbm, 50.0, 1.0, 13.0103, 3.5218, -6.0206)]
        [InlineData(ResultConversionType.VoltsToDbm, 600.0, 1.0, 2.2185, 3.5218, -6.0206)]
        [InlineData(ResultConversionType.WattsToDbm, 50.0, 0.002, 3.0103, 1.7609, -3.0103)]
        [InlineData(ResultConversionType.VoltsRatioToDb, 50.0, 2.0, 6.0206, 3.5218, -6.0206)]
        [InlineData(ResultConversionType.WattsRatioToDb, 50.0, 2.0, 3.0103, 1.7609, -3.0103)]
        public void LogLimitsCompareInDbWithAsymmetricGuards(ResultConversionType conversion, double impedance, double result, double db, double up, double down)
        {
            // The uncertainty is a quarter of the result; for volts the guards are 20·log10(1.5) =
            // 3.5218 dB up and 20·log10(0.5) = -6.0206 dB down, for watts 10·log10 of the same,
            // 1.7609 and -3.0103. Levels: 1 V across 50 Ω is 20 mW, 13.0103 dBm; across 600 Ω
            // 2.2185 dBm; 2 mW is 3.0103 dBm; a voltage ratio of 2 is 6.0206 dB.
            double u = 0.25 * result;
            Func<double, SingleSidedComparisonType, double, Outcome> single = (uncertainty, type, spec) => Check(new SingleSidedLogGuardbandedLimit
                { ResultConversionType = conversion, Impedance = impedance, Uncertainty = uncertainty, ComparisonType = type, Spec = spec, Result = result });
            Func<double, double, double, Outcome> two = (uncertainty, lower, upper) => Check(new TwoSidedLogGuardbandedLimit
                { ResultConversionType = conversion, Impedance = impedance, Uncertainty = uncertainty, LowerSpec = lower, UpperSpec = upper, Result = result });

            // Without uncertainty the converted level is compared directly: a spec 0.001 dB above
            // it passes LessThan, one 0.001 below fails.
            Assert.Equal(Outcome.Pass, single(0.0, SingleSidedComparisonType.LessThan, db + 0.001));
            Assert.Equal(Outcome.Fail, single(0.0, SingleSidedComparisonType.LessThan, db - 0.001));
            // With uncertainty LessThan passes only when the spec clears db + up; 0.001 dB inside
            // gives ProbablyPass.
            Assert.Equal(Outcome.Pass, single(u, SingleSidedComparisonType.LessThan, db + up + 0.001));
            Assert.Equal(Outcome.ProbablyPass, single(u, SingleSidedComparisonType.LessThan, db + up - 0.001));
            // GreaterThan is judged against the down guard: a spec just below db + down passes,
            // just above is ProbablyPass.
            Assert.Equal(Outcome.Pass, single(u, SingleSidedComparisonType.GreaterThan, db + down - 0.001));
            Assert.Equal(Outcome.ProbablyPass, single(u, SingleSidedComparisonType.GreaterThan, db + down + 0.001));

            // The two-sided variants repeat the cases with the unused end parked at -1000 or 1000
            // dB, so only one end can decide.
            Assert.Equal(Outcome.Pass, two(0.0, -1000.0, db + 0.001));
            Assert.Equal(Outcome.Fail, two(0.0, -1000.0, db - 0.001));
            Assert.Equal(Outcome.Pass, two(u, -1000.0, db + up + 0.001));
            Assert.Equal(Outcome.ProbablyPass, two(u, -1000.0, db + up - 0.001));
            Assert.Equal(Outcome.Pass, two(u, db + down - 0.001, 1000.0));
            Assert.Equal(Outcome.ProbablyPass, two(u, db + down + 0.001, 1000.0));
        }

        // Publishing

        private static void AssertAttributes(ResultValue value, params (string Name, string Value)[] expected)
        {
            // Attributes are matched by count and in order, each as a NameValuePairAttribute with
            // the expected name and value.
            Assert.Equal(expected.Length, value.Attributes.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                NameValuePairAttribute attribute = Assert.IsType<NameValuePairAttribute>(value.Attributes[i]);
                Assert.Equal(expected[i], (attribute.Name, attribute.Value));
            }
        }

        [Fact]
        public void SingleSidedGuardbandedLimitPublishesSpecGuardAndUncertainties()
        {
            TestHost host = new TestHost();
            // Site returns the limit it is given, so it can wrap the initializer; the guardband
            // turns spec 10 into limit 9, which the result 8 passes.
            SingleSidedGuardbandedLimit limit = host.Site(new SingleSidedGuardbandedLimit
            {
                ComparisonType = SingleSidedComparisonType.LessThan, Spec = 10.0, Guardband = 1.0, Uncertainty = 0.25, Result = new Estimate(8.0, 0.5, 12.0)
            }, "Gain");
            // Decorations set after siting still reach the record: the label becomes its only
            // attribute and the units attach to the Spec field.
            limit.Decorations.Label = "Gain limit";
            limit.Decorations.Units = new NameValuePairAttribute("Units", "V");

            Assert.Equal(Outcome.Pass, limit.Check());
            limit.PublishResults();

            ResultRecord record = Assert.Single(host.Results.Published);
            Assert.Equal("Gain limit", Assert.IsType<LabelAttribute>(Assert.Single(record.Attributes)).Label);
            Assert.Equal(SingleSidedComparisonType.LessThan, record["ComparisonType"].Value);
            Assert.Equal("Gain", record["ReportingName"].Value);
            Assert.Equal(10.0, record["Spec"].Value);
            Assert.Equal(9.0, record["Limit"].Value);
            Assert.Equal(1.0, record["Guard"].Value);
            Assert.Equal(8.0, record["Result"].Value);
            // Used is the limit's 0.25 and measured the Estimate's 0.5, both consistent with the
            // factor 2 reported on the used value beside the Estimate's 12 degrees of freedom.
            Assert.Equal(0.5, record["UsedExpandedUncertainty"].Value);
            Assert.Equal(1.0, record["ExpandedMeasuredUncertainty"].Value);
            Assert.Equal(Outcome.Pass, record["Outcome"].Value);
            AssertAttributes(record["Spec"], ("Units", "V"));
            AssertAttributes(record["UsedExpandedUncertainty"], ("CoverageFactor", "2"), ("DegreesOfFreedom", "12"));

            // Published again, the record carries the label once.
            limit.PublishResults();
            Assert.Equal("Gain limit", Assert.IsType<LabelAttribute>(Assert.Single(host.Results.Published[1].Attributes)).Label);
        }

        /// <summary>
        /// With both policies on, the band narrows to 1..9 and guardband and uncertainty fields are
        /// published; off, the limits equal the specs and those fields are absent; 5 passes either
        /// way.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TwoSidedGuardbandedLimitPublishesWhatThePoliciesApply(bool apply)
        {
            TestHost host = new TestHost();
            host.Policies[ApplyGuardband] = apply;
            host.Policies[ApplyUncertainty] = apply;
            TwoSidedGuardbandedLimit limit = host.Site(new TwoSidedGuardbandedLimit
            {
                LowerSpec = 0.0, LowerGuardband = 1.0, UpperSpec = 10.0, UpperGuardband = 1.0, Uncertainty = 0.5, Result = 5.0
            }, "Band");

            Assert.Equal(Outcome.Pass, limit.Check());
            limit.PublishResults();

            ResultRecord record = Assert.Single(host.Results.Published);
            Assert.Equal("Band", record["ReportingName"].Value);
            Assert.Equal(0.0, record["LowerSpec"].Value);
            Assert.Equal(10.0, record["UpperSpec"].Value);
            Assert.Equal(apply ? 1.0 : 0.0, record["LowerLimit"].Value);
            Assert.Equal(apply ? 9.0 : 10.0, record["UpperLimit"].Value);
            Assert.Equal(5.0, record["Result"].Value);
            // The record indexer gives null for a field that was not published.
            Assert.Equal(apply, record["LowerGuardband"] != null && record["UpperGuardband"] != null);
            Assert.Equal(apply, record["UsedExpandedUncertainty"] != null);
            if (apply)
            {
                Assert.Equal(1.0, record["UsedExpandedUncertainty"].Value);
                // A plain double result has no measured uncertainty, so it is NaN with "NaN"
                // degrees of freedom, while the used value is the limit's 0.5 at factor 2.
                Assert.Equal(double.NaN, record["ExpandedMeasuredUncertainty"].Value);
                AssertAttributes(record["ExpandedMeasuredUncertainty"], ("CoverageFactor", "2"), ("DegreesOfFreedom", "NaN"));
            }
        }

        /// <summary>
        /// Each row is a fresh log limit on a 600 Ω load; the theory sites it and sets its
        /// uncertainty and result.
        /// </summary>
        public static IEnumerable<object[]> LogLimits()
        {
            yield return new object[] { new SingleSidedLogGuardbandedLimit { Impedance = 600.0 } };
            yield return new object[] { new TwoSidedLogGuardbandedLimit { Impedance = 600.0 } };
        }

        [Theory]
        [MemberData(nameof(LogLimits))]
        public void LogLimitPublishesTheConvertedResultAndBothGuards(GuardbandedLimit limit)
        {
            TestHost host = new TestHost();
            host.Site(limit, "Level");
            // Uncertainty and Result are set after siting; Check's outcome is not asserted, only
            // the published fields.
            limit.Uncertainty = 0.25;
            limit.Result = new Estimate(1.0, 0.5, 7.0);

            limit.Check();
            limit.PublishResults();

            ResultRecord record = Assert.Single(host.Results.Published);
            // 1 V on 600 Ω is 2.2185 dBm; the measured guards treat the Estimate's 0.5 as a ratio
            // of 1, so up is 20·log10(2) = 6.0206 dB and down is 20·log10(0), negative infinity.
            Assert.Equal(2.2185, (double)record["Result"].Value, 4);
            Assert.Equal(3.5218, (double)record["UsedExpandedUpperUncertainty"].Value, 4);
            Assert.Equal(-6.0206, (double)record["UsedExpandedLowerUncertainty"].Value, 4);
            Assert.Equal(6.0206, (double)record["ExpandedUpperMeasuredUncertainty"].Value, 4);
            Assert.Equal(double.NegativeInfinity, (double)record["ExpandedLowerMeasuredUncertainty"].Value);
            // The lower used guard carries the 600 Ω load after the coverage factor and the
            // Estimate's 7 degrees of freedom.
            AssertAttributes(record["UsedExpandedLowerUncertainty"], ("CoverageFactor", "2"), ("DegreesOfFreedom", "7"), ("Load", "600"));
        }
    }
}
