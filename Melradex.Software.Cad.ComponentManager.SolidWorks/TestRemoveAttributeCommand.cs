/*
 * Deletes every instance of the component-identification attribute from the active document.
 * Execute looks up the definition by type and collects the document's instances. It deletes each
 * one and refreshes the FeatureManager tree only when at least one deleted instance was visible.
 * Exceptions go to ReportException, and Dispose runs in either case.
 */
using System.Collections.Generic;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks {

    internal class TestRemoveAttributeCommand : Command {

        #region Command Framework Implementation

        internal TestRemoveAttributeCommand( CommandManager manager, TestRemoveAttributeCommandDefinition definition ) : base( manager, definition ) {

        }

        public override void Run() {
            base.Run();

            InfoMessageBox( "Running test remove attribute" );
            Execute();
        }

        public override void Execute() {
            base.Execute();

            try {
                ModelDoc2 activeDoc = this.RunningContext.ActiveDocument;

                AttributeDefinition definition = this.RunningContext.Addin.AttributeManager.GetDefinition( typeof( ComponentIdentificationAttributeDefinition ) );
                List<AttributeInstance> attributes = definition.FindAllDocumentInstances( activeDoc );

                // This becomes true once any deleted instance is not hidden. For example, two
                // hidden and one visible instance give true. All-hidden instances or an empty list
                // leave it false, which skips the tree refresh.
                bool showUpdateFeatureTree = false;
                foreach ( AttributeInstance attribute in attributes ) {
                    if ( !attribute.IsHidden ) {
                        showUpdateFeatureTree = true;
                    }
                    // Each instance is deleted whether it is hidden or not; IsHidden only decides
                    // the refresh.
                    attribute.Delete();
                }

                if ( showUpdateFeatureTree )
                    activeDoc.FeatureManager.UpdateFeatureTree();
            } catch ( System.Exception exc ) {
                ReportException( exc );
            }

            // Dispose sits after the try/catch, so it also runs when an exception was reported.
            Dispose();
        }

        public override void Dispose() {
            base.Dispose();
        }

        #endregion

    }
}
