using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// Groups die tools. Single tools sit in ToolDies, pairings with pistons and sheets sit in
    /// ToolGroupBendings, and Formulas belong to the group.
    /// </summary>
    public interface IToolDieGroup : ISheetMetalData, IHasName
    {
        string Name { get; set; }
        /// <summary>
        /// Collection of unpaired ToolDies in this ToolGroup
        /// </summary>
        ObservableCollection<IToolDie> ToolDies { get; }
        /// <summary>
        /// Collection of paired ToolDies in this ToolGroup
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
        IToolDieGroup Copy();
    }
}
