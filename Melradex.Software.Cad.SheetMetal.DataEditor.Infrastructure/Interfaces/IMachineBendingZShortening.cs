/*
 * One Z-shortening row mapping an offset to a value, linked back to its machine bending.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IMachineBendingZShortening : ISheetMetalData
    {
        double Offset { get; set; }             // [mm]
        double ZShortening { get; set; }        // [mm]
        IMachineBending MachineBending { get; set; }
        IMachineBendingZShortening Copy();
    }
}
