namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.Sql;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;

    /// <summary>
    /// View model for SQL database selection.
    /// </summary>
    public class SqlDatabaseSelectionViewModel : PopupWindowViewModelBase
    {
        /// <summary>
        /// Undefined is the default value of a new instance, so the status message reports an error
        /// until a connection has been tested.
        /// </summary>
        private enum Status
        {
            Undefined = 0,
            HasConnectionError,
            ConnectionIsUntested,
            NoDatabaseSelected,
            AllOk,
        }

        private readonly DelegateCommand testConnectionCommand;
        private readonly ObservableCollection<string> allDatabaseNames;
        private readonly Dictionary<string, DataRowView> allSqlServerMapping;
        private readonly SqlConnectionStringBuilder builder;

        private Predicate<string> sqlServerFilter;
        private Predicate<string> databaseFilter;
        private bool useSqlServerFilter;
        private bool useDatabaseFilter;

        private Status currentStatus;

        private IInteractionRequestProvider requestProvider;
        private ILocalization localization;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDatabaseSelectionViewModel"/> class.
        /// </summary>
        public SqlDatabaseSelectionViewModel()
        {
            this.allDatabaseNames = new ObservableCollection<string>();
            this.builder = new SqlConnectionStringBuilder();
            // Keeps the password in the connection string after the connection has been opened,
            // because the same builder is reused for ConnectionString.
            this.builder.PersistSecurityInfo = true;
            this.testConnectionCommand = new DelegateCommand(this.TestConnectionAction, this.CanTestConnectionAction);

            this.useSqlServerFilter = false;
            this.useDatabaseFilter = false;

            // load all sql server instances (only database services!!!)
            var dataSources = SqlDataSourceEnumerator.Instance.GetDataSources();
            this.allSqlServerMapping = new Dictionary<string, DataRowView>();
            // Sorting the view gives the mapping keys, and so the server list, in server name
            // order.
            dataSources.DefaultView.Sort = "ServerName";
            foreach (DataRowView row in dataSources.DefaultView)
            {
                var dataSource = this.GetDataSource(row);
                // A server can be listed more than once; only the first row for each name is kept.
                if (!this.allSqlServerMapping.ContainsKey(dataSource))
                {
                    this.allSqlServerMapping.Add(dataSource, row);
                }
            }

            if (DesignMode.IsInDesignMode)
            {
                this.UseWindowsAuthentification = false;
                this.UserLogin = "DemoDbUser";
                this.Password = "<password>";
                // The filter setter picks the first matching server, which runs a database lookup
                // even at design time.
                this.SqlServerFilter = serverName => serverName.Contains("VALDANO");
                this.DatabaseFilter = databaseName => databaseName.Contains("T600");
                this.localization = DesignMode.Localization;
            }
            else
            {
                this.requestProvider = ServiceLocator.Current.GetInstance<IInteractionRequestProvider>();
                this.localization = ServiceLocator.Current.GetInstance<ILocalization>();
            }
        }

        /// <summary>
        /// Gets the formatted url of all selected elements.
        /// </summary>
        public string ConnectionString => this.builder.ConnectionString;

        /// <summary>
        /// Gets all names of sql server (with instance, if specified).
        /// </summary>
        public ICollection<string> AllSqlServerNames => this.allSqlServerMapping.Keys.ToArray();

        /// <summary>
        /// Gets all sql server names (with instance, if specified), which can be filtered by predicate.
        /// </summary>
        public ICollection<string> SqlServerNames
        {
            get
            {
                if (this.UseSqlServerFilter && this.HasSqlServerFilter)
                {
                    var names = new List<string>();
                    foreach (var name in this.AllSqlServerNames)
                    {
                        if (this.sqlServerFilter(name))
                        {
                            names.Add(name);
                        }
                    }

                    return names;
                }

                // This list is also shown when filtering is on but no predicate is set.
                return this.AllSqlServerNames;
            }
        }

        /// <summary>
        /// Gets or sets the sql server (with instance, if specified).
        /// </summary>
        public string SelectedSqlServerName
        {
            get
            {
                return this.builder.DataSource;
            }

            set
            {
                if (this.builder.DataSource != value)
                {
                    // Null is stored as an empty string, and the database list is reloaded before
                    // listeners are told about the new server.
                    this.builder.DataSource = value ?? string.Empty;
                    this.UpdateAllDatabaseNames();
                    this.OnPropertyChanged(() => this.SelectedSqlServerName);
                }
            }
        }

        /// <summary>
        /// Gets only all names of sql server database (not master).
        /// </summary>
        public ObservableCollection<string> AllDatabaseNames => this.allDatabaseNames;

        /// <summary>
        /// Gets all database names which can be filtered by predicate.
        /// </summary>
        public ICollection<string> DatabaseNames
        {
            get
            {
                if (this.useDatabaseFilter && this.HasDatabaseFilter)
                {
                    var names = new List<string>();
                    foreach (var name in this.allDatabaseNames)
                    {
                        if (this.databaseFilter(name))
                        {
                            names.Add(name);
                        }
                    }

                    return names;
                }

                return this.allDatabaseNames;
            }
        }

        /// <summary>
        /// Gets or sets the database name.
        /// </summary>
        public string SelectedDatabaseName
        {
            get
            {
                return this.builder.InitialCatalog;
            }

            set
            {
                if (this.builder.InitialCatalog != value)
                {
                    this.builder.InitialCatalog = value ?? string.Empty;
                    this.OnPropertyChanged(() => this.SelectedDatabaseName);
                    // Selecting a database of a tested connection counts as AllOk; after a change of
                    // the credentials it stays untested. An empty name sets NoDatabaseSelected.
                    if (string.IsNullOrEmpty(this.builder.InitialCatalog))
                    {
                        this.CurrentStatus = Status.NoDatabaseSelected;
                    }
                    else if (this.CurrentStatus != Status.ConnectionIsUntested)
                    {
                        this.CurrentStatus = Status.AllOk;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the user login.
        /// </summary>
        public string UserLogin
        {
            get
            {
                return this.builder.UserID;
            }

            set
            {
                if (!string.Equals(this.builder.UserID, value, StringComparison.InvariantCulture))
                {
                    this.builder.UserID = value;
                    // A change to any credential sets the status back to untested, which turns OK
                    // off until the next test.
                    this.CurrentStatus = Status.ConnectionIsUntested;
                    this.OnPropertyChanged(() => this.UserLogin);
                }
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return this.builder.Password;
            }

            set
            {
                if (!string.Equals(this.builder.Password, value, StringComparison.InvariantCulture))
                {
                    this.builder.Password = value;
                    this.CurrentStatus = Status.ConnectionIsUntested;
                    this.OnPropertyChanged(() => this.Password);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use windows authentification.
        /// </summary>
        public bool UseWindowsAuthentification
        {
            get
            {
                return this.builder.IntegratedSecurity;
            }

            set
            {
                if (this.builder.IntegratedSecurity != value)
                {
                    this.builder.IntegratedSecurity = value;
                    this.CurrentStatus = Status.ConnectionIsUntested;
                    this.OnPropertyChanged(() => this.UseWindowsAuthentification);
                }
            }
        }

        /// <summary>
        /// Sets the predicate to filter the sql server names.
        /// </summary>
        /// <example>
        /// Sample usage:
        /// <code>
        ///     // we want to have only valdano server
        ///     viewModel.SqlServerFilter = serverName => serverName.Contains("VALDANO");
        /// </code>
        /// </example>
        public Predicate<string> SqlServerFilter
        {
            set
            {
                if (this.sqlServerFilter != value)
                {
                    this.sqlServerFilter = value;
                    this.UseSqlServerFilter = this.HasSqlServerFilter;
                    if (this.HasSqlServerFilter)
                    {
                        // Setting a filter selects its first match at once, which reloads the
                        // databases of that server.
                        this.SelectedSqlServerName = this.SqlServerNames.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the predicate to filter the database names.
        /// </summary>
        /// <example>
        /// Sample usage:
        /// <code>
        ///     // we want to have only database names which are contains text
        ///     viewModel.DatabaseFilter = databaseName => databaseName.Contains("T600");
        /// </code>
        /// </example>
        public Predicate<string> DatabaseFilter
        {
            set
            {
                if (this.databaseFilter != value)
                {
                    this.databaseFilter = value;
                    this.UseDatabaseFilter = this.HasDatabaseFilter;
                    if (this.HasDatabaseFilter)
                    {
                        // The last database name in sorted order is selected, just as after a
                        // reload.
                        this.SelectedDatabaseName = this.DatabaseNames.LastOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use filter mechanism for sql server names.
        /// </summary>
        public bool UseSqlServerFilter
        {
            get
            {
                return this.useSqlServerFilter;
            }

            set
            {
                if (this.useSqlServerFilter != value)
                {
                    this.useSqlServerFilter = value;
                    this.OnPropertyChanged(() => this.UseSqlServerFilter);
                    this.OnPropertyChanged(() => this.SqlServerNames);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use filter mechanism for database names.
        /// </summary>
        public bool UseDatabaseFilter
        {
            get
            {
                return this.useDatabaseFilter;
            }

            set
            {
                if (this.useDatabaseFilter != value)
                {
                    this.useDatabaseFilter = value;
                    this.OnPropertyChanged(() => this.UseDatabaseFilter);
                    this.OnPropertyChanged(() => this.DatabaseNames);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether filter for sql server is exists, or not.
        /// </summary>
        public bool HasSqlServerFilter => this.sqlServerFilter != null;

        /// <summary>
        /// Gets a value indicating whether filter for databaseis exists, or not.
        /// </summary>
        public bool HasDatabaseFilter => this.databaseFilter != null;

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand => this.okCommand;

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand => this.cancelCommand;

        /// <summary>
        /// Gets the test connection command.
        /// </summary>
        public System.Windows.Input.ICommand TestConnectionCommand => this.testConnectionCommand;

        /// <summary>
        /// Gets a message producer.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                switch (this.CurrentStatus)
                {
                    case Status.Undefined:
                        // Undefined and the default case show the same text as a connection error.
                        return this.localization.GetLocalizedMelradexMessage(60509, "Fehlerhafte Verbindungsseinstellungen. Bitte prüfen Sie die Eingaben!");

                    case Status.ConnectionIsUntested:
                        return this.localization.GetLocalizedMelradexMessage(60510, "Bitte testen Sie die Verbindungsseinstellungen.");

                    case Status.HasConnectionError:
                        return this.localization.GetLocalizedMelradexMessage(60509, "Fehlerhafte Verbindungsseinstellungen. Bitte prüfen Sie die Eingaben!");

                    case Status.AllOk:
                        return this.localization.GetLocalizedMelradexMessage(60511, "Die Verbindungseinstellungen sind korrekt.");

                    default:
                        return this.localization.GetLocalizedMelradexMessage(60509, "Fehlerhafte Verbindungsseinstellungen. Bitte prüfen Sie die Eingaben!");
                }
            }
        }

        /// <summary>
        /// Gets value indicating whether database connection is Ok or not.
        /// </summary>
        public bool HasOkStatus => this.CurrentStatus == Status.AllOk;

        private Status CurrentStatus
        {
            get
            {
                return this.currentStatus;
            }

            set
            {
                if (this.currentStatus != value)
                {
                    this.currentStatus = value;
                    this.OnPropertyChanged(() => this.CurrentStatus);
                    this.OnPropertyChanged(() => this.StatusMessage);
                    this.OnPropertyChanged(() => this.HasOkStatus);
                    // OK and the test command both depend on the status, so both are refreshed on
                    // each change.
                    this.RaiseCanOKActionChanged();
                    this.RaiseCanTestConnectionActionChanged();
                }
            }
        }

        /// <summary>
        /// Converts the view model data into a textual representation format.
        /// </summary>
        /// <returns>The textual representation.</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Retrieves whether ok action can be execute or not.
        /// </summary>
        /// <returns><c>true</c> if it can be ok action, otherwise <c>false</c></returns>
        protected override bool CanOkAction()
        {
            return this.CurrentStatus == Status.AllOk;
        }

        /// <summary>
        /// Retrieves whether test connection action can be execute or not.
        /// </summary>
        /// <returns><c>true</c> if it can be test connection action, otherwise <c>false</c></returns>
        protected virtual bool CanTestConnectionAction()
        {
            return true;
        }

        /// <summary>
        /// Performs test connection and reload all available database names for chosen sql server.
        /// </summary>
        protected virtual void TestConnectionAction()
        {
            if (this.CanTestConnectionAction())
            {
                this.UpdateAllDatabaseNames();
                if (this.CurrentStatus == Status.AllOk)
                {
                    this.requestProvider.Notification(this.localization.GetLocalizedMelradexMessage(60512, "Verbindungstest war erfolgreich."));
                }
                else
                {
                    this.requestProvider.Notification(this.localization.GetLocalizedMelradexMessage(60513, "Verbindungstest war nicht erfolgreich!"));
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Input.ICommand.CanExecuteChanged"/> event for the test connection command.
        /// </summary>
        protected void RaiseCanTestConnectionActionChanged()
        {
            this.testConnectionCommand.RaiseCanExecuteChanged();
        }

        private string GetDataSource(DataRowView row)
        {
            if (row != null)
            {
                // Columns 0 and 1 of the enumerator table are the server name and the instance
                // name.
                var serverName = row[0].ToString();
                var instanceName = row[1].ToString();
                if (string.IsNullOrEmpty(instanceName))
                {
                    return serverName;
                }
                else
                {
                    // Named instances are written as server backslash instance, the form SqlClient
                    // expects for a data source.
                    return serverName + @"\" + instanceName;
                }
            }

            return string.Empty;
        }

        private void UpdateAllDatabaseNames()
        {
            var dbNames = new List<string>();
            // The list and the selection are cleared first, so a failed connection leaves no names
            // from the previous server.
            this.allDatabaseNames.Clear();
            this.SelectedDatabaseName = string.Empty;
            if (string.IsNullOrEmpty(this.builder.DataSource))
            {
                this.CurrentStatus = Status.HasConnectionError;
            }
            else
            {
                SqlConnection connection;
                DataTable tableDatabase;
                try
                {
                    // The connection and the schema query run on the UI thread, so the wait cursor
                    // is shown until the finally block.
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    using (connection = new SqlConnection(this.builder.ConnectionString))
                    {
                        connection.Open();
                        // GetSchema Databases lists every database on the server, including system
                        // databases.
                        tableDatabase = connection.GetSchema("Databases");
                        foreach (DataRow database in tableDatabase.Rows)
                        {
                            var dbName = database.Field<string>("database_name");
                            dbNames.Add(dbName);
                        }
                    }
                }
                catch
                {
                    this.CurrentStatus = Status.HasConnectionError;
                }
                finally
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
            }

            // The sort is ordinal-aware string ordering, so Last picks the alphabetically greatest
            // name.
            dbNames.Sort();
            foreach (var dbName in dbNames)
            {
                this.allDatabaseNames.Add(dbName);
            }

            this.OnPropertyChanged(() => this.DatabaseNames);
            // Only a non-empty result sets AllOk, so a server with no visible databases keeps its
            // earlier error or no-selection status.
            if (this.DatabaseNames.Count > 0)
            {
                this.SelectedDatabaseName = this.DatabaseNames.Last();
                this.CurrentStatus = Status.AllOk;
            }
        }
    }
}
