/*
 * Flips the hidden state of every component-identification attribute instance in the active
 * document and then refreshes the feature tree. Execute gets the definition by type, lists the
 * document's instances and inverts IsHidden on each. Exceptions are passed to ReportException, and
 * the command disposes itself afterwards.
 */
using System.Collections.Generic;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks {

    internal class TestShowAttributeCommand : Command {

        #region Command Framework Implementation

        internal TestShowAttributeCommand( CommandManager manager, TestShowAttributeCommandDefinition definition ) : base( manager, definition ) {

        }

        public override void Run() {
            base.Run();

            InfoMessageBox( "Running test show attribute" );
            Execute();
        }

        public override void Execute() {
            base.Execute();

            try {
                ModelDoc2 activeDoc = this.RunningContext.ActiveDocument;

                AttributeDefinition definition = this.RunningContext.Addin.AttributeManager.GetDefinition( typeof( ComponentIdentificationAttributeDefinition ) );
                List<AttributeInstance> attributes = definition.FindAllDocumentInstances( activeDoc );

                foreach ( AttributeInstance attribute in attributes ) {
                    // Each instance is inverted on its own, so a mixed set stays mixed with the
                    // states swapped. For example, one hidden and two visible instances become one
                    // visible and two hidden.
                    attribute.IsHidden = !attribute.IsHidden;
                }

                // The tree is refreshed even when no instances were found. The remove command, by
                // contrast, refreshes only after deleting a visible instance.
                activeDoc.FeatureManager.UpdateFeatureTree();
            } catch ( System.Exception exc ) {
                ReportException( exc );
            }

            // The command disposes itself after toggling or after reporting an exception.
            Dispose();
        }

        public override void Dispose() {
            base.Dispose();
        }

        #endregion

    }
}
