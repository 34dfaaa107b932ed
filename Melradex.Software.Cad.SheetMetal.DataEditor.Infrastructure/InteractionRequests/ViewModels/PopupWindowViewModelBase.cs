/*
 * Provides the shared base for popup dialog view models. It builds one DelegateCommand per button,
 * records the pressed button in Result, and closes HostWindow, which PopupWindowAction assigns
 * through IPopupWindowActionAware. ClosedCommand runs ClosedAction, which turns a Result still at
 * None into Cancel. The class also implements IDataErrorInfo over a table of registered property
 * names: SetError updates one message, Error joins them, and HasError follows the joined text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    ///<summary>
    ///Tipp: DataTemplate InlineConfirmationPopupTemplate.xaml
    ///</summary>
    public abstract class PopupWindowViewModelBase : BindableBase, IDataErrorInfo, IPopupWindowActionAware
    {
        #region Fields

        /// <summary>
        /// These commands are protected so derived view models can re-expose them as ICommand. Each
        /// one pairs a virtual action with its virtual Can method.
        /// </summary>
        protected readonly DelegateCommand okCommand;
        protected readonly DelegateCommand cancelCommand;
        protected readonly DelegateCommand yesCommand;
        protected readonly DelegateCommand noCommand;
        protected readonly DelegateCommand saveCommand;
        protected readonly DelegateCommand discardCommand;
        protected readonly DelegateCommand applyCommand;

        /// <summary>
        /// These commands are reachable only through the ICommand properties below, and
        /// closedCommand has no can-execute check.
        /// </summary>
        private readonly DelegateCommand closedCommand;
        private readonly DelegateCommand closingCommand;
        private readonly DelegateCommand cancelClosingCommand;

        /// <summary>
        /// Backing field for HasError. SetError changes it, and the value is never set directly
        /// from outside the class.
        /// </summary>
        private bool hasError;
        /// <summary>
        /// Only properties registered through AddPropertyForErrorData take part in error tracking.
        /// </summary>
        readonly Dictionary<string, string> propertiesErrorData = new Dictionary<string, string>();
        #endregion

        #region Construction

        public PopupWindowViewModelBase()
        {
            // The Can methods are passed as delegates, so DelegateCommand queries the derived
            // class's overrides even though the commands are built in this base constructor.
            okCommand = new DelegateCommand(OkAction, CanOkAction);
            cancelCommand = new DelegateCommand(CancelAction, CanCancelAction);

            yesCommand = new DelegateCommand(YesAction, CanYesAction);
            noCommand = new DelegateCommand(NoAction, CanNoAction);

            saveCommand = new DelegateCommand(SaveAction, CanSaveAction);
            discardCommand = new DelegateCommand(DiscardAction, CanDiscardAction);

            applyCommand = new DelegateCommand(ApplyAction, CanApplyAction);

            closedCommand = new DelegateCommand(ClosedAction);
            closingCommand = new DelegateCommand(ClosingAction, CanClosingAction);
            cancelClosingCommand = new DelegateCommand(CancelClosingAction);

            // None marks that no button has decided yet; ClosedAction turns it into Cancel.
            Result = DialogResult.None;
        }

        #endregion

        #region Enums

        /// <summary>
        /// None is the starting value. Each button action maps to exactly one of the other members.
        /// </summary>
        public enum DialogResult
        {
            None,
            Ok,
            Cancel,
            Apply,
            Yes,
            No,
            Save,
            Discard
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by the button actions and by ClosedAction. It holds the last recorded choice, so
        /// Apply followed by OK ends as Ok.
        /// </summary>
        public virtual DialogResult Result { get; set; }

        /// <summary>
        /// Exposes the concrete DelegateCommand rather than ICommand, so callers can raise
        /// can-execute changes or execute it directly.
        /// </summary>
        public DelegateCommand OkCommand { get { return this.okCommand; } }
        public DelegateCommand CancelCommand { get { return this.cancelCommand; } }

        public ICommand ClosedCommand { get { return this.closedCommand; } }
        public ICommand ClosingCommand { get { return this.closingCommand; } }
        public ICommand CancelClosingCommand { get { return this.cancelClosingCommand; } }

        /// <summary>
        /// Null until PopupWindowAction assigns it. Every closing action checks for null, so
        /// without a host the result is still recorded but nothing closes.
        /// </summary>
        public System.Windows.Window HostWindow { get; set; }

        /// <summary>
        /// Stored for derived classes; nothing in this class reads it.
        /// </summary>
        public Microsoft.Practices.Prism.Interactivity.InteractionRequest.INotification HostNotification { get; set; }

        #endregion

        #region IDataErrorInfo

        public virtual bool HasError
        {
            get { return hasError; }
            // SetProperty raises PropertyChanged only when the value actually changes.
            protected set { SetProperty(ref hasError, value); }
        }

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// Joins all non-empty property errors, one per line.
        /// </summary>
        public virtual string Error
        {
            get
            {
                string error = string.Empty;

                // Example: three registered properties with messages "A", "" and "B" give "A", a
                // newline, then "B", in the dictionary's enumeration order.
                foreach(string value in propertiesErrorData.Values)
                {
                    if(string.IsNullOrEmpty(value) == false)
                    {
                        if(string.IsNullOrEmpty(error) == false)
                        {
                            error += System.Environment.NewLine;
                        }
                        error += value;
                    }
                }

                return error;
            }
        }

        virtual public string this[string propertyName]
        {
            get
            {
                string result = string.Empty;
                // An unregistered property gives null, because TryGetValue sets the out value to
                // its default.
                propertiesErrorData.TryGetValue(propertyName, out result);
                return result;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Derived classes override this to make OK depend on validation, as StringInputViewModel
        /// does.
        /// </summary>
        protected virtual Boolean CanOkAction()
        {
            return true;
        }
        protected virtual void OkAction()
        {
            // Only an accepted OK records Ok, so a refused OK leaves the result open.
            if (this.CanOkAction())
            {
                Result = DialogResult.Ok;
                if (this.HostWindow != null)
                {
                    // Result is already Ok before the window closes, so a later ClosedAction keeps
                    // it instead of turning it into Cancel.
                    this.HostWindow.Close();
                }
            }
        }
        /// <summary>
        /// Must be called after any change that affects CanOkAction, or bound buttons keep a stale
        /// enabled state.
        /// </summary>
        protected void RaiseCanOKActionChanged()
        {
            okCommand.RaiseCanExecuteChanged();
        }


        protected virtual bool CanCancelAction()
        {
            return true;
        }
        /// <summary>
        /// Follows the same pattern as OkAction, and the Yes, No, Save and Discard actions below do
        /// too: re-check, record the result, then close the host if there is one.
        /// </summary>
        protected virtual void CancelAction()
        {
            if (this.CanCancelAction())
            {
                Result = DialogResult.Cancel;
                if (this.HostWindow != null)
                {
                    this.HostWindow.Close();
                }
            }
        }
        protected void RaiseCanCancelActionChanged()
        {
            cancelCommand.RaiseCanExecuteChanged();
        }


        protected virtual bool CanYesAction()
        {
            return true;
        }
        protected virtual void YesAction()
        {
            if (this.CanYesAction())
            {
                Result = DialogResult.Yes;
                if (this.HostWindow != null)
                {
                    this.HostWindow.Close();
                }
            }
        }
        protected void RaiseCanYesActionChanged()
        {
            yesCommand.RaiseCanExecuteChanged();
        }


        protected virtual bool CanNoAction()
        {
            return true;
        }
        protected virtual void NoAction()
        {
            if (this.CanNoAction())
            {
                Result = DialogResult.No;
                if (this.HostWindow != null)
                {
                    this.HostWindow.Close();
                }
            }
        }
        protected void RaiseCanNoActionChanged()
        {
            noCommand.RaiseCanExecuteChanged();
        }

        protected virtual bool CanSaveAction()
        {
            return true;
        }
        protected virtual void SaveAction()
        {
            if (this.CanSaveAction())
            {
                Result = DialogResult.Save;
                if (this.HostWindow != null)
                {
                    this.HostWindow.Close();
                }
            }
        }
        protected void RaiseCanSaveActionChanged()
        {
            saveCommand.RaiseCanExecuteChanged();
        }

        protected virtual bool CanDiscardAction()
        {
            return true;
        }
        protected virtual void DiscardAction()
        {
            if (this.CanDiscardAction())
            {
                Result = DialogResult.Discard;
                if (this.HostWindow != null)
                {
                    this.HostWindow.Close();
                }
            }
        }
        protected void RaiseCanDiscardActionChanged()
        {
            discardCommand.RaiseCanExecuteChanged();
        }

        protected virtual bool CanApplyAction()
        {
            return true;
        }
        /// <summary>
        /// Apply records the result but does not close the window, unlike the other actions.
        /// </summary>
        protected virtual void ApplyAction()
        {
            if (this.CanApplyAction())
            {
                Result = DialogResult.Apply;
            }
        }
        protected void RaiseCanApplyActionChanged()
        {
            applyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// An override that skips the base call loses the mapping from None to Cancel.
        /// </summary>
        protected virtual void ClosedAction()
        {
            // Closing by the window frame or by Escape counts as Cancel, while a result chosen
            // earlier is kept.
            if (Result == DialogResult.None)
            {
                Result = DialogResult.Cancel;
            }
        }
        protected virtual bool CanClosingAction()
        {
            return true;
        }
        /// <summary>
        /// ClosingAction, CanClosingAction and CancelClosingAction are empty hooks, so the base
        /// class does nothing while the window is closing.
        /// </summary>
        protected virtual void ClosingAction()
        {
        }
        protected void RaiseCanClosingActionChanged()
        {
            closingCommand.RaiseCanExecuteChanged();
        }
        protected virtual void CancelClosingAction()
        {
        }

        /// <summary>
        /// Registers a property with an empty message. Registering the same name again is ignored,
        /// so a message already set survives.
        /// </summary>
        protected void AddPropertyForErrorData(string propertyName)
        {
            if (propertiesErrorData.ContainsKey(propertyName) == false)
            {
                propertiesErrorData.Add(propertyName, string.Empty);
            }
        }

        /// <summary>
        /// The expression form, such as AddPropertyForErrorData(() =&gt; Width), gets the name
        /// through Prism's PropertySupport, so the name stays in step with the property.
        /// </summary>
        protected void AddPropertyForErrorData<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            this.AddPropertyForErrorData(PropertySupport.ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Unregistered property names are ignored silently. Change notification fires only when
        /// the message actually changes by ordinal comparison.
        /// </summary>
        protected void SetError(string propertyName, string errorMessage)
        {
            if ((propertiesErrorData.ContainsKey(propertyName) == true))
            {
				if (string.Equals(propertiesErrorData[propertyName], errorMessage, StringComparison.Ordinal) == false)
                {
                    // Example: a registered Width set to "too small" gives Error "too small" and
                    // HasError true, and setting it back to empty clears both. Error is raised
                    // before HasError is recomputed from the joined text.
                    propertiesErrorData[propertyName] = errorMessage;

                    OnPropertyChanged(() => Error);
                    // HasError follows the combined Error text, so any non-empty property error
                    // sets it.
                    HasError = !string.IsNullOrEmpty(Error);
                }
            }
        }

        /// <summary>
        /// Expression form of SetError. The name is extracted the same way as in
        /// AddPropertyForErrorData, so both must refer to the same property.
        /// </summary>
        protected void SetError<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression, string errorMessage)
        {
            this.SetError(PropertySupport.ExtractPropertyName(propertyExpression), errorMessage);
        }

        #endregion
    }
}
