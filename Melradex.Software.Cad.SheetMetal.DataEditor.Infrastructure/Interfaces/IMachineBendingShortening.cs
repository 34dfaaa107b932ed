/*
 * One shortening row keyed by inclusive angle and radius; Shortening is nullable, so a cell may
 * hold no value.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IMachineBendingShortening : ISheetMetalData
    {
        double InclusiveAngle { get; set; }     // [°]
        double Radius { get; set; }             // [mm]
        double? Shortening { get; set; }        // [mm]
        IMachineBending MachineBending { get; set; }
        IMachineBendingShortening Copy();

    }
}
