using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// Registers the data model: one repository for each name in DataContextNames, each built on
    /// the registered IDatabaseConnectionProvider when it is first resolved, and the CAD side's
    /// ISheetMetalInterface on the SheetMetalInterface repository.
    /// </summary>
    public class ModuleDataModel : IModule
    {
        private readonly IUnityContainer container;

        public ModuleDataModel(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            foreach (var name in new[] { DataContextNames.SheetMetalInterface, DataContextNames.LocalContext, DataContextNames.ValdanoContext })
            {
                container.RegisterFactory<IRepository>(name, c => new Repository(c.Resolve<IDatabaseConnectionProvider>()), new ContainerControlledLifetimeManager());
            }

            container.RegisterFactory<ISheetMetalInterface>(c => new SheetMetalInterface(c.Resolve<IRepository>(DataContextNames.SheetMetalInterface)), new ContainerControlledLifetimeManager());

            if (container.IsRegistered<ILoggerFacade>())
            {
                container.Resolve<ILoggerFacade>().Log("Module data model initialized", Category.Debug, Priority.None);
            }
        }
    }
}
