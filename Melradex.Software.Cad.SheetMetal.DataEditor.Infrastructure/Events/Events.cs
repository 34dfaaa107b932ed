/*
 * Prism event-aggregator event types and their payload classes let modules publish and subscribe
 * to report, show, add, delete, copy, close, find and change notifications without referencing
 * each other. The generic events are closed over an entity type, so each entity type gets its own
 * channel. Several payload subclasses fix ItemsType through the base constructor, so subscribers
 * that filter on ItemsType see the interface type rather than the concrete argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Microsoft.Practices.Prism.PubSubEvents;

using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events
{
	public class ReportEvent : PubSubEvent<ReportEventArgs>
	{
	}

	public class ReportEventArgs
	{
		public ReportEventArgs()
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor; Title and Report stay null until set.
		/// </summary>
		public ReportEventArgs(ReportType type)
			: this()
		{
			Type = type;
		}


		public ReportType Type { get; set; }
		public string Title { get; set; }
		public ICollection<string> Report { get; set; }
	}

	public class ShowItemsEventArgs
	{
		public ShowItemsEventArgs(Type itemsType)
		{
			ItemsType = itemsType;
		}

		public Type ItemsType { get; private set; }
	}

	public class ShowItemsEvent : PubSubEvent<ShowItemsEventArgs>
	{
	}

	public class ShowFormulariesEventArgs : ShowItemsEventArgs
	{
		/// <summary>
		/// ItemsType is fixed to IFormulary, so a formulary request looks like any other show-items
		/// request, with the assignment carried alongside.
		/// </summary>
		public ShowFormulariesEventArgs(Constants.FormularyAssignment assignment)
			: base(typeof(IFormulary))
		{
			Assignment = assignment;
		}

		public Constants.FormularyAssignment Assignment { get; private set; }
	}

	public class ShowItemEvent<TEntity> : PubSubEvent<TEntity>
	{
	}

	public class AddItemEventArgs
	{
		public AddItemEventArgs(Type itemsType)
		{
			ItemsType = itemsType;
		}

		public Type ItemsType { get; private set; }
	}

	public class AddItemEvent: PubSubEvent<AddItemEventArgs>
	{

	}

	public class EditEnabledChangedEvent : PubSubEvent<bool>
	{
	}

	public class ItemDeletedEvent<TEntity> : PubSubEvent<TEntity>
	{
	}

	public class DeleteItemsEventArgs<TEntity>
	{
		public DeleteItemsEventArgs(IEnumerable<TEntity> items)
		{
			// Copies the sequence into a new list, so later changes to the caller's collection do
			// not alter the payload.
			Items = new List<TEntity>(items);
		}

		/// <summary>
		/// The single-item overload wraps the item in a one-element list, so subscribers always
		/// read Items the same way.
		/// </summary>
		public DeleteItemsEventArgs(TEntity item)
		{
			Items = new List<TEntity>();
			Items.Add(item);
		}

		public ICollection<TEntity> Items { get; private set; }
	}

	public class DeleteItemsEvent<TEntity> : PubSubEvent<DeleteItemsEventArgs<TEntity>>
	{
	}

	public class ItemAddedEvent<TEntity> : PubSubEvent<TEntity>
	{
	}

	public class AddToolPistonEventArgs: AddItemEventArgs
	{
		/// <summary>
		/// ItemsType is fixed to IToolPiston, and the piston group and tool list travel with the
		/// request.
		/// </summary>
		public AddToolPistonEventArgs(IToolPistonGroup toolGroup, IToolList toolList)
			: base(typeof(IToolPiston))
		{
			this.ToolPistonGroup = toolGroup;
			this.ToolList = toolList;
		}

		public IToolPistonGroup ToolPistonGroup { get; private set; }
		public IToolList ToolList { get; private set; }
	}

	public class CopyItemEvent<TEntity> : PubSubEvent<TEntity>
	{
	}

	public class DebugShowContentEventArgs
	{
		public DebugShowContentEventArgs(DebugShowContent showContent)
		{
			ShowContent = showContent;
		}

		public DebugShowContent ShowContent { get; set; }
		
	}

	public class DebugShowContentEvent : PubSubEvent<DebugShowContentEventArgs>
	{
	}

	public class UnitsChangedEvent : PubSubEvent<EventArgs>
	{
	}

	public class DataModelChangedEvent : PubSubEvent<EventArgs>
	{
	}

	public class CloseContentEventArgs
	{
		public CloseContentEventArgs()
		{
			// Without an explicit request the default is ConfirmChangings.
			this.Cancel = false;
			this.Request = CloseContentRequest.ConfirmChangings;
		}

		public CloseContentEventArgs(CloseContentRequest request)
		{
			this.Cancel = false;
			this.Request = request;
		}

		/// <summary>
		/// Cancel starts false in both constructors and has a public setter, so subscribers can
		/// change it on the shared instance. Request, by contrast, is fixed at construction.
		/// </summary>
		public bool Cancel { get; set; }

		public CloseContentRequest Request { get; private set; }
	}

	public class CloseContentEvent : PubSubEvent<CloseContentEventArgs>
	{
	}

	public class FindEvent : PubSubEvent<string>
	{
	}

	/// <summary>
	/// Uses CancelEventArgs, whose Cancel flag subscribers can set on the shared instance.
	/// </summary>
	public class CloseEvent : PubSubEvent<CancelEventArgs>
	{
	}

}
