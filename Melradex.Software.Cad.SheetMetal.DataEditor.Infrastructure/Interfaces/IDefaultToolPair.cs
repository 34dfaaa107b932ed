/*
 * Default tool pair tied to one sheet and one machine; GetToolPair yields the pair for a given
 * sheet and machine.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IDefaultToolPair : IToolPair, ISheetMetalData
    {
        ISheet Sheet { get; set; }
        IMachine Machine { get; set; }
        IDefaultToolPair Copy();
        IToolPair GetToolPair(ISheet sheet, IMachine machine);
    }
}
