using System;
using CommonServiceLocator;
using Microsoft.Practices.Prism.PubSubEvents;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Utility
{
	///<summary>
	///this service implements the interface <see cref="IEnabledEditState"/> and provides the necessary functionality 
	///for enabling the editing which is for example necessary for 'MultiPart' editing.
	///</summary>
	public class EnabledEditState : IEnabledEditState
	{
		public EnabledEditState()
		{
			IsEditingEnabled = false;
		}

		/// <summary>
		/// This property gets a value indicating whether editing is enabled.
		/// </summary>
		public bool IsEditingEnabled
		{
			get;
			private set;
		}

		/// <summary>
		/// If Editing had been disabled this method tries to enable editing by validating the the specified
		/// password. 
		/// </summary>
		/// <param name="password">The password for the repository for which editing is enabled.</param>
		/// <returns><c>true</c>, if editing is enabled.</returns>
		public bool EnableEditing(string password)
		{
			// Once enabled, the password is not checked again and no event is published, so
			// repeated calls are cheap and silent.
			if (IsEditingEnabled == false)
			{
				// The repository is resolved on every call, so it reflects the current options
				// rather than those at construction.
				var repository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
				if (repository.GetOptions().UsingPassword)
				{
					var optionPassword = repository.GetOptions().Password;
					// Ordinal comparison: case and culture matter, so "Abc" and "abc" do not
					// match.
					if (string.Compare(optionPassword, password, StringComparison.Ordinal) == 0)
					{
						IsEditingEnabled = true;
					}
				}
				else
				{
					// Without password protection, editing is enabled unconditionally, whatever
					// password is passed.
					IsEditingEnabled = true;
				}

				// The event is published only on a change to enabled; a wrong password leaves the
				// state false and publishes nothing.
				if (IsEditingEnabled)
				{ 
					var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
					eventAggregator.GetEvent<EditEnabledChangedEvent>().Publish(IsEditingEnabled);
				}
			}

			return IsEditingEnabled;
		}

		/// <summary>
		/// If Editing had been enabled this method disables editing.
		/// </summary>
		public void DisableEditing()
		{
			if (IsEditingEnabled)
			{
                // The state is cleared before publishing so subscribers reading IsEditingEnabled
                // see false.
                IsEditingEnabled = false;
				var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
				eventAggregator.GetEvent<EditEnabledChangedEvent>().Publish(IsEditingEnabled);
			}
		}
	}
}
