/*
 * A sheet of a material at a given thickness, carrying attributes, tool group bendings, machine
 * bendings and default tool pairs. The Get methods select bendings and default tools by machine or
 * group name, or by inclusive angle and radius. Copy returns a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface ISheet : ISheetMetalData, IHasAttributes, IHasName
    {
        string Name { get; set; }
        Double Thickness { get; set; }
        IMaterial Material { get; set; }
        string ImportedOldMelradexMaterialName { get; set; }
        UnitSystemFlags AllowedUnitSystem { get; set; }
        ObservableCollection<IToolGroupBending> ToolGroupBendings { get; }
        ObservableCollection<IMachineBending> MachineBendings { get; }
        ObservableCollection<IDefaultToolPair> DefaultToolPairs { get; }
        ISheet Copy();
        /// <summary>
        /// searchGroupsOnly switches the lookup for piston and die group names.
        /// </summary>
        ICollection<IToolGroupBending> GetToolGroupBendings(string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly);
        ICollection<IMachineBending> GetMachineBendings(string machineName);
        ICollection<IMachineBending> GetMachineShorteningTables(string machineName);
        ICollection<IMachineBending> GetMachineZShorteningTables(string machineName);
        ICollection<IMachineBending> GetMachineProductionRadiusTables(string machineName);
        /// <summary>
        /// minRadiusDeviation returns the smallest deviation from targetRadius that was found, and
        /// linearEps is the length tolerance; GetBestToolGroupBendings follows the same pattern for
        /// tool group bendings.
        /// </summary>
        ICollection<IMachineBending> GetBestMachineBendings(double inclusiveAngle, double targetRadius, double linearEps, out double minRadiusDeviation);
        ICollection<IToolGroupBending> GetBestToolGroupBendings(double inclusiveAngle, double targetRadius, double linearEps, out double minRadiusDeviation);
        /// <summary>
        /// Returns the default tool pairs for the named machine as IToolPair items.
        /// </summary>
        ICollection<IToolPair> GetDefaultTools(string machineName);
    }
}
