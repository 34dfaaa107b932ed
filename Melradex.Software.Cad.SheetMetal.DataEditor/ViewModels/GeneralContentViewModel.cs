/*
 * Edits the repository's password settings on an options page: whether a password is used, the
 * current password, and a new password with its confirmation. Each setter updates a private
 * PasswordOptionsData, may re-run CheckPassword, sets per-property errors through the base class,
 * and picks a localized StatusMessage that tells the user the next step. OnOkAction writes the new
 * settings in a repository transaction, but only when the using flag, the new password or the
 * confirmation differ from their starting values. The repository is fetched from the service
 * locator under the local data context name each time it is needed.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.Prism.Mvvm;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using System.Linq.Expressions;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    public class GeneralContentViewModel : OptionsContentViewModelBase
    {
        /// <summary>
        /// An empty message meaning "no error"; it is also the expected IDataErrorInfo.Error of the
        /// repository options in OnOkAction.
        /// </summary>
        private static readonly string noError = string.Empty;
        /// <summary>
        /// New passwords shorter than this, for example two characters, fail CheckPassword.
        /// </summary>
        private const int minNewPasswordLength = 3;

        private string statusMessage;
        /// <summary>
        /// Holds the edited values and their starting snapshot; every password property reads and
        /// writes through it.
        /// </summary>
        private PasswordOptionsData viewModelData;

        public GeneralContentViewModel()
        {
            statusMessage = noError;

            Title = Localization.GetLocalizedMelradexMessage(60407, "Allgemein"); // Title
            // The four names must be registered before any SetError call for them, because
            // SetError ignores unregistered names.
            AddPropertyForErrorData(() => OldPassword);
            AddPropertyForErrorData(() => ConfirmNewPassword);
            AddPropertyForErrorData(() => NewPassword);
            AddPropertyForErrorData(() => UsingPassword);
            var usingPassword = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext).GetOptions().UsingPassword;
            // Starts with empty old, new and confirmation text, and requires the old password
            // exactly when the repository uses one.
            viewModelData = new PasswordOptionsData(usingPassword, string.Empty, string.Empty, usingPassword, string.Empty);
            // Already set from usingPassword by the PasswordOptionsData constructor, so whether a
            // stored password is in use decides the first status message.
            if (IsOldPasswordRequired)
            {
                StatusMessage = Localization.GetLocalizedMelradexMessage(60408, "Bitte geben Sie das richtige alte Passwort ein. "); 
            }
            else
            {
                StatusMessage = Localization.GetLocalizedMelradexMessage(60409, "Bitte aktivieren Sie 'Passwort verwenden'.");
            }

            IsOldPasswordRequired = usingPassword;
            // Notifies bindings of all four password-related properties so the view picks up the
            // initial values.
            OnPasswordPropertiesChanged();
        }

        /// <summary>
        /// Get or set the value for this presentation property. If a password is required then it is invalid before it is successfully validated.
        /// </summary>
        public bool UsingPassword
        {
            get
            {
                return viewModelData.UsingPassword;
            }

            set
            {
                if (viewModelData.UsingPassword != value)
                {
                    // Clears earlier errors before switching, so messages from the previous mode
                    // do not linger.
                    SetPasswordPropertiesNoError();

                    viewModelData.UsingPassword = value;
                    // Resetting these runs CheckPassword if they held text, which may set a length
                    // error on NewPassword.
                    NewPassword = string.Empty;
                    ConfirmNewPassword = string.Empty;
                    if (viewModelData.UsingPassword)
                    {
                        // Turning the password on starts with an empty new password, so it is
                        // flagged as too short right away.
                        SetError(PropertySupport.ExtractPropertyName(() => NewPassword), Localization.GetLocalizedMelradexMessage(60779, "Das neue Passwort muss mindestens eine Länge von {0} Zeichen besitzen. ", minNewPasswordLength.ToString()));
                        StatusMessage = Localization.GetLocalizedMelradexMessage(60805, "Bitte geben Sie ein neues Passwort mit mindestens {0} Zeichen ein und wiederholen Sie es. ", minNewPasswordLength.ToString());
                    }
                    else
                    {
                        // Clears the length error that the resets above may have set through
                        // CheckPassword, since no new password is needed when the password is
                        // turned off.
                        SetPasswordPropertiesNoError();
                        StatusMessage = Localization.GetLocalizedMelradexMessage(60806, "Bei Übernahme dieser Einstellungen wird das Passwort auf das Passwort im Auslieferungszustand zurückgesetzt. ");
                    }

                    OnPropertyChanged(PropertySupport.ExtractPropertyName(() => UsingPassword));
                }
            }
        }

        /// <summary>
        /// Get or set the value for the repositories current password.
        /// </summary>
        public string OldPassword
        {
            get
            {
                return viewModelData.OldPassword;
            }

            set
            {
                if (string.Compare(viewModelData.OldPassword, value, StringComparison.Ordinal) != 0)
                {
                    viewModelData.OldPassword = value;
                    var repOptions = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext).GetOptions();
                    // The old password stays required until the typed text matches the stored
                    // password exactly; a stored "abc" with typed "ABC" keeps it required.
                    IsOldPasswordRequired = string.Compare(viewModelData.OldPassword, repOptions.Password, StringComparison.Ordinal) != 0;
                    if (IsOldPasswordRequired)
                    {
                        StatusMessage = Localization.GetLocalizedMelradexMessage(60408, "Bitte geben Sie das richtige alte Passwort ein. "); 
                    }
                    else if (UsingPassword)
                    {
                        // With the old password confirmed and passwords in use, the status comes
                        // from validating the new password.
                        CheckPassword();
                    }
                    else
                    {
                        StatusMessage = Localization.GetLocalizedMelradexMessage(60409, "Bitte aktivieren Sie 'Passwort verwenden'.");
                    }
                    
                    // Raises change notifications for all four password properties, not only
                    // OldPassword.
                    OnPasswordPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Get or set the value for the repositories new password.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return viewModelData.NewPassword;
            }

            set
            {
                if (string.Compare(viewModelData.NewPassword, value, StringComparison.Ordinal) != 0)
                {
                    viewModelData.NewPassword = value;
                    // Validation runs after the value is stored, because CheckPassword reads
                    // viewModelData.
                    CheckPassword();
                    OnPropertyChanged(() => NewPassword);
                }
            }
        }

        /// <summary>
        /// Get or set the value for that the new password must be the same string.
        /// </summary>
        public string ConfirmNewPassword
        {
            get
            {
                return viewModelData.ConfirmNewPassword;
            }

            set
            {
                if (string.Compare(viewModelData.ConfirmNewPassword, value, StringComparison.Ordinal) != 0)
                {
                    viewModelData.ConfirmNewPassword = value;
                    // Re-validates because a match or mismatch depends on both texts.
                    CheckPassword();
                    OnPropertyChanged(() => ConfirmNewPassword);
                }
            }
        }

        /// <summary>
        /// Set by the constructor and by the OldPassword setter; it raises a change notification
        /// only when the value differs.
        /// </summary>
        public bool IsOldPasswordRequired
        {
            get
            {
                return viewModelData.IsOldPasswordRequired;
            }
            
            protected set
            {
                if (viewModelData.IsOldPasswordRequired != value)
                {
                    viewModelData.IsOldPasswordRequired = value;
                    OnPropertyChanged(() => IsOldPasswordRequired);
                }
            }
        }

        /// <summary>
        /// Guidance text for the user; its private setter notifies only on an ordinal change.
        /// </summary>
        public virtual string StatusMessage
        {
            get
            {
                return statusMessage;
            }

            private set
            {
                if (string.Compare(statusMessage, value, StringComparison.Ordinal) != 0)
                {
                    statusMessage = value;
                    OnPropertyChanged(() => StatusMessage);
                }
            }
        }

        public override bool OnOkAction()
        {
            // Returns true without touching the repository when nothing that IsModified tracks has
            // changed; typing only the old password does not count.
            if (viewModelData.IsModified)
            {
                var repository = ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);
                var repOptions = repository.GetOptions();
                return repository.DoTransaction(() =>
                    {
                        bool success = false;
                        var existingPassword = repOptions.Password;
                        // Applies the change only when the typed old password equals the stored
                        // one exactly and the options report no validation error beforehand.
                        if (string.Compare(OldPassword, existingPassword, StringComparison.Ordinal) == 0 && string.Compare(((IDataErrorInfo)repOptions).Error, noError, StringComparison.Ordinal) == 0)
                        {
                            success = repOptions.TryAssignPasswordOptions(UsingPassword, NewPassword);
                            // Even an accepted assignment counts as a failure if the options
                            // report a validation error afterwards.
                            if (success == false || string.Compare(((IDataErrorInfo)repOptions).Error, noError, StringComparison.Ordinal) != 0)
                            {
                                success = false;
                            }
                        }

                        // This flag is handed to DoTransaction, whose result OnOkAction returns.
                        return success;
                    });
            }

            return true;
        }

        /// <summary>
        /// Validates NewPassword in two stages: length first, then equality with
        /// ConfirmNewPassword, and both kinds of error are attached to NewPassword. "ab" fails the
        /// length check and the status asks for a longer password. "abcd" with the confirmation
        /// "abcx" gets the mismatch status and error. "abcd" entered twice gets the accepted status
        /// and clears all four errors.
        /// </summary>
        protected virtual void CheckPassword()
        {
            var isPasswordValid = true;

            if (viewModelData.NewPassword.Length < minNewPasswordLength)
            {
                isPasswordValid = false;
                var errorMessage = Localization.GetLocalizedMelradexMessage(60780, "Das neue Passwort muss mindestens eine Länge von {0} Zeichen besitzen. ", minNewPasswordLength.ToString()); 
                SetError(PropertySupport.ExtractPropertyName(() => NewPassword), errorMessage);
            }

            if (isPasswordValid)
            {
                if (string.Compare(viewModelData.NewPassword, viewModelData.ConfirmNewPassword, StringComparison.Ordinal) == 0)
                {
                    StatusMessage = Localization.GetLocalizedMelradexMessage(60410, "Beim Übernehmen der Einstellungen wird das neue Passwort übernommen. "); 
                    // Clears errors on all four registered properties, including any earlier
                    // length or mismatch error on NewPassword.
                    SetPasswordPropertiesNoError();
                }
                else
                {
                    StatusMessage = Localization.GetLocalizedMelradexMessage(60807, "Bitte geben Sie für das neue und das zu wiederholende Passwort die gleiche Zeichenfolge ein. "); 
                    
                    var errorMessage = Localization.GetLocalizedMelradexMessage(60808, "Das neue und das wiederholte Passwort müssen gleich sein sein. "); 
                    SetError(PropertySupport.ExtractPropertyName(() => NewPassword), errorMessage);
                }
            }
            else
            {
                var newPasswordInfoMessageFormat = "Bitte geben Sie ein neues Passwort mit mindestens {0} Zeichen ein und wiederholen Sie es. "; 
                StatusMessage = Localization.GetLocalizedMelradexMessage(60809, newPasswordInfoMessageFormat, minNewPasswordLength.ToString());
            }
        }

        /// <summary>
        /// Raises PropertyChanged for each of the four password properties in turn, so bound views
        /// refresh after a change that touches several of them.
        /// </summary>
        protected void OnPasswordPropertiesChanged()
        {
            OnPropertyChanged(PropertySupport.ExtractPropertyName(() => OldPassword));
            OnPropertyChanged(PropertySupport.ExtractPropertyName(() => NewPassword));
            OnPropertyChanged(PropertySupport.ExtractPropertyName(() => ConfirmNewPassword));
            OnPropertyChanged(PropertySupport.ExtractPropertyName(() => UsingPassword));
        }

        /// <summary>
        /// Resets each registered password property's message to noError; SetError raises
        /// notifications only for those that actually had a message.
        /// </summary>
        protected void SetPasswordPropertiesNoError()
        {
            SetError(PropertySupport.ExtractPropertyName(() => OldPassword), noError);
            SetError(PropertySupport.ExtractPropertyName(() => NewPassword), noError);
            SetError(PropertySupport.ExtractPropertyName(() => ConfirmNewPassword), noError);
            SetError(PropertySupport.ExtractPropertyName(() => UsingPassword), noError);
        }

        /// <summary>
        /// Keeps the values being edited, plus a snapshot of the starting UsingPassword,
        /// NewPassword and ConfirmNewPassword used by IsModified.
        /// </summary>
        private class PasswordOptionsData
        {
            private readonly bool noModifiedUsingPassword;
            private readonly string noModifiedNewPassword;
            private readonly string noModifiedConfirmNewPassword;

            /// <summary>
            /// The argument order differs from the property order: the using flag, new password,
            /// confirmation, old-password-required flag, then the old password.
            /// </summary>
            internal PasswordOptionsData(bool noModifiedUsingPassword, string noModifiedNewPassword, string noModifiedConfirmNewPassword, bool isOldPasswordRequired, string oldPassword)
            {
                this.noModifiedUsingPassword = noModifiedUsingPassword;
                this.noModifiedNewPassword = noModifiedNewPassword;
                this.noModifiedConfirmNewPassword = noModifiedConfirmNewPassword;
                UsingPassword = this.noModifiedUsingPassword;
                NewPassword = this.noModifiedNewPassword;
                ConfirmNewPassword = this.noModifiedConfirmNewPassword;
                OldPassword = oldPassword;
                IsOldPasswordRequired = isOldPasswordRequired;
            }

            internal bool IsModified
            {
                get
                {
                    // True if any of the three tracked values differs from its snapshot by ordinal
                    // comparison; OldPassword and IsOldPasswordRequired are not compared, so
                    // changing only those counts as unmodified.
                    return noModifiedUsingPassword != UsingPassword ||
                            string.Compare(noModifiedNewPassword, NewPassword, StringComparison.Ordinal) != 0 ||
                            string.Compare(noModifiedConfirmNewPassword, ConfirmNewPassword, StringComparison.Ordinal) != 0;
                }

            }

            internal bool UsingPassword { get; set; }
            internal string OldPassword { get; set; }
            internal string NewPassword { get; set; }
            internal string ConfirmNewPassword { get; set; }
            internal bool IsOldPasswordRequired { get; set; }
        }
    }
}
