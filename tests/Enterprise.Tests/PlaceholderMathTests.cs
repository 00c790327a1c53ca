using System.Globalization;
using SelriVex.Rules;
using SelriVex.Storage;
using Xunit;

namespace Enterprise.Tests
{
    public class PlaceholderMathTests
    {
        [Fact]
        public void SolveComputesArithmeticAndNumericFunctions()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Numeric targets are evaluated by MathSolver with precedence and brackets.
                Assert.Equal("13", PlaceholderSolver.Solve("2*(3+4)-1", DataType.INTEGER, null));
                // EVAL gets its quoted last parameter without quotes.
                Assert.Equal("7", PlaceholderSolver.Solve("=EVAL('1+2*3')", DataType.STRING, null));
                // Decimal point input is read as a fraction whatever the culture.
                Assert.Equal("3", PlaceholderSolver.Solve("=FLOOR(3.7)", DataType.STRING, null));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
