/*
 * Registers the "EditComponent" command with the command manager. The constructor fills in
 * localised texts, an undo name and embedded bitmap names, takes the precondition registered for
 * ActivePartOrAssemblyPreCondition and marks the command licence-protected. CreateCommand returns
 * a new EditComponentCommand bound to this definition.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using Melradex.Software.Shared.Tools.Localisation;

using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class EditComponentCommandDefinition : CommandDefinition
    {
        #region Constructor

        public EditComponentCommandDefinition (CommandManager manager)
            : base("EditComponent", manager)
        {
            DisplayName = Properties.Resources.Message_CmdEdit;
            Description = Properties.Resources.Message_CmdEditDescription;
            ShortDescription = Properties.Resources.Message_CmdEditShortDescription;
            UndoName = Properties.Resources.Message_CmdEditUndo;
            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.EditComponentCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.EditComponentCommandLarge.bmp";

            // The precondition is looked up by type in the manager rather than created here, so
            // the definition depends on the manager already knowing that type when it is built.
            Precondition = manager.FindCommandPrecondition(typeof(ActivePartOrAssemblyPreCondition));

            IsLicenseProtected = true;
        }
        #endregion

        #region Abstract Method Implementations

        /// <summary>
        /// Each call builds a new command bound to this definition and hands on the manager passed
        /// in, not one stored here.
        /// </summary>
        override public Command CreateCommand(CommandManager manager)
        {
            return new EditComponentCommand(manager, this);
        }
        #endregion
    }
}
