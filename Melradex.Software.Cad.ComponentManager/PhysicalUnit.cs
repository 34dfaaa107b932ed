using System;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Kind of a unit: its name, its sign and the quantity it measures.
    /// </summary>
    public sealed class PhysicalUnitType
    {
        internal PhysicalUnitType(string name, string sign, string quantity, double factor)
        {
            Name = name;
            Sign = sign;
            Quantity = quantity;
            Factor = factor;
        }

        /// <summary>
        /// Name of the unit, e.g. "Meter", "Inch", "Degree" or "None".
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Sign of the unit, e.g. "m", "in", "°" or "" for a plain number.
        /// </summary>
        public string Sign { get; private set; }

        /// <summary>
        /// Quantity measured; only units of the same quantity convert into each other.
        /// </summary>
        internal string Quantity { get; private set; }

        /// <summary>
        /// Size of the unit in the base unit of its quantity (metres for lengths).
        /// </summary>
        internal double Factor { get; private set; }
    }

    /// <summary>
    /// Unit of a component parameter value, given by its sign; metres may carry a decimal prefix ("mm").
    /// </summary>
    public class PhysicalUnit
    {
        #region Private Attributes

        private static readonly PhysicalUnitType[] Types =
        {
            new PhysicalUnitType("Meter", "m", "Length", 1.0),
            new PhysicalUnitType("Inch", "in", "Length", 0.0254),
            new PhysicalUnitType("Feet", "ft", "Length", 0.3048),
            new PhysicalUnitType("Yard", "yd", "Length", 0.9144),
            new PhysicalUnitType("Mile", "mi", "Length", 1609.344),
            new PhysicalUnitType("Degree", "°", "Angle", 1.0),
            new PhysicalUnitType("None", "", "Number", 1.0),
        };

        private static readonly string Prefixes = "nµmcdk";
        private static readonly double[] PrefixFactors = { 1e-9, 1e-6, 1e-3, 1e-2, 1e-1, 1e3 };

        private readonly double _prefixFactor = 1.0;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the unit with the given sign, e.g. "m", "mm", "in", "°" or "".
        /// </summary>
        /// <exception cref="ArgumentException">The sign names no known unit.</exception>
        public PhysicalUnit(string sign)
        {
            Sign = sign ?? string.Empty;
            Type = Types.FirstOrDefault(t => t.Sign == Sign);
            if (Type == null && Sign.Length == 2 && Sign[1] == 'm' && Prefixes.IndexOf(Sign[0]) >= 0)
            {
                Type = Types[0];
                _prefixFactor = PrefixFactors[Prefixes.IndexOf(Sign[0])];
            }
            if (Type == null)
            {
                throw new ArgumentException(string.Format("Unknown unit '{0}'.", sign), "sign");
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Sign of the unit as written after a value.
        /// </summary>
        public string Sign { get; private set; }

        /// <summary>
        /// Kind of the unit.
        /// </summary>
        public PhysicalUnitType Type { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gives the factor that turns a value in <paramref name="from"/> into one in <paramref name="to"/>
        /// (2 in to m: factor 0.0254); false when the units measure different quantities.
        /// </summary>
        public static bool ConvertFactor(PhysicalUnit from, PhysicalUnit to, out double factor)
        {
            if (from.Type.Quantity != to.Type.Quantity)
            {
                factor = double.NaN;
                return false;
            }
            factor = (from.Type.Factor * from._prefixFactor) / (to.Type.Factor * to._prefixFactor);
            return true;
        }

        #endregion
    }
}
