/*
 * Edits the values of a component that already exists. Run works out which component document to
 * edit, checks it, reads its current values and opens a non-modal WPF dialog. The document is
 * either the active or in-context document itself, or the model behind a single selected assembly
 * component, and it is walked up to the root of its component. When the user confirms,
 * OkNotifyEventHandler stores the edited values and calls Execute. Execute writes them back inside
 * one undo step and rebuilds. Any failure in Run is reported and the command disposed, so no
 * dialog is left open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the command used to Update a component in a SolidWorks assembly.
    /// </summary>
    /// <seealso cref="Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.Command" />
    internal class EditComponentCommand : Shared.Cad.Addin.SolidWorks.CommandFramework.Command
    {
        /// <summary>
        /// Wraps the root document of the component being edited; Run sets it and Execute writes to
        /// it.
        /// </summary>
        private SolidWorksComponentDocument _editComponentModel;
        /// <summary>
        /// First holds the values read from the document; after OK it holds the values the user
        /// edited.
        /// </summary>
        private Component _editComponent;
        private MelradexUserInterfaceCommand<Component> _melradexCommand;


        /// <summary>Initializes a new instance of the <see cref="EditComponentCommand"/> class.</summary>
        /// <param name="manager">The manager.</param>
        /// <param name="definition">The definition.</param>
        internal EditComponentCommand(CommandManager manager, EditComponentCommandDefinition definition) 
            : base(manager, definition)
        {
            _editComponentModel = null;
            _editComponent = null;
            _melradexCommand = null;
        }




        /// <summary>
        /// Executes the command. (Inherited from Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.Command)
        /// </summary>
        public override void Run()
        {
            var preCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;


            try
            {
                ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;

                // The catalog is reloaded before any component document is wrapped, which
                // presumably makes the checks below use current catalog data.
                addin.ComponentManager.ReloadCatalog();

                if (RunningContext.IsEditInContext)
                {
                    // When editing in context, the document being edited inside the assembly is
                    // used instead of the top-level active document.
                    _editComponentModel = new SolidWorksComponentDocument(RunningContext.EditDocument, addin.ComponentManager);
                }
                else
                {
                    _editComponentModel = new SolidWorksComponentDocument(RunningContext.ActiveDocument, addin.ComponentManager);
                }

                // check if we are inside a assemly
                if (!_editComponentModel.IsComponent)
                {
                    // A part that is not a component cannot contain a component to select, so the
                    // command ends here.
                    if (_editComponentModel.IsPart)
                    {
                        throw new ApplicationException(Resources.Message_207);
                    }
                    else
                    {
                        _editComponentModel = null;
                    }

                    // get selected components
                    var selectedComponents = Selections.GetSelectedComponents(RunningContext.ActiveDocument, -1);
                    if (selectedComponents.Count==0)
                    {
                        // get component of feature.
                        selectedComponents = Selections.GetComponentOfSelectedObjects(RunningContext.ActiveDocument, -1);
                        if (selectedComponents.Count == 0)
                        {
                            throw new ApplicationException(Resources.Message_208 + "\n" + Resources.Message_209);
                        }
                    }
                    // Exactly one component must remain; for example, two selected components stop
                    // the command with Message_209.
                    if (selectedComponents.Count > 1)
                    {
                        throw new ApplicationException(Resources.Message_209);
                    }

                    var component = selectedComponents.First();
                    // Only loaded (resolved) components can be edited; every other suppression
                    // state ends the command with a message.
                    switch ((swComponentSuppressionState_e)component.GetSuppression())
                    {
                        case swComponentSuppressionState_e.swComponentLightweight:
                            throw new ApplicationException(Resources.Message_212);

                        case swComponentSuppressionState_e.swComponentSuppressed:
                            throw new ApplicationException(Resources.Message_213);

                        default:
                            throw new ApplicationException("Unknown suppression state.");

                        case swComponentSuppressionState_e.swComponentFullyResolved:
                        case swComponentSuppressionState_e.swComponentResolved:
                        case swComponentSuppressionState_e.swComponentFullyLoaded:
                        {
                            if (component.IsVirtual)
                            {
                                throw new ApplicationException(Resources.Message_214);
                            }

                            // get the component definition.
                            _editComponentModel = new SolidWorksComponentDocument((ModelDoc2) component.GetModelDoc2(), addin.ComponentManager);

                            if (!_editComponentModel.IsComponent)
                            {
                                if (_editComponentModel.IsPart)
                                {
                                    throw new ApplicationException(Resources.Message_215);
                                }
                                else
                                {
                                    throw new ApplicationException(Resources.Message_216);
                                }
                            }

                            // Climbs the assembly tree one level per pass, replacing both the
                            // model and the SolidWorks component, until it reaches a component
                            // root. For example, a selected sub-part two levels deep takes two
                            // passes. It fails if the top is reached first.
                            while (!_editComponentModel.IsComponentRoot)
                            {
                                var parent = component.GetParent();
                                if (parent == null)
                                {
                                    throw new ApplicationException(
                                        string.Format(Resources.Message_224, _editComponentModel.ComponentName) + "\n" +
                                        string.Format(Resources.Message_226, _editComponentModel.ComponentName));
                                }
                                _editComponentModel = new SolidWorksComponentDocument((ModelDoc2) parent.GetModelDoc2(), addin.ComponentManager);
                                component = parent;
                            }
                        }
                            break;
                    }
                }
                // Also applies when the active document was itself a component, because that path
                // skips the walk up the tree and may be a non-root part.
                if (!_editComponentModel.IsComponentRoot)
                {
                    throw new ApplicationException(
                        string.Format(Resources.Message_225, _editComponentModel.ComponentName) + "\n" +
                        string.Format(Resources.Message_226, _editComponentModel.ComponentName));

                }
                

                if (_editComponentModel != null)
                {

                    // Components with frozen features are refused before the dialog opens.
                    if (_editComponentModel.ModelDocument.HasFroozenFeatures())
                    {
                        throw new ApplicationException(
                        string.Format(Resources.Message_232, _editComponentModel.ComponentName) + "\n" +
                        string.Format(Resources.Message_226, _editComponentModel.ComponentName));
                    }

                    _editComponent = _editComponentModel.GetComponentValues();

                    // base.Run is called only once every check has passed, so a rejected selection
                    // never reaches the framework's run step.
                    base.Run();

                    IntPtr solidWorksWindowHandle = RunningContext.Addin.SolidWorksWindowHandle;

                    _melradexCommand = new Ui.Wpf.EditComponentCommand(OkNotifyEventHandler, CancelNotifyEventHandler, HelpNotifyEventHandler, solidWorksWindowHandle, _editComponent);
                    _melradexCommand.Run();
                }
                else
                {
                    throw new ApplicationException("Nothing selected");
                }
                
            }
            catch (Exception ex)
            {
                ReportException(ex);
                // Disposing here releases any dialog created before the failure and clears the
                // fields.
                Dispose();
            }
            finally
            {
                Cursor.Current = preCursor;
            }
        }

        public override void Execute()
        {
            base.Execute();
            if (_editComponentModel != null)
            {
                // The undo object is recorded on the top-level active document, so the change can
                // be undone from the assembly even though it is written to the component's model.
                this.RunningContext.ActiveDocument.Extension.StartRecordingUndoObject();
                try
                {
                    _editComponentModel.SetComponentValues(_editComponent);

                    // update the model.
                    _editComponentModel.ModelDocument.EditRebuild3();
                }
                finally
                {
                    // The finally block closes the undo recording even if writing values or
                    // rebuilding throws, so recording never stays open.
                    this.RunningContext.ActiveDocument.Extension.FinishRecordingUndoObject(Definition.UndoName);
                }
            }
        }

        public override void Dispose()
        {
            _editComponentModel = null;

            _editComponent = null;

            if (_melradexCommand != null)
            {
                _melradexCommand.Dispose();
                _melradexCommand = null;
            }

            
            base.Dispose();
        }

        
        private void OkNotifyEventHandler(object sender, EventArgs<Component> eventArgs)
        {
            _editComponent = eventArgs.Object;

            try
            {
                // Exceptions are reported rather than rethrown, because this runs as a dialog
                // callback; Dispose runs either way.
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
    }
}
