/*
 * Defines the contract shared by bend tools: a settable name and bend tool type, plus observable
 * tool lists and default tool pairs. IToolDie and IToolPiston extend it with their group link and
 * copy.
 */
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface ITool : ISheetMetalData, IHasName
    {
        string Name { get; set; }
        BendToolType ToolType { get; set; }

        /// <summary>
        /// Collection of ToolLists
        /// </summary>
        ObservableCollection<IToolList> ToolLists { get; }

        /// <summary>
        /// The DefaultToolPairs.
        /// </summary>
        ObservableCollection<IDefaultToolPair> DefaultToolPairs { get; }
    }
}
