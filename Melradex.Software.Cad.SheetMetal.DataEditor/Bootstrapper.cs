/*
 * Starts the DataEditor through Prism's Unity bootstrapper, whose Run calls the overridden hooks
 * in its own fixed order: logger, module catalog, container, region adapters, shell, then shell
 * initialization. ConfigureContainer turns the configuration file into a localization service and
 * a working-copy database provider and registers them with the shared services. Types resolved
 * later, such as the importers through ServiceLocator, receive those same instances. Because the
 * interaction provider is a singleton view model, the shell window and every dialog request share
 * one object.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.Properties;
using Melradex.Software.Cad.SheetMetal.DataEditor.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels;
using Melradex.Software.Cad.SheetMetal.DataEditor.Views;
using UnityBootstrapper = Microsoft.Practices.Prism.UnityExtensions.UnityBootstrapper;

namespace Melradex.Software.Cad.SheetMetal.DataEditor
{
    /// <summary>
    /// Starts the DataEditor: reads the configuration file and the message catalogue as the
    /// Interface does, opens a working copy of the database, registers the services and shows the
    /// shell window, whose view model answers the interaction requests.
    /// </summary>
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Created with the bootstrapper so that CreateLogger hands Prism this instance, and the
        /// Logger calls in ConfigureContainer write to it.
        /// </summary>
        private readonly SimpleLogger logger = new SimpleLogger();

        protected override ILoggerFacade CreateLogger()
        {
            return logger;
        }

        protected override void ConfigureModuleCatalog()
        {
            // The cast relies on the base catalog being a plain ModuleCatalog; the data model
            // module is added before the two importer modules.
            base.ConfigureModuleCatalog();
            ((ModuleCatalog)ModuleCatalog)
                .AddModule(typeof(ModuleDataModel.ModuleDataModel))
                .AddModule(typeof(ModuleValdanoImport))
                .AddModule(typeof(ModuleMelradexMaterialImport));
        }

        protected override void ConfigureContainer()
        {
            // The base call must come first, because it sets up Prism's default registrations that
            // the later Resolve calls depend on.
            base.ConfigureContainer();

            // The configuration file lies two folders up from the program's folder; a missing or
            // unreadable file leaves the database in the default folder and the built-in texts.
            var installFolderPath = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            // Example: for a program at C:\A\B\bin\Editor.exe, the two GetDirectoryName calls give
            // C:\A\B, and the configured relative folder and file name are appended to that.
            var configFilePath = Path.Combine(installFolderPath, Settings.Default.ConfigurationFileRelativePath, Settings.Default.ConfigurationFileName);
            // Empty strings mean nothing was configured; both stay empty if the constructor
            // throws.
            var dataPath = string.Empty;
            var language = string.Empty;
            try
            {
                var configurationFile = new ConfigurationFile(configFilePath);
                dataPath = configurationFile.DataPath;
                language = configurationFile.Language;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("No SheetMetal configuration file read from '{0}'. {1}", configFilePath, ex.Message), Category.Info, Priority.None);
            }

            var localizationService = new LocalizationService();
            if (!string.IsNullOrEmpty(language))
            {
                // The language becomes the file extension: for catalogue name N and language de,
                // the file is N.de.
                var messageCatalogFile = Path.Combine(installFolderPath, Settings.Default.MessageCatalogRelativePath, Settings.Default.MessageCatalogName + "." + language);
                try
                {
                    using (var stream = File.OpenRead(messageCatalogFile))
                    {
                        localizationService.SetMessageCatalog(stream);
                    }
                }
                catch (Exception ex)
                {
                    // The error is only logged, so startup goes on with an empty catalogue.
                    Logger.Log("Failed to read message catalog. " + ex.Message, Category.Exception, Priority.Medium);
                }
            }

            // This is registered before any module is loaded, so importer constructors can resolve
            // ILocalization.
            Container.RegisterInstance<ILocalization>(localizationService);

            // The editor works on a copy in its own temp folder; closing may make the copy live,
            // keeping the old database as a backup.
            var databaseConnectionProvider = new WorkingCopyDatabaseConnectionProvider(string.IsNullOrEmpty(dataPath) ? string.Empty : Path.Combine(dataPath, "Material"));
            // The copy folder is %TEMP%\MELRADEX SheetMetalDataEditor and is set before Initialize
            // runs. An empty data path passes an empty string to the constructor.
            databaseConnectionProvider.WorkingCopyFolderPath = Path.Combine(Path.GetTempPath(), "MELRADEX SheetMetalDataEditor");
            databaseConnectionProvider.Initialize();
            // ChangedDataModelState casts this registration back to
            // WorkingCopyDatabaseConnectionProvider, so it must stay that concrete type.
            Container.RegisterInstance<IDatabaseConnectionProvider>(databaseConnectionProvider);

            Container.RegisterInstance<IFormularyEvalulator>(FormularyCalculator.Instance);
            Container.RegisterInstance<IEnabledEditState>(new EnabledEditState());
            Container.RegisterInstance<ICopyrightsCollector>(new CopyrightsCollector());
            Container.RegisterSingleton<IBusyState, BusyState>();
            Container.RegisterSingleton<IUnsavedDataState, UnsavedDataState>();
            Container.RegisterSingleton<IChangedDataModelState, ChangedDataModelState>();
            Container.RegisterSingleton<IApplicationSettings, ApplicationSettings>();
            // Registered as a singleton, so CreateShell and the importers' TextInput calls resolve
            // the same ShellWindowViewModel.
            Container.RegisterSingleton<IInteractionRequestProvider, ShellWindowViewModel>();
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = base.ConfigureRegionAdapterMappings();
            // Container.Resolve builds each adapter with its dependencies injected; Ribbon regions
            // need their own adapter.
            mappings.RegisterMapping(typeof(Ribbon), Container.Resolve<RibbonRegionAdapter>());
            mappings.RegisterMapping(typeof(ContentControl), Container.Resolve<ContentControlRegionAdapter>());
            return mappings;
        }

        protected override DependencyObject CreateShell()
        {
            return new ShellWindow { DataContext = Container.Resolve<IInteractionRequestProvider>() };
        }

        protected override void InitializeShell()
        {
            // Shell holds the object CreateShell returned, and it is set as MainWindow before it
            // is shown.
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
        }
    }
}
