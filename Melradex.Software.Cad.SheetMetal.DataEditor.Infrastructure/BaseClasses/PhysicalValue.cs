using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Parses numbers and values with a unit, e.g. "12,5 mm" or "90°".
    /// </summary>
    public static class PhysicalValue
    {
        private static readonly Regex valueWithUnit = new Regex(@"^\s*([-+]?[0-9.,]+(?:[eE][-+]?[0-9]+)?)\s*(\S*)\s*$");

        /// <summary>
        /// Parses a number with an optional unit of the target unit's family and converts it to
        /// the target unit. Without a unit the number is taken in the target unit.
        /// </summary>
        public static bool TryParse(string text, PhysicalUnit targetUnit, out double value)
        {
            value = 0.0;
            var match = valueWithUnit.Match(text ?? string.Empty);
            if (!match.Success || !TryParseStringToDouble(match.Groups[1].Value, out double number))
            {
                return false;
            }

            double factor = 1.0;
            if (match.Groups[2].Length > 0)
            {
                var unit = (PhysicalUnit)Activator.CreateInstance(targetUnit.GetType());
                if (!unit.TrySetUnit(match.Groups[2].Value) || !PhysicalUnit.TryConvertFactor(unit, targetUnit, out factor))
                {
                    return false;
                }
            }

            value = number * factor;
            return true;
        }

        /// <summary>
        /// Parses a number written with a decimal point or a decimal comma, as numbers read from
        /// a database are written in either culture.
        /// </summary>
        public static bool TryParseStringToDouble(string text, out double value)
        {
            return double.TryParse(text?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
