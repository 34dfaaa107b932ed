/*
 * Answers the CAD side's queries by passing the filters on to the repository and post-processing
 * the results. Most queries replace a missing tolerance through Eps, filter further in memory, and
 * sort by thickness or with the shared NameOrder comparer before materializing to a list. Formula
 * queries share one path: Formulas keeps formularies with the requested formula text, an allowed
 * unit system and the material, then GetMachineFormulas or GetToolGroupFormulas narrows them by
 * machine or by both tool groups. TryGetZShortening walks sheets from the nearest thickness
 * outward and stops at the first table that yields a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Shared.Cad.Common.Comparer;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// Answers the CAD side's queries from one repository. A null name or filter matches all, a
    /// null linearEps is the double precision; names sort in natural order.
    /// </summary>
    public class SheetMetalInterface : ISheetMetalInterface
    {
        /// <summary>
        /// Comparer&lt;string&gt;.Create wraps the comparison delegate once; the static instance is
        /// shared by every sort here.
        /// </summary>
        private static readonly IComparer<string> NameOrder = Comparer<string>.Create(AlphaNumericComparer.Comparer);

        private readonly IRepository repository;

        public SheetMetalInterface(IRepository repository)
        {
            this.repository = repository;
        }

        public IAttributeDefinition GetAttributeDefinition(MelradexAttributeDefinitionType melradexType)
        {
            return repository.GetAttributeDefinition(melradexType);
        }

        public ICollection<IMaterial> GetMaterials(string materialName)
        {
            return repository.GetMaterials(materialName);
        }

        public IMaterial GetDefaultMaterial()
        {
            // Null when no material is flagged; if several are flagged, the first in repository
            // order wins.
            return repository.GetMaterials().FirstOrDefault(material => material.IsDefaultMaterial);
        }

        /// <summary>
        /// The thicknesses of the sheets GetSheets finds; thicknesses within linearEps of the last
        /// one kept count once.
        /// </summary>
        public IList<double> GetThicknessList(string materialName, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // Thickness is passed as null so every thickness qualifies; the same tolerance then
            // drives the merge of near-equal thicknesses.
            var sheets = repository.GetSheets(materialName, null, Eps(linearEps), coating, foilType, isScratchFree, unitSystem);
            return Interpolation.DistinctSorted(sheets.Select(sheet => sheet.Thickness), Eps(linearEps));
        }

        /// <summary>
        /// Sorted by thickness, then name.
        /// </summary>
        public ICollection<ISheet> GetSheets(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // Sorted materializes the result, so later repository changes do not show in the
            // returned collection.
            return Sorted(repository.GetSheets(materialName, thickness, Eps(linearEps), coating, foilType, isScratchFree, unitSystem));
        }

        public ICollection<ISheet> GetSheetsByImportedOldMelradexMaterialName(string importedOldMelradexMaterialName, double? thickness, double? linearEps, UnitSystemFlags unitSystem)
        {
            // The repository call filters only by thickness and unit system; the name test runs in
            // memory with string ==, so here a null name selects only sheets whose imported name
            // is also null.
            return Sorted(repository.GetSheets(null, thickness, Eps(linearEps), null, null, null, unitSystem)
                .Where(sheet => sheet.ImportedOldMelradexMaterialName == importedOldMelradexMaterialName));
        }

        public ICollection<ISheet> GetSheetsByCadMaterialName(string cadMaterialName, double? thickness, double? linearEps, UnitSystemFlags unitSystem)
        {
            // Sheets without a material are skipped before CadMaterialNames is read, so a sheet
            // with no material never matches.
            return Sorted(repository.GetSheets(null, thickness, Eps(linearEps), null, null, null, unitSystem)
                .Where(sheet => sheet.Material != null && sheet.Material.CadMaterialNames.Contains(cadMaterialName)));
        }

        public ICollection<IMachine> GetMachines(string machineName)
        {
            return repository.GetMachines(machineName);
        }

        /// <summary>
        /// The machines with a bending of a sheet GetSheets finds, sorted by name.
        /// </summary>
        public ICollection<IMachine> GetMachines(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // Machine bendings without a machine are dropped; Distinct uses default equality, so a
            // machine bent on several matching sheets is listed once.
            return repository.GetSheets(materialName, thickness, Eps(linearEps), coating, foilType, isScratchFree, unitSystem)
                .SelectMany(sheet => sheet.MachineBendings).Select(bending => bending.Machine)
                .Where(machine => machine != null).Distinct().OrderBy(machine => machine.Name, NameOrder).ToList();
        }

        public IMachine GetDefaultMachine()
        {
            // Null when no machine is flagged; the first flagged machine in repository order
            // otherwise.
            return repository.GetMachines().FirstOrDefault(machine => machine.IsDefaultMachine);
        }

        /// <summary>
        /// Sorted by die group name, then piston group name.
        /// </summary>
        public ICollection<IToolGroupPair> GetToolGroupPairs(string materialName, double? thickness, double? linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // Both group names are read while sorting, so a pair without a die or piston group
            // throws NullReferenceException here.
            return repository.GetToolGroupPairs(materialName, thickness, Eps(linearEps), coating, foilType, isScratchFree, unitSystem)
                .OrderBy(pair => pair.ToolDieGroup.Name, NameOrder).ThenBy(pair => pair.ToolPistonGroup.Name, NameOrder).ToList();
        }

        /// <summary>
        /// Groups of that name; unless searchGroupsOnly, also groups holding a piston of that name.
        /// </summary>
        public ICollection<IToolPistonGroup> GetToolPistonGroups(string toolName, bool searchGroupsOnly)
        {
            // The selector hands Sheet.Matches the pistons of each group for the search by member
            // name.
            return repository.GetToolPistonGroups().Where(group => Sheet.Matches(group, toolName, searchGroupsOnly, item => item.ToolPistons)).ToList();
        }

        /// <summary>
        /// Groups of that name; unless searchGroupsOnly, also groups holding a die of that name.
        /// </summary>
        public ICollection<IToolDieGroup> GetToolDieGroups(string toolName, bool searchGroupsOnly)
        {
            return repository.GetToolDieGroups().Where(group => Sheet.Matches(group, toolName, searchGroupsOnly, item => item.ToolDies)).ToList();
        }

        public ICollection<IToolDie> GetToolDies(string toolName)
        {
            return repository.GetToolDies(toolName);
        }

        public ICollection<IToolPiston> GetToolPistons(string toolName)
        {
            return repository.GetToolPistons(toolName);
        }

        #region Formulas

        /// <summary>
        /// Each of the four formula kinds has a machine overload and a tool-group overload; the
        /// selector only chooses which formula text must be non-blank in Formulas.
        /// </summary>
        public ICollection<IFormulary> GetKFormulas(string materialName, string machineName, UnitSystemFlags unitSystem)
        {
            return GetMachineFormulas(formulary => formulary.KFactor, materialName, machineName, unitSystem);
        }

        public ICollection<IFormulary> GetKFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem)
        {
            return GetToolGroupFormulas(formulary => formulary.KFactor, materialName, toolPistonGroupName, toolDieGroupName, searchGroupsOnly, unitSystem);
        }

        public ICollection<IFormulary> GetProductionRadiusFormulas(string materialName, string machineName, UnitSystemFlags unitSystem)
        {
            return GetMachineFormulas(formulary => formulary.ProductionRadius, materialName, machineName, unitSystem);
        }

        public ICollection<IFormulary> GetProductionRadiusFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem)
        {
            return GetToolGroupFormulas(formulary => formulary.ProductionRadius, materialName, toolPistonGroupName, toolDieGroupName, searchGroupsOnly, unitSystem);
        }

        public ICollection<IFormulary> GetShorteningFormulas(string materialName, string machineName, UnitSystemFlags unitSystem)
        {
            return GetMachineFormulas(formulary => formulary.Shortening, materialName, machineName, unitSystem);
        }

        public ICollection<IFormulary> GetShorteningFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem)
        {
            return GetToolGroupFormulas(formulary => formulary.Shortening, materialName, toolPistonGroupName, toolDieGroupName, searchGroupsOnly, unitSystem);
        }

        public ICollection<IFormulary> GetZShorteningFormulas(string materialName, string machineName, UnitSystemFlags unitSystem)
        {
            return GetMachineFormulas(formulary => formulary.ZShortening, materialName, machineName, unitSystem);
        }

        public ICollection<IFormulary> GetZShorteningFormulas(string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem)
        {
            return GetToolGroupFormulas(formulary => formulary.ZShortening, materialName, toolPistonGroupName, toolDieGroupName, searchGroupsOnly, unitSystem);
        }

        /// <summary>
        /// Evaluates the production radius formula of every formulary of the material, whatever it
        /// is assigned to; minRadiusDeviation is NaN when none evaluates.
        /// </summary>
        public ICollection<IFormulary> GetBestProductionRadiusFormulas(string materialName, double thickness, double inclusiveAngle, double targetRadius, double? linearEps, UnitSystemFlags unitSystem, out double minRadiusDeviation)
        {
            // Each formulary maps to the distance of its evaluated radius from targetRadius, e.g.
            // target 2 and evaluated 2.3 give 0.3; a failed evaluation gives NaN. ToDictionary
            // throws ArgumentException if the same formulary appears twice.
            var deviations = Formulas(repository.GetFormularies(), formulary => formulary.ProductionRadius, materialName, unitSystem).ToDictionary(formulary => formulary, formulary =>
            {
                double radius;
                return formulary.TryEvalulateProductionRadius(inclusiveAngle, thickness, out radius) ? Math.Abs(radius - targetRadius) : double.NaN;
            });
            // Whatever Best keeps is sorted by ascending deviation, so the closest formula comes
            // first.
            return Interpolation.Best(deviations.Keys, formulary => deviations[formulary], Eps(linearEps), out minRadiusDeviation)
                .OrderBy(formulary => deviations[formulary]).ToList();
        }

        #endregion

        /// <summary>
        /// Takes the sheet nearest to thickness whose table for the machine gives a value at the
        /// offset; false with NaN and no sheet name when none does.
        /// </summary>
        public bool TryGetZShortening(string materialName, string machineName, double thickness, double allowedThicknessDeviation, Coating? coating, FoilType? foilType, bool? isScratchFree, double offset, UnitSystemFlags unitSystem, out double zShortening, out string usedSheetName)
        {
            // allowedThicknessDeviation serves as the repository tolerance. Sorting by distance
            // means, for thickness 2 with sheets 1.9 and 2.05, the 2.05 sheet is tried first;
            // OrderBy is stable, so equal distances keep repository order.
            foreach (var sheet in repository.GetSheets(materialName, thickness, allowedThicknessDeviation, coating, foilType, isScratchFree, unitSystem).OrderBy(sheet => Math.Abs(sheet.Thickness - thickness)))
            {
                foreach (var bending in sheet.GetMachineZShorteningTables(machineName))
                {
                    // Each attempt assigns zShortening, and a failed one's value is never
                    // returned, because only the first success returns.
                    if (bending.TryGetZShortening(offset, out zShortening))
                    {
                        usedSheetName = sheet.Name;
                        return true;
                    }
                }
            }

            // Reached when no sheet qualifies or no table of any sheet gives a value; the out
            // parameters must still be assigned.
            zShortening = double.NaN;
            usedSheetName = null;
            return false;
        }

        public string GetNameForBitmaskValue(Coating coatingValue)
        {
            return repository.GetNameForBitmaskValue(coatingValue);
        }

        public string GetNameForBitmaskValue(FoilType foilTypeValue)
        {
            return repository.GetNameForBitmaskValue(foilTypeValue);
        }

        private static double Eps(double? linearEps)
        {
            // Every query uses this fallback, so a null tolerance is the same as passing
            // PrecisionDoubleType.
            return linearEps ?? Precisions.PrecisionDoubleType;
        }

        private static ICollection<ISheet> Sorted(IEnumerable<ISheet> sheets)
        {
            // Thickness first; the name only orders sheets of equal thickness.
            return sheets.OrderBy(sheet => sheet.Thickness).ThenBy(sheet => sheet.Name, NameOrder).ToList();
        }

        private ICollection<IFormulary> GetMachineFormulas(Func<IFormulary, string> formula, string materialName, string machineName, UnitSystemFlags unitSystem)
        {
            // Passes true and no member selector, so machineName is tested against the machine
            // itself only.
            return Formulas(repository.GetMachineFormularies(), formula, materialName, unitSystem)
                .Where(formulary => Sheet.Matches(formulary.Machine, machineName, true, null)).ToList();
        }

        private ICollection<IFormulary> GetToolGroupFormulas(Func<IFormulary, string> formula, string materialName, string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly, UnitSystemFlags unitSystem)
        {
            // Both the piston group and the die group must match, and searchGroupsOnly applies to
            // both searches.
            return Formulas(repository.GetToolGroupCombinationFormularies(), formula, materialName, unitSystem)
                .Where(formulary => Sheet.Matches(formulary.ToolPistonGroup, toolPistonGroupName, searchGroupsOnly, group => group.ToolPistons)
                    && Sheet.Matches(formulary.ToolDieGroup, toolDieGroupName, searchGroupsOnly, group => group.ToolDies)).ToList();
        }

        /// <summary>
        /// The formularies of the material, allowed in the unit system, whose formula is set.
        /// </summary>
        private static IEnumerable<IFormulary> Formulas(IEnumerable<IFormulary> formularies, Func<IFormulary, string> formula, string materialName, UnitSystemFlags unitSystem)
        {
            // Unit systems are flags: a formulary allowing A and B is kept for a request of A
            // alone, one allowing only B is not, and a request with no flags set matches no
            // formulary.
            return formularies.Where(formulary => !string.IsNullOrWhiteSpace(formula(formulary))
                && (formulary.AllowedUnitSystem & unitSystem) != 0
                && Sheet.Matches(formulary.Material, materialName, true, null));
        }
    }
}
