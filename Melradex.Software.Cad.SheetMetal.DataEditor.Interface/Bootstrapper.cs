/*
 * Sets up the data editor through Prism and Unity without creating a shell window. It registers
 * one module in the catalog. While configuring the container, it reads an optional configuration
 * file to find the material data folder and the language of a message catalog. It then registers
 * instances for localization, a working-copy database connection provider, an event aggregator and
 * the formulary evaluator singleton, and startup stops if the database file is missing. The logger
 * field is created with the object, so CreateLogger can hand it to Prism before any of this setup
 * logs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser;
using Microsoft.Practices.Prism.PubSubEvents;
using Category = Microsoft.Practices.Prism.Logging.Category;
using UnityBootstrapper = Microsoft.Practices.Prism.UnityExtensions.UnityBootstrapper;
using Microsoft.Practices.Prism.Logging;
using Melradex.Software.Cad.SheetMetal.DataEditor.Interface.Properties;


namespace Melradex.Software.Cad.SheetMetal.DataEditor.Interface
{
  public class Bootstrapper : UnityBootstrapper
  {

    private readonly SimpleLogger _logger = new SimpleLogger();

    public Bootstrapper()
    {
    }

    protected override DependencyObject CreateShell()
    {
      // With a null shell, Prism's run sequence skips the region manager setup and shell
      // initialization that depend on a shell.
      return null;
    }

    protected override void ConfigureModuleCatalog()
    {
      base.ConfigureModuleCatalog();

      // The cast assumes the catalog created by the base class is a ModuleCatalog, which is what
      // allows adding a module by its type.
      var catalog = (ModuleCatalog) ModuleCatalog;
      catalog.AddModule(typeof (ModuleDataModel.ModuleDataModel));
    }

    protected override void ConfigureContainer()
    {
      base.ConfigureContainer();

      // Both paths stay empty when the configuration file is missing, fails to read or leaves a
      // value blank; an empty catalog path makes the code below skip loading messages.
      var materialDatabaseContainingFolderPath = string.Empty;
      var messageCatalogFile = string.Empty;

      // Goes two folder levels above the assembly: for an assembly at X\Packages\Interface\App.dll
      // the first call gives X\Packages\Interface and the second gives X\Packages.
      var installedTechnologiePackagesPath = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
      var configFilePath = Path.Combine(installedTechnologiePackagesPath,
                                        Settings.Default.ConfigurationFileRelativePath,
                                        Settings.Default.ConfigurationFileName);
      if (File.Exists(configFilePath))
      {
        try
        {
          // A read failure is only logged, and any path already assigned before the exception is
          // kept.
          var configurationFile = new ConfigurationFile(configFilePath);
          if (!string.IsNullOrEmpty(configurationFile.DataPath))
          {
            materialDatabaseContainingFolderPath = Path.Combine(configurationFile.DataPath, "Material");
          }
          if (!string.IsNullOrEmpty(configurationFile.Language))
          {
            // The file name is the catalog name with the language appended after a dot, for
            // example "Name" and "de" give "Name.de".
            messageCatalogFile = Path.Combine(installedTechnologiePackagesPath,
                                              Settings.Default.MessageCatalogRelativePath,
                                              Settings.Default.MessageCatalogName + "." + configurationFile.Language);
          }
        }
        catch (Exception ex)
        {
          Logger.Log("Failed to read configuration file. " + ex.Message, Category.Exception, Priority.High);
        }
      }
      else
      {
        Logger.Log(string.Format("No SheetMetal configuration file at '{0}' found.", configFilePath), Category.Info, Priority.None);
      }
      var localizationService = new LocalizationService();
      // If the catalog cannot be opened, the error is logged and the service is still registered,
      // just without a catalog.
      try
      {
        if (!string.IsNullOrEmpty(messageCatalogFile))
        {
          using (var stream = File.OpenRead(messageCatalogFile))
          {
            localizationService.SetMessageCatalog(stream);
          }
          Logger.Log(string.Format("Read message catalog '{0}'", messageCatalogFile), Category.Info, Priority.Medium);
        }
        else
        {
          Logger.Log("No message catalog defined. ", Category.Warn, Priority.Medium);
        }
      }
      catch (Exception ex)
      {
        Logger.Log("Failed to create localization service. " + ex.Message, Category.Exception, Priority.Medium);
      }
      Container.RegisterInstance<ILocalization>(localizationService);

      var workingCopyDatabaseConnectionProvider = new WorkingCopyDatabaseConnectionProvider(materialDatabaseContainingFolderPath);
      workingCopyDatabaseConnectionProvider.CreateBackupCopy = false;
      // The database is used as a working copy under the user's temp folder, and no backup copy is
      // made.
      workingCopyDatabaseConnectionProvider.WorkingCopyFolderPath = Path.Combine(Path.GetTempPath(), "MELRADEX SheetMetalInterface");
      workingCopyDatabaseConnectionProvider.Initialize();
      // The check runs after Initialize, and the error message is localized with the database path
      // as its argument.
      if (!File.Exists(workingCopyDatabaseConnectionProvider.DatabaseFullFilename))
      {
        throw new FileNotFoundException(localizationService.GetLocalizedMelradexMessage(60858, "Die Technologiedatenbank '{0}' konnte nicht gefunden werden.", workingCopyDatabaseConnectionProvider.DatabaseFullFilename), 
                                        workingCopyDatabaseConnectionProvider.DatabaseFullFilename);
      }

      Container.RegisterInstance<IDatabaseConnectionProvider>(workingCopyDatabaseConnectionProvider);
      Container.RegisterInstance<IEventAggregator>(new EventAggregator());

      Container.RegisterInstance<IFormularyEvalulator>(FormularyCalculator.Instance);
    }

    protected override ILoggerFacade CreateLogger()
    {
      return _logger;
    }
  }
}
