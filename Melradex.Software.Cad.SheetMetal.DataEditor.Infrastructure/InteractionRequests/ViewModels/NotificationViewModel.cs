/*
 * Defines the notification, confirmation and save-or-discard dialog view models on top of
 * PopupWindowViewModelBase. Each exposes a message and the base class's button commands, and the
 * chosen button ends up in the inherited Result when the command runs.
 */
using System.Windows.Input;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    ///<summary>
    ///Tipp: DataTemplate InlineNotificationPopupTemplate.xaml
    ///</summary>
    public class NotificationViewModel: PopupWindowViewModelBase
    {
        #region Ctor

        public NotificationViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A plain auto-property with no change notification, so it has to be set before the popup
        /// binds to it.
        /// </summary>
        public string Message {get; set;}

        /// <summary>
        /// Returns the base okCommand typed as ICommand. That command sets Result to Ok and closes
        /// the host window when there is one.
        /// </summary>
        public ICommand OkCommand {  get { return okCommand; } }

        #endregion

        #region Methods

        public override string ToString()
        {
            return base.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Adds Cancel to the notification, so OK or Cancel ends up in Result.
    /// </summary>
    public class ConfirmationViewModel : NotificationViewModel
    {
        #region Ctor

        public ConfirmationViewModel()
        {
        }
        #endregion

        #region Properties
        public ICommand CancelCommand { get { return cancelCommand; } }
        /// <summary>
        /// A stored value only; nothing here ties it to Result or to the commands.
        /// </summary>
        public Constants.ConfirmationType AnswerType { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return base.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Offers Save, Discard and Cancel; the caller reads Result after the window closes.
    /// </summary>
    public class DiscardOrSaveConfirmationViewModel: PopupWindowViewModelBase
    {
        #region Ctor

        public DiscardOrSaveConfirmationViewModel()
        {
        }

        #endregion

        #region Properties

        public string Message { get; set; }

        /// <summary>
        /// Each command comes from the base class and sets Save, Discard or Cancel in Result before
        /// closing the host.
        /// </summary>
        public ICommand SaveCommand { get { return saveCommand; } }
        public ICommand DiscardCommand { get { return discardCommand; } }
        public ICommand CancelCommand { get { return cancelCommand; } }
        public Constants.SaveConfirmationType AnswerType { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
    }

}
