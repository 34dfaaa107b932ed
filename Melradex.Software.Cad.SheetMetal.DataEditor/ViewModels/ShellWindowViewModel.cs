/*
 * Exposes the main window's commands and the popup dialogs other parts of the program call through
 * it. Each dialog method fills a popup view model, raises the matching interaction request, and
 * reads the user's answer back in the callback. Commands are created on first access and cached.
 * Most actions fetch their services from the service locator on every call and use the event
 * aggregator to coordinate with open content. Two events link the parts. An edit-enabled event
 * refreshes the edit-dependent commands. A close-content event lets open content veto or prepare
 * for imports, closing and clearing. Closing is a two-step protocol: the closing check records
 * whether the working copy should go live, and the closing action passes that choice on when the
 * connection is terminated.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using CommonServiceLocator;
using Unity;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
  /// <summary>
  /// The dialog methods return values captured from the Raise callback, so they report the user's
  /// answer only if the callback has run before Raise returns, as it does with a modal popup;
  /// otherwise each returns its defaults.
  /// </summary>
  public class ShellWindowViewModel : BindableBase, IInteractionRequestProvider
  {
    /// <summary>
    /// Cache for the localization service, filled on first use by the Localization property.
    /// </summary>
    ILocalization localization;

    /// <summary>
    /// Command fields stay null until their property is first read; the same instance is then
    /// returned each time, so RaiseCanExecuteChanged in OnEditEnabledChanged reaches the command
    /// the view is bound to.
    /// </summary>
    DelegateCommand exitCommand;
    DelegateCommand closedCommand;
    DelegateCommand closingCommand;
    DelegateCommand cancelClosingCommand;
    DelegateCommand editEnableCommand;

    DelegateCommand optionsCommand;
    DelegateCommand informationCommand;
    DelegateCommand melradexImportCommand;
    DelegateCommand valdanoImportCommand;
    DelegateCommand clearDatabaseCommand;
    DelegateCommand findCommand;

    /// <summary>
    /// One request per popup kind; the view attaches a trigger to each through the matching public
    /// property, and each method below raises only its own request.
    /// </summary>
    readonly InteractionRequest<INotification> notificationInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> confirmationInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> discardOrSaveConfirmationInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> textInputInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> lengthInputInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> angleInputInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> editEnableInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> optionsInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> informationInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> progressNotificationInteractionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> sqlDatabaseSelectionRequest = new InteractionRequest<INotification>();
    readonly InteractionRequest<INotification> nameListSelectionRequest = new InteractionRequest<INotification>();

    /// <summary>
    /// Starts as an empty string so the ordinal comparison in the FindText setter has an instance
    /// to call on.
    /// </summary>
    string findText = string.Empty;

    public ShellWindowViewModel()
    {
      // Edit-state changes are pushed through this event; the handler refreshes the edit-dependent
      // commands.
      var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
      eventAggregator.GetEvent<EditEnabledChangedEvent>().Subscribe(OnEditEnabledChanged);
      // Stays false unless the user chooses the save/activate answer in CanClosingAction, so
      // closing without changed data terminates with false.
      MakeLiveWorkingCopyDatabase = false;
    }

    #region IInteractionRequestProvider Members

    public bool IsEditingEnabled
    {
      get
      {
        // No value is cached here; each read asks the shared edit-state service, so the binding
        // only updates when OnEditEnabledChanged raises the property change.
        var enabledEditState = ServiceLocator.Current.GetInstance<IEnabledEditState>();
        return enabledEditState.IsEditingEnabled;
      }
    }

    public ICommand ExitCommand
    {
      get { return exitCommand ?? (exitCommand = new DelegateCommand(ExitAction)); }
    }

    public ICommand ClosedCommand
    {
      // Does nothing when executed.
      get { return closedCommand ?? (closedCommand = new DelegateCommand(() => { })); }
    }

    public ICommand ClosingCommand
    {
      // ClosingAction depends on the flag that CanClosingAction stores, so the check has to be
      // evaluated before the command is executed.
      get { return closingCommand ?? (closingCommand = new DelegateCommand(ClosingAction, CanClosingAction)); }
    }

    public ICommand CancelClosingCommand
    {
      // Does nothing when executed.
      get { return cancelClosingCommand ?? (cancelClosingCommand = new DelegateCommand(() => { })); }
    }

    public ICommand OptionsCommand
    {
      get { return optionsCommand ?? (optionsCommand = new DelegateCommand(OptionsAction, CanOptionsAction)); }
    }

    public ICommand InformationCommand
    {
      get { return informationCommand ?? (informationCommand = new DelegateCommand(InformationAction, CanInformationAction)); }
    }

    public ICommand MelradexImportCommand
    {
      get { return melradexImportCommand ?? (melradexImportCommand = new DelegateCommand(MelradexImportAction, CanMelradexImportAction)); }
    }

    public ICommand ValdanoImportCommand
    {
      get { return valdanoImportCommand ?? (valdanoImportCommand = new DelegateCommand(ValdanoImportAction, CanValdanoImportAction)); }
    }

    public ICommand ClearDatabaseCommand
    {
      get { return clearDatabaseCommand ?? (clearDatabaseCommand = new DelegateCommand(ClearDatabaseAction, CanClearDatabaseAction)); }
    }

    public ICommand FindCommand
    {
      get { return findCommand ?? (findCommand = new DelegateCommand(FindAction, CanFindAction)); }
    }
    public string FindText
    {
      get { return findText; }
      set
      {
        // Only an actual change, compared ordinally and so case-sensitively, raises
        // PropertyChanged. Setting "abc" over "ABC" notifies, but setting the same text again does
        // not.
        if (!findText.Equals(value, StringComparison.Ordinal))
        {
          findText = value;
          OnPropertyChanged(() => FindText);
        }
      }
    }

    public ICommand EditEnableCommand
    {
      get { return editEnableCommand ?? (editEnableCommand = new DelegateCommand(EditEnableAction, CanEditEnableAction)); }
    }

    public IInteractionRequest NotificationInteractionRequest
    {
      get { return notificationInteractionRequest; }
    }

    public IInteractionRequest ConfirmationInteractionRequest
    {
      get { return confirmationInteractionRequest; }
    }

    public IInteractionRequest DiscardOrSaveConfirmationInteractionRequest
    {
      get { return discardOrSaveConfirmationInteractionRequest; }
    }

    public IInteractionRequest TextInputInteractionRequest
    {
      get { return textInputInteractionRequest; }
    }

    public IInteractionRequest LengthInputInteractionRequest
    {
      get { return lengthInputInteractionRequest; }
    }

    public IInteractionRequest AngleInputInteractionRequest
    {
      get { return angleInputInteractionRequest; }
    }

    public IInteractionRequest OptionsInteractionRequest
    {
      get { return optionsInteractionRequest; }
    }

    public IInteractionRequest InformationInteractionRequest
    {
      get { return informationInteractionRequest; }
    }

    public IInteractionRequest EditEnableInteractionRequest
    {
      get { return editEnableInteractionRequest; }
    }

    public IInteractionRequest ProgressNotificationInteractionRequest
    {
      get { return progressNotificationInteractionRequest; }
    }

    public IInteractionRequest SqlDatabaseSelectionRequest
    {
      get { return sqlDatabaseSelectionRequest; }
    }

    public IInteractionRequest NameListSelectionRequest
    {
      get { return nameListSelectionRequest; }
    }

    /// <summary>
    /// Resolved lazily, so the service only has to be registered by the time the first localized
    /// text is needed.
    /// </summary>
    private ILocalization Localization
    {
      get { return localization ?? (localization = ServiceLocator.Current.GetInstance<ILocalization>()); }
    }

    /// <summary>
    /// Carries the user's activate-or-discard answer from CanClosingAction to ClosingAction.
    /// </summary>
    private bool MakeLiveWorkingCopyDatabase { get; set; }

    public void Notification(string notificationText)
    {
      var notificationViewModel = new NotificationViewModel
      {
        Message = notificationText
      };

      // The callback is empty because a notification has no answer to read.
      notificationInteractionRequest.Raise(new Notification { Content = notificationViewModel, Title = Localization.GetLocalizedMelradexMessage(60416, "Hinweis") }, notification =>
      {
      });
    }

    public bool Confirmation(string confirmationText, ConfirmationType confirmationType = ConfirmationType.OkCancel)
    {
      bool confirmed = false;
      var confirmationViewModel = new ConfirmationViewModel()
      {
        Message = confirmationText,
        AnswerType = confirmationType
      };

      confirmationInteractionRequest.Raise(new Notification { Content = confirmationViewModel, Title = Localization.GetLocalizedMelradexMessage(60415, "Bestätigen") }, notification =>
      {
        // Only DialogResult.Ok counts as confirmed. Any other result, including a popup closed
        // without an answer, leaves confirmed false.
        confirmed = (notification.Content as ConfirmationViewModel).Result == PopupWindowViewModelBase.DialogResult.Ok;
      });
      return confirmed;
    }

    public bool DiscardOrSaveConfirmation(string confirmationText, out bool saveConfirmed, SaveConfirmationType confirmationType = SaveConfirmationType.SaveDiscardCancel)
    {
      bool confirmed = false;
      bool isSaveConfirmed = false;
      var confirmationViewModel = new DiscardOrSaveConfirmationViewModel
      {
        Message = confirmationText,
        AnswerType = confirmationType
      };

      // The two outputs are independent flags. Save gives true and saveConfirmed true. Discard
      // gives true and saveConfirmed false. Any other result gives false for both.
      discardOrSaveConfirmationInteractionRequest.Raise(new Notification { Content = confirmationViewModel, Title = Localization.GetLocalizedMelradexMessage(60415, "Bestätigen") }, notification =>
      {
        var discardOrSaveConfirmationViewModel = notification.Content as DiscardOrSaveConfirmationViewModel;
        isSaveConfirmed = discardOrSaveConfirmationViewModel.Result == PopupWindowViewModelBase.DialogResult.Save;
        confirmed = ((discardOrSaveConfirmationViewModel.Result == PopupWindowViewModelBase.DialogResult.Save) || (discardOrSaveConfirmationViewModel.Result == PopupWindowViewModelBase.DialogResult.Discard));
      });
      saveConfirmed = isSaveConfirmed;
      return confirmed;
    }

    public bool TextInput(string title, string message, string label, out string text)
    {
      bool confirmed = false;
      string internalText = string.Empty;
      textInputInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = new StringInputViewModel { Label = label, Message = message }
      }, notification =>
      {
        var viewModel = (StringInputViewModel)notification.Content;
        confirmed = viewModel.Result == PopupWindowViewModelBase.DialogResult.Ok;
        // DisplayValue is copied even when the user cancels, so callers must check the return
        // value before trusting text.
        internalText = viewModel.DisplayValue;
      });
      text = internalText;
      return confirmed;
    }

    public bool LengthInput(string title, string message, string label, LengthRange range, out double length)
    {
      bool confirmed = false;
      // NaN is the value left in length if the callback never runs.
      double internalLength = double.NaN;
      lengthInputInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = new LengthInputViewModel { Range = range, Label = label, Message = message }
      }, notification =>
      {
        var viewModel = (LengthInputViewModel)notification.Content;
        confirmed = viewModel.Result == PopupWindowViewModelBase.DialogResult.Ok;
        // SystemValue is taken regardless of the result, so on Cancel length may still hold a
        // number; the return value tells whether it was accepted.
        internalLength = viewModel.SystemValue;
      });
      length = internalLength;
      return confirmed;
    }

    public bool AngleInput(string title, string message, string label, AngleRange range, out double angle)
    {
      bool confirmed = false;
      // Same scheme as LengthInput: NaN unless the callback assigns the popup's SystemValue.
      double internalAngle = double.NaN;
      angleInputInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = new AngleInputViewModel { Range = range, Label = label, Message = message }
      }, notification =>
      {
        var viewModel = (AngleInputViewModel)notification.Content;
        confirmed = viewModel.Result == PopupWindowViewModelBase.DialogResult.Ok;
        internalAngle = viewModel.SystemValue;
      });
      angle = internalAngle;
      return confirmed;
    }

    /// <summary>
    /// Unlike the other dialog methods, the result here is true when the user cancelled and false
    /// otherwise.
    /// </summary>
    public bool ProgressNotification(string title, AsyncDelegateCommand asyncCommand)
    {
      var progressNotification = new ProgressNotificationViewModel();
      bool isCanceled = false;
      // The command is handed to the popup view model before raising, so the popup can drive it
      // while it is shown.
      progressNotification.SetAsyncCommand(asyncCommand);
      progressNotificationInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = progressNotification
      }, notification =>
      {
        var viewModel = (ProgressNotificationViewModel)notification.Content;
        isCanceled = viewModel.Result == PopupWindowViewModelBase.DialogResult.Cancel;
      });
      return isCanceled;
    }

    public bool SqlDatabaseSelection(string title, string userLogin, string password, Predicate<string> sqlServerFilter, Predicate<string> databaseFilter, out string connectionString)
    {
      // The wait cursor covers the setup of the selection view model and is cleared before the
      // dialog appears.
      Mouse.OverrideCursor = Cursors.Wait;
      var sqlDatabaseSelection = new SqlDatabaseSelectionViewModel();
      bool confirmed = false;
      string tempConnectionString = string.Empty;
      try
      {
        // Windows authentication is chosen only when both credentials are null or empty. If only
        // one is given, SQL login is used and the missing part becomes an empty string.
        if (string.IsNullOrEmpty(userLogin) && string.IsNullOrEmpty(password))
          sqlDatabaseSelection.UseWindowsAuthentification = true;
        else
        {
          sqlDatabaseSelection.UserLogin = userLogin ?? string.Empty;
          sqlDatabaseSelection.Password = password ?? string.Empty;
        }
        sqlDatabaseSelection.SqlServerFilter = sqlServerFilter;
        sqlDatabaseSelection.DatabaseFilter = databaseFilter;

        // Cleared here so the dialog is not shown with the wait cursor.
        Mouse.OverrideCursor = null;

        sqlDatabaseSelectionRequest.Raise(new Notification
        {
          Title = title ?? string.Empty,
          Content = sqlDatabaseSelection
        }, notification =>
        {
          var viewModel = (SqlDatabaseSelectionViewModel)notification.Content;
          confirmed = viewModel.Result == PopupWindowViewModelBase.DialogResult.Ok;
          tempConnectionString = viewModel.ConnectionString;
        });
      }
      finally
      {
        // Also runs if setup or Raise throws, so the cursor is never left on wait.
        Mouse.OverrideCursor = null;
      }
      connectionString = tempConnectionString;
      return confirmed;
    }

    public bool NameListSelection(string title, string message, string headerName, bool isNoneAllowed, IEnumerable<string> names, out IEnumerable<string> selectedNames)
    {
      bool confirmed = false;
      // An empty list is the result if the callback never runs, so selectedNames is never null
      // from this path.
      IEnumerable<string> localSelectedName = new List<string>();

      var vm = new NameListSelectionViewModel(names, isNoneAllowed)
      {
        Message = message,
        Header = headerName
      };

      nameListSelectionRequest.Raise(new Notification
      {
        Title = title,
        Content = vm
      }, notification =>
      {
        // Reads the captured vm directly; it is the same object placed in the notification's
        // Content.
        confirmed = vm.Result == PopupWindowViewModelBase.DialogResult.Ok;
        localSelectedName = vm.SelectedNames;
      });
      selectedNames = localSelectedName;
      return confirmed;
    }
    #endregion IInteractionRequestProvider Members

    private void ExitAction()
    {
      // Closing the main window is what raises the window's closing sequence.
      Application.Current.MainWindow.Close();
    }

    private bool CanClosingAction()
    {
      // Open content gets the first chance to veto. A subscriber that sets Cancel stops the close
      // before any database question is asked.
      var closeContentEvent = new CloseContentEventArgs();
      var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
      eventAggregator.GetEvent<CloseContentEvent>().Publish(closeContentEvent);
      if (closeContentEvent.Cancel)
        return false;

      // The question is asked only when there is changed data. Cancel keeps the window open.
      // Otherwise the save/activate answer is stored for ClosingAction, and discard stores false.
      var hasChangedDataQueryInterface = ServiceLocator.Current.GetInstance<IChangedDataModelState>();
      if (hasChangedDataQueryInterface.HasChangedData)
      {
        bool isSaveConfirmed;
        if (!DiscardOrSaveConfirmation(Localization.GetLocalizedMelradexMessage(60417, "Soll die geänderte Datenbank aktiviert oder verworfen werden."), out isSaveConfirmed, SaveConfirmationType.ActivateDiscardCancel))
          return false;
        // The flag is set as a side effect of the check, so each evaluation may show the dialog
        // again and overwrite the earlier answer.
        MakeLiveWorkingCopyDatabase = isSaveConfirmed;
      }
      return true;
    }

    private void ClosingAction()
    {
      // Only a working-copy provider has a Terminate step. Any other provider type makes the cast
      // yield null, and closing then does nothing here.
      var databaseConnectionProvider = ServiceLocator.Current.GetInstance<IDatabaseConnectionProvider>() as WorkingCopyDatabaseConnectionProvider;

      if (databaseConnectionProvider != null)
        databaseConnectionProvider.Terminate(MakeLiveWorkingCopyDatabase);
    }

    private bool CanOptionsAction()
    {
      return true;
    }

    private void OptionsAction()
    {
      var unsavedDataQueryInterface = ServiceLocator.Current.GetInstance<IUnsavedDataState>();
      // If there is unsaved data and the save request reports failure, the options dialog is not
      // opened. Without unsaved data the request is never made.
      if ((unsavedDataQueryInterface.HasUnsavedData) && (!unsavedDataQueryInterface.SaveUnsavedDataRequest()))
        return;

      // Busy is set before the modal options dialog opens.
      ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();

      var title = Localization.GetLocalizedMelradexMessage(60418, "Einstellungen");
      optionsInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = new OptionsViewModel()
      }, vm => { });
    }

    private bool CanInformationAction()
    {
      return true;
    }

    private void InformationAction()
    {
      var title = Localization.GetLocalizedMelradexMessage(60419, "Informationen");
      informationInteractionRequest.Raise(new Notification
      {
        Title = title,
        Content = new InformationViewModel()
      }, vm => { });
    }

    private bool CanMelradexImportAction()
    {
      // Imports are allowed only while editing is enabled; OnEditEnabledChanged re-queries this
      // when the state changes.
      var enabledEditState = ServiceLocator.Current.GetInstance<IEnabledEditState>();
      return enabledEditState.IsEditingEnabled;
    }

    private void MelradexImportAction()
    {
      // Open content may veto the import. If any subscriber sets Cancel, no importer is resolved.
      var closeContentEvent = new CloseContentEventArgs();
      var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
      eventAggregator.GetEvent<CloseContentEvent>().Publish(closeContentEvent);
      if (closeContentEvent.Cancel) return;

      var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
      // The importer is a named Unity registration, so this string must match the registration
      // name exactly.
      IImport import = container.Resolve<IImport>("Import from MELRADEX Material Text File");
      // If the user dismisses the connection dialog, nothing is imported and no report is
      // published.
      if (import.ShowUserDefinedConnectionDlg())
      {
        import.TargetRepository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
        var importsCommand = new AsyncDelegateCommand(import.Import);
        // The cancel result returned by ProgressNotification is not checked; a report, if any, is
        // published either way.
        ProgressNotification(Localization.GetLocalizedMelradexMessage(60420, "MELRADEX Material Import"), importsCommand);
        if (import.ImportReport != null)
        {
          // The report is published only when the importer produced one, and the report view is
          // left to the subscribers.
          var importReport = new ReportEventArgs(ReportType.Import) { Title = Localization.GetLocalizedMelradexMessage(60421, "Bericht zum MELRADEX Material Import"), Report = import.ImportReport };
          eventAggregator.GetEvent<ReportEvent>().Publish(importReport);
        }
      }
    }

    private bool CanValdanoImportAction()
    {
      var enabledEditState = ServiceLocator.Current.GetInstance<IEnabledEditState>();
      return enabledEditState.IsEditingEnabled;
    }

    /// <summary>
    /// Same sequence as the other import: content veto, named importer, connection dialog, progress
    /// popup, then an optional report.
    /// </summary>
    private void ValdanoImportAction()
    {
      var closeContentEvent = new CloseContentEventArgs();
      var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
      eventAggregator.GetEvent<CloseContentEvent>().Publish(closeContentEvent);
      if (closeContentEvent.Cancel) return;
      var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
      // Resolved by a different registration name, so each import command gets its own importer.
      IImport import = container.Resolve<IImport>("Import from TruTops Bend Database");
      if (import.ShowUserDefinedConnectionDlg())
      {
        import.TargetRepository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
        var importsCommand = new AsyncDelegateCommand(import.Import);
        ProgressNotification(Localization.GetLocalizedMelradexMessage(60422, "TruTops Bend Import"), importsCommand);
        if (import.ImportReport != null)
        {
          var importReport = new ReportEventArgs(ReportType.Import) { Title = Localization.GetLocalizedMelradexMessage(60423, "Bericht zum TruTops Bend Import"), Report = import.ImportReport };
          eventAggregator.GetEvent<ReportEvent>().Publish(importReport);
        }
      }
    }

    /// <summary>
    /// Clearing is allowed only while editing is enabled.
    /// </summary>
    private bool CanClearDatabaseAction()
    {
      var enabledEditState = ServiceLocator.Current.GetInstance<IEnabledEditState>();
      return enabledEditState.IsEditingEnabled;
    }

    private void ClearDatabaseAction()
    {
      // Nothing happens unless the user confirms.
      if (Confirmation(Localization.GetLocalizedMelradexMessage(60424, "Wollen Sie wirklich alle Daten löschen?"), ConfirmationType.YesNo))
      {
        // Busy is set only after the user has confirmed.
        ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();
        // The Immediately request asks content to close at once, and Cancel is not checked
        // afterwards, so content cannot stop the clear.
        var closeContentEvent = new CloseContentEventArgs(CloseContentRequest.Immediately);
        var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        eventAggregator.GetEvent<CloseContentEvent>().Publish(closeContentEvent);
        var repository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
        // With no local repository registered instance, the content is still closed but nothing is
        // recreated.
        if (repository != null)
          repository.RecreateRepository();
      }
    }

    private bool CanFindAction()
    {
      return true;
    }

    private void FindAction()
    {
      // Empty text publishes nothing and keeps the box as it is.
      if (!string.IsNullOrEmpty(findText))
      {
        var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        eventAggregator.GetEvent<FindEvent>().Publish(findText);
        // Clearing through the property rather than the field raises PropertyChanged, so the bound
        // search box empties.
        FindText = string.Empty;
      }
    }

    private bool CanEditEnableAction()
    {
      return true;
    }

    private void EditEnableAction()
    {
      // Busy is set on both branches, before either the password dialog or the state change.
      ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();
      var enabledEditState = ServiceLocator.Current.GetInstance<IEnabledEditState>();
      if (!enabledEditState.IsEditingEnabled)
      {
        // The enable and disable calls exist on the concrete EnabledEditState, so the service must
        // be that type for either branch to work.
        var enabledEditingState = enabledEditState as Utility.EnabledEditState;
        var repository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
        // With a password option set, the dialog receives the state object and is left to enable
        // editing itself. Otherwise editing is enabled at once with null.
        if (repository.GetOptions().UsingPassword)
        {
          var title = Localization.GetLocalizedMelradexMessage(60425, "Änderungsmodus freigeben");
          editEnableInteractionRequest.Raise(new Notification
          {
            Title = title,
            Content = new EditEnableViewModel(enabledEditingState)
          }, vm => { });
        }
        else
          enabledEditingState.EnableEditing(null);
      }
      else
      {
        var unsavedDataQueryInterface = ServiceLocator.Current.GetInstance<IUnsavedDataState>();
        // Leaving edit mode first gives unsaved data a chance to be saved. A failed save request
        // keeps editing enabled.
        if ((unsavedDataQueryInterface.HasUnsavedData) && (!unsavedDataQueryInterface.SaveUnsavedDataRequest()))
          return;
        var enabledEditingState = enabledEditState as Utility.EnabledEditState;
        enabledEditingState.DisableEditing();
      }
    }

    private void OnEditEnabledChanged(bool isEditingEnabled)
    {
      // The argument is not used; IsEditingEnabled reads the state service again, and the three
      // commands whose checks depend on edit state are told to re-query.
      OnPropertyChanged(() => IsEditingEnabled);
      ((DelegateCommand)MelradexImportCommand).RaiseCanExecuteChanged();
      ((DelegateCommand)ValdanoImportCommand).RaiseCanExecuteChanged();
      ((DelegateCommand)ClearDatabaseCommand).RaiseCanExecuteChanged();
    }
  }
}
