/*
 * Exercises PhysicalUnit conversion factors and the text form of PhysicalValue, where typed text
 * may carry its own unit and is converted into the value's unit. The culture test switches
 * CurrentCulture to German so that a comma is the decimal separator, and restores it in finally so
 * that later tests see the original culture.
 */
using System;
using System.Globalization;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Tests
{
    public class UnitTests
    {
        /// <summary>
        /// Fails the test when the two units cannot be converted, so callers only ever get factors
        /// for compatible pairs.
        /// </summary>
        private static double Factor(string from, string to)
        {
            double factor;
            Assert.True(PhysicalUnit.ConvertFactor(new PhysicalUnit(from), new PhysicalUnit(to), out factor));
            return factor;
        }

        [Fact]
        public void ConvertFactors()
        {
            Assert.Equal(0.0254, Factor("in", "m"), 12);
            Assert.Equal(0.001, Factor("mm", "m"), 12);
            Assert.Equal(1, Factor("°", "°"));
            Assert.Equal("Feet", new PhysicalUnit("ft").Type.Name);

            double factor;
            Assert.False(PhysicalUnit.ConvertFactor(new PhysicalUnit("m"), new PhysicalUnit("°"), out factor));
            // An empty unit has no dimension, so even a length cannot be converted to or from it.
            Assert.False(PhysicalUnit.ConvertFactor(new PhysicalUnit(""), new PhysicalUnit("m"), out factor));
        }

        [Fact]
        public void ValueTextCarriesItsUnit()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var width = new PhysicalValue(1, new PhysicalUnit("in"), 0, double.NaN);
                // The concatenation formats the double with the German culture, giving 0,0508m;
                // converted into the value's inch unit that is 0.0508 / 0.0254 = 2.
                width.Value = 0.0508 + "m";
                Assert.Equal(2, width.GetValue(), 12);
                // Text without a unit is taken in the value's own unit, and reading Value back
                // appends that unit.
                width.Value = "2,5";
                Assert.Equal("2,5in", width.Value);
                // Degrees cannot convert to inches, which raises FormatException; a convertible
                // value below the minimum of 0 raises ArgumentOutOfRangeException instead.
                Assert.Throws<FormatException>(() => width.Value = "30°");
                Assert.StartsWith("The value must be at least 0.", Assert.Throws<ArgumentOutOfRangeException>(() => width.Value = "-1in").Message);

                var count = new PhysicalValue(5, new PhysicalUnit(""), 0, double.NaN);
                Assert.Equal("5", count.Value);
                Assert.Equal("None", count.Unit.Type.Name);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
