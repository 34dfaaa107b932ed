using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls.Ribbon;
using Microsoft.Practices.Prism.Regions;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Utility
{
	/// <summary>
	/// An adapter for items controls
	/// </summary>
	public class RibbonRegionAdapter : RegionAdapterBase<Ribbon>
	{
		public RibbonRegionAdapter(IRegionBehaviorFactory behaviorFactory)
			: base(behaviorFactory)
		{
		}

		/// <summary>
		/// Adapts an <see cref="ItemsControl"/> to an <see cref="IRegion"/>.
		/// </summary>
		/// <param name="region">The new region being used.</param>
		/// <param name="regionTarget">The object to adapt.</param>
		protected override void Adapt(IRegion region, Ribbon regionTarget)
		{
			// Views are mirrored into the ribbon items as they are added or removed; views already
			// in the region before this handler is attached are not copied.
			region.Views.CollectionChanged += (sender, e) =>
			                                         	{
			                                         		// Replace, Move and Reset actions are not handled,
			                                         		// so the ribbon keeps its items for those.
			                                         		switch (e.Action)
			                                         		{
			                                         			case NotifyCollectionChangedAction.Add:
			                                         				// Each new view must be a FrameworkElement, or the
			                                         				// cast in the loop throws InvalidCastException.
			                                         				foreach (FrameworkElement element in e.NewItems)
			                                         				{
			                                         					regionTarget.Items.Add(element);
			                                         				}

			                                         				break;
			                                         			case NotifyCollectionChangedAction.Remove:
			                                         				foreach (UIElement element in e.OldItems)
			                                         				{
			                                         					// The Contains check lets a view that was never
			                                         					// added to the ribbon be removed without error.
			                                         					if (regionTarget.Items.Contains(element))
			                                         					{
			                                         						regionTarget.Items.Remove(element);
			                                         					}
			                                         				}

			                                         				break;
			                                         		}
			                                         	};
		}

		/// <summary>
		/// Creates a new region instance that represents the behavior of ItemsControl regions.
		/// </summary>
		/// <returns>A new region instance.</returns>
		/// <remarks>
		/// Each call to this method must return a new instance.
		/// </remarks>
		protected override IRegion CreateRegion()
		{
			// A single-active region allows at most one active view at a time, although all added
			// views stay in the ribbon items.
			return new SingleActiveRegion();
		}
	}
}
