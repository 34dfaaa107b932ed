/*
 * Foil kinds whose low two bits give the sides, 1 for one-sided and 2 for two-sided, with bit 4 or
 * bit 8 added for the other variants; OneSidedVaporize is 4 + 1 = 5.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum FoilType
    {
        None = 0,                               // 000000000
        OneSidedLaser = 1,                      // 000000001
        TwoSidedLaser = 2,                      // 000000010
        OneSidedVaporize = 5,                   // 000000101
        TwoSidedVaporize = 6,                   // 000000110            
        OneSidedPoint = 9,                     // 000001001
        TwoSidedPoint = 10                     // 000001010
    }
}
