// Stands in for Prism 5 (Microsoft.Practices.Prism.Modularity): modules and the catalogue the bootstrapper initializes.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleCatalog
    {
        /// <summary>
        /// Gets the module types in the order they were added.
        /// </summary>
        IEnumerable<Type> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> modules = new List<Type>();

        public IEnumerable<Type> Modules
        {
            get { return this.modules; }
        }

        public ModuleCatalog AddModule(Type moduleType)
        {
            this.modules.Add(moduleType);
            return this;
        }
    }
}
