/*
 * Checks the formula calculator behind IFormularyEvalulator: arithmetic with brackets and absolute
 * values, functions, degree signs, the inputs r, b, s and v, with w being the angle in radians,
 * the conditional ?condition:then:else! form, error messages and a syntax-only parse. TryEvalulate
 * takes the radius, the angle in degrees, the thickness and the offset in that order, and a null
 * input only fails when the formula uses it.
 */
using System;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Tests
{
    public class FormularyTests
    {
        // The Interface registers this instance as the data model's IFormularyEvalulator.
        private readonly IFormularyEvalulator calculator = FormularyCalculator.Instance;

        [Fact]
        public void EvaluatesKFactorFormula()
        {
            double result;
            string errorMessage;
            // r/s is 2/1 here, so the expected result is 0.65 + 0.5·lg 2.
            Assert.True(calculator.TryEvalulate("0.65 + 0.5 * lg(r / s)", 2, 90, 1, null, out result, out errorMessage));
            Assert.Equal(0.65 + 0.5 * Math.Log10(2), result, 12);
            Assert.Equal(string.Empty, errorMessage);
        }

        // Inputs: radius 2, angle 90°, thickness 1.5, offset 3.
        [Theory]
        [InlineData("2+3*4", 14)]
        [InlineData("8-3-2", 3)]
        [InlineData("8/4/2", 1)]
        [InlineData("2^3^2", 512)]
        [InlineData("-2^2", -4)]
        [InlineData("(1+2)*[3-1]/{4-2}", 3)]
        [InlineData("|2-5|", 3)]
        [InlineData("sin(pi/2)+cos(0)+tan(0)", 2)]
        [InlineData("asin(1)+acos(1)+atan(0)", Math.PI / 2)]
        [InlineData("grad(pi)+rad(180)", 180 + Math.PI)]
        [InlineData("exp(0)+ln(1)+lg(100)", 3)]
        [InlineData("90°", Math.PI / 2)]
        [InlineData("s", 1.5)]
        [InlineData("r", 2)]
        [InlineData("v", 3)]
        [InlineData("w", Math.PI / 2)]
        [InlineData("b", 90)]
        public void Evaluates(string formula, double expected)
        {
            double result;
            Assert.True(calculator.TryEvalulate(formula, 2, 90, 1.5, 3, out result));
            // The cases fix the grammar: 8-3-2 = 3 shows left association, 2^3^2 = 512 shows ^
            // grouping from the right, and -2^2 = -4 shows the power applied before the sign.
            // Round, square and curly brackets group alike, |…| gives the absolute value, and 90°
            // becomes π/2.
            Assert.Equal(expected, result, 12);
        }

        [Theory]
        [InlineData("?2>1:5:7!", 5)]
        [InlineData("?1>1:5:7!", 7)]
        [InlineData("?1>=1:5:7!", 5)]
        [InlineData("?0>=1:5:7!", 7)]
        [InlineData("?1==1:5:7!", 5)]
        [InlineData("?1==2:5:7!", 7)]
        [InlineData("?1<=1:5:7!", 5)]
        [InlineData("?2<=1:5:7!", 7)]
        [InlineData("?1<2:5:7!", 5)]
        [InlineData("?1<1:5:7!", 7)]
        [InlineData("?1!=2:5:7!", 5)]
        [InlineData("?1!=1:5:7!", 7)]
        [InlineData("?b>=60:5:7!", 5)]
        [InlineData("?b==60:5:7!", 5)]
        [InlineData("?b<=60:5:7!", 5)]
        [InlineData("?b<60:5:7!", 7)]
        [InlineData("?b!=60:5:7!", 7)]
        public void ConditionComparesValues(string formula, double expected)
        {
            double result;
            // Only the angle b = 60 is given; each comparison operator is tested once true and
            // once false, so ?c:x:y! yields x when c holds and y otherwise.
            Assert.True(calculator.TryEvalulate(formula, null, 60, null, null, out result));
            Assert.Equal(expected, result);
        }

        [Theory]
        [InlineData("1/0", "Division by zero.")]
        [InlineData("ln(0)", "The logarithm ln needs a value greater than 0.")]
        [InlineData("2*s", "The formula uses the sheet thickness s, but none is given.")]
        [InlineData("2 3", "Syntax error at position 3: unexpected ZAHL.")]
        [InlineData("2 = 3", "Syntax error at position 3: unknown symbol '='.")]
        [InlineData(" ", "The formula is empty.")]
        public void RefusesWithMessage(string formula, string expectedMessage)
        {
            double result;
            string errorMessage;
            // With no inputs at all, each bad formula must fail and name its cause. Positions
            // count from 1, so the second number in 2 3 is at position 3.
            Assert.False(calculator.TryEvalulate(formula, null, null, null, null, out result, out errorMessage));
            Assert.Equal(expectedMessage, errorMessage);
        }

        [Fact]
        public void ParseChecksSyntaxWithoutInputs()
        {
            string errorMessage;
            // Parsing needs no input values, so a formula that uses every input letter passes.
            Assert.True(calculator.TryParse("s*r/v + ln(w) + b°", out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
            Assert.False(calculator.TryParse("s*(r", out errorMessage));
            // The unclosed bracket is only noticed past the end of s*(r, at position 5, and is
            // reported as an unexpected '\n'.
            Assert.Equal("Syntax error at position 5: unexpected '\\n'.", errorMessage);
        }
    }
}
