/*
 * Data access for the sheet metal data. Create methods build entities of each kind, Get methods
 * query them, and Add, Remove, LoadEntity and SaveChanges manage their lifetime in the store.
 * Several queries take a UnitSystemFlags argument, and DoTransaction wraps an operation. The
 * repository is IDisposable, so whoever creates it must dispose it.
 */
using System;
using System.Collections.Generic;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
  public interface IRepository : IDisposable
  {
    /// <summary>
    /// Turns automatic change detection of the repository on or off.
    /// </summary>
    bool AutoDetectChangesEnabled { get; set; }

    UnitSystemFlags AllowedUnitSystem { get; set; }

    IAttributeDefinition CreateAttributeDefinition(
      string name
      , object defaultValue
      , Type reference);
    IDefaultToolPair CreateDefaultToolPair(
      IToolDie toolDie
      , IToolPiston toolPiston
      , ISheet sheet);
    IFormulary CreateFormulary();
    /// <summary>
    /// The four specific creators match the FormularyAssignment values General, Machine,
    /// ToolGroupPair and Material.
    /// </summary>
    IFormulary CreateGeneralFormulary();
    IFormulary CreateMachineFormulary(
      IMaterial material
      , IMachine machine);
    IFormulary CreateMaterialFormulary(
      IMaterial material);
    IFormulary CreateToolGroupCombinationFormulary(
      IMaterial material
      , IToolPistonGroup pistonGroup
      , IToolDieGroup dieGroup);
    IMachine CreateMachine(string name);
    IMachineBending CreateMachineBending(
      IMachine machine
      , ISheet sheet);
    IMachineBendingProductionRadius CreateMachineBendingProductionRadius(IMachineBending machineBending
      , double inclusiveAngle
      , double productionRadius);
    IMachineBendingShortening CreateMachineBendingShortening(IMachineBending machineBending
      , double inclusiveAngle
      , double modelRadius
      , double shortening);
    IMachineBendingZShortening CreateMachineBendingZShortening(IMachineBending machineBending
      , double offset
      , double zshortening);
    IMaterial CreateMaterial(string name);
    ISheet CreateSheet(
      string name
      , double thickness);
    IToolDie CreateToolDie(string name);
    IToolDieGroup CreateToolDieGroup(string name);

    IToolGroupBending CreateToolGroupBending(IToolDieGroup toolDieGroup
      , IToolPistonGroup toolPistonGroup
      , ISheet sheet);
    IToolGroupBendingMeasurements CreateToolGroupBendingMeasurements(IToolGroupBending toolgroupBending
      , double inclusiveAngle
      , double productionRadius
      , double shortening);
    IToolList CreateToolList(
      string name);
    IToolPiston CreateToolPiston(string name);
    IToolPistonGroup CreateToolPistonGroup(string name);
    ICollection<IAttributeDefinition> GetAttributeDefinitions();
    ICollection<IDefaultToolPair> GetDefaultToolPairs();
    ICollection<IFormulary> GetFormularies();
    ICollection<IFormulary> GetMachineFormularies();
    ICollection<IFormulary> GetMaterialFormularies();
    ICollection<IFormulary> GetToolGroupCombinationFormularies();
    ICollection<IMachine> GetMachines();
    ICollection<IMachine> GetMachines(string machineName);
    ICollection<IMachineBending> GetMachineBendings();
    ICollection<IMaterial> GetMaterials();
    ICollection<IMaterial> GetMaterials(string materialName);
    IOptions GetOptions();
    ICollection<ISheet> GetSheets();
    ICollection<ISheet> GetSheets(string sheetName);
    /// <summary>
    /// The criteria are nullable, and linearEps goes with thickness as its length tolerance;
    /// GetToolGroupPairs takes the same criteria.
    /// </summary>
    ICollection<ISheet> GetSheets(string materialName, double? thickness, double linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);
    ICollection<IToolGroupPair> GetToolGroupPairs(string materialName, double? thickness, double linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem);
    ICollection<ITool> GetTools();
    ICollection<IToolDie> GetToolDies();
    ICollection<IToolDie> GetToolDies(string toolName);
    ICollection<IToolDieGroup> GetToolDieGroups();
    ICollection<IToolDieGroup> GetToolDieGroups(string groupName);
    ICollection<IToolPiston> GetToolPistons();
    ICollection<IToolPiston> GetToolPistons(string toolName);
    ICollection<IToolPistonGroup> GetToolPistonGroups();
    ICollection<IToolPistonGroup> GetToolPistonGroups(string groupName);
    ICollection<IToolGroupBending> GetToolGroupBendings();
    ICollection<IToolList> GetToolLists();
    /// <summary>
    /// Returns the built-in definition for Coating, FoilType or ScratchFree.
    /// </summary>
    IAttributeDefinition GetAttributeDefinition(MelradexAttributeDefinitionType melradexType);
    /// <summary>
    /// Two overloads turn a Coating or FoilType value into its name.
    /// </summary>
    string GetNameForBitmaskValue(Coating coatingValue);
    string GetNameForBitmaskValue(FoilType foilTypeValue);
    /// <summary>
    /// Add, HasChanges, Remove and LoadEntity are generic over any class that implements
    /// ISheetMetalData.
    /// </summary>
    void Add<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData;
    bool HasChanges<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData;
    void Remove<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData;
    void RecreateInMemory();
    TEntity LoadEntity<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData;
    /// <summary>
    /// Commits the pending additions, removals and edits to the store.
    /// </summary>
    void SaveChanges();
    void RecreateRepository();
    /// <summary>
    /// operation returns a bool, which lets it report success or failure to DoTransaction.
    /// </summary>
    bool DoTransaction(Func<bool> operation);
  }
}
