namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Parameter of a component, bound to a dimension of its documents.
    /// </summary>
    public class ComponentParameter
    {
        /// <summary>
        /// Creates the parameter of the dimension <paramref name="id"/>; <paramref name="value"/> is
        /// kept in SI units, <paramref name="displayValue"/> in the display units.
        /// </summary>
        public ComponentParameter(string id, string name, string shortName, PhysicalValue value, PhysicalValue displayValue)
        {
            Id = id;
            Name = name;
            ShortName = shortName;
            Value = value;
            DisplayValue = displayValue;
        }

        /// <summary>
        /// Name of the dimension; unique within a component.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Short name shown to the user.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Value of the parameter.
        /// </summary>
        public PhysicalValue Value { get; private set; }

        /// <summary>
        /// The value in the units it is displayed in.
        /// </summary>
        public PhysicalValue DisplayValue { get; private set; }
    }
}
