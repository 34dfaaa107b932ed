/*
 * Stands in for IRepository without any storage. Every Create method, GetAttributeDefinition and
 * both GetNameForBitmaskValue overloads throw NotSupportedException. Every collection getter
 * returns a new empty list, and GetOptions returns null. Add, Remove, SaveChanges and the recreate
 * methods do nothing, HasChanges reports false, LoadEntity hands back its argument, and
 * DoTransaction just runs the delegate. Dispose also throws NotSupportedException, so any code
 * that disposes this instance receives that exception.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps
{
    using System;
    using System.Collections.Generic;

    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

    public class Repository : IRepository, IDisposable
    {
        public Repository()
        {
        }

        /// <summary>
        /// Both properties only store and return what is assigned; no other member reads them.
        /// </summary>
        public bool AutoDetectChangesEnabled { get; set; }
        public UnitSystemFlags AllowedUnitSystem { get; set; }

        /// <summary>
        /// Throws for any arguments, including null, before looking at them; the same holds for
        /// every Create method below.
        /// </summary>
        public IAttributeDefinition CreateAttributeDefinition(string name, object defaultValue, Type reference)
        {
            throw new NotSupportedException();
        }

        public IDefaultToolPair CreateDefaultToolPair(IToolDie toolDie, IToolPiston toolPiston, ISheet sheet)
        {
            throw new NotSupportedException();
        }

        public IFormulary CreateFormulary()
        {
            throw new NotSupportedException();
        }

        public IFormulary CreateGeneralFormulary()
        {
            throw new NotSupportedException();
        }

        public IFormulary CreateMachineFormulary(IMaterial material, IMachine machine)
        {
            throw new NotSupportedException();
        }

        public IFormulary CreateMaterialFormulary(IMaterial material)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Like the other Create methods, this one throws no matter which material or groups are
        /// passed.
        /// </summary>
        public IFormulary CreateToolGroupCombinationFormulary(
            IMaterial material,
            IToolPistonGroup pistonGroup,
            IToolDieGroup dieGroup)
        {
            throw new NotSupportedException();
        }

        public IMachine CreateMachine(string name)
        {
            throw new NotSupportedException();
        }

        public IMachineBending CreateMachineBending(IMachine machine, ISheet sheet)
        {
            throw new NotSupportedException();
        }

        public IMachineBendingProductionRadius CreateMachineBendingProductionRadius(
            IMachineBending machineBending,
            double inclusiveAngle,
            double productionRadius)
        {
            throw new NotSupportedException();
        }

        public IMachineBendingShortening CreateMachineBendingShortening(
            IMachineBending machineBending,
            double inclusiveAngle,
            double modelRadius,
            double shortening)
        {
            throw new NotSupportedException();
        }

        public IMachineBendingZShortening CreateMachineBendingZShortening(
            IMachineBending machineBending,
            double offset,
            double zshortening)
        {
            throw new NotSupportedException();
        }

        public IMaterial CreateMaterial(string name)
        {
            throw new NotSupportedException();
        }

        public ISheet CreateSheet(string name, double thickness)
        {
            throw new NotSupportedException();
        }

        public IToolDie CreateToolDie(string name)
        {
            throw new NotSupportedException();
        }

        public IToolDieGroup CreateToolDieGroup(string name)
        {
            throw new NotSupportedException();
        }

        public IToolGroupBending CreateToolGroupBending(
            IToolDieGroup toolDieGroup,
            IToolPistonGroup toolPistonGroup,
            ISheet sheet)
        {
            throw new NotSupportedException();
        }

        public IToolGroupBendingMeasurements CreateToolGroupBendingMeasurements(
            IToolGroupBending toolgroupBending,
            double inclusiveAngle,
            double productionRadius,
            double shortening)
        {
            throw new NotSupportedException();
        }

        public IToolList CreateToolList(string name)
        {
            throw new NotSupportedException();
        }

        public IToolPiston CreateToolPiston(string name)
        {
            throw new NotSupportedException();
        }

        public IToolPistonGroup CreateToolPistonGroup(string name)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each call builds a fresh list, so a caller that adds to the returned collection changes
        /// nothing seen by later calls.
        /// </summary>
        public ICollection<IAttributeDefinition> GetAttributeDefinitions()
        {
            return new List<IAttributeDefinition>();
        }

        public ICollection<IDefaultToolPair> GetDefaultToolPairs()
        {
            return new List<IDefaultToolPair>();
        }

        public ICollection<IFormulary> GetFormularies()
        {
            return new List<IFormulary>();
        }

        public ICollection<IFormulary> GetMachineFormularies()
        {
            return new List<IFormulary>();
        }

        public ICollection<IFormulary> GetMaterialFormularies()
        {
            return new List<IFormulary>();
        }

        public ICollection<IFormulary> GetToolGroupCombinationFormularies()
        {
            return new List<IFormulary>();
        }

        public ICollection<IMachine> GetMachines()
        {
            return new List<IMachine>();
        }

        /// <summary>
        /// The name is ignored; the result is empty even for a name a real store would match.
        /// </summary>
        public ICollection<IMachine> GetMachines(string machineName)
        {
            return new List<IMachine>();
        }

        public ICollection<IMachineBending> GetMachineBendings()
        {
            return new List<IMachineBending>();
        }

        public ICollection<IMaterial> GetMaterials()
        {
            return new List<IMaterial>();
        }

        public ICollection<IMaterial> GetMaterials(string materialName)
        {
            return new List<IMaterial>();
        }

        /// <summary>
        /// Returns null rather than an empty object, so callers must check before using the
        /// options.
        /// </summary>
        public IOptions GetOptions()
        {
            return null;
        }

        public ICollection<ISheet> GetSheets()
        {
            return new List<ISheet>();
        }

        public ICollection<ISheet> GetSheets(string sheetName)
        {
            return new List<ISheet>();
        }

        /// <summary>
        /// All filter arguments, including thickness, tolerance and unit system, are ignored, and
        /// the result is always empty.
        /// </summary>
        public ICollection<ISheet> GetSheets(
            string materialName,
            double? thickness,
            double linearEps,
            Coating? coating,
            FoilType? foilType,
            bool? isScratchFree,
            UnitSystemFlags unitSystem)
        {
            return new List<ISheet>();
        }

        /// <summary>
        /// As with GetSheets, the filters play no part and the list is always empty.
        /// </summary>
        public ICollection<IToolGroupPair> GetToolGroupPairs(
            string materialName,
            double? thickness,
            double linearEps,
            Coating? coating,
            FoilType? foilType,
            bool? isScratchFree,
            UnitSystemFlags unitSystem)
        {
            return new List<IToolGroupPair>();
        }

        public ICollection<ITool> GetTools()
        {
            return new List<ITool>();
        }

        public ICollection<IToolDie> GetToolDies()
        {
            return new List<IToolDie>();
        }

        public ICollection<IToolDie> GetToolDies(string toolName)
        {
            return new List<IToolDie>();
        }

        public ICollection<IToolDieGroup> GetToolDieGroups()
        {
            return new List<IToolDieGroup>();
        }

        public ICollection<IToolDieGroup> GetToolDieGroups(string groupName)
        {
            return new List<IToolDieGroup>();
        }

        public ICollection<IToolPiston> GetToolPistons()
        {
            return new List<IToolPiston>();
        }

        public ICollection<IToolPiston> GetToolPistons(string toolName)
        {
            return new List<IToolPiston>();
        }

        public ICollection<IToolPistonGroup> GetToolPistonGroups()
        {
            return new List<IToolPistonGroup>();
        }

        public ICollection<IToolPistonGroup> GetToolPistonGroups(string groupName)
        {
            return new List<IToolPistonGroup>();
        }

        public ICollection<IToolGroupBending> GetToolGroupBendings()
        {
            return new List<IToolGroupBending>();
        }

        public ICollection<IToolList> GetToolLists()
        {
            return new List<IToolList>();
        }

        /// <summary>
        /// Throws for every attribute type value.
        /// </summary>
        public IAttributeDefinition GetAttributeDefinition(MelradexAttributeDefinitionType melradexType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws for every coating value, including zero.
        /// </summary>
        public string GetNameForBitmaskValue(Coating coatingValue)
        {
            throw new NotSupportedException();
        }

        public string GetNameForBitmaskValue(FoilType foilTypeValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing, so nothing added here shows up in any getter.
        /// </summary>
        public void Add<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
        }

        /// <summary>
        /// Always false, since this class records no changes.
        /// </summary>
        public bool HasChanges<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            return false;
        }

        /// <summary>
        /// Does nothing for any argument, including null.
        /// </summary>
        public void Remove<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
        }

        /// <summary>
        /// The Obsolete attribute is marked as an error, so any call site fails to compile; its
        /// message points to IRepository.Refresh().
        /// </summary>
        [Obsolete(
            "MelradexSheetMetalDataEditor: Obsolete: Bitte statt dieser Methode die Methode IRepository."
            + "Refresh() benutzen. ",
            true)]
        public void Revert<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
        }

        /// <summary>
        /// Marked obsolete as an error in the same way as Revert, so it cannot be called from
        /// compiled code.
        /// </summary>
        [Obsolete(
            "MelradexSheetMetalDataEditor: Obsolete: Bitte statt dieser Methode die Methode IRepository."
            + "Refresh() benutzen. ",
            true)]
        public void RevertAll()
        {
        }

        /// <summary>
        /// Empty; no in-memory state exists to rebuild.
        /// </summary>
        public void RecreateInMemory()
        {
        }

        /// <summary>
        /// Returns the same reference it receives, null included, without loading anything.
        /// </summary>
        public TEntity LoadEntity<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            return sheetMetalObject;
        }

        /// <summary>
        /// Does nothing; with no store, there is nothing to write.
        /// </summary>
        public void SaveChanges()
        {
        }

        public void RecreateRepository()
        {
        }

        /// <summary>
        /// With a null delegate the result is true; otherwise it is the delegate's own result, so
        /// () =&gt; false gives false. An exception thrown by the delegate passes to the caller.
        /// </summary>
        public bool DoTransaction(Func<bool> operation)
        {
            return operation == null || operation();
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }
    }
}
