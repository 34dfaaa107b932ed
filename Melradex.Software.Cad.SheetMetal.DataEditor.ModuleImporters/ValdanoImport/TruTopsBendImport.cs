/*
 * Copies bending data from an SQL Server database into TargetRepository: materials, sheets,
 * bending tools (pistons and dies) and their groups, tool lists as machines, preferred tool pairs
 * and bend-factor measurements. ShowUserDefinedConnectionDlg picks the connection string and an
 * optional tool-list filter, and Import then reads the tables over one connection in a fixed
 * order. The readers share dictionaries keyed by source ids or names. Each entry holds the
 * repository object and whether this run created it, so later steps link to earlier results
 * without querying again. Cancellation and the handled errors roll back through Undo, and every
 * outcome is written to ImportReport.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport
{
    /// <summary>
    /// All import state lives in instance fields. SourceConnectionString must be set, by
    /// ShowUserDefinedConnectionDlg or directly, before Import runs. TargetRepository must also be
    /// set, because Import uses it without a null check. The tool-list selection survives across
    /// Import calls because ClearImportedData does not reset it.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExtremelyCoupledCode", Justification = "This is the only point of communication between the TruTops database and the MelradexDataEditor-Database")]
    public class TruTopsBendImport : IImport
    {
        /// <summary>
        /// Compared ordinally, so only this exact, case-sensitive name is kept out of the selection
        /// dialog. A selection built from the offered names therefore cannot contain it.
        /// </summary>
        private const string AllToolsListName = "AllTools";

        /// <summary>
        /// Resolved once in the constructor and used for every report line.
        /// </summary>
        private readonly ILocalization localization;
        /// <summary>
        /// Parsed from the DATABASESTRUCTURE row as the part before the first dot, and reset to
        /// zero at the start of each Import.
        /// </summary>
        private int majorDBVersion = 0;
        /// <summary>
        /// The part after the first dot, for example 10 from "6.10". It is also reset to zero for
        /// each Import.
        /// </summary>
        private int minorDBVersion = 0;
        /// <summary>
        /// Set from the non-version DB_VERSION rows. If there is no such row it stays None, and
        /// ReadAllSheets then takes its non-imperial branch, so thicknesses are read as
        /// millimetres.
        /// </summary>
        private UnitSystemFlags databaseUnitSystem = UnitSystemFlags.None;                     
        /// <summary>
        /// Filled from a "#P:" marker in a DB_VERSION row and checked by Import against the
        /// expected prefix. ClearImportedData does not reset it.
        /// </summary>
        private string databaseProductId = String.Empty;

        /// <summary>
        /// Null means no filter, so every tool is importable. When set it is never empty, because
        /// ShowUserDefinedConnectionDlg stores null for an empty choice.
        /// </summary>
        private HashSet<string> selectedToolLists = null;

        /// <summary>
        /// The key is the source WS_ID. Item1 is the repository material, and Item2 is true only
        /// when this run created it. ReadAllSheets looks materials up here by RM_WS_ID.
        /// </summary>
        private Dictionary<string, Tuple<IMaterial, bool>> importedMaterials = new Dictionary<string,Tuple<IMaterial,bool>>();
        /// <summary>
        /// WS_IDs of materials rejected by the usage check. ReadAllSheets uses this set to move
        /// sheets of these materials into filteredSheets.
        /// </summary>
        private HashSet<string> filteredMaterials = new HashSet<string>();

        /// <summary>
        /// The key is the sheet name from RM_NAME, which is also the key used by the measurement
        /// reader and by the default pair step. Item2 marks sheets that this run created.
        /// </summary>
        private Dictionary<string, Tuple<ISheet, bool>> importedSheets = new Dictionary<string, Tuple<ISheet, bool>>();
        /// <summary>
        /// Names of sheets that were read but not imported, either because of a name conflict or
        /// because their material was filtered.
        /// </summary>
        private HashSet<string> filteredSheets = new HashSet<string>();
        /// <summary>
        /// Maps a sheet name to the pair (piston group id, die group id) taken from
        /// RM_PREF_OWGRUPPE and RM_PREF_UWGRUPPE. It is stored only for imported sheets whose row
        /// sets both ids.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> readSheetsPreferedToolPistonDieGroup = new Dictionary<string, Tuple<string, string>>();
        
        /// <summary>
        /// Filled lazily by GetOrCreateToolPistonGroup, not by ReadAllToolPistonGroups. Item2 marks
        /// groups that this run created.
        /// </summary>
        private Dictionary<string, Tuple<IToolPistonGroup, bool>> importedToolPistonGroups = new Dictionary<string, Tuple<IToolPistonGroup, bool>>();
        /// <summary>
        /// Maps a piston group id to the id of its preferred piston, read from WZG_OW_REFERENZ.
        /// CreateDefaultToolPairs resolves a sheet's preferred piston group through it.
        /// </summary>
        private Dictionary<string, string> readToolPistonGroupsPreferedToolPiston = new Dictionary<string, string>();

        /// <summary>
        /// Die counterpart of importedToolPistonGroups, filled by GetOrCreateToolDieGroup.
        /// </summary>
        private Dictionary<string, Tuple<IToolDieGroup, bool>> importedToolDieGroups = new Dictionary<string, Tuple<IToolDieGroup, bool>>();
        
        /// <summary>
        /// Maps a die group id to its preferred die id, read from WZG_MA_REFERENZ.
        /// </summary>
        private Dictionary<string, string> readToolDieGroupsPreferedToolDie = new Dictionary<string, string>();

        /// <summary>
        /// Maps a piston id, taken from the Typ column, to the repository piston. Item2 is true
        /// only for pistons created by this run, which CreateDefaultToolPairs requires.
        /// </summary>
        private Dictionary<string, Tuple<IToolPiston, bool>> importedToolPistons = new Dictionary<string, Tuple<IToolPiston, bool>>();
        /// <summary>
        /// Die counterpart of importedToolPistons, filled by AddToolDie from the three die tables
        /// and from the ZBend table.
        /// </summary>
        private Dictionary<string, Tuple<IToolDie, bool>> importedToolDies = new Dictionary<string, Tuple<IToolDie, bool>>();

        /// <summary>
        /// The key joins sheet name, piston group id and die group id with tabs. All measurements
        /// for one combination therefore collect on the one bending created in this run.
        /// </summary>
        private Dictionary<string, IToolGroupBending> importedToolGroupBendings = new Dictionary<string, IToolGroupBending>();

        /// <summary>
        /// Maps a tool list name to tool ids. With a selection it holds only the selected lists.
        /// CreateMachines turns each entry into a machine.
        /// </summary>
        private Dictionary<string, HashSet<string>> readToolLists = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// ImportReport exposes this same list. Import clears it first, so the report shows only
        /// the latest run.
        /// </summary>
        private readonly List<string> reportList = new List<string>();

        /// <summary>
        /// Resolves localization through the static service locator, which must already have an
        /// ILocalization registration.
        /// </summary>
        public TruTopsBendImport()
        {
            localization = ServiceLocator.Current.GetInstance<ILocalization>();
        }

        #region IImport members
        /// <summary>
        /// ShowUserDefinedConnectionDlg writes it whatever the dialog result. Import parses it for
        /// the report and then opens it, and TryGetToolLists opens it separately.
        /// </summary>
        public string SourceConnectionString { get; set; }

        /// <summary>
        /// Target of every create, add and remove call. Import switches its
        /// AutoDetectChangesEnabled off for the run and back on in its finally block.
        /// </summary>
        public IRepository TargetRepository { get; set; }
        
        /// <summary>
        /// Returns the live report list, so a caller holding it sees the list cleared and refilled
        /// by a later Import.
        /// </summary>
        public ICollection<string> ImportReport { get { return reportList; } }
        #endregion

        /// <summary>
        /// True only when the user selected at least one tool list. It decides tool filtering,
        /// whether CreateMachines builds one machine with all tools, and whether measurements may
        /// create groups.
        /// </summary>
        private bool HasSelectedToolLists { get { return selectedToolLists != null; } }

        #region public methods
        /// <summary>
        /// Asks the user for a database and then for tool lists. It returns true when a database
        /// was chosen and, if the database has selectable lists, the list dialog was confirmed.
        /// SourceConnectionString and selectedToolLists are filled for the next Import.
        /// </summary>
        public bool ShowUserDefinedConnectionDlg()
        {
            string selectedConnection = string.Empty;
            // Reset first, so a selection from an earlier call cannot filter an import from a
            // newly chosen database.
            selectedToolLists = null;
            var interactionRequestProvider = ServiceLocator.Current.GetInstance<IInteractionRequestProvider>();
            var localizationService = ServiceLocator.Current.GetInstance<ILocalization>();
            // The dialog receives a fixed SQL login and two predicates that narrow the servers and
            // databases it offers. Both predicates use string.Contains, which is case-sensitive.
            bool result = interactionRequestProvider.SqlDatabaseSelection(localizationService.GetLocalizedMelradexMessage(60571, "Auswahl TruTops Bend Datenbank"), "TruDBUser", "<password>", serverName =>
            {
                return serverName.Contains("VALDANO");
            }, databaseName =>
            {
                // Only database names containing "T600" with exactly this case pass.
                return databaseName.Contains("T600");
            }, out selectedConnection);
            // Assigned before the result is checked, so a cancelled dialog also replaces the
            // previous connection string.
            SourceConnectionString = selectedConnection;
            if (result)
            {
                // Receives the names from TryGetToolLists. It stays null when that query fails.
                ICollection<string> toolListNames = null;
                // A failed query or an empty list skips the selection dialog. The database choice
                // alone then decides the result, and all tools get imported.
                var hasToolLists = this.TryGetToolLists(out toolListNames) && toolListNames.Count > 0;
                if (hasToolLists)
                {
                    IEnumerable<string> selectedToolListNames;
                    bool toolListSelectionChanged = interactionRequestProvider.NameListSelection(localizationService.GetLocalizedMelradexMessage(60572, "Werkzeugliste auswählen"), localizationService.GetLocalizedMelradexMessage(60573, "Wählen Sie eine oder mehrere Werkzeuglisten für den Import aus,\noder keine um alle Werkzeuge zu importieren."),
                        localizationService.GetLocalizedMelradexMessage(60574, "Werkzeugliste"), true, toolListNames, out selectedToolListNames);
                    // Cancelling the list dialog makes the whole selection fail. Choosing no lists
                    // means no filter, so selectedToolLists stays null.
                    if (toolListSelectionChanged)
                    {
                        if (selectedToolListNames != null && selectedToolListNames.Any())
                        {
                            selectedToolLists = new HashSet<string>(selectedToolListNames);                                
                        }
                        else
                        {
                            selectedToolLists = null;
                        }
                    }
                    // This overrides the database result. Cancelling the list dialog therefore
                    // returns false, even though SourceConnectionString already holds the chosen
                    // database.
                    result = toolListSelectionChanged;
                }   
            }
            return result;
        }

        /// <summary>
        /// Runs one full import into TargetRepository. Cancellation, a wrong product id, missing
        /// attribute definitions and SQL errors end it normally and are reported through
        /// ImportReport. Any other exception type propagates after change detection is switched
        /// back on.
        /// </summary>
        public void Import(IProgressStatus progress)
        {
            // Starts with empty caches and an empty report, so no id mapped in an earlier run is
            // reused.
            ClearImportedData();

            // make the connection a bit more user friendly
            var connectionStringSplitArray = this.SourceConnectionString.Split(';');
            // For "Data Source=srv;Initial Catalog=db" the loop yields server "srv" and database
            // "db". All other keys are ignored.
            var server = "";
            var database = "";
            foreach (var keyValuePair in connectionStringSplitArray)
            {
                // The key is matched on an upper-cased copy, but the value is cut from the
                // original segment, so the reported names keep their case.
                var keyValuePairUpper = keyValuePair.ToUpper();
                if (keyValuePairUpper.StartsWith("DATA SOURCE"))
                {
                    // Without an '=' sign IndexOf gives -1, so Substring(0) keeps the whole
                    // segment as the name.
                    var startIndex = keyValuePair.IndexOf('=');
                    server = keyValuePair.Substring(startIndex + 1);
                }
                else if (keyValuePairUpper.StartsWith("INITIAL CATALOG"))
                {
                    var startIndex = keyValuePair.IndexOf('=');
                    database = keyValuePair.Substring(startIndex + 1);
                }
            }
            // A missing key leaves the name empty, and its report line is left out.
            if (!string.IsNullOrEmpty(server))
            {
                reportList.Add(localization.GetLocalizedMelradexMessage(60575, "Import vom SQL-Server: '{0}'.", server));
            }
            if (!string.IsNullOrEmpty(database))
            {
                reportList.Add(localization.GetLocalizedMelradexMessage(60576, "Datenbank: '{0}'", database));
            }
            // One connection serves every reader. Each reader is disposed before the next command
            // runs, which a SqlConnection without multiple active result sets requires.
            using (var sqlConnection = new SqlConnection(this.SourceConnectionString))
            {
                try
                {
                    // Opened inside the try, so a connection failure reaches the handlers below
                    // and Undo is called.
                    sqlConnection.Open();

                    // When no version can be read, the method ends with no success line, no Undo
                    // and no change to the progress values. The report then holds only the
                    // connection, version and unit lines written so far.
                    if (this.TryGetVersionUnitsAndProduct(sqlConnection))
                    {
                        // An empty product id is accepted. Only a non-empty id with a different
                        // prefix aborts the import, through the InvalidOperationException handler.
                        if (!string.IsNullOrEmpty(this.databaseProductId) && !this.databaseProductId.StartsWith("TRUTOPS_BEND_"))
                        {
                            var message = localization.GetLocalizedMelradexMessage(60814, "Keine TruTops Bend Datenbank ausgewählt.");
                            // Thrown inside the try, so the InvalidOperationException handler
                            // reports this message and calls Undo.
                            throw new InvalidOperationException(message);
                        }

                        // Runs twelve count queries on the same connection before any data is
                        // read.
                        var numberOfItems = this.GetNumberOfDatabaseItems(sqlConnection);

                        // The maximum is 20% above the row count, leaving headroom for the
                        // non-counted steps. It is set to the maximum on success.
                        progress.Maximum = 1.2 * numberOfItems;
                        // For 1000 counted rows the maximum is 1200. Every reader adds 1 per row
                        // of the same tables, so Current reaches about 1000 before saving and then
                        // jumps to 1200.
                        progress.Minimum = 0;
                        progress.Current = 0;

                        // Change detection is off during the bulk adds and is restored in finally,
                        // even on failure.
                        TargetRepository.AutoDetectChangesEnabled = false;

                        // Cancellation is checked only between steps, so a running step completes
                        // before the import stops.
                        progress.CancellationToken.ThrowIfCancellationRequested();
                        // Each step sets its message before it starts, so the display names the
                        // step that is running.
                        progress.Message = localization.GetLocalizedMelradexMessage(60577, "Import der Werkstoffe");
                        // The order matters. Sheets need materials, default pairs need sheets,
                        // groups and tools, CreateMachines needs tools, and tools need tool lists
                        // for filtering.
                        this.ReadAllMaterials(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60578, "Import der Bleche");
                        this.ReadAllSheets(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60579, "Import der Werkzeuggruppen");
                        // Both group readers only record preferred tools. The group objects are
                        // created later, on demand, when a tool or a measurement needs them.
                        this.ReadAllToolDieGroups(sqlConnection, progress);
                        this.ReadAllToolPistonGroups(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60580, "Import der Werkzeuglisten");
                        this.ReadAllToolLists(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60581, "Import der Werkzeuge");
                        this.ReadAllToolDies(sqlConnection, progress);
                        this.ReadAllToolPistons(sqlConnection, progress);
                        this.ReadAllZBendTools(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60582, "Erzeugen der Maschinen und Werkzeuglisten");
                        // Needs importedToolDies and importedToolPistons to be complete, because
                        // machine tool lists are filled only from those maps.
                        this.CreateMachines(progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60583, "Erzeugen der Vorzugswerkzeugpaare");
                        this.CreateDefaultToolPairs(progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60584, "Import der Verkürzungsdaten");
                        // Runs last among the readers. It matches rows against importedSheets and,
                        // with a selection, only finds groups that already exist in the cache or
                        // the repository.
                        this.ReadAllToolGroupBendingMeasurements(sqlConnection, progress);

                        progress.CancellationToken.ThrowIfCancellationRequested();
                        progress.Message = localization.GetLocalizedMelradexMessage(60561, "Die Daten werden gespeichert. Bitte warten...");
                        // The only save. The last cancellation check comes before it, so a cancel
                        // requested during saving is not seen here.
                        TargetRepository.SaveChanges();

                        reportList.Add(localization.GetLocalizedMelradexMessage(60585, "Daten erfolgreich importiert."));
                        // Sets progress to its maximum, whatever the readers actually counted.
                        progress.Current = progress.Maximum;
                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch(OperationCanceledException)
                {
                    reportList.Add(localization.GetLocalizedMelradexMessage(60565, "Der Import wurde abgebrochen."));
                    // On cancel or error, the in-memory repository is recreated so that none of
                    // the partial additions are kept. Other exception types are not caught here.
                    this.Undo();
                    // Written after Undo, so the report states that nothing was kept.
                    reportList.Add(localization.GetLocalizedMelradexMessage(60564, "Es wurden keine Daten importiert."));
                }
                catch (InvalidOperationException ioex)
                {
                    // Covers the product-id check, missing sheet attribute definitions, and any
                    // other InvalidOperationException from the readers or the repository.
                    reportList.Add(localization.GetLocalizedMelradexMessage(60586, "Es ist ein Fehler aufgetreten."));
                    if (!string.IsNullOrEmpty(ioex.Message))
                    {
                        reportList.Add(ioex.Message);                        
                    }                    
                    this.Undo();
                }
                catch (SqlException sqlex)
                {
                    // SQL errors from opening, counting or reading land here. The server's message
                    // follows the generic line.
                    reportList.Add(localization.GetLocalizedMelradexMessage(60586, "Es ist ein Fehler aufgetreten."));
                    if(!string.IsNullOrEmpty(sqlex.Message))
                    {
                        reportList.Add(sqlex.Message);                        
                    }                    
                    this.Undo();
                }
                finally
                {
                    // Runs on every exit path, including exceptions that no handler catches.
                    TargetRepository.AutoDetectChangesEnabled = true;
                }
            }
        }
        #endregion

        #region private read methods
        /// <summary>
        /// Rolls back by rebuilding the repository in memory. Each catch handler calls it, but a
        /// successful run and an uncaught exception do not.
        /// </summary>
        private void Undo()
        {
            TargetRepository.RecreateInMemory();
        }

        /// <summary>
        /// Resets the caches, the version fields, the unit system and the report before a run.
        /// selectedToolLists and databaseProductId are left as they are.
        /// </summary>
        private void ClearImportedData()
        {
            this.importedMaterials.Clear();
            this.filteredMaterials.Clear();
            this.importedSheets.Clear();
            this.filteredSheets.Clear();
            this.importedToolDieGroups.Clear();
            this.importedToolPistonGroups.Clear();
            this.importedToolDies.Clear();
            this.importedToolPistons.Clear();
            this.importedToolGroupBendings.Clear();
            this.readToolLists.Clear();
            this.readSheetsPreferedToolPistonDieGroup.Clear();
            this.readToolPistonGroupsPreferedToolPiston.Clear();
            this.readToolDieGroupsPreferedToolDie.Clear();

            this.majorDBVersion = 0;
            this.minorDBVersion = 0;
            this.databaseUnitSystem = UnitSystemFlags.None;

            this.reportList.Clear();           
        }

        /// <summary>
        /// Opens its own connection, separate from Import, and reads WZG_LISTE once. It returns
        /// false on SQL or invalid-operation errors and leaves toolListNames null; other exceptions
        /// propagate. The set removes repeats, because the table has one row per list entry, and it
        /// defines no order.
        /// </summary>
        private bool TryGetToolLists(out ICollection<string> toolListNames)
        {
            toolListNames = null;
            var sortedToolListNames = new HashSet<string>();
            try
            {
                using (var sqlConnection = new SqlConnection(this.SourceConnectionString))
                {
                    sqlConnection.Open();
                    using (var sqlCommand = new SqlCommand("select * from WZG_LISTE", sqlConnection))
                    {
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL name reads as DBNull, whose ToString gives an empty
                                // string, so an empty name can be offered.
                                var newToolListName = reader["Listenname"].ToString();
                                // The AllTools list is never offered for selection.
                                if(!string.Equals(newToolListName, AllToolsListName, StringComparison.Ordinal))
                                {
                                    sortedToolListNames.Add(newToolListName);
                                }
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // The failure is reported only as false, and ShowUserDefinedConnectionDlg then
                // skips the list dialog.
                return false;
            }
            catch (SqlException)
            {
                return false;
            }
            // Assigned only after the read succeeded and the connection was disposed.
            toolListNames = sortedToolListNames;
            return true;
        }

		/// <summary>
		/// Reads the DB_VERSION rows. A row containing DATABASESTRUCTURE gives the version. Every
		/// other row sets the unit system and possibly the product id, so the last such row wins.
		/// </summary>
		private bool TryGetVersionUnitsAndProduct(SqlConnection sqlConnection)
		{
            // Becomes true only when a DATABASESTRUCTURE row yields two numeric parts. Unit and
            // product rows do not affect it.
            bool readVersion = false;
            // read version
            using (var sqlCommand = new SqlCommand("select * from DB_VERSION", sqlConnection))
            {                
                using (var reader = sqlCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {                        
                        // A NULL remark becomes an empty string and falls into the unit branch,
                        // which sets metric.
                        string versionBemerkung = reader["VERSION_BEMERKUNG"].ToString();
                        // make upper case comparison
                        versionBemerkung = versionBemerkung.ToUpperInvariant();
                        // The text was upper-cased first, so the marker matches in any case. The
                        // "=V:" and "#P:" searches also run on this upper-cased copy.
                        if (versionBemerkung.Contains("DATABASESTRUCTURE"))
                        {
                            // The version sits between "=V:" and the next '#'. For example,
                            // "...=V:6.10#..." gives major 6 and minor 10. A missing '#' gives
                            // endIndex -1 and makes Substring throw.
                            int startIndex = versionBemerkung.IndexOf("=V:");
                            if (startIndex >= 0)
                            {
                                // Moves past the three characters of "=V:", so the version starts
                                // at the next character.
                                startIndex = startIndex + 3;
                                int endIndex = versionBemerkung.IndexOf('#', startIndex);
                                string versionStr = versionBemerkung.Substring(startIndex, endIndex - startIndex);
                                // A version such as "6.10.2" splits into three parts, and only the
                                // first two are used.
                                var splitVersion = versionStr.Split('.');
                                // Only true is returned when a version with at least two parts is
                                // parsed, and Import does nothing otherwise. int.Parse throws on
                                // non-numeric parts.
                                if (splitVersion != null && splitVersion.Count() >= 2)
                                {
                                    this.majorDBVersion = int.Parse(splitVersion[0]);

                                    this.minorDBVersion = int.Parse(splitVersion[1]);

                                    readVersion = true;
                                    // The reported version is the upper-cased text between the
                                    // markers, for example "6.10".
                                    reportList.Add(localization.GetLocalizedMelradexMessage(60587, "Datenbankversion: '{0}'", versionStr));
                                }
                            }
                        }
                        else
                        {    
                            // set unit-system. If not found, use metric
                            if(versionBemerkung.Contains("DB-METRIC") || versionBemerkung.Contains("DB_METRISCH"))
                            {
                                this.databaseUnitSystem = UnitSystemFlags.Metric;
                            }
                            else if(versionBemerkung.Contains("DB-INCH") || versionBemerkung.Contains("DB_INCH"))
                            {
                                this.databaseUnitSystem = UnitSystemFlags.Imperial;
                            }
                            else
                            {
                                // Rows without a recognised marker fall back to metric.
                                this.databaseUnitSystem = UnitSystemFlags.Metric;
                            }
                            // Each non-version row adds its own unit line, so several such rows
                            // give several lines. None cannot occur here, because one of the three
                            // branches above always ran.
                            var unitSystemDescription = (this.databaseUnitSystem == UnitSystemFlags.Metric)
                                    ? localization.GetLocalizedMelradexMessage(60588, "Metrisch")
                                    : localization.GetLocalizedMelradexMessage(60589, "Imperial");
                            reportList.Add(localization.GetLocalizedMelradexMessage(60590, "Datenbankeinheitensystem: '{0}'", unitSystemDescription));

                            // find product-key
                            int startIndex = versionBemerkung.IndexOf("#P:");
                            if (startIndex >= 0)
                            {
                                // Skips the three characters of "#P:".
                                startIndex = startIndex + 3;
                                // The product id is everything after "#P:", with trailing dots and
                                // whitespace removed, in upper case.
                                var remainingString = versionBemerkung.Substring(startIndex, versionBemerkung.Length - startIndex);
                                // Dots are trimmed before whitespace. So "BEND_1. " becomes
                                // "BEND_1.", while "BEND_1.." becomes "BEND_1".
                                remainingString = remainingString.TrimEnd('.');
                                remainingString = remainingString.TrimEnd();
                                // A later row with "#P:" overwrites an earlier id.
                                this.databaseProductId = remainingString;
                                reportList.Add(localization.GetLocalizedMelradexMessage(60815, "Datenbankproduktkennung: '{0}'", remainingString));
                            }                            
                        }
                    }    
                }  
            }
            return readVersion;
		}

        /// <summary>
        /// Sums the row counts of every table read later, which gives the progress total. Tool
        /// lists are counted per row, not per list.
        /// </summary>
        private int GetNumberOfDatabaseItems(SqlConnection sqlConnection)
        {
            var count = 0;
            // get materials
            using (var sqlCommand = new SqlCommand("select count(*) from MAT_MATERIAL", sqlConnection))
            {                
                // count(*) returns an int, so the unboxing cast matches the scalar. The twelve
                // counted tables are exactly the ones the readers iterate, and each of their rows
                // adds 1 to progress.
                count += (int)sqlCommand.ExecuteScalar();
            }
            // MATERIAL holds the sheet rows read by ReadAllSheets.
            using (var sqlCommand = new SqlCommand("select count(*) from MATERIAL", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool die groups
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_MA_GRUPPE", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool piston groups
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_OW_GRUPPE", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool die
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_MA", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }
            // WZG_MA_SCHWENK and WZG_SCHWENKBIEGER are read by ReadAllToolDies, so they are
            // counted with the dies.
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_MA_SCHWENK", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_SCHWENKBIEGER", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool piston
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_OW", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }
            // WZG_WELLE is read by ReadAllToolPistons.
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_WELLE", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // ZbendTool
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_ZBIEG", sqlConnection))
            {                
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool lists
            using (var sqlCommand = new SqlCommand("select count(*) from WZG_LISTE", sqlConnection))
            {
                // Counts every entry row, including rows of unselected lists, because
                // ReadAllToolLists advances progress for every row.
                count += (int)sqlCommand.ExecuteScalar();
            }

            // tool group bending
            using (var sqlCommand = new SqlCommand("select count(*) from API_SELECT_BEND_FACTORS_FOR_ALL_RAWMATERIALS", sqlConnection))
            {
                count += (int)sqlCommand.ExecuteScalar();
            }

            return count;
        }

        /// <summary>
        /// Maps each bendable source material, by WS_ID, to a repository material found or created
        /// by name. Other rows are recorded as filtered, so ReadAllSheets can tell filtered
        /// materials from unknown ones.
        /// </summary>
        private void ReadAllMaterials(SqlConnection connection, IProgressStatus progress)
        {
            // get materials
            using (var sqlCommand = new SqlCommand("select * from MAT_MATERIAL", connection))
            {
                // execute
                using (var reader = sqlCommand.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        // Advanced for every row, including filtered ones, to match the count.
                        progress.Current += 1;

                        // read all attributes of a material
                        // use the databank primary key as raw material's ID
                        var materialDbId = reader["WS_ID"].ToString();                        
                        var materialName = reader["WS_NAME"].ToString();
                        // Read as text, and parsed only for bendable materials.
                        var density = reader["WS_SPEZ_GEWICHT"].ToString();

                        var materialUsage = reader["WS_BEARB_ART"].ToString();
                        // Stays false unless the usage parses to a positive integer that shares a
                        // bit with the mask.
                        var materialBend = false;

                        {
                            int usageValue = 0;
                            // Non-numeric or non-positive usage values mark the material as not
                            // bendable. Such materials are recorded in filteredMaterials.
                            if(int.TryParse(materialUsage, out usageValue))
                            {
                                if (usageValue >0)
                                { 
                                    const int binaryBending = 0x0D;
                                    // For example, a usage of 4 gives 4 & 0x0D = 4 and is
                                    // bendable, while 2 gives 0 and is filtered.
                                    materialBend = ((usageValue & (binaryBending)) != 0);
                                }
                            }
                        }  
                        
                        if(materialBend)
                        {
                            double physicalDensity = -1;
                            // A failed parse leaves -1, which the positive check at creation
                            // rejects.
                            if (!PhysicalValue.TryParseStringToDouble(density, out physicalDensity))
                            {
                                physicalDensity = -1;
                            }
                    
                            // The lookup is by name, so a source material whose name already
                            // exists links to that repository material instead of creating a
                            // second one.
                            var materials = TargetRepository.GetMaterials(materialName);
                            // An existing material with the same name is reused, and its density
                            // is left unchanged. A new material gets a density only when the
                            // parsed value is positive.
                            if(materials.Any())
                            {
                                // With several matches, only the first is used.
                                var readMaterial = materials.First();
                                // Duplicate WS_IDs keep the first mapping.
                                if (!importedMaterials.ContainsKey(materialDbId))
                                {
                                    importedMaterials.Add(materialDbId, new Tuple<IMaterial,bool>(readMaterial, false));
                                }
                            }
                            else
                            {
                                var newMaterial = TargetRepository.CreateMaterial(materialName);
                                // A zero, negative or unparsed (-1) density leaves the new
                                // material's density unset.
                                if(physicalDensity > 0)
                                {
                                    newMaterial.Density = physicalDensity;
                                }                                                                        
                                // The new material is added only when its WS_ID is still unmapped.
                                // A repeated WS_ID keeps its first mapping.
                                if (!importedMaterials.ContainsKey(materialDbId))
                                {
                                    importedMaterials.Add(materialDbId, new Tuple<IMaterial, bool>(newMaterial, true));
                                    TargetRepository.Add(newMaterial);
                                }                                
                            }
                        }
                        else
                        {
                            // could be pressToSizeMaterial;
                            this.filteredMaterials.Add(materialDbId);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Imports the sheets from MATERIAL whose material was mapped, keyed by name. An existing
        /// sheet that matches material, thickness, coating, foil, scratch-free flag and unit system
        /// is reused if its name also matches. Otherwise a new sheet is created. Preferred group
        /// pairs of imported sheets are collected for CreateDefaultToolPairs.
        /// </summary>
        private void ReadAllSheets(SqlConnection connection, IProgressStatus progress)
        {
            // Looked up once per run. All three must exist before any row is read.
            var coatingDefinition = TargetRepository.GetAttributeDefinition(MelradexAttributeDefinitionType.Coating);
            var foilTypeDefinition = TargetRepository.GetAttributeDefinition(MelradexAttributeDefinitionType.FoilType);
            var scratchFreeDefinition = TargetRepository.GetAttributeDefinition(MelradexAttributeDefinitionType.ScratchFree);
            
            // Sheet attributes cannot be set without these definitions, so the import aborts with
            // an error.
            if(coatingDefinition == null || foilTypeDefinition == null || scratchFreeDefinition == null)
            {
                // Thrown before any row is read, so the handler in Import reports this text and
                // rolls back.
                throw new InvalidOperationException("Missing attribute definitions");
            }

            // filter sheets from MATERIAL
            using (var sqlCommandFilterSheets = new SqlCommand("select * from MATERIAL", connection))
            {
                // execute
                using (var reader = sqlCommandFilterSheets.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        // Advanced for every row, including rows skipped below.
                        progress.Current += 1;

                        // read all attributes of a sheet
                        var sheetName = reader["RM_NAME"].ToString();
                        var thicknessString = reader["RM_THICKNESS"].ToString();
                        var materialKey = reader["RM_WS_ID"].ToString();
                        var foilString = reader["RM_FOIL"].ToString();
                        var coatingString = reader["RM_COATING"].ToString();
                        var scratchFreeString = reader["RM_SCRATCHFREE"].ToString();
                        // NULL preferred groups read as empty strings, which the pair checks below
                        // treat as no preference.
                        var preferedOWGRUPPE = reader["RM_PREF_OWGRUPPE"].ToString();
                        var preferedUWGRUPPE = reader["RM_PREF_UWGRUPPE"].ToString();
                        // RM_ISITINCH decides the sheet's allowed unit system. This is separate
                        // from the database unit system, which is used for thickness.
                        var isInchString = reader["RM_ISITINCH"].ToString();

                        // convert thickness to double
                        double numericalThickness;
                        // Rows whose thickness cannot be parsed are skipped silently.
                        if(PhysicalValue.TryParseStringToDouble(thicknessString, out numericalThickness))
                        {
                            // determine thickness with given database unit system as center of given ULU
                            if(this.databaseUnitSystem == UnitSystemFlags.Imperial)
                            {
                                // change temporary to millimeter
                                numericalThickness *= PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("in"), PhysicalUnit.SystemLengthUnit);                                
                            }
                            else
                            {
                                // change unit to centimeter
                                numericalThickness *= PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("mm"), PhysicalUnit.SystemLengthUnit);
                            }

                            // Unknown codes map to defaults: no foil, no coating, not
                            // scratch-free, and all unit systems for the inch flag.
                            var parsedFoil = ConvertTruTopsFoiling(foilString);
                            var parsedCoating = ConvertTruTopsCoating(coatingString);
                            var parsedScratchFree = ConvertTruTopsScratchFree(scratchFreeString);
                            var isInchEnum = this.ConvertTruTopsIsInch(isInchString);

                            Tuple<IMaterial, bool> readMaterial = null;
                            // A row whose RM_WS_ID is neither mapped nor filtered is skipped
                            // without any record, so its name is in neither importedSheets nor
                            // filteredSheets.
                            if(importedMaterials.TryGetValue(materialKey, out readMaterial))
                            {
                                var material = readMaterial.Item1;
                                // Candidates must match the material name, the converted thickness
                                // (with Precisions.PrecisionDoubleType passed as precision),
                                // coating, foil, scratch-free flag and unit system.
                                var availableSheets = TargetRepository.GetSheets(material.Name, numericalThickness,
                                    Precisions.PrecisionDoubleType,
                                    parsedCoating, parsedFoil, parsedScratchFree, isInchEnum);
                                if (availableSheets.Any())
                                {
                                    // Only the first candidate is compared by name.
                                    var readSheet = availableSheets.First();
                                    // A matching sheet with a different name is treated as a
                                    // conflict and filtered. It is not imported or renamed.
                                    if (readSheet.Name == sheetName)
                                    {
                                        // A repeated sheet name keeps its first entry and its
                                        // first preferred groups.
                                        if (!importedSheets.ContainsKey(sheetName))
                                        {
                                            importedSheets.Add(sheetName, new Tuple<ISheet, bool>(readSheet, false));

                                            if(!string.IsNullOrEmpty(preferedOWGRUPPE) && 
                                                !string.IsNullOrEmpty(preferedUWGRUPPE) && 
                                                !readSheetsPreferedToolPistonDieGroup.ContainsKey(sheetName))
                                            {
                                                readSheetsPreferedToolPistonDieGroup.Add(sheetName, new Tuple<string,string>(preferedOWGRUPPE, preferedUWGRUPPE));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A name conflict means the sheet is never imported, so
                                        // later measurement rows for it are skipped as well.
                                        filteredSheets.Add(sheetName);
                                    }
                                }
                                else if (!importedSheets.ContainsKey(sheetName))
                                {
                                    // New sheets get coating, foil, scratch-free and unit system
                                    // from the row. Reused sheets keep their own values.
                                    var newSheet = TargetRepository.CreateSheet(sheetName, numericalThickness);
                                    // The material is set before the sheet is added and before its
                                    // attributes are written.
                                    newSheet.Material = material;
                                    importedSheets.Add(sheetName, new Tuple<ISheet, bool>(newSheet, true));

                                    TargetRepository.Add(newSheet);

                                    // The results of TrySetValue are not checked, so the sheet is
                                    // imported whatever they return.
                                    coatingDefinition.TrySetValue(parsedCoating, newSheet);
                                    foilTypeDefinition.TrySetValue(parsedFoil, newSheet);
                                    scratchFreeDefinition.TrySetValue(parsedScratchFree, newSheet);

                                    // Taken from RM_ISITINCH. A reused sheet keeps its own value.
                                    newSheet.AllowedUnitSystem = isInchEnum; 


                                    if (!string.IsNullOrEmpty(preferedOWGRUPPE) && 
                                        !string.IsNullOrEmpty(preferedUWGRUPPE) && 
                                        !readSheetsPreferedToolPistonDieGroup.ContainsKey(sheetName))
                                    {
                                        readSheetsPreferedToolPistonDieGroup.Add(sheetName, new Tuple<string,string>(preferedOWGRUPPE, preferedUWGRUPPE));
                                    }
                                }
                            }
                            else if(this.filteredMaterials.Contains(materialKey))
                            {
                                // skip, because this material was unchanged needed, because it is a press_to_infinity_material
                                filteredSheets.Add(sheetName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps RM_ISITINCH text to the unit systems a sheet allows. The match is exact, so " 1" or
        /// "true" fall to the default.
        /// </summary>
        private UnitSystemFlags ConvertTruTopsIsInch(string isInchString)
        {
            switch (isInchString)
            {
                case "0": return UnitSystemFlags.Metric;
                case "1": return UnitSystemFlags.Imperial;
                // Anything other than "0" or "1", including empty, means unit independent.
                default: return UnitSystemFlags.All;
                    
            }
        }

        /// <summary>
        /// Codes 3, 4, 7, 8, negative codes and codes above 10 are not listed, so they give None.
        /// </summary>
        private static FoilType ConvertTruTopsFoiling(string foil)
        {
            // The FoilType values are the TruTops codes; unknown or non-numeric codes fall back to None.
            var result = FoilType.None;
            var foilInt = 0;
            if(int.TryParse(foil, out foilInt))
            {
                switch(foilInt)
                {
                    case 0: result = FoilType.None; break;
                    case 1: result = FoilType.OneSidedLaser; break;
                    case 2: result = FoilType.TwoSidedLaser; break;
                    case 5: result = FoilType.OneSidedVaporize; break;
                    case 6: result = FoilType.TwoSidedVaporize; break;
                    case 9: result = FoilType.OneSidedPoint; break;
                    case 10: result = FoilType.TwoSidedPoint; break;
                }
            }
            return result;
        }

        /// <summary>
        /// Codes 5, 6, 7, negative codes and codes above 8 are not listed, so they give None.
        /// </summary>
        private static Coating ConvertTruTopsCoating(string coat)
        {
            // The Coating values are the TruTops codes; unknown or non-numeric codes fall back to None.
            var result = Coating.None;
            var coatInt = 0;
            if (int.TryParse(coat, out coatInt))
            {
                switch (coatInt)
                {
                    case 0: result = Coating.None; break;
                    case 1: result = Coating.Electrogalvanized; break;
                    case 2: result = Coating.HotGalvanized; break;
                    case 3: result = Coating.Galvanized; break;
                    case 4: result = Coating.Primered; break;
                    case 8: result = Coating.Oxidized; break;
                }
            }
            return result;
        }

        /// <summary>
        /// The out value is false whenever parsing fails, so empty or NULL columns give false. The
        /// accepted words are matched without regard to case.
        /// </summary>
        private static bool ConvertTruTopsScratchFree(string scratchfree)
        {
            var result = false;
            // Only bool.TryParse text such as "True" counts as true. "1" gives false.
            bool.TryParse(scratchfree, out result);
            return result;
        }

        /// <summary>
        /// Records each piston group's preferred piston id and creates no groups. The id stays a
        /// plain string until CreateDefaultToolPairs resolves it against importedToolPistons.
        /// </summary>
        private void ReadAllToolPistonGroups(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommand = new SqlCommand("select * from WZG_OW_GRUPPE", connection))
            {
                // execute
                using (var reader = sqlCommand.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolPistonGroupId = reader["WZG_OW_GRUPPE_ID"].ToString();
                        // NULL references read as empty strings and are skipped below.
                        var preferedToolPistonId = reader["WZG_OW_REFERENZ"].ToString();

                        // Groups without a preferred tool are not recorded. Duplicate group ids
                        // keep the first value.
                        if(!string.IsNullOrEmpty(preferedToolPistonId) && !readToolPistonGroupsPreferedToolPiston.ContainsKey(toolPistonGroupId))
                        {
                            readToolPistonGroupsPreferedToolPiston.Add(toolPistonGroupId, preferedToolPistonId);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Works like ReadAllToolPistonGroups, but for die groups. A duplicate group id keeps its
        /// first preferred die.
        /// </summary>
        private void ReadAllToolDieGroups(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommand = new SqlCommand("select * from WZG_MA_GRUPPE", connection))
            {
                // execute
                using (var reader = sqlCommand.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolDieGroupId = reader["WZG_MA_GRUPPE_ID"].ToString();
                        var preferedToolDieId = reader["WZG_MA_REFERENZ"].ToString();

                        if(!string.IsNullOrEmpty(preferedToolDieId) && ! readToolDieGroupsPreferedToolDie.ContainsKey(toolDieGroupId))
                        {
                            readToolDieGroupsPreferedToolDie.Add(toolDieGroupId, preferedToolDieId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the die group for an id. It looks in this run's cache, then in the repository,
        /// and otherwise creates and adds a group unless doNotCreate is set. Found and created
        /// groups are both cached, so later calls with the same id return the same object.
        /// </summary>
        private IToolDieGroup GetOrCreateToolDieGroup(string toolDieGroupId, bool doNotCreate = false)
        {
            // Callers must handle null. It is returned for an empty id, and for an unknown id when
            // doNotCreate is set.
            IToolDieGroup toolDieGroup = null;
            // An empty id returns null. With doNotCreate, an id that is unknown to both the cache
            // and the repository also returns null.
            if(!string.IsNullOrEmpty(toolDieGroupId)) // return with empty reference, if empty
            {
                Tuple<IToolDieGroup, bool> readToolDieGroup = null;
                if (importedToolDieGroups.TryGetValue(toolDieGroupId, out readToolDieGroup))
                {
                    toolDieGroup = readToolDieGroup.Item1;
                }
                else
                {
                    var availableToolDieGroups = TargetRepository.GetToolDieGroups(toolDieGroupId);
                    // Only the first repository match is used.
                    if (availableToolDieGroups.Any())
                    {
                        toolDieGroup = availableToolDieGroups.First();
                        // Item2 records whether this import created the object. False means it was
                        // found in the repository.
                        importedToolDieGroups.Add(toolDieGroupId, new Tuple<IToolDieGroup, bool>(toolDieGroup, false));
                    }
                    else if(!doNotCreate)
                    {
                        // Created and added at once, and cached, so later rows with this id reuse
                        // this object.
                        toolDieGroup = TargetRepository.CreateToolDieGroup(toolDieGroupId);
                        TargetRepository.Add(toolDieGroup);
                        importedToolDieGroups.Add(toolDieGroupId, new Tuple<IToolDieGroup, bool>(toolDieGroup, true));
                    }
                }
            }
            return toolDieGroup;
        }

        /// <summary>
        /// Adds one die from a source row and returns true only when a new die was created.
        /// </summary>
        private bool AddToolDie(string toolDieId, BendToolType bendType, string toolDieGroupId)
        {
            var wasCreated = false;
            // The tool is skipped when its id or group id is empty, or when the selected tool
            // lists exclude it. Only when the tool is new does a missing group get created.
            if(!string.IsNullOrEmpty(toolDieId) && !string.IsNullOrEmpty(toolDieGroupId) && this.CanToolBeImported(toolDieId))
            {
                // Existing dies are matched by id across the whole repository, so a die already
                // there is linked whatever its group.
                var availableToolDies = TargetRepository.GetToolDies(toolDieId);
                if (availableToolDies.Any())
                {
                    var readToolDie = availableToolDies.First();
                    // If the same id appears in more than one source table, the first table's
                    // entry is kept. The bend type of an existing tool is never changed.
                    if (!importedToolDies.ContainsKey(toolDieId))
                    {
                        importedToolDies.Add(toolDieId, new Tuple<IToolDie, bool>(readToolDie, false));
                    }
                }
                else
                {
                    // A new die gets the row's bend type and group. The group is created here if
                    // neither the cache nor the repository has it.
                    var newToolDie = TargetRepository.CreateToolDie(toolDieId);
                    newToolDie.ToolType = bendType;
                    newToolDie.ToolDieGroup = this.GetOrCreateToolDieGroup(toolDieGroupId);
                    TargetRepository.Add(newToolDie);
                    wasCreated = true;

                    if (!importedToolDies.ContainsKey(toolDieId))
                    {
                        importedToolDies.Add(toolDieId, new Tuple<IToolDie, bool>(newToolDie, true));
                    }
                }
            }
            return wasCreated;
        }

        /// <summary>
        /// Reads the three die tables in turn and gives each row the bend type of its table:
        /// NormalBend, WingBend and then SwingFolding. All rows go through AddToolDie's filtering.
        /// </summary>
        private void ReadAllToolDies(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommandFilterToolDies = new SqlCommand("select * from WZG_MA", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolDies.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        // Typ is the tool id and GruppeID its group id. AddToolDie skips the row
                        // unless both are non-empty.
                        var toolDieId = reader["Typ"].ToString();
                        var toolDieGroupId = reader["GruppeID"].ToString();
                        this.AddToolDie(toolDieId, BendToolType.NormalBend, toolDieGroupId);
                    }
                }
            }

            using (var sqlCommandFilterToolDies = new SqlCommand("select * from WZG_MA_SCHWENK", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolDies.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolDieId = reader["Typ"].ToString();
                        var toolDieGroupId = reader["GruppeID"].ToString();
                        this.AddToolDie(toolDieId, BendToolType.WingBend, toolDieGroupId);
                    }
                }
            }

            using (var sqlCommandFilterToolDies = new SqlCommand("select * from WZG_SCHWENKBIEGER", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolDies.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolDieId = reader["Typ"].ToString();
                        var toolDieGroupId = reader["GruppeID"].ToString();
                        this.AddToolDie(toolDieId, BendToolType.SwingFolding, toolDieGroupId);
                    }
                }
            }
        }

        /// <summary>
        /// Piston counterpart of GetOrCreateToolDieGroup, with the same order: cache, then
        /// repository, then creation.
        /// </summary>
        private IToolPistonGroup GetOrCreateToolPistonGroup(string toolPistonGroupId, bool doNotCreate = false)
        {
            IToolPistonGroup toolPistonGroup = null;
            if (!string.IsNullOrEmpty(toolPistonGroupId)) // return with empty reference, if empty
            {
                Tuple<IToolPistonGroup, bool> readToolPistonGroup = null;
                if (importedToolPistonGroups.TryGetValue(toolPistonGroupId, out readToolPistonGroup))
                {
                    toolPistonGroup = readToolPistonGroup.Item1;
                }
                else
                {
                    var availableToolPistonGroups = TargetRepository.GetToolPistonGroups(toolPistonGroupId);
                    if (availableToolPistonGroups.Any())
                    {
                        toolPistonGroup = availableToolPistonGroups.First();
                        importedToolPistonGroups.Add(toolPistonGroupId, new Tuple<IToolPistonGroup, bool>(toolPistonGroup, false));
                    }
                    else if(!doNotCreate)
                    {
                        toolPistonGroup = TargetRepository.CreateToolPistonGroup(toolPistonGroupId);
                        TargetRepository.Add(toolPistonGroup);
                        importedToolPistonGroups.Add(toolPistonGroupId, new Tuple<IToolPistonGroup, bool>(toolPistonGroup, true));
                    }
                }
            }
            return toolPistonGroup;
        }

        /// <summary>
        /// Piston counterpart of AddToolDie, with the same skip conditions, the same first mapping
        /// kept and the same on-demand group creation.
        /// </summary>
        private bool AddToolPiston(string toolPistonId, BendToolType bendType, string toolPistonGroupId)
        {
            var wasCreated = false;
            // CanToolBeImported checks the id against all selected lists and does not tell pistons
            // from dies.
            if(!string.IsNullOrEmpty(toolPistonId) && !string.IsNullOrEmpty(toolPistonGroupId) && this.CanToolBeImported(toolPistonId))
            {
                var availableToolPistons = TargetRepository.GetToolPistons(toolPistonId);
                if (availableToolPistons.Any())
                {
                    var readToolPiston = availableToolPistons.First();
                    if (!importedToolPistons.ContainsKey(toolPistonId))
                    {
                        importedToolPistons.Add(toolPistonId, new Tuple<IToolPiston, bool>(readToolPiston, false));
                    }
                }
                else
                {
                    var newToolPiston = TargetRepository.CreateToolPiston(toolPistonId);
                    newToolPiston.ToolType = bendType;
                    newToolPiston.ToolPistonGroup = this.GetOrCreateToolPistonGroup(toolPistonGroupId);
                    TargetRepository.Add(newToolPiston);
                    wasCreated = true;

                    if (!importedToolPistons.ContainsKey(toolPistonId))
                    {
                        importedToolPistons.Add(toolPistonId, new Tuple<IToolPiston, bool>(newToolPiston, true));
                    }
                }
            }
            return wasCreated;
        }

        /// <summary>
        /// Reads NormalBend pistons from WZG_OW and then ShaftBend pistons from WZG_WELLE, both
        /// through AddToolPiston.
        /// </summary>
        private void ReadAllToolPistons(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommandFilterToolPistons = new SqlCommand("select * from WZG_OW", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolPistons.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolPistonId = reader["Typ"].ToString();
                        var toolPistonGroupId = reader["GruppeID"].ToString();
                        this.AddToolPiston(toolPistonId, BendToolType.NormalBend, toolPistonGroupId);
                    }
                }
            }

            using (var sqlCommandFilterToolPistons = new SqlCommand("select * from WZG_WELLE", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolPistons.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolPistonId = reader["Typ"].ToString();
                        var toolPistonGroupId = reader["GruppeID"].ToString();
                        this.AddToolPiston(toolPistonId, BendToolType.ShaftBend, toolPistonGroupId);
                    }
                }
            }                       
        }

        /// <summary>
        /// Each row becomes a piston or a die, and its GruppeID is used as a piston group id or a
        /// die group id accordingly.
        /// </summary>
        private void ReadAllZBendTools(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommandFilterZBends = new SqlCommand("select * from WZG_ZBIEG", connection))
            {
                // execute
                using (var reader = sqlCommandFilterZBends.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var toolId = reader["Typ"].ToString();
                        var toolGroupId = reader["GruppeID"].ToString();
                        var toolLagerId = reader["LageID"].ToString();

                        // LageID "13" is imported as a piston and "14" as a die. Any other value
                        // is ignored.
                        if(string.Equals(toolLagerId, "13", StringComparison.InvariantCulture))
                        {
                            this.AddToolPiston(toolId, BendToolType.ZBend, toolGroupId);
                        }
                        if(string.Equals(toolLagerId, "14", StringComparison.InvariantCulture))
                        {
                            this.AddToolDie(toolId, BendToolType.ZBend, toolGroupId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the tool ids of each selected list. It runs before the tool readers, because
        /// CanToolBeImported reads readToolLists.
        /// </summary>
        private void ReadAllToolLists(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommandFilterToolLists = new SqlCommand("select * from WZG_LISTE", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolLists.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        // read all attributes of a tool list entry
                        var toolListName = reader["Listenname"].ToString();
                        // Werkzeugname holds the id that CanToolBeImported compares with the Typ
                        // column of the tool tables.
                        var toolName = reader["Werkzeugname"].ToString();

                        bool importWithToolList = false;
                        if(this.HasSelectedToolLists)
                        {
                            // Without a selection nothing is recorded here, so readToolLists stays
                            // empty until CreateMachines fills it with all imported tools.
                            importWithToolList = this.selectedToolLists.Contains(toolListName);
                        }

                        if(importWithToolList)
                        {                       
                            HashSet<string> toolSet;
                            // A list's set is created on its first row. Later rows add to it, and
                            // the set drops repeated tool ids.
                            if(!readToolLists.TryGetValue(toolListName, out toolSet))
                            {
                                toolSet = new HashSet<string>();
                                readToolLists.Add(toolListName, toolSet);
                            }

                            toolSet.Add(toolName);                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a selection, a tool is importable only if some selected list names it. This relies
        /// on ReadAllToolLists having run before the tool readers.
        /// </summary>
        private bool CanToolBeImported(string toolId)
        {
            if (this.HasSelectedToolLists)
            {
                // Scans the selected lists one by one and stops at the first that contains the id.
                // The match is exact and case-sensitive, the default for HashSet<string>.
                foreach (var toolListKeyValue in readToolLists)
                {
                    if (toolListKeyValue.Value.Contains(toolId))
                    {
                        return true;
                    }
                }
                return false;
            }
            // Without a selection, every tool passes.
            return true;
        }

        /// <summary>
        /// Turns each entry of readToolLists into a machine with the same name and fills its tool
        /// list from the imported dies and pistons. If the repository then holds a single machine,
        /// it is marked as default.
        /// </summary>
        private void CreateMachines(IProgressStatus progress)
        {
            // default machine with default tools
            if(!HasSelectedToolLists)
            {
                // Without a selection, one machine under a localised name gets every imported
                // tool, whether new or already in the repository.
                var allToolIds = new HashSet<string>();
                allToolIds.UnionWith(importedToolDies.Keys);
                allToolIds.UnionWith(importedToolPistons.Keys);
                // Add cannot hit an existing key here, because readToolLists stays empty when no
                // lists are selected.
                readToolLists.Add(localization.GetLocalizedMelradexMessage(60591, "VALDANO Import"), allToolIds);
            }

            foreach(var machineToolKeyValue in readToolLists)
            {
                // Matched by name. A machine that already exists is skipped entirely.
                var availableMachines = TargetRepository.GetMachines(machineToolKeyValue.Key);                
                // Existing machines with the same name are left untouched, and their tool lists
                // are not extended.
                if(!availableMachines.Any())
                {
                    var machine = TargetRepository.CreateMachine(machineToolKeyValue.Key);
                    TargetRepository.Add(machine);
                    var toolList = machine.ToolList;
                    // A tool id in the list that was never imported, for example because its group
                    // id was empty, finds no entry and is left out.
                    foreach(var toolKey in machineToolKeyValue.Value)
                    {
                        Tuple<IToolDie, bool> readToolDie = null;
                        Tuple<IToolPiston, bool> readToolPiston = null;

                        // A key found among the dies is never also looked up among the pistons. An
                        // id that exists as both type is added only as a die.
                        if (importedToolDies.TryGetValue(toolKey, out readToolDie))
                        {
                            var tool = readToolDie.Item1;
                            if(tool != null)
                            {
                                // Tools that existed before the run are added to the new machine
                                // as well, not only newly created ones.
                                toolList.ToolDies.Add(tool);
                            }
                        }
                        else if (importedToolPistons.TryGetValue(toolKey, out readToolPiston))
                        {
                            var tool = readToolPiston.Item1;
                            if (tool != null)
                            {
                                toolList.ToolPistons.Add(tool);
                            }
                        }
                    }
                }
            }
            
            // set default machine if only 1 tool list is imported
            var allMachines = TargetRepository.GetMachines();
            // Default status is set only when the repository holds exactly one machine in total,
            // counting machines that existed before the import.
            if(allMachines.Count == 1)
            {
                // With two or more machines in total, no machine's default flag is changed.
                var machine = allMachines.First();
                machine.IsDefaultMachine = true;
            }
        }

        /// <summary>
        /// Creates a default tool pair for each imported sheet whose preferred groups both name a
        /// preferred tool. For example, a sheet S with groups OG1 and UG1, where OG1 prefers piston
        /// P and UG1 prefers die D, gets the pair (D, P, S) when this run created both P and D.
        /// </summary>
        private void CreateDefaultToolPairs(IProgressStatus progress)
        {
            // create for each sheet the default tool pair
            foreach(var preferedToolPairWithSheetKeyValue in this.readSheetsPreferedToolPistonDieGroup)
            {                
                Tuple<ISheet, bool> readSheet = null;
                // This runs after the tools and groups are read, because it needs the
                // preferred-tool maps from both group readers and the importedToolPistons and
                // importedToolDies entries.
                if(importedSheets.TryGetValue(preferedToolPairWithSheetKeyValue.Key, out readSheet))
                {
                    var sheet = readSheet.Item1;
                    string preferedToolPistonStr;
                    string preferedToolDieStr;
                    // Both group ids must have a recorded preferred tool, or the sheet gets no
                    // pair.
                    if (this.readToolPistonGroupsPreferedToolPiston.TryGetValue(preferedToolPairWithSheetKeyValue.Value.Item1, out preferedToolPistonStr) 
                        && this.readToolDieGroupsPreferedToolDie.TryGetValue(preferedToolPairWithSheetKeyValue.Value.Item2, out preferedToolDieStr))
                    {
                        IToolPiston toolPiston = null;
                        IToolDie toolDie = null;
                        Tuple<IToolPiston, bool> readToolPiston = null;
                        // A pair is created only when both preferred tools were newly created in
                        // this import. Pairs are never added to tools that already existed in the
                        // repository.
                        if(importedToolPistons.TryGetValue(preferedToolPistonStr, out readToolPiston))
                        {
                            // Item2 is true when this run created the piston.
                            if (readToolPiston.Item2)   // is it a newly created ?
                            {
                                toolPiston = readToolPiston.Item1;
                            }

                            Tuple<IToolDie, bool> readToolDie = null;
                            if(importedToolDies.TryGetValue(preferedToolDieStr, out readToolDie))
                            {
                                if (readToolDie.Item2) // only a newly created ?
                                {
                                    toolDie = readToolDie.Item1;
                                }
                                // The sheet may be a reused one. Only the two tools must be new.
                                if (sheet != null && toolPiston != null && toolDie != null)
                                {
                                    // The arguments are die first, then piston, then sheet.
                                    var defaultPair = TargetRepository.CreateDefaultToolPair(toolDie, toolPiston, sheet);
                                    TargetRepository.Add(defaultPair);
                                }
                            }
                        }
                    }
                }
            }         
        }

        /// <summary>
        /// Reads bend-factor rows and attaches each as a measurement to a tool group bending for
        /// its sheet, piston group and die group. The first row for a combination replaces one
        /// existing bending, so the repository's data for that combination is rebuilt from the
        /// source rows.
        /// </summary>
        private void ReadAllToolGroupBendingMeasurements(SqlConnection connection, IProgressStatus progress)
        {
            using (var sqlCommandFilterToolGroupBendingMeasurements = new SqlCommand("select * from API_SELECT_BEND_FACTORS_FOR_ALL_RAWMATERIALS", connection))
            {
                // execute
                using (var reader = sqlCommandFilterToolGroupBendingMeasurements.ExecuteReader())
                {
                    // while has rows read the data
                    while (reader.Read())
                    {
                        progress.Current += 1;

                        var measureAngle = reader["AKF_WINKEL"].ToString();                        
                        var measureRadius = reader["AKF_RADIUS"].ToString();
                        var measureFactor = reader["AKF_FAKTOR"].ToString();
                        var measureKorrekturRadius = reader["AKF_KORREKTUR_RADIUS"].ToString();
                        var measureKorrekturFactor = reader["AKF_KORREKTUR_FAKTOR"].ToString();
                        var tdGroupId = reader["AKF_MA_GRUPPE"].ToString();
                        var tpGroupId = reader["AKF_OW_GRUPPE"].ToString();
                        // This value is looked up as a sheet name in importedSheets.
                        var materialName = reader["RM_NAME"].ToString();
                        // AKF_VERFAHREN decides below whether the angle is kept.
                        var measurementMethode = reader["AKF_VERFAHREN"].ToString();

                        var sheet = (ISheet)null;
                        Tuple<ISheet, bool> importedSheetData = null;
                        // Rows are matched to sheets by RM_NAME, which is the same key
                        // ReadAllSheets used. Rows whose sheet was not imported are skipped
                        // whether or not it was filtered.
                        if (importedSheets.TryGetValue(materialName, out importedSheetData))
                        {
                            sheet = importedSheetData.Item1;
                        }
                        else
                        {
                            if (filteredSheets.Contains(materialName))
                            {
                                // Filtered and unknown sheets are both skipped.
                                continue; // silent skipping sheets because material is not imported
                            }
                            continue;
                        }

                        double angle, radius, factor, korrekturRadius, korrekturFactor;
                        // All five values must parse. A row with any unparsable value is skipped
                        // without a report line.
                        if (PhysicalValue.TryParseStringToDouble(measureAngle, out angle)
                            && PhysicalValue.TryParseStringToDouble(measureRadius, out radius)
                            && PhysicalValue.TryParseStringToDouble(measureFactor, out factor)
                            && PhysicalValue.TryParseStringToDouble(measureKorrekturRadius, out korrekturRadius)
                            && PhysicalValue.TryParseStringToDouble(measureKorrekturFactor, out korrekturFactor))
                        {
                            // add korrektur to standard
                            radius = radius + korrekturRadius;
                            // Corrections are added before unit conversion. For example, radius
                            // 2.0 with correction 0.5 gives 2.5, and factor 1.2 with correction
                            // -0.2 gives 1.0, both still in millimetres.
                            factor = factor +  korrekturFactor;

                            // make angle absolute
                            angle = Math.Abs(angle);
                            // Methods "0" and "1" store the angle as zero, so their factors are
                            // not tied to a specific bend angle. Any other method keeps the
                            // absolute angle read from the row.
                            if(String.Equals(measurementMethode, "0", StringComparison.Ordinal) || 
                                String.Equals(measurementMethode, "1", StringComparison.Ordinal))
                            {
                                // For example, method "0" with angle -90 first becomes 90 through
                                // Math.Abs and then 0 here, while method "2" keeps 90.
                                angle = 0;
                            }

                            // Angles are read in degrees and radius and factor in millimetres,
                            // whatever unit system the database declares. Only sheet thickness
                            // depends on databaseUnitSystem.
                            angle = angle * PhysicalUnit.ConvertFactor(AnglePhysicalUnit.Create("°"), PhysicalUnit.SystemAngleUnit);
                            radius = radius * PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("mm"), PhysicalUnit.SystemLengthUnit);
                            factor = factor * PhysicalUnit.ConvertFactor(LengthPhysicalUnit.Create("mm"), PhysicalUnit.SystemLengthUnit);

                            // With tool lists selected, groups are only looked up and never
                            // created, so measurements for unselected groups produce no new
                            // groups. The null check below then skips those rows.
                            var isFiltered = this.HasSelectedToolLists;
                            // The piston group is resolved from AKF_OW_GRUPPE. Without a
                            // selection, a missing group is created and added to the repository.
                            var toolPistonGroup = this.GetOrCreateToolPistonGroup(tpGroupId, isFiltered);
                            var toolDieGroup = this.GetOrCreateToolDieGroup(tdGroupId, isFiltered);

                            // Rows whose group could not be found under a selection are dropped
                            // here.
                            if(toolPistonGroup != null && toolDieGroup != null && sheet != null)
                            {
                                // The parts are separated by a tab, so "A1" + "B" + "C" and
                                // "A" + "1B" + "C" give different keys.
                                var dictKey = materialName + "\t" + tpGroupId + "\t" + tdGroupId;
                                IToolGroupBending toolGroupBending = null;
                                // The first row for a sheet and group pair replaces one existing
                                // bending from the repository with a fresh one. Later rows for the
                                // same key only add measurements to it.
                                if(!importedToolGroupBendings.TryGetValue(dictKey, out toolGroupBending))
                                {
                                    // The lookup uses the names of the resolved group objects, not
                                    // the source ids.
                                    var foundToolGroupBendings = sheet.GetToolGroupBendings(toolPistonGroup.Name, toolDieGroup.Name, true);
                                    if (foundToolGroupBendings.Any())
                                    {
                                        var firstToolGroupBending = foundToolGroupBendings.FirstOrDefault();
                                        if (firstToolGroupBending != null)
                                        {
                                            // Only the first matching bending is removed, and any
                                            // further ones remain.
                                            TargetRepository.Remove(firstToolGroupBending);
                                        }
                                    }

                                    // The argument order is die group, piston group, sheet.
                                    toolGroupBending = TargetRepository.CreateToolGroupBending(toolDieGroup, toolPistonGroup, sheet);
                                    // Cached before the first measurement is added, so the next
                                    // row with the same key skips the removal.
                                    importedToolGroupBendings.Add(dictKey, toolGroupBending);
                                    TargetRepository.Add(toolGroupBending);
                                }
                                // Each measurement row adds a new measurement. Rows are not
                                // deduplicated.
                                if(toolGroupBending != null)
                                { 
                                    // For example, three rows for sheet S with groups OG1 and UG1
                                    // give one bending with three measurements.
                                    var toolGroupBendingMeasurements = TargetRepository.CreateToolGroupBendingMeasurements(toolGroupBending, angle, radius, factor);
                                    TargetRepository.Add(toolGroupBendingMeasurements);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
