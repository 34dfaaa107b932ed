namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// A punch tool. It may belong to one IToolPistonGroup, and Copy leaves out its lists.
    /// </summary>
    public interface IToolPiston : ITool
    {
        /// <summary>
        /// The ToolPistonGroup that the Tool belongs to
        /// </summary>
        IToolPistonGroup ToolPistonGroup { get; set; }
        /// <summary>
        /// Creates a copy without the lists
        /// </summary>
        /// <returns></returns>
        IToolPiston Copy();
    }
}
