/*
 * Checks the data editor's unit handling: length and angle units with metric prefixes and imperial
 * names, conversion factors between them, parsing of numbers with an attached unit into a target
 * unit, and parsing of stored numbers written with a point or a comma. The system units are
 * millimetres and degrees, and a factor gives how many target units one source unit makes, for
 * example 25.4 for in to mm.
 */
using System;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Tests
{
    public class UnitTests
    {
        [Fact]
        public void LengthUnitsConvertWithPrefixesAndImperialUnits()
        {
            Assert.Equal("mm", PhysicalUnit.SystemLengthUnit.ToString());
            Assert.Equal(25.4, PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("in"), PhysicalUnit.SystemLengthUnit), 9);
            Assert.Equal(0.01, PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("cm"), LengthPhysicalUnit.Create("m")), 12);
            Assert.Equal(3.0, PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("yd"), LengthPhysicalUnit.Create("ft")), 12);
            Assert.Equal(30.48, PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("ft"), LengthPhysicalUnit.Create("cm")), 9);
            // A unit that is not a length makes Create throw instead of returning a unit.
            Assert.Throws<InvalidOperationException>(() => LengthPhysicalUnit.Create("kg"));
        }

        [Fact]
        public void AngleUnitsConvertWithTheTargetsPrefix()
        {
            var rad = AnglePhysicalUnit.Create("rad");
            Assert.Equal(180.0 / Math.PI, PhysicalUnit.ConvertFactor(rad, PhysicalUnit.SystemAngleUnit), 9);
            // From rad to milli-degrees the result is 180/π degrees times 1000 = 180000/π, so the
            // target's prefix scales the factor.
            Assert.Equal(180000.0 / Math.PI, PhysicalUnit.ConvertFactor(rad, AnglePhysicalUnit.Create("m°")), 6);
            // From mrad to degrees the result is 0.001 × 180/π = 0.18/π.
            Assert.Equal(0.18 / Math.PI, PhysicalUnit.ConvertFactor(AnglePhysicalUnit.Create("mrad"), PhysicalUnit.SystemAngleUnit), 9);
            // An angle and a length cannot be converted, so TryConvertFactor returns false.
            Assert.False(PhysicalUnit.TryConvertFactor(rad, PhysicalUnit.SystemLengthUnit, out _));
        }

        [Fact]
        public void ValuesWithUnitsParseIntoTheTargetUnit()
        {
            Assert.True(PhysicalValue.TryParse("1 in", PhysicalUnit.SystemLengthUnit, out double value));
            Assert.Equal(25.4, value, 9);
            // Surrounding spaces are allowed and the comma is read as a decimal mark, so 2,5 cm
            // gives 25 mm.
            Assert.True(PhysicalValue.TryParse(" 2,5cm ", PhysicalUnit.SystemLengthUnit, out value));
            Assert.Equal(25.0, value, 9);
            // A number without a unit is taken to be in the target unit already.
            Assert.True(PhysicalValue.TryParse("12", PhysicalUnit.SystemLengthUnit, out value));
            Assert.Equal(12.0, value);
            Assert.True(PhysicalValue.TryParse("90°", AnglePhysicalUnit.Create("rad"), out value));
            Assert.Equal(Math.PI / 2, value, 9);

            // Parsing fails on a unit of the wrong kind, on a unit with no number and on null.
            Assert.False(PhysicalValue.TryParse("1 rad", PhysicalUnit.SystemLengthUnit, out value));
            Assert.False(PhysicalValue.TryParse("mm", PhysicalUnit.SystemLengthUnit, out value));
            Assert.False(PhysicalValue.TryParse(null, PhysicalUnit.SystemLengthUnit, out value));
        }

        [Fact]
        public void DatabaseNumbersParseWithPointOrComma()
        {
            // Both separators are accepted, so 1,5 gives 1.5; an empty string fails.
            Assert.True(PhysicalValue.TryParseStringToDouble("1,5", out double value));
            Assert.Equal(1.5, value);
            Assert.True(PhysicalValue.TryParseStringToDouble("-0.25", out value));
            Assert.Equal(-0.25, value);
            Assert.False(PhysicalValue.TryParseStringToDouble("", out value));
        }
    }
}
