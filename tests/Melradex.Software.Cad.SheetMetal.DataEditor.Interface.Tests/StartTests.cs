/*
 * Each test gets a fresh install tree under the temp folder. The constructor copies the test
 * output into bin and writes a config that names the Data folder, and a test may then save a
 * database there through Repository. Start runs the Bootstrapper in a separate application domain
 * based at bin, through the Host proxy. Only the pipe-joined answer string, or an exception, comes
 * back across the domain boundary, and Dispose deletes the tree.
 */
using System;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Interface.Tests
{
    /// <summary>
    /// Copies the built Interface into &lt;root&gt;/bin of a temporary install tree, whose
    /// Config/SheetMetal.cfg names &lt;root&gt;/Data, and starts it there in an application domain
    /// of its own, as a CAD add-in does.
    /// </summary>
    public sealed class StartTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form gives every test instance its own folder, so tests never share or
        /// delete each other's trees.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "InterfaceTests", Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            var bin = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
            // Only the top-level files of the output folder are copied, so the new domain loads
            // its assemblies from the copied bin.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }

            Directory.CreateDirectory(Path.Combine(root, "Config"));
            // The Data folder itself is not created here; the second test relies on no database
            // file existing under it.
            File.WriteAllText(Path.Combine(root, "Config", "SheetMetal.cfg"), "MELRADEX_DATAPATH: " + Path.Combine(root, "Data") + "\n");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Runs the Bootstrapper in the install tree and gives the interface's answers.
        /// </summary>
        public class Host : MarshalByRefObject
        {
            public string Start()
            {
                new Bootstrapper().Run();
                var data = ServiceLocator.Current.GetInstance<ISheetMetalInterface>();
                double deviation, zShortening;
                string sheet;
                // Single fails unless exactly one formula answers; its out deviation goes into the
                // result string.
                var best = data.GetBestProductionRadiusFormulas("S235", 2, 90, 2, null, UnitSystemFlags.All, out deviation).Single();
                // The bool result is ignored; offset 15 lies halfway between the saved points 10
                // to 1 and 20 to 3, so the expected z-shortening is 2.
                data.TryGetZShortening("S235", "Press", 2, 0.01, null, null, null, 15, UnitSystemFlags.All, out zShortening, out sheet);
                var pair = data.GetToolGroupPairs("S235", 2, null, null, null, null, UnitSystemFlags.All).Single();
                // The order of the joined fields matches the expected string in the first test:
                // material, thickness, machine, die/piston groups, radius formula, deviation,
                // z-shortening, sheet name.
                return string.Join("|", data.GetMaterials(null).Single().Name, data.GetThicknessList("S235", null, null, null, null, UnitSystemFlags.All).Single(),
                    data.GetMachines("S235", 2, null, null, null, null, UnitSystemFlags.All).Single().Name, pair.ToolDieGroup.Name + "/" + pair.ToolPistonGroup.Name,
                    best.ProductionRadius, deviation, zShortening, sheet);
            }
        }

        private string Start()
        {
            var domain = AppDomain.CreateDomain("install", null, new AppDomainSetup { ApplicationBase = Path.Combine(root, "bin") });
            try
            {
                // The cast works on a proxy because Host derives from MarshalByRefObject, so Start
                // executes inside the install domain.
                return ((Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName)).Start();
            }
            finally
            {
                // Unloading in finally also runs when Start throws, as it does in the
                // missing-database test.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void Start_AnswersFromTheDatabaseTheRepositorySaved()
        {
            var repository = new Repository(new DatabaseConnectionProvider(Path.Combine(root, "Data", "Material")));
            var material = repository.CreateMaterial("S235");
            var sheet = repository.CreateSheet("S235 2mm", 2);
            sheet.Material = material;
            var machine = repository.CreateMachine("Press");
            var bending = repository.CreateMachineBending(machine, sheet);
            repository.CreateMachineBendingZShortening(bending, 10, 1);
            repository.CreateMachineBendingZShortening(bending, 20, 3);
            repository.CreateToolGroupBending(repository.CreateToolDieGroup("V16"), repository.CreateToolPistonGroup("P1"), sheet);
            // At thickness 2 the formula s+0.5 gives 2.5, which is 0.5 from the requested radius
            // of 2, the deviation expected below.
            repository.CreateMachineFormulary(material, machine).ProductionRadius = "s+0.5";
            // Only the material and the machine are added; the test expects the sheet, bendings
            // and groups to be saved through their links to them.
            repository.Add(material);
            repository.Add(machine);
            repository.SaveChanges();

            Assert.Equal("S235|2|Press|V16/P1|s+0.5|0.5|2|S235 2mm", Start());
        }

        [Fact]
        public void Start_WithoutDatabaseFile_ThrowsTheDatabaseNotFoundMessage()
        {
            var file = Path.Combine(root, "Data", "Material", "MelradexSheetMetalDatabase.sdf");

            // No database is saved in this test, so the exception is raised in the install domain
            // and rethrown here.
            var error = Assert.Throws<FileNotFoundException>(() => Start());

            Assert.Equal(string.Format("Die Technologiedatenbank '{0}' konnte nicht gefunden werden.", file), error.Message);
            Assert.Equal(file, error.FileName);
        }
    }
}
