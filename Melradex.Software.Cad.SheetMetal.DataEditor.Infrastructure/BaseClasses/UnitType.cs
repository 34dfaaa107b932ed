namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// A unit without prefix, e.g. Meter with the sign "m".
    /// </summary>
    public class UnitType
    {
        public UnitType(string name, string sign)
        {
            this.Name = name;
            this.Sign = sign;
        }

        public string Name { get; private set; }

        public string Sign { get; private set; }
    }

    /// <summary>
    /// A decimal prefix, e.g. Milli with the sign "m" and the exponent -3.
    /// </summary>
    public class UnitPrefix
    {
        public UnitPrefix(string name, string sign, int exponent)
        {
            this.Name = name;
            this.Sign = sign;
            this.Exponent = exponent;
        }

        public string Name { get; private set; }

        public string Sign { get; private set; }

        public int Exponent { get; private set; }
    }
}
