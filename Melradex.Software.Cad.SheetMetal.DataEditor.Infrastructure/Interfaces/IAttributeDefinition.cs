/*
 * Attribute definitions whose values live on an IHasAttributes parent: GetValue reads a value,
 * TrySetValue writes one and returns false when it is not taken, and IsDefaultValue compares
 * against DefaultValue.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IAttributeDefinition : ISheetMetalData
    {
        string Name { get; set; }
        bool IsAttachedToSheet { get; }
        bool IsMelradexAttributeDefinition { get; }
        object DefaultValue { get; }
        bool IsDefaultValue(object value);
        object GetValue(IHasAttributes parent);
        bool TrySetValue(object value, IHasAttributes parent);
    }
}
