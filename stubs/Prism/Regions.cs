// Stands in for Prism 5 (Microsoft.Practices.Prism.Regions): regions, the adapters that bind them to controls, and the adapter mappings.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The views of a region; tells when views are added or removed.
    /// </summary>
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
    }

    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }
    }

    /// <summary>
    /// A region: the views of its control and the active ones.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();

        public string Name { get; set; }

        public IViewsCollection Views
        {
            get { return this.views; }
        }

        public IViewsCollection ActiveViews
        {
            get { return this.activeViews; }
        }

        private class ViewsCollection : ObservableCollection<object>, IViewsCollection
        {
        }
    }

    /// <summary>
    /// A region with at most one active view.
    /// </summary>
    public class SingleActiveRegion : Region
    {
    }

    /// <summary>
    /// Gives the behaviours attached to new regions; none are registered here.
    /// </summary>
    public interface IRegionBehaviorFactory
    {
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }

    /// <summary>
    /// Creates a region for a control and binds the two.
    /// </summary>
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            this.RegionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; set; }

        public IRegion Initialize(object regionTarget, string regionName)
        {
            var target = regionTarget as T;
            if (target == null)
            {
                throw new InvalidOperationException(string.Format("The adapter for {0} cannot adapt {1}.", typeof(T).Name, regionTarget));
            }
            var region = this.CreateRegion();
            region.Name = regionName;
            this.Adapt(region, target);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// Maps control types to the adapters that turn them into regions.
    /// </summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            this.mappings.Add(controlType, adapter);
        }

        /// <summary>
        /// Gives the adapter of the control type or of its nearest base type.
        /// </summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (this.mappings.TryGetValue(type, out adapter))
                {
                    return adapter;
                }
            }
            throw new KeyNotFoundException(string.Format("No region adapter is registered for {0}.", controlType));
        }
    }
}
