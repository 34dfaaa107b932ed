using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using System.Collections.Generic;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface ISheetMetalInterface
    {
        /// <summary>
        /// Returns the AttributeDefinition. 
        /// MelradexType: Single (all Types), Single (known attributes only), Multiple  
        /// </summary>
        /// <param name="melradexType"></param>
        /// <returns></returns>
        IAttributeDefinition GetAttributeDefinition(MelradexAttributeDefinitionType melradexType);

        /// <summary>
        /// Returns the List of filtered materials
        /// If materialName is null all materials are returned.
        /// Else a search is done by the materialName.
        /// Be carefull: The returned materials are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <returns></returns>
        ICollection<IMaterial> GetMaterials(string materialName);

        /// <summary>
        /// Returns the default Material
        /// </summary>
        /// <returns></returns>
        IMaterial GetDefaultMaterial();

        /// <summary>
        /// Returns a sorted Thickness List
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="linearEps"></param>
        /// <param name="coating"></param>
        /// <param name="foilType"></param>
        /// <param name="isScratchFree"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        IList<double> GetThicknessList(string materialName, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns a sorted Sheet List
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="thickness"></param>
        /// <param name="linearEps"></param>
        /// <param name="coating"></param>
        /// <param name="foilType"></param>
        /// <param name="isScratchFree"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<ISheet> GetSheets(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);

        /// <summary>
        /// This method should only be used for the importer and for no other purpose than this.
        /// </summary>
        /// <param name="importedOldMelradexMaterialName"></param>
        /// <param name="thickness"></param>
        /// <param name="linearEps"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<ISheet> GetSheetsByImportedOldMelradexMaterialName(string importedOldMelradexMaterialName, double? thickness, double? linearEps, UnitSystemFlags unitSystem);

        /// <summary>
        /// This method should only be used for the importer and for no other purpose than this.
        /// </summary>
        /// <param name="cadMaterialName"></param>
        /// <param name="thickness"></param>
        /// <param name="linearEps"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<ISheet> GetSheetsByCadMaterialName(string cadMaterialName, double? thickness, double? linearEps, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered Machines
        /// If machineName ist null all Machines are returnde.
        /// Else a search is done by the machineName.
        /// Be carefull: The returned machines are still IDisposable.
        /// </summary>
        /// <param name="machineName"></param>
        /// <returns></returns>
        ICollection<IMachine> GetMachines(string machineName);

        /// <summary>
        /// Retruns a sorted List of Machines
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="thickness"></param>
        /// <param name="linearEps"></param>
        /// <param name="coating"></param>
        /// <param name="foilType"></param>
        /// <param name="isScratchFree"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IMachine> GetMachines(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the default Machine
        /// </summary>
        /// <returns></returns>
        IMachine GetDefaultMachine();

        /// <summary>
        /// Retruns a sorted List of ToolGroupPairs
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="thickness"></param>
        /// <param name="linearEps"></param>
        /// <param name="coating"></param>
        /// <param name="foilType"></param>
        /// <param name="isScratchFree"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IToolGroupPair> GetToolGroupPairs(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ToolPistonGroups
        /// If toolName is null all ToolPistonGroups are returnde.
        /// Else a search is done by the toolName.
        /// Be careful: The returned ToolGroups are still IDisposable.
        /// </summary>
        /// <param name="toolName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <returns></returns>
        ICollection<IToolPistonGroup> GetToolPistonGroups(string toolName, bool searchGroupsOnly);

        /// <summary>
        /// Returns the List of filtered ToolDieGroups
        /// If toolName is null all ToolDieGroups are returnde.
        /// Else a search is done by the toolName.
        /// Be careful: The returned ToolGroups are still IDisposable.
        /// </summary>
        /// <param name="toolName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <returns></returns>
        ICollection<IToolDieGroup> GetToolDieGroups(string toolName, bool searchGroupsOnly);

        /// <summary>
        /// Returns the List of filtered ToolDies
        /// If toolName is null all ToolDies are returnde.
        /// Else a search is done by the toolName.
        /// Be careful: The returned ToolDies ares till IDisposable
        /// </summary>
        /// <param name="toolName"></param>
        /// <returns></returns>
        ICollection<IToolDie> GetToolDies(string toolName);

        /// <summary>
        /// Returns the List of filtered ToolPistons
        /// If toolName is null all ToolPistons are returnde.
        /// Else a search is done by the toolName.
        /// Be careful: The returned ToolPistons ares till IDisposable
        /// </summary>
        /// <param name="toolName"></param>
        /// <returns></returns>
        ICollection<IToolPiston> GetToolPistons(string toolName);

        /// <summary>
        /// Returns the List of filtered KFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="machineName"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetKFormulas(string materialName, string machineName, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered KFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="toolPistonGroupName"></param>
        /// <param name="toolDieGroupName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetKFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ProductionRadiusFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="machineName"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetProductionRadiusFormulas(string materialName, string machineName, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ProductionRadiusFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="toolPistonGroupName"></param>
        /// <param name="toolDieGroupName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetProductionRadiusFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ShorteningFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="machineName"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetShorteningFormulas(string materialName, string machineName, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ShorteningFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="toolPistonGroupName"></param>
        /// <param name="toolDieGroupName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetShorteningFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ZShorteningFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="machineName"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetZShorteningFormulas(string materialName, string machineName, UnitSystemFlags unitSystem);

        /// <summary>
        /// Returns the List of filtered ZShorteningFormulas.
        /// Be careful: The returned formulas are still IDisposable.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="toolPistonGroupName"></param>
        /// <param name="toolDieGroupName"></param>
        /// <param name="searchGroupsOnly"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        ICollection<IFormulary> GetZShorteningFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem);

        /// <summary>
        /// For all formulas that fit the conditions the average radius is calculated.
        /// The formulas are sorted for the minimal radial deviation from the target radius.
        /// Formulas with radial deviation greater than minRadius + eps are not returned.
        /// Be careful: Some of the returned elements might be disposed and should be accessed only inside the using statement.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="thickness"></param>
        /// <param name="inclusiveAngle"></param>
        /// <param name="targetRadius"></param>
        /// <param name="linearEps"></param>
        /// <param name="unitSystem"></param>
        /// <param name="minRadiusDeviation"></param>
        /// <returns>ICollection&lt;IFormulary&gt; bestProductionRadiusFormulas</returns>
        ICollection<IFormulary> GetBestProductionRadiusFormulas(string materialName, double thickness, double inclusiveAngle, double targetRadius, double? linearEps, UnitSystemFlags unitSystem, out double minRadiusDeviation);

        /// <summary>
        /// Returns the ZShortening for given material and machine and thickness
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="machineName"></param>
        /// <param name="thickness"></param>
        /// <param name="allowedThicknessDeviation"></param>
        /// <param name="coating"></param>
        /// <param name="foilType"></param>
        /// <param name="isScratchFree"></param>
        /// <param name="offset"></param>
        /// <param name="unitSystem"></param>
        /// <param name="zShortening"></param>
        /// <param name="usedSheetName"></param>
        /// <returns></returns>
        bool TryGetZShortening(string materialName, string machineName, double thickness, double allowedThicknessDeviation, Coating? coating, FoilType? foilType, bool? isScratchFree, double offset, UnitSystemFlags unitSystem, out double zShortening, out string usedSheetName);

        /// <summary>
        /// Returns the corresponding name for the bitmask
        /// </summary>
        /// <param name="coatingValue"></param>
        /// <returns></returns>
        string GetNameForBitmaskValue(Coating coatingValue);

        /// <summary>
        /// Returns the corresponding name for the bitmask
        /// </summary>
        /// <param name="foilTypeValue"></param>
        /// <returns></returns>
        string GetNameForBitmaskValue(FoilType foilTypeValue);
    }
}
