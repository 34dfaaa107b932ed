/*
 * Supplies the folder path and the name of the database.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IDatabaseConnectionProvider
    {
        string DatabaseFolderPath { get; }
        string DatabaseName { get; }
    }
}
