/*
 * Defines the command that removes a component definition. The constructor sets localized display
 * texts, embedded bitmap resource names and flags. CreateCommand produces a
 * RemoveComponentDefinitionCommand bound to this definition.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class RemoveComponentDefinitionCommandDefinition : CommandDefinition
    {

        #region Constructor

        public RemoveComponentDefinitionCommandDefinition(CommandManager manager)
            : base("RemoveComponentDefinition", manager)
        {
            DisplayName = Resources.Message_CmdRemoveDefinition;
            Description = Resources.Message_CmdRemoveDefinitionDescription;
            ShortDescription = Resources.Message_CmdRemoveDefinitionShortDescription;

            // Embedded bitmap resource names follow the pattern of namespace, Images folder and
            // file name.
            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.RemoveComponentDefinitionCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.RemoveComponentDefinitionCommandLarge.bmp";
            // No precondition is attached, and unlike the About command this one requires a
            // license.
            Precondition = null;
            IsLicenseProtected = true;
        }

        #endregion

        #region Public Methods

        public override Command CreateCommand(CommandManager manager)
        {
            return new RemoveComponentDefinitionCommand(manager, this);
        }

        #endregion

    }
}
