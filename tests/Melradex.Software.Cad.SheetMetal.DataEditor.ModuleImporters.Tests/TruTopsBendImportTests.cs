/*
 * Runs the SQL-server bend-database import against a TdsServer serving a folder of tables, each
 * test in its own ImporterHost. The import writes the source server, database, version, unit
 * system and product entry into the report header. It then reads materials, sheets, tools,
 * machines, default tool pairs and bending measurements into the local repository. The tests read
 * these back through a reopened repository. The cases cover a full import, limiting tool lists
 * through the selection dialog, refusal of an unsuitable database and cancellation; the last two
 * must leave nothing saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using SqlServer.StandIn;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.Tests
{
    /// <summary>
    /// The TruTops Bend import against the TDS stand-in serving TestData/TruTops (an inch database).
    /// </summary>
    public class TruTopsBendImportTests
    {
        private const string ImportName = "Import from TruTops Bend Database";
        private static readonly string Tables = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "TruTops");

        /// <summary>
        /// Points the client at the local server's port and at the catalog the test tables provide.
        /// </summary>
        private static string ConnectionString(TdsServer server)
        {
            return string.Format("Data Source=127.0.0.1,{0};Initial Catalog=T600;User ID=TruDBUser;Password=p", server.Port);
        }

        /// <summary>
        /// Joins the texts sorted with the default comparer, so assertions do not depend on the
        /// order the repository returns items in.
        /// </summary>
        private static string Names<T>(IEnumerable<T> items, Func<T, string> text)
        {
            return string.Join(" ", items.Select(text).OrderBy(name => name));
        }

        [Fact]
        public void Import_KeepsMaterialsSheetsToolsMachinesPairsAndMeasurements()
        {
            using (var host = new ImporterHost())
            using (var server = new TdsServer(Tables))
            {
                var import = host.Resolve(ImportName);
                import.SourceConnectionString = ConnectionString(server);
                import.Import(new ProgressStatus());

                // The first five report lines describe the source; the refusal and cancel tests
                // skip them.
                Assert.Equal(new[] { string.Format("Import vom SQL-Server: '127.0.0.1,{0}'.", server.Port), "Datenbank: 'T600'", "Datenbankversion: '6.10'",
                    "Datenbankeinheitensystem: 'Imperial'", "Datenbankproduktkennung: 'TRUTOPS_BEND_6'", "Daten erfolgreich importiert." }, import.ImportReport);
                var repository = host.Reopen();
                Assert.Equal(7.85, repository.GetMaterials().Single(material => material.Name == "Steel").Density);
                Assert.Equal("S1 S2", Names(repository.GetSheets(), sheet => sheet.Name));
                // The source is an inch database: 1.016 mm equals 0.04 × 25.4 and 1.5875 mm equals
                // 1/16 in, so the 1e-9 tolerance checks converted thicknesses closely. S1 is
                // allowed for metric and S2 for imperial.
                Assert.Equal("S1", repository.GetSheets("Steel", 1.016, 1e-9, Coating.HotGalvanized, FoilType.OneSidedLaser, true, UnitSystemFlags.Metric).Single().Name);
                Assert.Equal("S2", repository.GetSheets("Steel", 1.5875, 1e-9, Coating.Oxidized, FoilType.OneSidedPoint, false, UnitSystemFlags.Imperial).Single().Name);
                Assert.Equal("D1:NormalBend D2:WingBend D3:SwingFolding Z2:ZBend", Names(repository.GetToolDies(), die => die.Name + ":" + die.ToolType));
                Assert.Equal("P1:NormalBend P2:ShaftBend Z1:ZBend", Names(repository.GetToolPistons(), piston => piston.Name + ":" + piston.ToolType));
                // All seven tools go to a single imported machine, which becomes the default.
                var machine = repository.GetMachines().Single();
                Assert.Equal("VALDANO Import", machine.Name);
                Assert.True(machine.IsDefaultMachine);
                Assert.Equal("D1 D2 D3 P1 P2 Z1 Z2", Names(machine.ToolList.ToolDies.Cast<ITool>().Concat(machine.ToolList.ToolPistons), tool => tool.Name));
                Assert.Equal("S1:D1+P1 S2:D1+P1", Names(repository.GetDefaultToolPairs(), pair => pair.Sheet.Name + ":" + pair.ToolDie.Name + "+" + pair.ToolPiston.Name));
                // Measurements are reached through the sheet's tool-group bending for groups OG1
                // and UG1; each is shown as inclusive angle/production radius/shortening.
                var measurements = repository.GetSheets("S1").Single().GetToolGroupBendings("OG1", "UG1", true).Single().ToolGroupBendingMeasurements;
                Assert.Equal("0/1/3 90/1.5/2.25", Names(measurements, m => m.InclusiveAngle + "/" + m.ProductionRadius + "/" + m.Shortening));
                Assert.DoesNotContain(measurements, m => m.HasErrors);
            }
        }

        [Fact]
        public void ToolListSelection_LimitsImportedToolsAndMachines()
        {
            using (var host = new ImporterHost())
            using (var server = new TdsServer(Tables))
            {
                // ConnectionAnswer lets the database selection succeed; ListAnswer records the
                // offered tool lists and keeps only L1.
                IEnumerable<string> offered = null;
                host.ConnectionAnswer = ConnectionString(server);
                // ToList keeps the offered names for the later assertion.
                host.ListAnswer = names => (offered = names.ToList()).Where(name => name == "L1");
                var import = host.Resolve(ImportName);

                Assert.True(import.ShowUserDefinedConnectionDlg());
                import.Import(new ProgressStatus());

                Assert.Equal("L1 L2", Names(offered, name => name));
                var repository = host.Reopen();
                // Only L1's tools, D1 and P1, are imported, and machine L1 becomes the default.
                Assert.Equal("D1 P1", Names(repository.GetTools(), tool => tool.Name));
                Assert.True(repository.GetMachines().Single(machine => machine.Name == "L1").IsDefaultMachine);
            }
        }

        [Theory]
        [InlineData("DB-METRIC #P:TRUTOPS_PUNCH_6", "Keine TruTops Bend Datenbank ausgewählt.")]
        [InlineData("DB-METRIC #P:TRUTOPS_BEND_6", "Invalid object name 'MAT_MATERIAL'.")]
        public void Refusal_EndsInTheErrorReportWithNothingImported(string unitsAndProduct, string message)
        {
            // The server serves an empty folder under the host's, which holds only the version
            // table written next.
            using (var host = new ImporterHost())
            using (var server = new TdsServer(Directory.CreateDirectory(Path.Combine(host.Folder, "tables")).FullName))
            {
                // The version table holds its column header, the structure version, then a
                // unit-system and product entry. A punch product entry is refused with its own
                // message. A bend product entry passes, and the import then fails on the absent
                // material table with the server's error.
                File.WriteAllText(Path.Combine(host.Folder, "tables", "DB_VERSION.tsv"), "VERSION_BEMERKUNG\nDatabaseStructure=V:6.10#\n" + unitsAndProduct);
                var import = host.Resolve(ImportName);
                import.SourceConnectionString = ConnectionString(server);
                import.Import(new ProgressStatus());

                // Mono's SqlException.Message repeats the error text on a second line.
                Assert.Equal(new[] { "Es ist ein Fehler aufgetreten.", message }, import.ImportReport.Skip(5).Select(line => line.Split('\n')[0]));
                // A failed import saves nothing.
                Assert.Empty(host.Reopen().GetMaterials());
            }
        }

        [Fact]
        public void Cancel_ReportsCancelAndKeepsNothing()
        {
            using (var host = new ImporterHost())
            using (var server = new TdsServer(Tables))
            using (var cancel = new CancellationTokenSource())
            {
                var import = host.Resolve(ImportName);
                import.SourceConnectionString = ConnectionString(server);
                var progress = new ProgressStatus { CancellationToken = cancel.Token };
                // cancelled while the sheets are read, after the materials were added
                progress.PropertyChanged += (sender, e) => { if (progress.Current > 3) cancel.Cancel(); };
                import.Import(progress);

                Assert.Equal(new[] { "Der Import wurde abgebrochen.", "Es wurden keine Daten importiert." }, import.ImportReport.Skip(5));
                // The materials were already added when the cancel came, yet they are gone from
                // the working repository too, and the saved database holds no sheets.
                Assert.Empty(import.TargetRepository.GetMaterials());
                Assert.Empty(host.Reopen().GetSheets());
            }
        }
    }
}
