/*
 * Length units, with NotSpecified as the zero default, Millimeter 1 and Inch 2.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum LengthUnit
    {
        NotSpecified = 0,
        Millimeter,
        Inch
    }
}
