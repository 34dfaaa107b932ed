/*
 * Hosts the import modules for tests. Construction runs the Prism bootstrapper, whose overrides
 * register a connection provider on a fresh temporary folder, this object as dialog provider, and
 * the data model plus both import modules. Tests resolve an import by its registered name, script
 * its dialogs through the answer properties, and read results back through Reopen. Dispose deletes
 * the folder together with whatever database was written into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Xunit;

// The tests set the global service locator, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.Tests
{
    /// <summary>
    /// Starts the importer modules as the DataEditor does: a Unity bootstrapper with the data model
    /// and both import modules, on a database folder of its own. It is also the interaction-request
    /// provider: text input answers TextAnswer, or cancels when that is null; the database selection
    /// answers ConnectionAnswer the same way, and the list selection confirms ListAnswer's pick.
    /// </summary>
    public sealed class ImporterHost : UnityBootstrapper, IInteractionRequestProvider, IDisposable
    {
        public ImporterHost()
        {
            // Run calls the overrides below. Folder is already set by then, because property
            // initializers run before the constructor body, so ConfigureContainer can hand it to
            // the connection provider.
            Run();
        }

        /// <summary>
        /// A new GUID per host keeps each test's database apart; the folder is only created once
        /// something writes into it.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ModuleImportersTests", Guid.NewGuid().ToString("N"));

        public string TextAnswer { get; set; }

        public string ConnectionAnswer { get; set; }

        public Func<IEnumerable<string>, IEnumerable<string>> ListAnswer { get; set; }

        public IImport Resolve(string importName)
        {
            var import = Container.Resolve<IImport>(importName);
            import.TargetRepository = Container.Resolve<IRepository>(DataContextNames.LocalContext);
            return import;
        }

        public IRepository Reopen()
        {
            // A new Repository on the same connection provider, separate from the import's target
            // repository, so the checks read the stored database rather than objects an import
            // still holds.
            return new ModuleDataModel.Repository(Container.Resolve<IDatabaseConnectionProvider>());
        }

        public void Dispose()
        {
            // The folder may never have been created, hence the check before the recursive delete.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        protected override DependencyObject CreateShell()
        {
            // Without a shell, no window is needed to run the modules.
            return null;
        }

        protected override ILoggerFacade CreateLogger()
        {
            return new SimpleLogger();
        }

        protected override void ConfigureModuleCatalog()
        {
            ((ModuleCatalog)ModuleCatalog).AddModule(typeof(ModuleDataModel.ModuleDataModel))
                .AddModule(typeof(ModuleValdanoImport)).AddModule(typeof(ModuleMelradexMaterialImport));
        }

        protected override void ConfigureContainer()
        {
            // The base call registers Prism's own services first. The host then adds localization,
            // the database connection on Folder, and itself as dialog provider, so import dialogs
            // are answered by the properties above.
            base.ConfigureContainer();
            Container.RegisterInstance<ILocalization>(new LocalizationService());
            Container.RegisterInstance<IDatabaseConnectionProvider>(new DatabaseConnectionProvider(Folder));
            Container.RegisterInstance<IInteractionRequestProvider>(this);
        }

        public bool TextInput(string title, string message, string label, out string text)
        {
            // A null TextAnswer makes the dialog count as cancelled.
            text = TextAnswer;
            return text != null;
        }

        /// <summary>
        /// Each of these dialogs throws, so a test whose import opens one fails at that point.
        /// </summary>
        public void Notification(string notificationText) { throw new NotSupportedException(); }
        public bool Confirmation(string confirmationQuestion, ConfirmationType confirmationType) { throw new NotSupportedException(); }
        public bool DiscardOrSaveConfirmation(string confirmationQuestion, out bool saveConfirmed, SaveConfirmationType confirmationType) { throw new NotSupportedException(); }
        public bool LengthInput(string title, string message, string label, LengthRange range, out double length) { throw new NotSupportedException(); }
        public bool AngleInput(string title, string message, string label, AngleRange range, out double angle) { throw new NotSupportedException(); }
        public bool ProgressNotification(string title, AsyncDelegateCommand asyncCommand) { throw new NotSupportedException(); }
        /// <summary>
        /// A null ConnectionAnswer cancels, as in TextInput.
        /// </summary>
        public bool SqlDatabaseSelection(string title, string userLogin, string password, Predicate<string> sqlServerFilter, Predicate<string> databaseFilter, out string connectionString) { connectionString = ConnectionAnswer; return connectionString != null; }
        /// <summary>
        /// Always confirms with whatever ListAnswer picks from the offered names, so a test whose
        /// import opens this dialog must set ListAnswer first.
        /// </summary>
        public bool NameListSelection(string title, string message, string headerName, bool isNoneAllowed, IEnumerable<string> names, out IEnumerable<string> selectedNames) { selectedNames = ListAnswer(names); return true; }
    }
}
