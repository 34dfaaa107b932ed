/*
 * Checks the sheet-metal query interface on a throwaway database. Each test hangs sheets,
 * formularies or machine bendings on one shared material through the repository and adds that
 * material last. It then reads the results back through ISheetMetalInterface, resolved from the
 * same container. The cases cover thickness merging and filtering, formula lookup by machine or
 * tool group, choosing production-radius formulas, Z-shortening interpolation and opening an empty
 * database file.
 */
using System;
using System.IO;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Unity;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel.Tests
{
    [Collection("ServiceLocator")]
    public sealed class SheetMetalInterfaceTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();
        private readonly IRepository repository;
        private readonly ISheetMetalInterface data;
        private readonly IMaterial material;

        public SheetMetalInterfaceTests()
        {
            repository = database.Container.Resolve<IRepository>(DataContextNames.SheetMetalInterface);
            data = database.Container.Resolve<ISheetMetalInterface>();
            // Shared by every sheet and formulary a test makes; each test adds it to the
            // repository only after everything has been attached to it.
            material = repository.CreateMaterial("S235");
        }

        public void Dispose()
        {
            database.Dispose();
        }

        /// <summary>
        /// Gives the sheet the shared material and an allowed unit system, metric unless stated;
        /// the sheet itself is never added on its own.
        /// </summary>
        private ISheet AddSheet(string name, double thickness, UnitSystemFlags unitSystem = UnitSystemFlags.Metric)
        {
            var sheet = repository.CreateSheet(name, thickness);
            sheet.Material = material;
            sheet.AllowedUnitSystem = unitSystem;
            return sheet;
        }

        [Fact]
        public void Thicknesses_AreSortedMergedWithinEpsAndFiltered()
        {
            // With eps 0.001, b (2.0005) and a (2.0) lie 0.0005 apart and merge into 2.0; without
            // eps both stay. The imperial sheet shows up only under Imperial or All, and the
            // coated one only under filters that match its coating and scratch-free flag.
            AddSheet("b", 2.0005);
            AddSheet("a", 2.0);
            AddSheet("c", 1.0);
            AddSheet("inch", 3.0, UnitSystemFlags.Imperial);
            var coated = AddSheet("coated", 1.5);
            repository.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating).TrySetValue(Coating.Galvanized, coated);
            repository.GetAttributeDefinition(MelradexAttributeDefinitionType.ScratchFree).TrySetValue(true, coated);
            repository.Add(material);

            Assert.Equal(new[] { 1.0, 1.5, 2.0 }, data.GetThicknessList("S235", 0.001, null, null, null, UnitSystemFlags.Metric));
            Assert.Equal(new[] { 1.0, 1.5, 2.0, 2.0005 }, data.GetThicknessList("S235", null, null, null, null, UnitSystemFlags.Metric));
            Assert.Equal(new[] { 1.5 }, data.GetThicknessList("S235", null, Coating.Galvanized, FoilType.None, true, UnitSystemFlags.All));
            // Sheets with no coating or scratch-free value match Coating.None and false, and a
            // null material name does not filter by material.
            Assert.Equal(new[] { 1.0, 2.0, 2.0005, 3.0 }, data.GetThicknessList("S235", null, Coating.None, null, false, UnitSystemFlags.All));
            Assert.Equal(new[] { 3.0 }, data.GetThicknessList(null, null, null, null, null, UnitSystemFlags.Imperial));
            // Sheets come back ordered by thickness, not by name: c 1.0, coated 1.5, a 2.0, b
            // 2.0005.
            Assert.Equal(new[] { "c", "coated", "a", "b" }, data.GetSheets("S235", null, null, null, null, null, UnitSystemFlags.Metric).Select(sheet => sheet.Name));
        }

        [Fact]
        public void FormulaQueries_FilterByAssignmentAndByTheFormulaSet()
        {
            // Four formularies are involved: Press with a K factor, Other with only a shortening,
            // one for piston group P1 with die group V16, and one on the material alone.
            var press = repository.CreateMachine("Press");
            repository.CreateMachineFormulary(material, press).KFactor = "0.4";
            repository.CreateMachineFormulary(material, repository.CreateMachine("Other")).Shortening = "2*s";
            var pistonGroup = repository.CreateToolPistonGroup("P1");
            repository.CreateToolPiston("P1-88").ToolPistonGroup = pistonGroup;
            repository.CreateToolGroupCombinationFormulary(material, pistonGroup, repository.CreateToolDieGroup("V16")).KFactor = "0.5";
            repository.CreateMaterialFormulary(material).KFactor = "0.6";
            repository.Add(material);

            Assert.Equal("0.4", data.GetKFormulas("S235", "Press", UnitSystemFlags.All).Single().KFactor);
            Assert.Empty(data.GetKFormulas("S235", "Other", UnitSystemFlags.All));
            Assert.Empty(data.GetKFormulas("AlMg3", "Press", UnitSystemFlags.All));
            Assert.Equal("2*s", data.GetShorteningFormulas("S235", "Other", UnitSystemFlags.All).Single().Shortening);
            // A null machine name does not match every machine: exactly one K formulary comes
            // back.
            Assert.Single(data.GetKFormulas("S235", null, UnitSystemFlags.All));
            Assert.Empty(data.GetShorteningFormulas(null, "Press", UnitSystemFlags.All));
            // With the flag false, the piston name P1-88 reaches the formulary of its group P1.
            // With the flag true, P1-88 finds nothing, while P1 with no die group finds one. That
            // formulary has no Z-shortening set.
            Assert.Equal("0.5", data.GetKFormulas("S235", "P1-88", "V16", false, UnitSystemFlags.All).Single().KFactor);
            Assert.Empty(data.GetKFormulas("S235", "P1-88", "V16", true, UnitSystemFlags.All));
            Assert.Single(data.GetKFormulas("S235", "P1", null, true, UnitSystemFlags.All));
            Assert.Empty(data.GetZShorteningFormulas("S235", "P1", "V16", true, UnitSystemFlags.All));
        }

        [Fact]
        public void BestProductionRadiusFormulas_KeepThoseWithinTheSmallestDeviationPlusEps()
        {
            // The result fits reading the call as thickness s = 1 and target radius 2.4. The
            // formulas 5, 2*s and s+1.5 then give 5, 2 and 2.5, which lie 2.6, 0.4 and 0.1 away.
            // With eps 0.35 the cut is 0.1 + 0.35 = 0.45, so s+1.5 and then 2*s are kept, and 1/0
            // is not among them.
            foreach (var formula in new[] { "5", "2*s", "s+1.5", "1/0" })
            {
                repository.CreateMaterialFormulary(material).ProductionRadius = formula;
            }

            repository.Add(material);

            double deviation;
            var best = data.GetBestProductionRadiusFormulas("S235", 1, 90, 2.4, 0.35, UnitSystemFlags.All, out deviation);

            Assert.Equal(new[] { "s+1.5", "2*s" }, best.Select(formulary => formulary.ProductionRadius));
            Assert.Equal(0.1, deviation, 10);
            Assert.Empty(data.GetBestProductionRadiusFormulas("AlMg3", 1, 90, 2.4, 0.35, UnitSystemFlags.All, out deviation));
            Assert.True(double.IsNaN(deviation));
        }

        /// <summary>
        /// Trace of the cases: 2.05 lies within 0.1 of both Press sheets, and offset 15 sits midway
        /// in the table, giving 1.0 + 0.5 × 2.0 = 2.0. 2.08 is nearer 2.1mm, yet 2mm, the only
        /// sheet with a table, answers, and offset 10 hits its first point exactly. Deviation 0.01
        /// reaches no sheet. Offset 25 lies past the last point and is not extrapolated. Other's
        /// sheet has no table.
        /// </summary>
        [Theory]
        [InlineData("Press", 2.05, 0.1, 15, true, 2.0, "2mm")]
        [InlineData("Press", 2.08, 0.1, 10, true, 1.0, "2mm")]
        [InlineData("Press", 2.05, 0.01, 15, false, double.NaN, null)]
        [InlineData("Press", 2.0, 0.1, 25, false, double.NaN, null)]
        [InlineData("Other", 2.0, 0.1, 15, false, double.NaN, null)]
        public void ZShortening_InterpolatesTheMachineTableOfTheSheetWithinTheDeviation(string machineName, double thickness, double deviation, double offset, bool found, double expected, string expectedSheet)
        {
            var press = repository.CreateMachine("Press");
            var bending = repository.CreateMachineBending(press, AddSheet("2mm", 2.0));
            repository.CreateMachineBendingZShortening(bending, 10, 1.0);
            repository.CreateMachineBendingZShortening(bending, 20, 3.0);
            repository.CreateMachineBending(press, AddSheet("2.1mm", 2.1));
            repository.CreateMachineBending(repository.CreateMachine("Other"), AddSheet("other", 2.0));
            repository.Add(material);
            double zShortening;
            string sheetName;

            Assert.Equal(found, data.TryGetZShortening("S235", machineName, thickness, deviation, null, null, null, offset, UnitSystemFlags.All, out zShortening, out sheetName));
            Assert.Equal(expected, zShortening, 10);
            Assert.Equal(expectedSheet, sheetName);
        }

        [Fact]
        public void EmptyDatabaseFile_IsReadAsAnEmptyDatabase()
        {
            // A zero-byte file is written where the database file belongs before reopening.
            // Reading it gives no materials but still the built-in coating attribute definition.
            Directory.CreateDirectory(database.Folder);
            File.WriteAllBytes(Path.Combine(database.Folder, "MelradexSheetMetalDatabase.sdf"), new byte[0]);

            var reopened = database.Reopen();

            Assert.Empty(reopened.GetMaterials());
            Assert.NotNull(reopened.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating));
        }
    }
}
