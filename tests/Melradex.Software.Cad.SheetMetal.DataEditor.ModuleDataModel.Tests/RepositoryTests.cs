/*
 * Exercises the repository against a test database file. It covers service registration per
 * context name, saving and reopening a linked object graph, in-memory reload, transactions, change
 * tracking, removal, recreation, filtered queries, password options and formulary assignment. Most
 * tests change objects in database.Repository and then check database.Reopen(), which the tests
 * use to see what reached the file. The collection attribute keeps these tests from running in
 * parallel with BendingCalculationTests.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel.Tests
{
    [Collection("ServiceLocator")]
    public sealed class RepositoryTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();

        public void Dispose()
        {
            database.Dispose();
        }

        [Fact]
        public void Module_RegistersOneRepositoryPerContextName()
        {
            // Two lookups with the same context name must yield the same instance; the other two
            // names only need to resolve.
            var local = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
            Assert.Same(local, ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext));
            Assert.NotNull(ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.SheetMetalInterface));
            Assert.NotNull(ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.ValdanoContext));
            // Recreating the local repository writes the database file into the test folder.
            local.RecreateRepository();
            Assert.True(File.Exists(Path.Combine(database.Folder, "MelradexSheetMetalDatabase.sdf")));
        }

        [Fact]
        public void SavedGraph_ComesBackFromTheFileWithItsReferences()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            material.CadMaterialNames = new[] { "Steel" };
            var sheet = repository.CreateSheet("S235 2mm", 2.0);
            sheet.Material = material;
            // The coating is stored through its attribute definition rather than a sheet property,
            // and it is read back the same way.
            repository.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating).TrySetValue(Coating.Galvanized, sheet);
            var machine = repository.CreateMachine("Press");
            var dieGroup = repository.CreateToolDieGroup("V16");
            var pistonGroup = repository.CreateToolPistonGroup("P1");
            var die = repository.CreateToolDie("V16-88");
            die.ToolDieGroup = dieGroup;
            var piston = repository.CreateToolPiston("P1-88");
            piston.ToolPistonGroup = pistonGroup;
            machine.ToolList.ToolDies.Add(die);
            machine.ToolList.ToolPistons.Add(piston);
            var machineBending = repository.CreateMachineBending(machine, sheet);
            repository.CreateMachineBendingShortening(machineBending, 90, 2, 3.5);
            var toolGroupBending = repository.CreateToolGroupBending(dieGroup, pistonGroup, sheet);
            repository.CreateToolGroupBendingMeasurements(toolGroupBending, 90, 2.5, 3.6);
            repository.CreateDefaultToolPair(die, piston, sheet);
            var formulary = repository.CreateMachineFormulary(material, machine);
            formulary.Shortening = "2*s";
            // Only the material and the machine are added; everything else must reach the file
            // through references from them.
            repository.Add(material);
            repository.Add(machine);
            repository.SaveChanges();

            // Assert.Same on the reopened graph shows that an object reached both by a query and
            // by a reference is one object, not two copies.
            var reopened = database.Reopen();
            var storedSheet = reopened.GetSheets("S235 2mm").Single();
            var storedMachine = reopened.GetMachines("Press").Single();
            Assert.Equal("S235", storedSheet.Material.Name);
            Assert.Equal(new[] { "Steel" }, storedSheet.Material.CadMaterialNames);
            Assert.Equal(Coating.Galvanized, reopened.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating).GetValue(storedSheet));
            Assert.Same(storedMachine, storedSheet.MachineBendings.Single().Machine);
            Assert.Equal(3.5, storedSheet.MachineBendings.Single().MachineBendingShortenings.Single().Shortening);
            Assert.Equal("V16", storedSheet.ToolGroupBendings.Single().ToolDieGroup.Name);
            Assert.Equal(3.6, storedSheet.ToolGroupBendings.Single().ToolGroupBendingMeasurements.Single().Shortening);
            Assert.Same(reopened.GetToolDies("V16-88").Single(), storedMachine.ToolList.ToolDies.Single());
            Assert.Same(storedSheet.DefaultToolPairs.Single().ToolPiston, reopened.GetToolPistons("P1-88").Single());
            Assert.Equal("2*s", storedMachine.Formulas.Single().Shortening);
            Assert.Same(storedSheet.Material, reopened.GetMachineFormularies().Single().Material);
        }

        [Fact]
        public void RecreateInMemory_DropsUnsavedChangesAndKeepsTheObjects()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            repository.Add(material);
            repository.SaveChanges();
            // One saved value is changed and one unsaved object is added; the reload must undo
            // both while keeping the material object itself.
            material.Name = "Changed";
            repository.Add(repository.CreateMaterial("Unsaved"));

            repository.RecreateInMemory();

            Assert.Equal("S235", material.Name);
            Assert.Same(material, repository.GetMaterials().Single());
        }

        [Fact]
        public void DoTransaction_RestoresOnFalseAndKeepsOnTrue()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            repository.Add(material);

            // Returning false rolls back the rename and the added material; the first material,
            // added before the transaction, stays.
            Assert.False(repository.DoTransaction(() =>
            {
                material.Name = "Changed";
                repository.Add(repository.CreateMaterial("Other"));
                return false;
            }));
            Assert.Equal("S235", material.Name);
            Assert.Same(material, repository.GetMaterials().Single());

            // Returning true keeps the change and also persists it: the reopened database sees
            // Kept, although SaveChanges is never called here.
            Assert.True(repository.DoTransaction(() =>
            {
                material.Name = "Kept";
                return true;
            }));
            Assert.Equal("Kept", material.Name);
            Assert.Equal("Kept", database.Reopen().GetMaterials().Single().Name);
        }

        [Fact]
        public void HasChanges_SeesAddedChangedAndRemovedObjectsUntilSaved()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            repository.Add(material);
            // An added object counts as changed until it is saved; so does an edited property, or
            // a removal after the save.
            Assert.True(repository.HasChanges(material));
            repository.SaveChanges();
            Assert.False(repository.HasChanges(material));
            material.Density = 7.85;
            Assert.True(repository.HasChanges(material));
            repository.SaveChanges();
            repository.Remove(material);
            Assert.True(repository.HasChanges(material));
        }

        [Fact]
        public void LoadEntity_ReloadsOnlyThatObject()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            var machine = repository.CreateMachine("Press");
            repository.Add(material);
            repository.Add(machine);
            repository.SaveChanges();
            material.Name = "Changed";
            machine.Name = "Changed";

            // The same instance comes back with its saved values, while the machine's unsaved name
            // is left untouched.
            Assert.Same(material, repository.LoadEntity(material));

            Assert.Equal("S235", material.Name);
            Assert.Equal("Changed", machine.Name);
        }

        [Fact]
        public void Remove_TakesTheOwnedObjectsAlong()
        {
            var repository = database.Repository;
            var sheet = repository.CreateSheet("S235 2mm", 2);
            var bending = repository.CreateToolGroupBending(repository.CreateToolDieGroup("V16"), repository.CreateToolPistonGroup("P1"), sheet);
            repository.CreateToolGroupBendingMeasurements(bending, 90, 2, 3);
            repository.Add(sheet);

            // Removing the bending detaches it from the sheet, while the die group it refers to
            // remains in the repository.
            repository.Remove(bending);

            Assert.Empty(repository.GetToolGroupBendings());
            Assert.Empty(sheet.ToolGroupBendings);
            Assert.Single(repository.GetToolDieGroups());
        }

        [Fact]
        public void RecreateRepository_ClearsAllDataButKeepsOptionsAndAttributeDefinitions()
        {
            var repository = database.Repository;
            // A fresh database already holds the three attribute definitions that are checked
            // again after the recreation below.
            Assert.Equal(3, repository.GetAttributeDefinitions().Count);
            repository.Add(repository.CreateMaterial("S235"));
            repository.GetOptions().TryAssignPasswordOptions(true, "secret");
            repository.SaveChanges();

            // After recreating, the reopened file has no materials and the password is off, but
            // all three attribute definitions are present.
            repository.RecreateRepository();

            var reopened = database.Reopen();
            Assert.Empty(reopened.GetMaterials());
            Assert.False(reopened.GetOptions().UsingPassword);
            Assert.NotNull(reopened.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating));
            Assert.NotNull(reopened.GetAttributeDefinition(MelradexAttributeDefinitionType.FoilType));
            Assert.NotNull(reopened.GetAttributeDefinition(MelradexAttributeDefinitionType.ScratchFree));
        }

        [Fact]
        public void FilteredQueries_MatchThicknessAttributesAndUnitSystem()
        {
            var repository = database.Repository;
            var coating = repository.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating);
            var foil = repository.GetAttributeDefinition(MelradexAttributeDefinitionType.FoilType);
            var scratchFree = repository.GetAttributeDefinition(MelradexAttributeDefinitionType.ScratchFree);
            var material = repository.CreateMaterial("S235");
            var dieGroup = repository.CreateToolDieGroup("V16");
            var pistonGroup = repository.CreateToolPistonGroup("P1");
            // Creates a sheet of the shared material with one allowed unit system and adds it
            // unsaved; the queries below see it anyway.
            Func<string, double, UnitSystemFlags, ISheet> addSheet = (name, thickness, unitSystem) =>
            {
                var sheet = repository.CreateSheet(name, thickness);
                sheet.Material = material;
                sheet.AllowedUnitSystem = unitSystem;
                repository.Add(sheet);
                return sheet;
            };
            var plain = addSheet("plain", 2.0, UnitSystemFlags.Metric);
            // 2.0005 is 0.0005 from 2.0: inside tolerance 0.001 but outside 0.0001, which is what
            // separates the first two queries.
            var coated = addSheet("coated", 2.0005, UnitSystemFlags.Metric);
            Assert.True(coating.TrySetValue(Coating.Galvanized, coated));
            Assert.True(foil.TrySetValue(FoilType.OneSidedLaser, coated));
            Assert.True(scratchFree.TrySetValue(true, coated));
            // A string is refused for the coating, which takes a Coating value.
            Assert.False(coating.TrySetValue("galvanized", coated));
            var imperial = addSheet("imperial", 2.0, UnitSystemFlags.Imperial);
            repository.Add(repository.CreateToolGroupBending(dieGroup, pistonGroup, coated));

            // Results come in the order the sheets were added here; the imperial sheet is left out
            // by the Metric flag.
            Assert.Equal(new[] { plain, coated }, repository.GetSheets("S235", 2.0, 0.001, null, null, null, UnitSystemFlags.Metric));
            Assert.Equal(new[] { plain }, repository.GetSheets("S235", 2.0, 0.0001, null, null, null, UnitSystemFlags.Metric));
            // A null thickness skips the thickness filter, and the three attribute values select
            // only the coated sheet.
            Assert.Equal(new[] { coated }, repository.GetSheets("S235", null, 0, Coating.Galvanized, FoilType.OneSidedLaser, true, UnitSystemFlags.All));
            // Sheets whose attributes were never set match Coating.None and scratch-free false,
            // and a null material matches any material.
            Assert.Equal(new[] { plain, imperial }, repository.GetSheets(null, null, 0, Coating.None, null, false, UnitSystemFlags.All));
            Assert.Empty(repository.GetSheets("Other", null, 0, null, null, null, UnitSystemFlags.All));
            Assert.Equal(new[] { imperial }, repository.GetSheets("S235", 2.0, 0.001, null, null, null, UnitSystemFlags.Imperial));

            // Only the coated sheet has a tool group bending, so the galvanized filter finds its
            // pair and Coating.None finds none.
            var pair = repository.GetToolGroupPairs("S235", 2.0, 0.001, Coating.Galvanized, null, null, UnitSystemFlags.Metric).Single();
            Assert.Same(dieGroup, pair.ToolDieGroup);
            Assert.Same(pistonGroup, pair.ToolPistonGroup);
            Assert.Empty(repository.GetToolGroupPairs("S235", 2.0, 0.001, Coating.None, null, null, UnitSystemFlags.Metric));

            // The repository-wide unit system filters the parameterless query.
            repository.AllowedUnitSystem = UnitSystemFlags.Imperial;
            Assert.Equal(new[] { imperial }, repository.GetSheets());
        }

        [Fact]
        public void PasswordOptions_EnableChangeAndDisable()
        {
            var repository = database.Repository;
            var options = repository.GetOptions();
            Assert.Equal(string.Empty, options.Password);

            // A two-character password is refused and the option stays off; three characters are
            // accepted, as is a later change while enabled.
            Assert.False(options.TryAssignPasswordOptions(true, "ab"));
            Assert.False(options.UsingPassword);
            Assert.True(options.TryAssignPasswordOptions(true, "abc"));
            Assert.True(options.TryAssignPasswordOptions(true, "secret"));
            Assert.Equal("secret", options.Password);
            // An empty Error from IDataErrorInfo means the options hold no validation error.
            Assert.Equal(string.Empty, ((IDataErrorInfo)options).Error);

            // As the options page does it: a wrong old password rolls the change back.
            var oldPassword = "wrong";
            // The && skips TryAssignPasswordOptions when the old password differs, so the lambda
            // returns false and nothing changes.
            Assert.False(repository.DoTransaction(() => oldPassword == options.Password && options.TryAssignPasswordOptions(false, string.Empty)));
            Assert.True(options.UsingPassword);

            // Disabling ignores the given password and clears the stored one to empty.
            Assert.True(options.TryAssignPasswordOptions(false, "ignored"));
            Assert.False(options.UsingPassword);
            Assert.Equal(string.Empty, options.Password);
        }

        [Fact]
        public void FormularyAssignment_IsRefusedOnAUnitSystemMismatch()
        {
            var repository = database.Repository;
            var material = repository.CreateMaterial("S235");
            var sheet = repository.CreateSheet("S235 2mm", 2);
            sheet.Material = material;
            sheet.AllowedUnitSystem = UnitSystemFlags.Metric;
            var machine = repository.CreateMachine("Press");
            repository.CreateMachineBending(machine, sheet);
            var dieGroup = repository.CreateToolDieGroup("V16");
            repository.CreateToolGroupBending(dieGroup, repository.CreateToolPistonGroup("P1"), sheet);
            var materialWithoutSheets = repository.CreateMaterial("AlMg3");
            var formulary = repository.CreateFormulary();
            string errorMessage;

            // The material's only sheet allows Metric, so Imperial is refused, the message names
            // the material, and Assignment becomes Invalid.
            Assert.False(formulary.TryAssignToMaterial(material, UnitSystemFlags.Imperial, out errorMessage));
            Assert.Contains("S235", errorMessage);
            Assert.Equal(FormularyAssignment.Invalid, formulary.Assignment);
            // This material has no sheets, so the refusal comes from the machine's bending on the
            // metric sheet, and the message names the machine.
            Assert.False(formulary.TryAssignToMachine(materialWithoutSheets, machine, UnitSystemFlags.Imperial, out errorMessage));
            Assert.Contains("Press", errorMessage);
            // The new piston group P2 has no bendings; the die group V16 carries the metric sheet,
            // so it is the one named.
            Assert.False(formulary.TryAssignToToolGroupCombination(materialWithoutSheets, repository.CreateToolPistonGroup("P2"), dieGroup, UnitSystemFlags.Imperial, out errorMessage));
            Assert.Contains("V16", errorMessage);

            // With Metric the assignment succeeds, the message is empty, and the formulary is
            // linked from both the machine and the material.
            Assert.True(formulary.TryAssignToMachine(material, machine, UnitSystemFlags.Metric, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
            Assert.Equal(FormularyAssignment.Machine, formulary.Assignment);
            Assert.Same(formulary, machine.Formulas.Single());
            Assert.Same(formulary, material.Formulas.Single());
        }

        [Fact]
        public void ByNameQueries_SeeAddedButUnsavedObjects()
        {
            var repository = database.Repository;
            var machine = repository.CreateMachine("Press");
            var die = repository.CreateToolDie("V16-88");
            machine.ToolList.ToolDies.Add(die);
            repository.Add(machine);

            // The machine is added but never saved, yet queries by name find it, the die reached
            // only through its tool list, and the tool list itself.
            Assert.Same(machine, repository.GetMachines("Press").Single());
            Assert.Same(die, repository.GetToolDies("V16-88").Single());
            Assert.Same(machine.ToolList, repository.GetToolLists().Single());
        }
    }
}
