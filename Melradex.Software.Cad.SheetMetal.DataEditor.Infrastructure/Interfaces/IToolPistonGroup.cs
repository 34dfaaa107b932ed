using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// Counterpart of IToolDieGroup for punches. ToolPistons holds the single tools,
    /// ToolGroupBendings holds the pairings, and Formulas belong to the group.
    /// </summary>
    public interface IToolPistonGroup : ISheetMetalData, IHasName
    {
        string Name { get; set; }
        /// <summary>
        /// Collection of unpaired ToolPistons in this ToolGroup
        /// </summary>
        ObservableCollection<IToolPiston> ToolPistons { get; }
        /// <summary>
        /// Collection of paired ToolPistons and Sheets in this ToolGroup
        /// </summary>
        ObservableCollection<IToolGroupBending> ToolGroupBendings { get; }
        /// <summary>
        /// Collection of Formulas in this ToolGroup
        /// </summary>
        ObservableCollection<IFormulary> Formulas { get; }
        /// <summary>
        /// Creates a copy without the lists
        /// </summary>
        /// <returns></returns>
        IToolPistonGroup Copy();
    }
}
