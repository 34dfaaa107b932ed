/*
 * Runs the text-file material import end to end inside an ImporterHost. A file of Material and
 * Sheet lines is imported into the host's local repository. The outcome is checked both in the
 * import report and in a freshly reopened repository. xUnit makes a new instance per test, so each
 * test has its own host and folder, which Dispose deletes. The cases cover the connection dialog,
 * an import that merges with existing data, malformed lines and cancellation; the last two must
 * leave nothing behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.Tests
{
    public sealed class MelradexMaterialImportTests : IDisposable
    {
        /// <summary>
        /// The name the module registers the import under; Resolve needs exactly this string.
        /// </summary>
        private const string ImportName = "Import from MELRADEX Material Text File";
        private static readonly string MaterialsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "MelradexMaterial", "Materials.txt");
        private readonly ImporterHost host = new ImporterHost();

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void Modules_RegisterTheImportsUnderTheNamesTheShellResolves()
        {
            Assert.IsType<MelradexMaterialImport.MelradexMaterialImport>(host.Resolve(ImportName));
            Assert.IsType<TruTopsBendImport>(host.Resolve("Import from TruTops Bend Database"));
        }

        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void ConnectionDialog_NeedsAnAnswerNamingAnExistingFile(bool answered, bool fileExists, bool expected)
        {
            // Three cases: an existing path is accepted, a path with .missing appended is refused,
            // and a null answer cancels. In every case the answer, even null, ends up as the
            // source connection string.
            host.TextAnswer = answered ? (fileExists ? MaterialsFile : MaterialsFile + ".missing") : null;
            var import = host.Resolve(ImportName);

            Assert.Equal(expected, import.ShowUserDefinedConnectionDlg());
            Assert.Equal(host.TextAnswer, import.SourceConnectionString);
        }

        [Fact]
        public void Import_KeepsMaterialsAndSheetsWithTheirOldNamesAndReusesAnExistingSheet()
        {
            var import = host.Resolve(ImportName);
            // A Steel material with density 8.0 and a 2 mm sheet are saved first, so the import
            // has to merge with them.
            var steel = import.TargetRepository.CreateMaterial("Steel");
            steel.Density = 8.0;
            var existing = import.TargetRepository.CreateSheet("Steel 2 mm", 2.0);
            existing.Material = steel;
            import.TargetRepository.Add(steel);
            import.TargetRepository.SaveChanges();
            import.SourceConnectionString = MaterialsFile;

            import.Import(new ProgressStatus());

            Assert.Equal(new[] { "Daten erfolgreich importiert." }, import.ImportReport);
            // The existing sheet object is kept rather than replaced by a new one with the same
            // name.
            Assert.Same(existing, import.TargetRepository.GetSheets("Steel 2 mm").Single());
            var stored = host.Reopen();
            // Steel keeps its density of 8.0, and the imported aluminium has none.
            Assert.Equal(new double?[] { 8.0, null }, stored.GetMaterials().Select(material => material.Density));
            // Thicknesses are rounded to 6 places: the 1/16 in sheet is 25.4 / 16 = 1.5875 mm. The
            // existing Steel 2 mm sheet also receives its old material name from the file.
            Assert.Equal(new[]
                {
                    "Alu 1/16 in|1.5875|Aluminium|ALMG3 1/16", "Alu 3 mm|3|Aluminium|ALMG3 3.0",
                    "Steel 1 mm|1|Steel|ST37 1.0", "Steel 2 mm|2|Steel|ST37 2.0"
                },
                stored.GetSheets().OrderBy(sheet => sheet.Name, StringComparer.Ordinal).Select(sheet =>
                    string.Join("|", sheet.Name, Math.Round(sheet.Thickness, 6), sheet.Material.Name, sheet.ImportedOldMelradexMaterialName)));
        }

        [Theory]
        [InlineData("Sheet;Steel 1 mm;1 mm;ST37 1.0", 1)]
        [InlineData("Material;Steel;heavy", 3)]
        [InlineData("Material;;7.85", 3)]
        [InlineData("Sheet;Steel 1 mm;1 kg;ST37 1.0", 3)]
        [InlineData("Sheet;Steel 1 mm;1 mm", 3)]
        [InlineData("Sheet;Steel 1 mm;1 mm;", 3)]
        [InlineData("Blech;Steel 1 mm;1 mm;ST37 1.0", 3)]
        public void Import_OfAMalformedLineReportsTheErrorAndKeepsNothing(string line, int lineNumber)
        {
            var content = lineNumber == 1 ? new[] { line } : new[] { "Material;Copper", "Sheet;Copper 1 mm;1 mm;CU 1.0", line };

            var import = Import(content, new ProgressStatus());

            // The report holds the general error line, then the 1-based line number and the
            // rejected text.
            Assert.Equal(new[] { "Es ist ein Fehler aufgetreten.", string.Format("Zeile {0} ist ungültig: '{1}'", lineNumber, line) }, import.ImportReport);
            Assert.Empty(import.TargetRepository.GetMaterials());
            // Neither the working repository nor the saved database keeps anything, not even the
            // valid Copper lines read before the error.
            Assert.Empty(host.Reopen().GetMaterials());
        }

        [Fact]
        public void Import_CancelledThroughTheProgressTokenKeepsNothing()
        {
            var cancellation = new CancellationTokenSource();
            var progress = new ProgressStatus { CancellationToken = cancellation.Token };
            // The handler runs on every property change and cancels once Current reaches 2.
            progress.PropertyChanged += (sender, e) => { if (progress.Current >= 2) cancellation.Cancel(); };

            var import = Import(File.ReadAllLines(MaterialsFile), progress);

            Assert.Equal(new[] { "Der Import wurde abgebrochen.", "Es wurden keine Daten importiert." }, import.ImportReport);
            Assert.Empty(import.TargetRepository.GetMaterials());
            Assert.Empty(host.Reopen().GetMaterials());
        }

        private IImport Import(string[] content, IProgressStatus progress)
        {
            var import = host.Resolve(ImportName);
            import.SourceConnectionString = Path.Combine(host.Folder, "Import.txt");
            // File.WriteAllLines needs the folder, which the host does not create by itself.
            Directory.CreateDirectory(host.Folder);
            File.WriteAllLines(import.SourceConnectionString, content);
            import.Import(progress);
            return import;
        }
    }
}
