using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// PreCondition checking if the ActiveDocument is a Component.
    /// </summary>
    /// <seealso cref="Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.ActivePartOrAssemblyPreCondition" />
    internal class ActiveDocumentIsComponentPrecondition : ActivePartOrAssemblyPreCondition
    {
        /// <summary>Initializes a new instance of the <see cref="ActiveDocumentIsComponentPrecondition"/> class.</summary>
        /// <param name="commandManager">The command manager.</param>
        public ActiveDocumentIsComponentPrecondition(CommandManager commandManager)
            : base(commandManager)
        {
        }

        /// <summary>Determines whether [is condition complied] [the specified message].</summary>
        /// <param name="message">The message.</param>
        protected override bool IsConditionComplied(out string message)
        {
            message = "";
            // The base check runs first; it may also set the message.
            if (base.IsConditionComplied(out message))
            {
                ComponentManagerAddin addin = (ComponentManagerAddin)_commandManager.Addin;

                var activeDocument = (global::SolidWorks.Interop.sldworks.ModelDoc2) _commandManager.Addin.SolidWorks.ActiveDoc;
                if (activeDocument == null)
                { 
                    // A missing active document gives the same message as a document that is not a
                    // component.
                    message = Shared.Tools.Localisation.Properties.Resources.Message_200;
                    return false;
                }
                var component = new SolidWorksComponentDocument(activeDocument, addin.ComponentManager);
                if (component.IsComponent)
                {
                    return true;
                }

                message = Shared.Tools.Localisation.Properties.Resources.Message_200;
            }
            return false;
        }
     
    }
}
