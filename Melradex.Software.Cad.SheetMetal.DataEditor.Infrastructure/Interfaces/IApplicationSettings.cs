/*
 * Application settings with read-only help location parts (folder path, topic folder and file
 * extension) and writable decimal-place counts for angles and lengths, the angle and length units,
 * and the unit system flags.
 */
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IApplicationSettings
    {
        string HelpFolderPath { get; }
        string HelpTopicFolder { get; }
        string HelpTopicExtension { get; }
        int AngleNumberOfDecimalPlaces { get; set; }
        int LengthNumberOfDecimalPlaces { get; set; }
        AnglePhysicalUnit AngleUnit { get; set; }
        LengthPhysicalUnit LengthUnit { get; set; }
        UnitSystemFlags UnitSystemType { get; set; }
    }
}
