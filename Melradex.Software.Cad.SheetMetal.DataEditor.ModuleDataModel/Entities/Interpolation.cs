using System;
using System.Collections.Generic;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// Table lookups shared by the bending tables.
    /// </summary>
    internal static class Interpolation
    {
        /// <summary>
        /// Finds the row at x within eps (then lower and greater are that row), or else the rows
        /// with the nearest keys below and above x; false when x lies outside the table.
        /// </summary>
        internal static bool TryBracket<T>(IEnumerable<T> rows, Func<T, double> key, double x, double eps, out T lower, out T greater)
            where T : class
        {
            var sorted = rows.OrderBy(key).ToList();
            lower = greater = sorted.Where(row => Math.Abs(key(row) - x) <= eps).OrderBy(row => Math.Abs(key(row) - x)).FirstOrDefault();
            if (lower == null)
            {
                lower = sorted.LastOrDefault(row => key(row) < x);
                greater = sorted.FirstOrDefault(row => key(row) > x);
            }

            return lower != null && greater != null;
        }

        /// <summary>
        /// The straight line through (x0, y0) and (x1, y1) at x.
        /// </summary>
        internal static double Linear(double x, double x0, double y0, double x1, double y1)
        {
            return x1 == x0 ? y0 : y0 + ((y1 - y0) * (x - x0) / (x1 - x0));
        }

        /// <summary>
        /// Sorted values; values closer than the double precision count once.
        /// </summary>
        internal static IList<double> DistinctSorted(IEnumerable<double> values)
        {
            return DistinctSorted(values, Precisions.PrecisionDoubleType);
        }

        /// <summary>
        /// Sorted values; a value within eps of the last one kept counts once.
        /// </summary>
        internal static IList<double> DistinctSorted(IEnumerable<double> values, double eps)
        {
            var result = new List<double>();
            foreach (var value in values.OrderBy(value => value))
            {
                if (result.Count == 0 || value - result[result.Count - 1] > eps)
                {
                    result.Add(value);
                }
            }

            return result;
        }

        /// <summary>
        /// The items whose deviation lies within linearEps of the smallest deviation; items with a
        /// NaN deviation do not count. minDeviation is NaN when no item counts.
        /// </summary>
        internal static ICollection<T> Best<T>(IEnumerable<T> items, Func<T, double> deviation, double linearEps, out double minDeviation)
        {
            var rated = items.Select(item => new { item, deviation = deviation(item) }).Where(entry => !double.IsNaN(entry.deviation)).ToList();
            minDeviation = rated.Count == 0 ? double.NaN : rated.Min(entry => entry.deviation);
            var limit = minDeviation + linearEps;
            return rated.Where(entry => entry.deviation <= limit).Select(entry => entry.item).ToList();
        }

        /// <summary>
        /// The shortening of DIN 6935 (the negative compensation value v) for an inclusive angle in
        /// degrees, the inner radius and the thickness in mm.
        /// </summary>
        internal static bool TryGetDinShortening(double inclusiveAngle, double radius, double thickness, out double shortening)
        {
            shortening = double.NaN;
            if (thickness <= 0 || radius < 0 || inclusiveAngle < 0 || inclusiveAngle > 180)
            {
                return false;
            }

            // Correction factor k for the position of the neutral fibre.
            var k = radius / thickness >= 5 ? 1.0 : Math.Max(0, 0.65 + (0.5 * Math.Log10(radius / thickness)));
            var arc = Math.PI * (180 - inclusiveAngle) / 180 * (radius + (thickness / 2 * k));
            double v;
            if (inclusiveAngle <= 90)
            {
                v = arc - (2 * (radius + thickness));
            }
            else if (inclusiveAngle <= 165)
            {
                v = arc - (2 * (radius + thickness) * Math.Tan((180 - inclusiveAngle) / 2 * Math.PI / 180));
            }
            else
            {
                v = 0;
            }

            shortening = -v;
            return true;
        }
    }
}
