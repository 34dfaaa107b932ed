namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Infrastructure.InteractionRequests.ViewModels;
    using Infrastructure.Interfaces;
    using CommonServiceLocator;
    using Utility;

    /// <summary>View model for password checking.</summary>
    public class EditEnableViewModel : PopupWindowViewModelBase
    {
        #region fields

        private string userPassword;
        private EnabledEditState editEnableState;

        #endregion

        #region constructors and destructors

        /// <summary>Constructor.</summary>
        public EditEnableViewModel(EnabledEditState editEnabledState)
        {
            this.userPassword = string.Empty;
            this.editEnableState = editEnabledState;
            // Registers the property so SetError can attach validation messages to it.
            this.AddPropertyForErrorData(() => this.UserPassword);
        }

        #endregion

        #region properties

        /// <summary>Gets or sets the password entered by the user.</summary>
        public string UserPassword
        {
            get
            {
                return this.userPassword;
            }

            set
            {
                if (string.Compare(this.userPassword, value, System.StringComparison.Ordinal) != 0)
                {
                    this.userPassword = value;
                }

                // Any edit, even to the same text, clears a previous wrong-password error, so the
                // message disappears as soon as the user types again.
                this.SetError(() => this.UserPassword, string.Empty);
                // OK availability depends on the password being non-empty, so the command must
                // re-query CanOkAction after every change.
                this.RaiseCanOKActionChanged();
            }
        }

        /// <summary>Return the OK action command, so that a view can bind.</summary>
        public ICommand OkCommand
        {
            get
            {
                return base.OkCommand;
            }
        }

        /// <summary>Return the CANCEL action command, so that a view can bind.</summary>
        public ICommand CancelCommand
        {
            get
            {
                return base.CancelCommand;
            }
        }

        #endregion

        #region methods

        protected override bool CanOkAction()
        {
            // A null or empty password keeps OK disabled regardless of the base conditions.
            if (string.IsNullOrEmpty(this.userPassword))
            {
                return false;
            }
            return base.CanOkAction();
        }

        /// <summary>Action if the OK action command is executed, that is bound to the view.</summary>
        protected override void OkAction()
        {
            // Checked again here because the action can be invoked without the command's
            // CanExecute having been consulted.
            if (this.CanOkAction())
            {
                // set cursor state busy
                ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();

                // Editing is enabled only when EnableEditing returns true; on false the dialog
                // stays open and the error is shown on the password field instead of closing.
                if (this.editEnableState.EnableEditing(this.userPassword) == true)
                {
                    base.OkAction();
                }
                else
                {
                    var localization = ServiceLocator.Current.GetInstance<ILocalization>();
                    this.SetError(() => this.UserPassword, localization.GetLocalizedMelradexMessage(60406, "Das Passwort ist falsch!"));
                }
            }
        }

        #endregion
    }
}
