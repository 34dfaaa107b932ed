/*
 * Models a physical unit as a prefix with a power-of-ten exponent plus a unit type, and computes
 * the factor that turns a value in one unit into the same quantity in another. Each subclass
 * supplies its own unit types and the conversion between them, while the shared prefix table and
 * the shortcut for equal types live in the base class. A unit is chosen by matching its text, such
 * as "mm" or "rad", against every prefix sign joined to every type sign, and the subclasses'
 * Create throws for text that matches none. Equality and hashing go by that text.
 */
using System;
using System.Collections.Generic;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{

    /// <summary>
    /// Base class for all physical units.
    /// </summary>
    public abstract class PhysicalUnit
    {
        /// <summary>
        /// Keyed by prefix name, while the reverse table holds the same prefixes keyed by their
        /// sign. Every unit family shares both tables.
        /// </summary>
        private static readonly Dictionary<string, UnitPrefix> prefixTypes;
        private static readonly Dictionary<string, UnitPrefix> prefixTypesReverse;

        static PhysicalUnit()
        {
            prefixTypes = new Dictionary<string, UnitPrefix>();
            prefixTypes.Add("Nano", new UnitPrefix("Nano", "n", -9));
            prefixTypes.Add("Mikro", new UnitPrefix("Mikro", "µ", -6));
            prefixTypes.Add("Milli", new UnitPrefix("Milli", "m", -3));
            prefixTypes.Add("Zenti", new UnitPrefix("Zenti", "c", -2));
            prefixTypes.Add("Dezi", new UnitPrefix("Dezi", "d", -1));
            // The None prefix has no sign, so a bare type sign such as "m" or "°" matches it with
            // exponent 0.
            prefixTypes.Add("None", new UnitPrefix("None", string.Empty, 0));
            prefixTypes.Add("Kilo", new UnitPrefix("Kilo", "k", 3));
            prefixTypes.Add("Mega", new UnitPrefix("Mega", "M", 6));
            prefixTypes.Add("Giga", new UnitPrefix("Giga", "G", 9));
            prefixTypes.Add("Terra", new UnitPrefix("Terra", "T", 12));

            prefixTypesReverse = new Dictionary<string, UnitPrefix>();
            foreach (var prefix in prefixTypes)
            {
                // Adding by sign throws if two prefixes share a sign, so each sign in this table
                // is unique.
                prefixTypesReverse.Add(prefix.Value.Sign, prefix.Value);
            }
        }

        /// <summary>
        /// Returns a system unit. The system unit is the biggest allowed unit.
        /// </summary>
        /// <value>The system unit.</value>
        public abstract PhysicalUnit SystemUnit
        {
            get;
        }

        /// <summary>
        /// A collection of all units of the unit family.
        /// </summary>
        internal abstract Dictionary<string, UnitType> UnitTypes
        {
            get;
        }

      /// <summary>
        /// Gets the current angle system unit.
        /// </summary>
        /// <value>The system unit.</value>
        public static AnglePhysicalUnit SystemAngleUnit { get { return (AnglePhysicalUnit)new AnglePhysicalUnit().SystemUnit; } }

        /// <summary>
        /// Gets the current length system unit.
        /// </summary>
        /// <value>The length system unit.</value>
        public static LengthPhysicalUnit SystemLengthUnit { get { return (LengthPhysicalUnit)new LengthPhysicalUnit().SystemUnit; } }

        /// <summary>
        /// Set together with Prefix only by TrySetUnit, from the shared dictionaries, so two units
        /// with the same type hold the same instance.
        /// </summary>
        internal virtual UnitType Type { get; set; }

        internal virtual UnitPrefix Prefix { get; set; }

        internal virtual Dictionary<string, UnitPrefix> PrefixTypes { get { return prefixTypes; } }

        internal virtual Dictionary<string, UnitPrefix> PrefixTypesReverse { get { return prefixTypesReverse; } }
        
        internal virtual bool NeedWhitespace { get { return true; } }

        internal PhysicalUnit()
        {
        }

        /// <summary>
        /// Returns the number that a value in unit1 is multiplied by to express it in unit2. Within
        /// one type only the prefix exponents differ: mm to m gives 10^(-3 - 0) = 0.001. Across
        /// types the work passes to unit1's own ConvertFactor, which throws
        /// InvalidOperationException when it cannot handle the target.
        /// </summary>
        public static double ConvertFactor(PhysicalUnit unit1, PhysicalUnit unit2)
        {
            double result = double.NaN;

            if (unit1.Type.Equals(unit2.Type))
            {
                result = Math.Pow(10, unit1.Prefix.Exponent - unit2.Prefix.Exponent);
            }
            else
            {
                result = unit1.ConvertFactor(unit2);
            }
            
            return result;
        }

        /// <summary>
        /// Only units of the same class are tried, so an angle and a length give false without
        /// calling ConvertFactor. A conversion failure also gives false, and factor stays NaN in
        /// both cases.
        /// </summary>
        public static bool TryConvertFactor(PhysicalUnit unit1, PhysicalUnit unit2, out double factor)
        {
            bool result = false;
            factor = double.NaN;

            if (unit1.GetType() == unit2.GetType())
            {
                try
                {
                    factor = ConvertFactor(unit1, unit2);
                    result = true;
                }
                catch (InvalidOperationException)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a string that represents the physical unit.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return this.Prefix.Sign + this.Type.Sign;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as PhysicalUnit;
            if (other == null)
            {
                return false;
            }

            // Two units are equal when their prefix and type signs spell the same text, whatever
            // their class.
            return this.ToString().Equals(other.ToString(), StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Hashes the same text that Equals compares, so equal units hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Tries every type with every prefix and takes the first pair whose joined signs equal the
        /// text exactly, so "mm" ends as Meter with Milli. On no match, Type and Prefix keep their
        /// earlier values and the call returns false.
        /// </summary>
        internal virtual bool TrySetUnit(string text)
        {
            foreach (var unitType in this.UnitTypes.Values)
            {
                foreach (var unitPrefix in this.PrefixTypes.Values)
                {
                    if (text.Equals(unitPrefix.Sign + unitType.Sign))
                    {
                        this.Type = unitType;
                        this.Prefix = unitPrefix;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each subclass converts between different types of its own family and throws
        /// InvalidOperationException for a target it does not know.
        /// </summary>
        internal abstract double ConvertFactor(PhysicalUnit targetUnit);
    }

    /// <summary>
    /// Angle units in degrees or radians with any prefix; a new instance starts as degrees.
    /// </summary>
    public class AnglePhysicalUnit : PhysicalUnit
    {
        static private readonly Dictionary<string, UnitType> unitTypes;
        static private readonly Dictionary<string, UnitType> unitTypesReverse;
        static private readonly AnglePhysicalUnit systemUnit;

        static AnglePhysicalUnit()
        {
            unitTypes = new Dictionary<string, UnitType>();
            unitTypesReverse = new Dictionary<string, UnitType>();

            unitTypes = new Dictionary<string, UnitType>();
            unitTypes.Add("Radian", new UnitType("Radian", "rad"));
            unitTypes.Add("Degree", new UnitType("Degree", "°"));

            unitTypesReverse = new Dictionary<string, UnitType>();
            foreach (var type in unitTypes)
            {
                unitTypesReverse.Add(type.Value.Sign, type.Value);
            }

            // Create needs the unit types filled above, so this line has to stay after them.
            systemUnit = AnglePhysicalUnit.Create("°");
        }

        public AnglePhysicalUnit()
        {
            this.TrySetUnit("°");
        }


        /// <summary>
        /// Returns one shared degree instance, so changing its Type or Prefix through the internal
        /// setters changes it for every caller.
        /// </summary>
        public override PhysicalUnit SystemUnit
        {
            get { return systemUnit; }
        }

        internal override Dictionary<string, UnitType> UnitTypes
        {
            get
            {
                return unitTypes;
            }
        }

        internal override bool NeedWhitespace
        {
            get
            {
                return false;
            }
        }

        public static AnglePhysicalUnit Create(string text)
        {
            var unit = new AnglePhysicalUnit();
            if (unit.TrySetUnit(text))
            {
                return unit;
            }
            else
            {
                throw new InvalidOperationException("Unsupported unit string");
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Expresses both units as fractions of a full turn and divides them: a degree is 1/360 and
        /// a radian 1/(2π), each scaled by its prefix. Degree to radian gives (1/360) / (1/(2π)) =
        /// 2π/360 ≈ 0.01745. A target of any other type leaves factor2 NaN and throws.
        /// </summary>
        internal override double ConvertFactor(PhysicalUnit targetUnit)
        {
            double factor1 = double.NaN;
            double factor2 = double.NaN;

            if (this.Type.Equals(unitTypes["Degree"]))
            {
                factor1 = 1.0 / 360.0 * Math.Pow(10, this.Prefix.Exponent);
            }
            else if (this.Type.Equals(unitTypes["Radian"]))
            {
                factor1 = 0.5 / Math.PI * Math.Pow(10, this.Prefix.Exponent);
            }

            if (targetUnit.Type.Equals(unitTypes["Degree"]))
            {
                factor2 = 1.0 / 360.0 * Math.Pow(10, targetUnit.Prefix.Exponent);
            }
            else if (targetUnit.Type.Equals(unitTypes["Radian"]))
            {
                factor2 = 0.5 / Math.PI * Math.Pow(10, targetUnit.Prefix.Exponent);
            }

            if (!double.IsNaN(factor1) && !double.IsNaN(factor2))
            {
                return factor1 / factor2;
            }
            else
            {
                throw new System.InvalidOperationException("Target unit not supported");
            }
        }
    }

    /// <summary>
    /// Length units in meters, inches, feet or yards with any prefix; a new instance starts as
    /// millimeters.
    /// </summary>
    public class LengthPhysicalUnit : PhysicalUnit
    {
        static private readonly Dictionary<string, UnitType> unitTypes;
        /// <summary>
        /// Meters per unit of each type, without prefix.
        /// </summary>
        static private readonly Dictionary<UnitType, double> meterFactors;
        static private readonly LengthPhysicalUnit systemUnit;

        static LengthPhysicalUnit()
        {
            unitTypes = new Dictionary<string, UnitType>();
            unitTypes.Add("Meter", new UnitType("Meter", "m"));
            unitTypes.Add("Inch", new UnitType("Inch", "in"));
            unitTypes.Add("Foot", new UnitType("Foot", "ft"));
            unitTypes.Add("Yard", new UnitType("Yard", "yd"));

            meterFactors = new Dictionary<UnitType, double>();
            meterFactors.Add(unitTypes["Meter"], 1.0);
            meterFactors.Add(unitTypes["Inch"], 0.0254);
            meterFactors.Add(unitTypes["Foot"], 0.3048);
            meterFactors.Add(unitTypes["Yard"], 0.9144);

            // As with angles, this must follow the filled tables, because Create relies on
            // unitTypes.
            systemUnit = LengthPhysicalUnit.Create("mm");
        }

        public LengthPhysicalUnit()
        {
            this.TrySetUnit("mm");
        }

        /// <summary>
        /// Gets the system length unit, the millimeter.
        /// </summary>
        public override PhysicalUnit SystemUnit
        {
            get { return systemUnit; }
        }

        internal override Dictionary<string, UnitType> UnitTypes
        {
            get
            {
                return unitTypes;
            }
        }

        /// <summary>
        /// Creates a length unit from its text, e.g. "mm", "cm", "m", "in", "ft" or "yd".
        /// </summary>
        public static LengthPhysicalUnit Create(string text)
        {
            var unit = new LengthPhysicalUnit();
            if (unit.TrySetUnit(text))
            {
                return unit;
            }
            else
            {
                throw new InvalidOperationException("Unsupported unit string");
            }
        }

        internal override double ConvertFactor(PhysicalUnit targetUnit)
        {
            double factor1, factor2;
            // Converts both units to meters and divides, so inch to millimeter gives 0.0254 * 10^0
            // / (1.0 * 10^-3) = 25.4. A target whose type has no meter factor, such as an angle,
            // throws.
            if (meterFactors.TryGetValue(this.Type, out factor1) && meterFactors.TryGetValue(targetUnit.Type, out factor2))
            {
                return factor1 * Math.Pow(10, this.Prefix.Exponent) / (factor2 * Math.Pow(10, targetUnit.Prefix.Exponent));
            }
            else
            {
                throw new System.InvalidOperationException("Target unit not supported");
            }
        }
    }
}
