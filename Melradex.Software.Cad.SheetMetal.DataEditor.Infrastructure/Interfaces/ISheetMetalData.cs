namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// Marks an entity of the sheet metal data model, so the repository can add, remove, reload
    /// and track it.
    /// </summary>
    public interface ISheetMetalData
    {
    }
}
