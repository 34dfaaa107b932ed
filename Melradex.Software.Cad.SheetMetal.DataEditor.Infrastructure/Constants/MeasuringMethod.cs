/*
 * Bend measuring methods numbered 0 to 4 with no Flags attribute, so compare by equality even
 * though KFactorIso equals SwappedSign | KFactorAnsi bitwise.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum MeasuringMethod
    {
        Default = 0,                            // 000000000
        SwappedSign = 1,                        // 000000001
        KFactorAnsi = 2,                        // 000000010
        KFactorIso = 3,                         // 000000011
        LengthDifference = 4
    }
}
