/*
 * Registers the "CreateComponent" command with its localized texts and embedded toolbar bitmaps,
 * and creates a new CreateComponentCommand each time one is requested.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// Command Definition for creation of a Component based on a Template.
    /// </summary>
    /// <seealso cref="Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.CommandDefinition" />
    internal class CreateComponentCommandDefinition : CommandDefinition
    {
        public CreateComponentCommandDefinition(CommandManager manager)
            : base("CreateComponent", manager)
        {
            DisplayName = Shared.Tools.Localisation.Properties.Resources.Message_CmdCreate;
            Description = Shared.Tools.Localisation.Properties.Resources.Message_CmdCreateDescription;
            ShortDescription = Shared.Tools.Localisation.Properties.Resources.Message_CmdCreateShortDescription;
            UndoName = Shared.Tools.Localisation.Properties.Resources.Message_CmdCreateUndo;

            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.CreateComponentCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.CreateComponentCommandLarge.bmp";

            // With no precondition the command can start even when no document is open;
            // CreateComponentCommand.Run handles that case with a modal dialog.
            Precondition = null;
            // Makes the license framework's GrantLicense check a license before this command runs.
            IsLicenseProtected = true;
        }

        /// <summary>Creates the command.</summary>
        /// <param name="manager">The manager.</param>
        public override Shared.Cad.Addin.SolidWorks.CommandFramework.Command CreateCommand(CommandManager manager)
        {
            return new CreateComponentCommand(manager, this);
        }
    }
}
