/*
 * The base class picks the database folder: the given path, or a fixed subfolder of the common
 * documents folder when the path is null or empty. It also fixes the file name. The derived class
 * lets edits go to a copy: Initialize copies the live .sdf into WorkingCopyFolderPath and switches
 * DatabaseFolderPath to it, Terminate(true) can back up the live file as .bak and copy the edited
 * file over it, and Dispose deletes the copy. The expected order is Initialize, work through
 * DatabaseFolderPath, Terminate, then Dispose. IO errors are logged through an ILoggerFacade
 * resolved from the service locator.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility
{
    using System;
    using System.IO;

    using Microsoft.Practices.Prism.Logging;
    using CommonServiceLocator;

    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

    public class DatabaseConnectionProvider : IDatabaseConnectionProvider
    {
        public DatabaseConnectionProvider(string databaseFolderPath)
        {
            // Null and an empty string both select the default folder; any other text is kept as
            // given, with no check that it exists.
            if (string.IsNullOrEmpty(databaseFolderPath))
            {
                this.DatabaseFolderPath = Path.Combine(
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonDocuments),
                    "MELRADEX GmbH",
                    "MELRADEX SheetMetalDataEditor");
            }
            else
            {
                this.DatabaseFolderPath = databaseFolderPath;
            }

            // Stored without an extension; the derived class appends .sdf or .bak when it builds
            // file paths.
            this.DatabaseName = "MelradexSheetMetalDatabase";
        }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        public string DatabaseName { get; protected set; }

        /// <summary>
        /// Gets the directory path of the SQL compact database file.
        /// </summary>
        public virtual string DatabaseFolderPath { get; protected set; }
    }

    public class WorkingCopyDatabaseConnectionProvider : DatabaseConnectionProvider, IDisposable
    {
        /// <summary>
        /// Set by Initialize once a working copy is made; while it is true, DatabaseFolderPath
        /// returns the working folder.
        /// </summary>
        private bool usingWorkingCopy;

        private bool initialized;

        public WorkingCopyDatabaseConnectionProvider(string databaseFolderPath)
            : base(databaseFolderPath)
        {
            // Defaults: the system temp folder, with copying and backup turned on. Initialize
            // reads UseWorkingCopy and Terminate reads CreateBackupCopy, so change them before
            // those calls.
            this.WorkingCopyFolderPath = Path.GetTempPath();
            this.UseWorkingCopy = true;
            this.CreateBackupCopy = true;
        }

        public bool UseWorkingCopy { get; set; }

        public bool CreateBackupCopy { get; set; }

        /// <summary>
        /// Callers that build the connection from this property open the temp copy while it is
        /// active, whereas DatabaseFullFilename goes through base and stays on the live folder.
        /// </summary>
        public override string DatabaseFolderPath
        {
            get
            {
                if (this.usingWorkingCopy)
                {
                    return this.WorkingCopyFolderPath;
                }

                return base.DatabaseFolderPath;
            }

            protected set
            {
                base.DatabaseFolderPath = value;
            }
        }

        public string WorkingCopyFolderPath { get; set; }

        /// <summary>
        /// Always names the live file, even while the working copy is active, e.g.
        /// &lt;folder&gt;\MelradexSheetMetalDatabase.sdf.
        /// </summary>
        public string DatabaseFullFilename
        {
            get
            {
                return Path.Combine(base.DatabaseFolderPath, this.DatabaseName) + ".sdf";
            }
        }

        private string WorkingCopyDatabaseFilename
        {
            get
            {
                return Path.Combine(this.WorkingCopyFolderPath, this.DatabaseName) + ".sdf";
            }
        }

        /// <summary>
        /// Sits beside the live file, so with folder F the backup is
        /// F\MelradexSheetMetalDatabase.bak, replaced on each backup.
        /// </summary>
        private string BackupDatabaseFilename
        {
            get
            {
                return Path.Combine(base.DatabaseFolderPath, this.DatabaseName) + ".bak";
            }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            this.initialized = true;

            // If copying is off or no live file exists yet, nothing is copied and
            // DatabaseFolderPath keeps pointing at the live folder.
            if (this.UseWorkingCopy && File.Exists(this.DatabaseFullFilename))
            {
                if (!Directory.Exists(this.WorkingCopyFolderPath))
                {
                    Directory.CreateDirectory(this.WorkingCopyFolderPath);
                }

                // Checks again after the create call, so a folder that still does not exist ends
                // in InvalidOperationException rather than a failing copy.
                if (!Directory.Exists(this.WorkingCopyFolderPath))
                {
                    throw new InvalidOperationException(
                        string.Format("Folder '{0}' could not be created", this.WorkingCopyFolderPath));
                }

                this.usingWorkingCopy = true;
                try
                {
                    // Overwrite is true, so a copy left from an earlier run is replaced. Only
                    // IOException is caught; other exceptions from File.Copy reach the caller
                    // unchanged.
                    File.Copy(this.DatabaseFullFilename, this.WorkingCopyDatabaseFilename, true);
                }
                catch (IOException exception)
                {
                    // The logger is resolved only on failure and may be null; the thrown exception
                    // carries a fixed message, while the IO details go only to the log.
                    var logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
                    if (logger != null)
                    {
                        logger.Log(exception.Message, Category.Exception, Priority.High);
                    }

                    throw new InvalidOperationException("Failed to create working copy of the database.");
                }
            }
        }

        /// <summary>
        /// Optionally copies the working copy of the database to the live database. If specified the
        /// live database will be backed-up prior to the copying.
        /// </summary>
        public void Terminate(bool makeLive)
        {
            // Without an active working copy, or with makeLive false, nothing is copied and the
            // edits in the temp file are not applied to the live file.
            if (this.usingWorkingCopy)
            {
                if (makeLive)
                {
                    var logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
                    // A failed backup is only logged, so activation goes ahead without a .bak.
                    if (this.CreateBackupCopy && File.Exists(this.DatabaseFullFilename))
                    {
                        try
                        {
                            File.Copy(this.DatabaseFullFilename, this.BackupDatabaseFilename, true);
                        }
                        catch (IOException exception)
                        {
                            if (logger != null)
                            {
                                logger.Log(exception.Message, Category.Exception, Priority.High);
                            }
                        }
                    }

                    try
                    {
                        // If this copy fails, the error is logged, the live file keeps its previous
                        // contents and the caller is told, so the working copy is not taken as saved.
                        File.Copy(this.WorkingCopyDatabaseFilename, this.DatabaseFullFilename, true);
                        if (logger != null)
                        {
                            logger.Log("Modified database activated.", Category.Info, Priority.Medium);
                        }
                    }
                    catch (IOException exception)
                    {
                        if (logger != null)
                        {
                            logger.Log(exception.Message, Category.Exception, Priority.High);
                        }

                        throw new InvalidOperationException("Failed to activate the modified database.");
                    }
                }
            }

            this.initialized = false;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Removes only the temp copy and never copies it to the live file, so edits are kept
            // only if Terminate(true) ran first; a delete error is logged, not thrown.
            if (this.usingWorkingCopy && File.Exists(this.WorkingCopyDatabaseFilename))
            {
                try
                {
                    File.Delete(this.WorkingCopyDatabaseFilename);
                }
                catch (IOException exception)
                {
                    var logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
                    if (logger != null)
                    {
                        logger.Log(exception.Message, Category.Exception, Priority.High);
                    }
                }
            }
        }
    }
}
