namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Units a component is shown and built in: a length unit and an angle unit, by their signs.
    /// </summary>
    public class BaseUnits
    {
        /// <summary>
        /// Creates the units from their signs, e.g. ("mm", "°").
        /// </summary>
        public BaseUnits(string lengthUnit, string angleUnit)
        {
            LengthUnit = lengthUnit;
            AngleUnit = angleUnit;
        }

        /// <summary>
        /// Sign of the length unit, e.g. "mm" or "in".
        /// </summary>
        public string LengthUnit { get; private set; }

        /// <summary>
        /// Sign of the angle unit, e.g. "°".
        /// </summary>
        public string AngleUnit { get; private set; }
    }
}
