/*
 * Bending machine with its tool list, machine bendings, formulas and default tool pairs; Name adds
 * a setter to IHasName, and Copy returns a duplicate.
 */
using System.Collections.ObjectModel;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IMachine : ISheetMetalData, IHasName
    { 
        string Name { get; set; }
        MachineBendType MachineBendType { get; }
        bool IsDefaultMachine { get; set; }
        IToolList ToolList { get; set; }
        ObservableCollection<IMachineBending> MachineBendings { get; }
        ObservableCollection<IFormulary> Formulas { get; }
        ObservableCollection<IDefaultToolPair> DefaultToolPairs { get; }
        IMachine Copy();
    }
}
