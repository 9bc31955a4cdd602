/*
 * Checks that an EqualityLimit with an array Value and a single scalar Result throws an
 * ArgumentException whose message mentions the limit and a single value.
 */
using System;
using Agilent.TMComponents.Limits;
using Xunit;

namespace Agilent.TMComponents.Standard.Tests
{
    public class EqualityLimitTests
    {
        [Fact]
        public void ArrayValueAgainstScalarResultThrowsTheResourceText()
        {
            EqualityLimit limit = new EqualityLimit { Result = 5, Value = new[] { 5, 6 } };

            ArgumentException error = Assert.Throws<ArgumentException>(() => limit.Check());

            Assert.Contains("Limit", error.Message);
            Assert.Contains("single value", error.Message);
        }
    }
}
