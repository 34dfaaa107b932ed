/*
 * Coating kinds stored as numbers; Galvanized is 3, which is the bitwise union of 1 and 2.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum Coating
    {
        None = 0,
        Electrogalvanized = 1,
        HotGalvanized = 2,
        Galvanized = 3,
        Primered = 4,
        Oxidized = 8
    }
}
