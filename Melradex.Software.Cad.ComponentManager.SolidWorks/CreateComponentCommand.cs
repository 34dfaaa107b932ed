/*
 * Creates a new component from templates in two phases. Run puts up a WPF dialog and returns. When
 * the user confirms, OkNotifyEventHandler stores the chosen Component and calls Execute. Execute
 * copies the template files to their target paths, opens the root target document, writes
 * properties, the unit system and the component values into it, and then rebuilds and saves it.
 * Every dialog outcome except Help ends in Dispose, which releases the dialog and clears the
 * stored component.
 */
using System;
using System.Collections.Generic;
using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using SolidWorks.Interop.sldworks;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// Command to create a new component based on a template.
    /// </summary>
    /// <seealso cref="Shared.Cad.Addin.SolidWorks.CommandFramework.Command" />
    internal class CreateComponentCommand : Shared.Cad.Addin.SolidWorks.CommandFramework.Command
    {
        /// <summary>
        /// Set only by OkNotifyEventHandler; Execute reads it without a null check, so Execute must
        /// not run before the user confirms.
        /// </summary>
        private Component _newComponent;
        private MelradexUserInterfaceCommand<Component> _melradexCommand;


        internal CreateComponentCommand(
            CommandManager manager,
            CreateComponentCommandDefinition definition)
            : base(manager, definition)
        {
            _newComponent = null;
            _melradexCommand = null;
        }

        public override void Run()
        {
            base.Run();

            // The wait cursor covers only the creation of the dialog and is restored before the
            // dialog is shown.
            var preCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                IntPtr solidWorksWindowHandle = RunningContext.Addin.SolidWorksWindowHandle;

                _melradexCommand = new Ui.Wpf.CreateComponentCommand(OkNotifyEventHandler, CancelNotifyEventHandler, HelpNotifyEventHandler, solidWorksWindowHandle);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = preCursor;
            }

            // With a document open the dialog runs non-modally beside it; with none it runs
            // modally.
            if (RunningContext.HasActiveDocument)
            {
                _melradexCommand.Run();
            }
            else
            {
                _melradexCommand.RunModal();
            }
        }

        public override void Execute()
        {
            base.Execute();

            ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;

            var preCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            ModelDoc2 targetDoc = null;
            try
            {
                // The dictionary keys are template paths; a template used twice names the same
                // target, so it is copied once.
                var templatesToCopy = new Dictionary<string, string>();
                foreach (var comp in _newComponent.Components)
                {
                    // If two components share a template but name different files, the later one's
                    // target replaces the earlier entry.
                    templatesToCopy[comp.TemplateFile.FullName] = comp.File.FullName;
                }

                // References between the copies are switched to the new files, so the root opened
                // next points at copies and not at templates.
                addin.SolidWorks.CopyDocumentsAndReplaceReferences(templatesToCopy);
                targetDoc = addin.SolidWorks.OpenDocument(_newComponent.RootComponent.File.FullName);


                {
                    var component = new SolidWorksComponentDocument(targetDoc, addin.ComponentManager);

                    component.SetDefaultProperties();
                    component.SetUnitSystem(_newComponent);
                    component.SetComponentValues(_newComponent);
                    targetDoc.EditRebuild3();
                    targetDoc.SaveDocument();
                    // Clearing the variable keeps the saved document open, because the finally
                    // block closes only a document left over after a failure.
                    targetDoc = null;
                }
            }
            finally
            {
                if (targetDoc != null)
                {
                    CommandManager.Addin.SolidWorks.CloseDocument(ref targetDoc);
                }
                System.Windows.Forms.Cursor.Current = preCursor;
            }

        }


        private void OkNotifyEventHandler(object sender, EventArgs<Component> eventArgs)
        {
            _newComponent = eventArgs.Object;
            
            try
            {
                // Errors are reported here rather than thrown, because this runs as a UI callback;
                // Dispose still follows either way.
                Execute();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            Dispose();
        }

        private void CancelNotifyEventHandler(object sender, System.EventArgs eventArgs)
        {
            Dispose();
        }

        private void HelpNotifyEventHandler(object sender, System.EventArgs eventArgs)
        {
            OpenHelp();
        }

        public override void Dispose()
        {
            _newComponent = null;

            if (_melradexCommand != null)
            {
                _melradexCommand.Dispose();
                _melradexCommand = null;
            }
            base.Dispose();
        }
    }
}
