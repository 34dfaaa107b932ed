/*
 * Exercises a toggle user-preference wrapper on the active document. Execute creates the wrapper
 * for the unloaded sub-assembly display toggle. It reads the value, writes the inverse and reads
 * it back, then calls Reset and reads it once more. With no active document those steps are
 * skipped. Exceptions are reported, and Dispose always follows.
 */
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility.UserPreferences;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks {

    internal class TestUserPrefrencesCommand : Command {

        #region Command Framework Implementation

        internal TestUserPrefrencesCommand( CommandManager manager, TestUserPrefrencesCommandDefinition definition ) : base( manager, definition ) {

        }

        public override void Run() {
            base.Run();

            InfoMessageBox( "Running test user preferences" );
            Execute();
        }

        public override void Execute() {
            base.Execute();

            try {
                ModelDoc2 activeDoc = this.RunningContext.ActiveDocument;

                // When no document is open, Execute goes straight to Dispose without touching any
                // preference.
                if ( activeDoc != null ) {

                    // The wrapper receives this document and one toggle id, so every later Value
                    // access and Reset goes through this one object.
                    UserPreferenceToggle modelPreference = new UserPreferenceToggle( activeDoc, swUserPreferenceToggle_e.swUnloadedSubAssemblyDisplay );
                    bool lastValue = modelPreference.Value;
                    // This writes the inverse of the value just read, so false becomes true and
                    // true becomes false. The next line reads it back.
                    modelPreference.Value = !lastValue;
                    lastValue = modelPreference.Value;

                    // Reset is called after the change, and the following read shows whatever
                    // value is in place after Reset.
                    modelPreference.Reset();

                    lastValue = modelPreference.Value;
                    
                }
            } catch ( System.Exception exc ) {
                ReportException( exc );
            }

            // Dispose runs whether or not a document was active and whether or not an exception
            // was reported.
            Dispose();
        }

        public override void Dispose() {
            base.Dispose();
        }

        #endregion

    }
}
