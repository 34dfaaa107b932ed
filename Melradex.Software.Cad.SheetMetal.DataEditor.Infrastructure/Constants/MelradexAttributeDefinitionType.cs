/*
 * Selects one of the built-in attribute definitions through IRepository.GetAttributeDefinition.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum MelradexAttributeDefinitionType
    {
        None
        , Coating
        , FoilType
        , ScratchFree
    }
}
