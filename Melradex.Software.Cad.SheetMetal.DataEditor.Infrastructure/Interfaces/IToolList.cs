using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// A named list of dies, pistons and machines. A tool may appear in several lists, as
    /// ITool.ToolLists shows.
    /// </summary>
    public interface IToolList : ISheetMetalData, IHasName, IHasDescription
    {
        string Name { get; set; }
        /// <summary>
        /// Collection of ToolDies in this ToolList
        /// </summary>
        ObservableCollection<IToolDie> ToolDies { get; }
        /// <summary>
        /// Collection of ToolPistons in this ToolList
        /// </summary>
        ObservableCollection<IToolPiston> ToolPistons { get; }
        /// <summary>
        /// Collection of Machines in this ToolList
        /// </summary>
        ObservableCollection<IMachine> Machines { get; }
    }
}
