// Stands in for Prism 5 (Microsoft.Practices.Prism.Bootstrapper, .UnityExtensions): starts an application on a Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Base of the bootstrappers: the parts that do not depend on the container.
    /// </summary>
    /// <remarks>
    /// Nothing on the way through Run without a shell touches a PresentationFramework type, so a
    /// host without WPF can run it.
    /// </remarks>
    public abstract class Bootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public abstract void Run();

        protected abstract ILoggerFacade CreateLogger();

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>
        /// Creates the main window, or null for none.
        /// </summary>
        protected abstract DependencyObject CreateShell();

        /// <summary>
        /// Called after <see cref="CreateShell"/> when it gave a shell.
        /// </summary>
        protected virtual void InitializeShell()
        {
        }
    }
}

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// A bootstrapper that registers the application's services in a Unity container.
    /// </summary>
    public abstract class UnityBootstrapper : Bootstrapper
    {
        public IUnityContainer Container { get; protected set; }

        /// <summary>
        /// Creates the logger, the module catalogue and the container, configures them, creates the
        /// shell and initializes the modules, in this order.
        /// </summary>
        public override void Run()
        {
            this.Logger = this.CreateLogger();
            this.ModuleCatalog = this.CreateModuleCatalog();
            this.ConfigureModuleCatalog();
            this.Container = this.CreateContainer();
            this.ConfigureContainer();
            this.ConfigureRegionAdapterMappings();
            var shell = this.CreateShell();
            if (shell != null)
            {
                this.Shell = shell;
                this.InitializeShell();
            }
            this.InitializeModules();
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// Registers the logger, the module catalogue, the container, an event aggregator, the region
        /// services and the service locator, and makes that locator the current one.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            this.Container.RegisterInstance<ILoggerFacade>(this.Logger);
            this.Container.RegisterInstance<IModuleCatalog>(this.ModuleCatalog);
            this.Container.RegisterInstance<IUnityContainer>(this.Container);
            this.Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            this.Container.RegisterInstance<IRegionBehaviorFactory>(new RegionBehaviorFactory());
            this.Container.RegisterInstance(new RegionAdapterMappings());
            var locator = new UnityServiceLocatorAdapter(this.Container);
            this.Container.RegisterInstance<IServiceLocator>(locator);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        /// <summary>
        /// Gives the container's region adapter mappings; overrides add their control types.
        /// </summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            return this.Container.Resolve<RegionAdapterMappings>();
        }

        /// <summary>
        /// Resolves each module of the catalogue from the container and initializes it.
        /// </summary>
        protected virtual void InitializeModules()
        {
            foreach (var moduleType in this.ModuleCatalog.Modules.ToList())
            {
                ((IModule)this.Container.Resolve(moduleType)).Initialize();
            }
        }
    }

    /// <summary>
    /// The Unity container seen as a CommonServiceLocator service locator.
    /// </summary>
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return this.container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return this.container.ResolveAll(serviceType);
        }
    }
}
