/*
 * Base class for an options category entry. ShowCommand wraps a DelegateCommand that can always
 * execute and forwards to the overridable OnShowAction hook, which does nothing unless a subclass
 * overrides it.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses
{
	public abstract class OptionsCategoryViewModelBase
	{
		private DelegateCommand _ShowCommand;


		public abstract string Title { get; }

		public OptionsCategoryViewModelBase()
		{
			_ShowCommand = new DelegateCommand(ShowAction, CanShowAction);
		}

		public ICommand ShowCommand
		{
			get { return _ShowCommand; }
		}

		/// <summary>
		/// Implements the actual command method of the <see cref="ShowCommand"/>.
		/// </summary>
		protected virtual void OnShowAction()
		{
		}


		private bool CanShowAction()
		{
			return true;
		}

		private void ShowAction()
		{
			// CanShowAction always returns true, so OnShowAction runs on every execution.
			if (CanShowAction())
			{
				OnShowAction();
			}
		}
	}
}
