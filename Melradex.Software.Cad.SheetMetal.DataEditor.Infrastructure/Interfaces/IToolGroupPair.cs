/*
 * Couples one die group with one piston group, both settable.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IToolGroupPair
    {
        IToolDieGroup ToolDieGroup { get; set; }
        IToolPistonGroup ToolPistonGroup { get; set; }
    }
}
