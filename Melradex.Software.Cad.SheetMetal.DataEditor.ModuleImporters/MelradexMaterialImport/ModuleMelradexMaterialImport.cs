using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using CommonServiceLocator;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport
{
    /// <summary>
    /// Prism calls Initialize once when the module loads.
    /// </summary>
    public class ModuleMelradexMaterialImport : IModule
    {
        public ModuleMelradexMaterialImport()
        {
        }

        public void Initialize()
        {
            // Services come from the global ServiceLocator, so it must already be set up by the
            // host.
            ILoggerFacade logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
            logger.Log("Module MelradexMaterialImport initializing", Category.Debug, Priority.None);
            IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // The name string is the Unity registration key; resolving IImport by this name, or
            // resolving all named IImport registrations, yields MelradexMaterialImport. Changing
            // the text changes the key callers must use.
            container.RegisterType<IImport, MelradexMaterialImport>("Import from MELRADEX Material Text File");
            logger.Log("Module MelradexMaterialImport initialized", Category.Debug, Priority.None);
        }
    }
}
