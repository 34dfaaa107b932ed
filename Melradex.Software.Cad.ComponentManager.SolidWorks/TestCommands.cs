/*
 * Defines test commands for component attributes in SolidWorks documents. Most of the definitions
 * only set a name, and some set a precondition, before building their command.
 * TestSetComponentAttributeCommand is implemented here in full. Run shows the WPF
 * CreateComponentCommand dialog. OK stores the returned Component and calls Execute, which
 * silently opens the component's root template file, attaches the component attribute and then
 * rebuilds, saves with references and closes the document. For assemblies, the attach first
 * recurses into each loaded sub-document. A document that already carries the same root GUID only
 * produces a warning. A document owned by another component, or one not listed in the component,
 * raises an exception that Execute reports.
 */
using System;
using System.Windows.Forms;

using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class TestCreateAttributeCommandDefinition : CommandDefinition
    {
        #region Constructor

        public TestCreateAttributeCommandDefinition (CommandManager manager)
            : base("TestCreateAttribute", manager)
        {
            DisplayName = "Create Attribute";
            Precondition = manager.FindCommandPrecondition(typeof(ActivePartOrAssemblyPreCondition));
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new TestCreateAttributeCommand(manager, this);
        }
        #endregion
    }

    class TestRemoveAttributeCommandDefinition : CommandDefinition
    {
        #region Constructor

        public TestRemoveAttributeCommandDefinition (CommandManager manager)
            : base("TestRemoveAttribute", manager)
        {
            DisplayName = "Remove Attribute";
            Precondition = manager.FindCommandPrecondition(typeof(ActivePartOrAssemblyPreCondition));
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new TestRemoveAttributeCommand(manager, this);
        }
        #endregion
    }

    class TestShowAttributeCommandDefinition : CommandDefinition
    {
        #region Constructor

        public TestShowAttributeCommandDefinition (CommandManager manager)
            : base("TestShowAttribute", manager)
        {
            DisplayName = "Show Attributes";
            Precondition = manager.FindCommandPrecondition(typeof(ActivePartOrAssemblyPreCondition));
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new TestShowAttributeCommand(manager, this);
        }
        #endregion
    }

    /// <summary>
    /// Unlike the other test definitions, this one sets no display name and no precondition.
    /// </summary>
    class TestSetComponentAttributeCommandDefinition : CommandDefinition
    {
        #region Constructor

        internal TestSetComponentAttributeCommandDefinition (CommandManager manager)
            : base("TestSetComponentAttribute", manager)
        {
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new TestSetComponentAttributeCommand(manager, this);
        }
        #endregion
    }

    class TestSetComponentAttributeCommand : Command
    {
        #region Fields

        /// <summary>
        /// The component chosen in the dialog. Only the OK handler sets it and Execute reads it, so
        /// Execute needs the OK handler to have run first.
        /// </summary>
        private Component						_currentComponent;
        /// <summary>
        /// The dialog. Run creates it and Dispose releases it.
        /// </summary>
        private MelradexUserInterfaceCommand<Component> _melradexCommand;
        #endregion

        #region Constructors

        internal TestSetComponentAttributeCommand (CommandManager manager, TestSetComponentAttributeCommandDefinition definition)
            : base(manager, definition)
        {
            _currentComponent = null;
            _melradexCommand = null;
        }
        #endregion

        #region Command Overrides

        override public void Run()
        {
            base.Run();

            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // A zero IntPtr is passed where the edit-definition command passes the SolidWorks
                // window handle.
                _melradexCommand = new Ui.Wpf.CreateComponentCommand(
                    new EventHandler<EventArgs<Component>>(OkNotifyEventHandler),
                    new EventHandler(CancelNotifyEventHandler),
                    new IntPtr());
            }
            finally
            {
                Cursor.Current = currentCursor;
            }

            // Only Run is used here; there is no RunModal fallback when no document is active.
            _melradexCommand.Run();
        }

        override public void Execute()
        {
            base.Execute();

            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ModelDoc2 openedDocument = null;

            try
            {
                // This dereferences _currentComponent. If Execute runs without a chosen component,
                // the NullReferenceException lands in the catch below and is reported.
                string rootComponentPath = _currentComponent.RootComponent.TemplateFile.FullName;
                swDocumentTypes_e documentType = SolidWorksComponentManager.GetComponentRootDocumentType(_currentComponent);
                int warning = 0;
                int error = 0;

                // Silent and LoadModel open the file without dialogs. The error and warning codes
                // are filled in but never inspected; only a null return counts as failure.
                openedDocument = CommandManager.Addin.SolidWorks.OpenDoc6(rootComponentPath, (int)documentType, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_LoadModel), "", ref error, ref warning);

                if (openedDocument == null)
                {
                    throw new System.ApplicationException("Failed to open document '" + rootComponentPath + "'");
                }

                // For an assembly, sub-documents are handled before the assembly itself, and any
                // exception from them skips the rebuild and save.
                AttachComponentAttribute(openedDocument, _currentComponent);

                /* Rebuild document */

                openedDocument.Rebuild((int)swRebuildOptions_e.swRebuildAll);

                /* Permantly save the opened document */

                if (!openedDocument.Save3((int)(swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_SaveReferenced), ref error, ref warning))
                {
                    // The save used SaveReferenced, so sub-documents changed during the attach are
                    // written too. A false return throws here, and the finally block still closes
                    // the document.
                    throw new System.ApplicationException("Failed to save document '" + openedDocument.GetPathName() + "'");
                }
            }

            catch (System.Exception ex)
            {
                // Errors are reported, not rethrown, so the finally block closes the document by
                // its path and releases the COM wrapper whenever a document was opened.
                ReportException(ex);
            }

            finally
            {
                if (openedDocument != null)
                {
                    CommandManager.Addin.SolidWorks.CloseDoc(openedDocument.GetPathName());

                    // Drops this side's reference to the COM object once the document has been
                    // closed.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(openedDocument);
                }

                Cursor.Current = currentCursor;
            }
        }

        override public void Dispose()
        {
            // Clears the chosen component, so a later Execute on this instance has no component to
            // read.
            _currentComponent = null;

            if (_melradexCommand != null)
            {
                _melradexCommand.Dispose();
                _melradexCommand = null;
            }

            base.Dispose();
        }
        #endregion

        #region UserInterfaceEvents

        void OkNotifyEventHandler (object sender, EventArgs<Component> eventArgs)
        {
            // The component is stored before Execute because Execute reads it from the field.
            _currentComponent = eventArgs.Object;

            try
            {
                Execute();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }

            // Dispose runs whether or not Execute succeeded, so the dialog is released either way.
            Dispose();
        }

        void CancelNotifyEventHandler(object sender, EventArgs eventArgs)
        {
            Dispose();
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Attaches the component attribute to openedDocument. For an assembly, it first calls
        /// itself on the model of each top-level sub-component, so deeper levels are reached
        /// through nested calls. An exception from any child stops the remaining siblings and the
        /// parent. Part documents may also have the attribute feature reordered, and some are saved
        /// and closed here.
        /// </summary>
        void AttachComponentAttribute (ModelDoc2 openedDocument, Component component)
        {
            /* Test to see if the opened document is an assembly. */

            if (openedDocument.GetType() == (int)swDocumentTypes_e.swDocASSEMBLY)
            {
                AssemblyDoc assemblyDoc = (AssemblyDoc)openedDocument;
                // Passing true asks for top-level components only; deeper nesting is reached
                // through the recursive call.
                object[] components = (object[])assemblyDoc.GetComponents(true);

                if (components != null)
                {
                    foreach (object occurrence in components)
                    {
                        // Components that return no model document are skipped.
                        ModelDoc2 loopDocument = (ModelDoc2)((Component2)occurrence).GetModelDoc2();

                        if (loopDocument != null)
                        {
                            AttachComponentAttribute(loopDocument, component);
                        }
                    }
                }
            }

            /* Check if component attribute is attached. */

            ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;
            // Gives access to the document's component state (IsComponent, ComponentGuid, IsPart)
            // and to MakeComponentDocument.
            SolidWorksComponentDocument progressDocument =
               new SolidWorksComponentDocument(openedDocument, addin.ComponentManager);

            if (progressDocument.IsComponent == true)  /* document already attached */
            {
                // A GUID that matches the root component only warns and returns, leaving the
                // document unchanged. A different GUID is treated as an error.
                if (progressDocument.ComponentGuid == component.RootComponent.Guid)
                {
                    WarningMessageBox(string.Format("Component attribute already attached to '{0}'.", openedDocument.GetPathName()));
                    return;
                }
                else
                {
                    throw new System.ApplicationException(string.Format("Component attribute of other component '{0}'already attached.", progressDocument.ComponentName));
                }
            }

            /* Check if template root document is selected. */

            string fullPath = System.IO.Path.GetFullPath(openedDocument.GetPathName());
            // These stay empty unless the document's full path equals one of the component's
            // template file paths, ignoring case. An empty originalGuid then serves as the
            // not-found marker that raises the exception below.
            string originalGuid = "";
            string originalName = "";
            string subComponentGuid = "";

            foreach (ComponentDoc compDoc in component.Components)
            {
                if (compDoc.TemplateFile.FullName.Equals(fullPath, StringComparison.OrdinalIgnoreCase))
                {
                    // originalGuid and originalName come from the component as a whole, while
                    // subComponentGuid identifies the matched template document.
                    originalGuid = component.Guid;
                    originalName = component.Name;
                    subComponentGuid = compDoc.Guid;
                    break;
                }
            }

            if (String.IsNullOrEmpty(originalGuid) == true)
            {
                throw new System.ApplicationException(string.Format("Document '{0}' not found in the component '{1}'.", fullPath, component.Name));
            }

            // A part also gets its attribute feature reordered in the feature tree. An assembly
            // only gets the attribute attached.
            if (progressDocument.IsPart == true)
            {
                /* Part document */

                bool saveDocument = false;

                try
                {
                    progressDocument.MakeComponentDocument(originalGuid, originalName, subComponentGuid);

                    // The attribute feature is moved only when this search for
                    // "OriginProfileFeature" finds a feature.
                    FindFirstFeature foundFeatures = new FindFirstFeature(progressDocument.ModelDocument, "OriginProfileFeature", false);

                    if (foundFeatures.HasFound == true)
                    {
                        // The paths are compared without case, as in the lookup above.
                        if (string.Equals(progressDocument.ModelDocument.GetPathName(), component.RootComponent.TemplateFile.FullName, StringComparison.OrdinalIgnoreCase))
                        {
                            /* Case 1: Document is the template root => Move component attribute to position in feature tree before mold base. */

                            PartDoc partDocument = (PartDoc)progressDocument.ModelDocument;

                            // The attribute feature is reordered against the found feature's name.
                            // This branch leaves saveDocument false, so the root part is saved by
                            // Execute, not here.
                            partDocument.ReorderFeature(progressDocument.AttributeInstance.Feature.Name, foundFeatures.FirstFeature.Name);
                        }
                        else
                        {
                            /* Document is not active => Move component attribute to position in feature tree before mold base. */

                            int warning = 0;

                            // A non-root part is activated by its path before the reorder. The
                            // activation result comes back through the warning argument.
                            addin.SolidWorks.ActivateDoc2(progressDocument.ModelDocument.GetPathName(), true, ref warning);

                            if (warning != (int)swActivateDocError_e.swGenericActivationError) /* document cannot activate if an error occurs during evaluation */
                            {
                                // Only when activation did not return the generic error is the
                                // reorder done and the part marked for rebuild, save and close.
                                saveDocument = true;

                                PartDoc partDocument = (PartDoc)progressDocument.ModelDocument;

                                partDocument.ReorderFeature(progressDocument.AttributeInstance.Feature.Name, foundFeatures.FirstFeature.Name);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions from the attach or the reorder are only traced, so the caller
                    // carries on with the next document. The finally block still saves if
                    // saveDocument was set.
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
                finally
                {
                    if (saveDocument == true)
                    {
                        // The document is rebuilt before saving, as Execute does for the root
                        // document.
                        progressDocument.ModelDocument.Rebuild((int)swRebuildOptions_e.swRebuildAll);
                        int warning = 0;
                        int error = 0;

                        // A failed save is reported and the document stays open with its changes.
                        if (!progressDocument.ModelDocument.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref error, ref warning))
                        {
                            // Because this throw happens inside the finally block, it leaves
                            // AttachComponentAttribute and reaches Execute's catch. That stops the
                            // documents not yet processed and skips the CloseDoc below.
                            throw new System.ApplicationException("Failed to save document '" + progressDocument.ModelDocument.GetPathName() + "'");
                        }

                        /* Close SolidWorks document */

                        addin.SolidWorks.CloseDoc(progressDocument.ModelDocument.GetPathName());
                    }
                }
            }
            else
            {
                /* Assembly document */

                progressDocument.MakeComponentDocument(originalGuid, originalName, subComponentGuid);
            }
        }
        #endregion
    }

    class TestUserPrefrencesCommandDefinition : CommandDefinition
    {
        #region Constructor

        public TestUserPrefrencesCommandDefinition (CommandManager manager)
            : base("TestUserPreferences", manager)
        {
            // The command is registered as "TestUserPreferences". Unlike the attribute test
            // commands, no precondition is set.
            DisplayName = "User Preferences";
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new TestUserPrefrencesCommand(manager, this);
        }
        #endregion
    }
}
