/*
 * A Prism module whose Initialize registers TruTopsBendImport in the Unity container as a named
 * IImport, logging before and after.
 */
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using CommonServiceLocator;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport
{
  public class ModuleValdanoImport : IModule
  {
    public ModuleValdanoImport()
    {
    }

    public void Initialize()
    {
      // Both services come from the global ServiceLocator, which must be set up before this runs.
      ILoggerFacade logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
      logger.Log("Module Valdano Import initializing", Category.Debug, Priority.None);
      IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();
      // The name string is the registration key, so several IImport implementations can coexist
      // and be resolved by name.
      container.RegisterType<IImport, TruTopsBendImport>("Import from TruTops Bend Database");
      logger.Log("Module Valdano Import initialized", Category.Debug, Priority.None);
    }
  }
}
