namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// A die tool. It may belong to one IToolDieGroup, and Copy leaves out its lists.
    /// </summary>
    public interface IToolDie : ITool
    {
        /// <summary>
        /// The ToolDieGroup that the Tool belongs to
        /// </summary>
        IToolDieGroup ToolDieGroup { get; set; }
        /// <summary>
        /// Creates a copy without the lists
        /// </summary>
        /// <returns></returns>
        IToolDie Copy();
    }
}
