/*
 * Couples one die tool with one piston tool, both settable.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IToolPair
    {
        IToolDie ToolDie { get; set; }
        IToolPiston ToolPiston { get; set; }
    }
}
