using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework
{
    /// <summary>Who sees the instances of an attribute in the feature tree.</summary>
    public enum AttributeVisibility
    {
        /// <summary>Shown in the feature tree.</summary>
        Public,
        /// <summary>Hidden in the feature tree.</summary>
        Private
    }

    /// <summary>A parameter of an attribute definition.</summary>
    public abstract class AttributeParameter
    {
        protected AttributeParameter(string name, swParamType_e type, double defaultValue)
        {
            Name = name;
            Type = type;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }
        public swParamType_e Type { get; private set; }
        public double DefaultValue { get; private set; }
    }

    public class IntegerAttributeParameter : AttributeParameter
    {
        public IntegerAttributeParameter(string name, int defaultValue)
            : base(name, swParamType_e.swParamTypeInteger, defaultValue)
        {
        }
    }

    /// <summary>A text parameter; it starts empty.</summary>
    public class StringAttributeParameter : AttributeParameter
    {
        public StringAttributeParameter(string name)
            : base(name, swParamType_e.swParamTypeString, 0)
        {
        }
    }
}
