/*
 * One production-radius row, mapping an inclusive angle to a radius and linked back to its machine
 * bending.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IMachineBendingProductionRadius : ISheetMetalData
    {
        double InclusiveAngle { get; set; }     // [°]
        double ProductionRadius { get; set; }   // [mm]
        IMachineBending MachineBending { get; set; }
        IMachineBendingProductionRadius Copy();
    }
}
