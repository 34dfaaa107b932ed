/*
 * User interactions for notifications, confirmations, text, length and angle input, progress of an
 * AsyncDelegateCommand, SQL database selection and name list selection. Each method returns a bool
 * and passes the entered values back through out parameters.
 */
using System.Collections.Generic;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IInteractionRequestProvider
    {
        void Notification(string notificationText);
        bool Confirmation(string confirmationQuestion, ConfirmationType confirmationType = ConfirmationType.OkCancel);
        /// <summary>
        /// The returned bool and saveConfirmed together carry the outcome, and confirmationType
        /// picks the button set.
        /// </summary>
        bool DiscardOrSaveConfirmation(string confirmationQuestion, out bool saveConfirmed, SaveConfirmationType confirmationType = SaveConfirmationType.SaveDiscardCancel);
        bool TextInput(string title, string message, string label, out string text);
        bool LengthInput(string title, string message, string label, LengthRange range, out double length);
        bool AngleInput(string title, string message, string label, AngleRange range, out double angle);
        bool ProgressNotification(string title, AsyncDelegateCommand asyncCommand);
        /// <summary>
        /// The two predicates filter which SQL servers and databases are offered, and the chosen
        /// database comes back as a connection string.
        /// </summary>
        bool SqlDatabaseSelection(string title, string userLogin, string password, System.Predicate<string> sqlServerFilter, System.Predicate<string> databaseFilter, out string connectionString);
        /// <summary>
        /// isNoneAllowed governs whether no name may be chosen; the chosen names come back in
        /// selectedNames.
        /// </summary>
        bool NameListSelection(string title, string message, string headerName, bool isNoneAllowed, IEnumerable<string> names, out IEnumerable<string> selectedNames);
    }
}
