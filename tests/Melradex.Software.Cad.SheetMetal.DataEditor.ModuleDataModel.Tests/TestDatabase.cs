/*
 * Creates a database folder for each test under the temp path, registers a connection provider on
 * it and the formula evaluator in a Unity container, and points the global service locator at that
 * container before initializing the data model module. Tests then get the local repository from
 * the container, or a separate one on the same provider.
 */
using System;
using System.IO;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel.Tests
{
    /// <summary>
    /// A container set up as the Interface's bootstrapper does, with the data model module
    /// initialized on a database folder of its own.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public TestDatabase()
        {
            // A new GUID in "N" form gives each instance its own folder, so tests never share
            // database files.
            Folder = Path.Combine(Path.GetTempPath(), "ModuleDataModelTests", Guid.NewGuid().ToString("N"));
            Provider = new DatabaseConnectionProvider(Folder);
            Container = new UnityContainer();
            Container.RegisterInstance<IDatabaseConnectionProvider>(Provider);
            Container.RegisterInstance<IFormularyEvalulator>(FormularyCalculator.Instance);
            var locator = new UnityServiceLocatorAdapter(Container);
            // The locator is set before Initialize, so anything resolved through ServiceLocator
            // during initialization comes from this container.
            ServiceLocator.SetLocatorProvider(() => locator);
            Container.Resolve<ModuleDataModel>().Initialize();
        }

        public string Folder { get; }

        public IDatabaseConnectionProvider Provider { get; }

        public IUnityContainer Container { get; }

        public IRepository Repository
        {
            get { return Container.Resolve<IRepository>(DataContextNames.LocalContext); }
        }

        public IRepository Reopen()
        {
            // Built outside the container on the same provider, so a test can read back what
            // another repository stored.
            return new Repository(Provider);
        }

        public void Dispose()
        {
            // The folder exists only if something created it, and Delete with true removes its
            // contents too.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }

    /// <summary>
    /// The tests set the global service locator, so they do not run in parallel.
    /// </summary>
    [CollectionDefinition("ServiceLocator", DisableParallelization = true)]
    public class ServiceLocatorCollection
    {
    }
}
