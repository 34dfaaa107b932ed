/*
 * Runs the options popup, where a general page and a units page can each be shown and then applied
 * or discarded. The constructor builds the two categories and routes their ShowEvent to
 * OnShowContent, which swaps the displayed content and records its type in a static field, so the
 * next dialog opens on the same page. While content is shown, its PropertyChanged events go to
 * DoOptionsContentViewModelPropertyChanged, which copies its Error text into StatusMessage and
 * HasError and refreshes the OK command. OK asks each category's content to apply itself and
 * notifies the user on failure, while Cancel recreates the local in-memory repository. Both then
 * set the busy state, call the base action and detach the content handler.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using CommonServiceLocator;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels;
    using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses;
    using MockUps = Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Input;

    /// <summary>
    /// Defines the ViewModel for the OptionsView.
    /// </summary>
    internal class OptionsViewModel : PopupWindowViewModelBase
    {
        /// <summary>
        /// Shared by all instances, so the last shown page carries over to the next dialog; it is
        /// null until OnShowContent has run once.
        /// </summary>
        private static Type lastContentViewModelType;
        /// <summary>
        /// The order in which categories are added here is the order in which OkAction calls
        /// OnOkAction on their contents.
        /// </summary>
        private readonly ICollection<OptionsCategoryViewModelBase> categories = new List<OptionsCategoryViewModelBase>();
        private readonly InteractionRequest<INotification> interactionRequest = new InteractionRequest<INotification>();
        private OptionsContentViewModelBase contentItem;
        private DelegateCommand okCommand;
        private DelegateCommand cancelCommand;
        private ILocalization localization;
        private string statusMessage = string.Empty; 

        public OptionsViewModel()
        {
            // The base commands are kept as DelegateCommand so the property-change handler can
            // call RaiseCanExecuteChanged on OK.
            this.okCommand = base.OkCommand;
            this.cancelCommand = base.CancelCommand;

            OptionsCategoryViewModel generalCategory = new OptionsCategoryViewModel(new GeneralContentViewModel());
            generalCategory.ShowEvent += OnShowContent;
            this.categories.Add(generalCategory);

            OptionsCategoryViewModel unitCategory = new OptionsCategoryViewModel(new UnitsContentViewModel());
            unitCategory.ShowEvent += OnShowContent;
            this.categories.Add(unitCategory);

            // Reopens on the page shown last; if the stored type matches no category, contentItem
            // stays null and the general page is used below.
            if (lastContentViewModelType != null)
            {
                foreach (OptionsCategoryViewModel category in this.categories)
                {
                    if (lastContentViewModelType == category.Content.GetType())
                    {
                        this.contentItem = category.Content;
                    }
                }
            }

            if (this.contentItem == null)
            {
                this.contentItem = generalCategory.Content;
            }

            // The handler is kept in an event field so the same delegate can be detached again in
            // OkAction, CancelAction and OnShowContent.
            this.optionContentPropertyChanged = DoOptionsContentViewModelPropertyChanged;
            this.contentItem.PropertyChanged += this.optionContentPropertyChanged;
        }

        private event PropertyChangedEventHandler optionContentPropertyChanged;

        public override bool HasError
        {
            get
            {
                return base.HasError;
            }

            protected set
            {
                base.HasError = value;
            }
        }

        public string StatusMessage
        {
            get
            {
                return this.statusMessage;
            }

            protected set
            {
                // The ordinal comparison means PropertyChanged is raised only when the text
                // actually changes.
                if (!string.Equals(this.statusMessage, value, System.StringComparison.Ordinal))
                {
                    this.statusMessage = value;
                    this.OnPropertyChanged(() => this.StatusMessage);
                }
            }
        }

        public ICollection<OptionsCategoryViewModelBase> Categories
        {
            get 
            { 
                return this.categories; 
            }
        }

        public OptionsContentViewModelBase ContentItem
        {
            get
            {
                return this.contentItem;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return this.okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand;
            }
        }

        public IInteractionRequest ConfirmationInteractionRequest
        {
            get
            {
                return this.interactionRequest;
            }
        }

        protected ILocalization Localization
        {
            get
            {
                // Resolved on first use and cached: from the service locator at run time, or from
                // the design-mode mock-up inside a designer.
                if (this.localization == null)
                {
                    if (!MockUps.DesignMode.IsInDesignMode)
                    {
                        this.localization = ServiceLocator.Current.GetInstance<ILocalization>();
                    }
                    else
                    {
                        this.localization = MockUps.DesignMode.Localization;
                    }
                }

                return this.localization;
            }
        }

        protected override bool CanOkAction()
        {
            // Only the currently shown content item is consulted here.
            if (this.ContentItem.HasError)
            {
                return false;
            }

            return base.CanOkAction();
        }

        protected override void OkAction()
        {
            if (this.CanOkAction())
            {
                // first stays true only while every OnOkAction so far has returned true. After the
                // first false, the remaining contents are still applied but their results are
                // ignored. For example, if general returns false, units is still called and the
                // notification below is raised.
                bool first = true;
                foreach (OptionsCategoryViewModel category in Categories)
                {
                    if (first == true)
                    {
                        first = category.Content.OnOkAction();
                    }
                    else
                    {
                        category.Content.OnOkAction();
                    }
                }

                if (first == false)
                {
                    // The message and title come from localized ids with fallback text. The
                    // callback is empty, so execution goes on to the base OK action whatever the
                    // outcome.
                    NotificationViewModel notifyViewModel = new NotificationViewModel();

                    notifyViewModel.Message = Localization.GetLocalizedMelradexMessage(60414, "Beim Speichern der Optionen ist ein Fehler aufgetreten. ");
                    interactionRequest.Raise(new Notification
                    { 
                        Content = notifyViewModel, 
                        Title = this.Localization.GetLocalizedMelradexMessage(60415, "Bestätigen") 
                    }, notification => { });
                }

                ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();
                base.OkAction();

                // Detached after the action so this view model no longer reacts to changes on the
                // content item.
                this.contentItem.PropertyChanged -= this.optionContentPropertyChanged;
            }
        }

        protected override bool CanCancelAction()
        {
            return base.CanCancelAction();
        }

        protected override void CancelAction()
        {
            if (this.CanCancelAction())
            {
                // do not call Repository.SaveEntries()
                ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();

                // Call Repository.RecreateInMemory() to recreate Database from old stuff
                ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext).RecreateInMemory();

                base.CancelAction();

                // Detached for the same reason as in OkAction.
                this.contentItem.PropertyChanged -= this.optionContentPropertyChanged;
            }
        }

        private void DoOptionsContentViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanOkAction reads ContentItem.HasError, so OK's enabled state is re-queried on every
            // content property change.
            this.okCommand.RaiseCanExecuteChanged();

            this.StatusMessage = this.ContentItem.Error;
            // Any non-empty error text sets HasError, and a null or empty Error clears it.
            this.HasError = !string.IsNullOrEmpty(this.StatusMessage);
        }

        private void OnShowContent(object sender, EventArgs args)
        {
            ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();

            // Senders that are not OptionsCategoryViewModel change nothing further, although the
            // busy state has already been set.
            OptionsCategoryViewModel category = sender as OptionsCategoryViewModel;

            if (category != null)
            {
                // The handler moves from the old content to the new one, so only the shown page
                // drives the status message and the OK state.
                this.ContentItem.PropertyChanged -= this.optionContentPropertyChanged;
                this.contentItem = category.Content;
                this.contentItem.PropertyChanged += this.optionContentPropertyChanged;
                this.OnPropertyChanged(() => this.ContentItem);
                // The constructor of the next OptionsViewModel reads this type to select the
                // starting page.
                OptionsViewModel.lastContentViewModelType = category.Content.GetType();
            }
        }
    }
}
