/*
 * Registers the "DefineComponentDefinition" command, which turns a part or assembly into a
 * component definition. It sets the localized texts and the embedded toolbar bitmaps, and hands
 * out a new DefineComponentDefinitionCommand for each call to CreateCommand.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the command definition for Defining a Component Definition (e.G. Converting a Part into a Component).
    /// </summary>
    /// <seealso cref="Shared.Cad.Addin.SolidWorks.CommandFramework.CommandDefinition" />
    internal class DefineComponentDefinitionCommandDefinition : CommandDefinition
    {
        #region Internal Constructors

        internal DefineComponentDefinitionCommandDefinition(CommandManager manager)
            : base("DefineComponentDefinition", manager)
        {
            DisplayName = Shared.Tools.Localisation.Properties.Resources.Message_CmdDefineDefinition;
            Description = Shared.Tools.Localisation.Properties.Resources.Message_CmdDefineDefinitiontDescription;
            ShortDescription = Shared.Tools.Localisation.Properties.Resources.Message_CmdDefineDefinitionShortDescription;
      
            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.DefineComponentDefinitionCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.DefineComponentDefinitionCommandLarge.bmp";

            // The precondition is fetched from the manager by its type rather than constructed
            // here, so this definition uses the manager's registered instance, which requires an
            // active part or assembly.
            Precondition = manager.FindCommandPrecondition(typeof(ActivePartOrAssemblyPreCondition));

            // Protected commands need a valid license from the license framework before they run.
            IsLicenseProtected = true;
        }

        #endregion Internal Constructors

        #region Public Methods

        /// <summary>Creates the command.</summary>
        /// <param name="manager">The manager.</param>
        public override Shared.Cad.Addin.SolidWorks.CommandFramework.Command CreateCommand(CommandManager manager)
        {
            // Each call returns a fresh command, so no state carries over from one run to the
            // next.
            return new DefineComponentDefinitionCommand(manager, this);
        }

        #endregion Public Methods
    }
}
