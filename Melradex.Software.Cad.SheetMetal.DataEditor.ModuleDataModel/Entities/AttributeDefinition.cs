using System;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// A typed value slot on sheets; the value of a sheet without its own value is the default.
    /// </summary>
    [Serializable]
    public class AttributeDefinition : SheetMetalEntity, IAttributeDefinition
    {
        private string name;
        private readonly object defaultValue;
        private readonly string referenceTypeName;
        private readonly MelradexAttributeDefinitionType melradexType;

        public AttributeDefinition(string name, object defaultValue, Type reference, MelradexAttributeDefinitionType melradexType)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            this.referenceTypeName = reference.AssemblyQualifiedName;
            this.melradexType = melradexType;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public bool IsAttachedToSheet
        {
            get { return typeof(ISheet).IsAssignableFrom(Type.GetType(referenceTypeName)); }
        }

        public bool IsMelradexAttributeDefinition
        {
            get { return melradexType != MelradexAttributeDefinitionType.None; }
        }

        /// <summary>
        /// The built-in kind, None for a user-defined attribute.
        /// </summary>
        public MelradexAttributeDefinitionType MelradexType
        {
            get { return melradexType; }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
        }

        public bool IsDefaultValue(object value)
        {
            return Equals(value, defaultValue);
        }

        public object GetValue(IHasAttributes parent)
        {
            object value;
            var sheet = parent as Sheet;
            return sheet != null && sheet.AttributeValues.TryGetValue(this, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Refuses a null value, a value of another type than the default value and a parent of
        /// another type than the reference type.
        /// </summary>
        public bool TrySetValue(object value, IHasAttributes parent)
        {
            var sheet = parent as Sheet;
            if (value == null || sheet == null || (defaultValue != null && value.GetType() != defaultValue.GetType())
                || !Type.GetType(referenceTypeName).IsInstanceOfType(parent))
            {
                return false;
            }

            sheet.AttributeValues[this] = value;
            return true;
        }
    }
}
