/*
 * Attaches the component-identification attribute to the active document when the command runs.
 * Run shows an info message box and then calls Execute directly. Execute looks up the attribute
 * definition by type in the add-in's attribute manager and calls AttachToDocument on the document.
 * Any exception goes to ReportException.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks {

    internal class TestCreateAttributeCommand : Command {

        #region Command Framework Implementation

        internal TestCreateAttributeCommand( CommandManager manager, TestCreateAttributeCommandDefinition definition ) : base( manager, definition ) {

        }

        public override void Run() {
            base.Run();

            InfoMessageBox( "Running test create attribute" );
            Execute();
        }

        public override void Execute() {
            base.Execute();

            try {
                // The active document is read from the running context again on each call to
                // Execute.
                ModelDoc2 activeDoc = this.RunningContext.ActiveDocument;

                AttributeDefinition definition = this.RunningContext.Addin.AttributeManager.GetDefinition( typeof( ComponentIdentificationAttributeDefinition ) );
                definition.AttachToDocument( activeDoc );
            } catch ( System.Exception exc ) {
                ReportException( exc );
            }

            // Dispose follows the try/catch, so the command is disposed after a success and after
            // a reported exception alike.
            Dispose();
        }

        public override void Dispose() {
            base.Dispose();
        }

        #endregion

    }
}
