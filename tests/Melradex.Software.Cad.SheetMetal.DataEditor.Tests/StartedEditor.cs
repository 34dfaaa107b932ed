using System;
using System.IO;
using System.Windows;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Tests
{
    /// <summary>
    /// The DataEditor started by its own bootstrapper, from a configuration file that names a data
    /// folder of the test's own with an empty live database, but without its window (WPF does not
    /// run here) and with a busy state that shows no cursor.
    /// </summary>
    public sealed class StartedEditor : IDisposable
    {
        public StartedEditor()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "DataEditorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataPath, "Material"));
            File.WriteAllBytes(LiveDatabase, new byte[0]);
            var install = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Bootstrapper).Assembly.Location));
            Directory.CreateDirectory(Path.Combine(install, "Config"));
            File.WriteAllText(Path.Combine(install, "Config", "SheetMetal.cfg"), "MELRADEX_DATAPATH: \"" + DataPath + "\"\n");
            var bootstrapper = new WindowlessBootstrapper();
            bootstrapper.Run();
            Container = bootstrapper.Container;
            Container.RegisterInstance<IBusyState>(new NoCursor());
        }

        public string DataPath { get; }

        public string LiveDatabase
        {
            get { return Path.Combine(DataPath, "Material", "MelradexSheetMetalDatabase.sdf"); }
        }

        public IUnityContainer Container { get; }

        public ShellWindowViewModel Shell
        {
            get { return (ShellWindowViewModel)ServiceLocator.Current.GetInstance<IInteractionRequestProvider>(); }
        }

        public IRepository Repository
        {
            get { return ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext); }
        }

        public void Dispose()
        {
            ((WorkingCopyDatabaseConnectionProvider)Container.Resolve<IDatabaseConnectionProvider>()).Dispose();
            Directory.Delete(DataPath, true);
        }

        private class WindowlessBootstrapper : Bootstrapper
        {
            protected override DependencyObject CreateShell()
            {
                return null;
            }

            protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
            {
                return null;
            }
        }

        private class NoCursor : IBusyState
        {
            public void SetBusy()
            {
            }
        }
    }

    /// <summary>
    /// The editor's services live in the global service locator, so the tests run one by one.
    /// </summary>
    [CollectionDefinition("Editor", DisableParallelization = true)]
    public class EditorCollection
    {
    }
}
