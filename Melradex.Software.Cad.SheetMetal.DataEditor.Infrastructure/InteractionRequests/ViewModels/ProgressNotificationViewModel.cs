namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;

    /// <summary>
    /// View model for a simple progress information.
    /// The instance must be asynchronous.
    /// </summary>
    public class ProgressNotificationViewModel : PopupWindowViewModelBase, IPopupWindowActionAware
    {
        #region Members
        /// <summary>
        /// One token source serves the whole lifetime of the dialog; once cancelled it cannot be
        /// reset, so each instance runs one command.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
        private AsyncDelegateCommand asyncCommand;

        private DialogResult result;
        #endregion Members

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressNotificationViewModel"/> class.
        /// </summary>
        public ProgressNotificationViewModel()
        {
            // NOTE: ctor of base-class must be called first
            this.Progress = new ProgressStatus();
            // Sample values so the designer shows a partly filled progress bar.
            if (DesignMode.IsInDesignMode)
            {
                this.Progress.Message = "Schritt so und so";
                this.Progress.Maximum = 100;
                this.Progress.Current = 30;
            }
        }

        /// <summary>
        /// Gets or sets the result of this notification.
        /// </summary>
        public override DialogResult Result
        {
            get { return this.result; }
            set
            {
                // The cancel command is only refreshed on a real change, because its availability
                // depends on Result.
                if (this.result != value)
                {
                    this.result = value;
                    this.OnPropertyChanged(() => this.Result);
                    this.cancelCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the progress status.
        /// </summary>
        public IProgressStatus Progress { get; set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand => this.cancelCommand;

        /// <summary>
        /// Sets the asynchronous command which will be processed.
        /// If the command is successfully completed the view is automatically closed if instance of this view model
        /// was created in <code>AskUserForProgressNotification</code>.
        /// </summary>
        /// <param name="asyncCommand">The asynchronous command.</param>
        public void SetAsyncCommand(AsyncDelegateCommand asyncCommand)
        {
            this.asyncCommand = asyncCommand;
            var localization = ServiceLocator.Current.GetInstance<ILocalization>();
            this.Progress.Message = localization.GetLocalizedMelradexMessage(60508, "Initialisierung");
            // The progress starts at 0 of 1 until the command reports its own maximum.
            this.Progress.Maximum = 1;
            this.Progress.Current = 0;
            // The token is handed over before Execute, so the command can watch for cancellation
            // from its first step.
            this.Progress.CancellationToken = this.cts.Token;
            // The handler is attached before the command starts, so a command that finishes at
            // once still closes the dialog.
            this.Progress.AsyncCompleted += this.OnAsyncCommandCompleted;
            this.asyncCommand.Execute(this.Progress);
        }

        /// <summary>
        /// Converts the view model data into a textual representation format.
        /// </summary>
        /// <returns>The textual representation.</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Retrieves whether cancel action can be execute or not.
        /// </summary>
        /// <returns><c>true</c> if it can be cancel action, otherwise <c>false</c></returns>
        protected override bool CanCancelAction()
        {
            // Once the result is Cancel, cancelling again is turned off.
            return this.Result != DialogResult.Cancel;
        }

        /// <summary>
        /// Cancel the currently asynchronous progress notification action.
        /// </summary>
        protected override void CancelAction()
        {
            if (this.CanCancelAction())
            {
                this.cts.Cancel();
            }
        }

        /// <summary>
        /// Retrieves whether it is possible to close this instance or not.
        /// </summary>
        /// <returns><c>true</c> if closing is possible, otherwise <c>false</c></returns>
        protected override bool CanClosingAction()
        {
            // While the result is still None the command is running, so closing the window is
            // refused.
            return this.Result != DialogResult.None;
        }

        /// <summary>
        /// Forces cancel of current asynchronous command.
        /// </summary>
        protected override void CancelClosingAction()
        {
            // A close attempt during the run requests cancellation instead; the dialog then closes
            // through the completion handler.
            if (this.Result == DialogResult.None)
            {
                this.cts.Cancel();
            }
        }

        /// <summary>
        /// Handles the task when async command is completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Information about async command termination.</param>
        private void OnAsyncCommandCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Errors are checked before Cancelled, so a failed command is reported to the user as
            // well as ending with Cancel.
            if (e.Error != null)
            {
                // an exception is thrown in async command
                this.Result = DialogResult.Cancel;
                var requestProvider = ServiceLocator.Current.GetInstance<IInteractionRequestProvider>();
                requestProvider.Notification(e.Error.Message);
                this.Result = DialogResult.Cancel;
            }
            else if (e.Cancelled)
            {
                this.Result = DialogResult.Cancel;
            }
            else
            {
                this.Result = DialogResult.Ok;
            }

            // The dialog closes in every case, including error and cancellation.
            this.CloseDialog();
        }

        /// <summary>
        /// Closes this dialog. Invoked when an error occurs or if command has completed successfull.
        /// </summary>
        private void CloseDialog()
        {
            // The host window may be absent, for example when the view model is not shown in a
            // popup window.
            if (this.HostWindow != null)
            {
                this.HostWindow.Close();
            }
        }
    }
}
