using System.Windows;

namespace Melradex.Software.Cad.SheetMetal.DataEditor
{
    /// <summary>
    /// The DataEditor program: start-up runs the bootstrapper, which shows the shell window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new Bootstrapper().Run();
        }
    }
}
