/*
 * Registers the "RemoveComponent" command for deleting a selected component from the active
 * assembly and creates a RemoveComponentCommand for each request.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the command definition for the Removing of a Component.
    /// </summary>
    /// <seealso cref="Shared.Cad.Addin.SolidWorks.CommandFramework.CommandDefinition" />
    internal class RemoveComponentCommandDefinition : CommandDefinition
    {
        public RemoveComponentCommandDefinition(CommandManager manager)
            : base("RemoveComponent", manager)
        {
            // These texts are German literals, not localized resources, so they show the same in
            // every UI language.
            DisplayName = "Löschen";
            Description = "Entfernt eine ausgewählte Komponten aus der aktive Baugruppe.";
            ShortDescription = "Komponente löschen";
            
            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.RemoveComponentCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.RemoveComponentCommandLarge.bmp";

            // The shared precondition registered for an active document is reused, so the command
            // is available only while a document is open.
            Precondition = manager.FindCommandPrecondition(typeof(ActiveDocumentPreCondition));

            IsLicenseProtected = true;
        }

        /// <summary>Creates the command.</summary>
        /// <param name="manager">The manager.</param>
        public override Shared.Cad.Addin.SolidWorks.CommandFramework.Command CreateCommand(CommandManager manager)
        {
            return new RemoveComponentCommand(manager, this);
        }
    }
}
