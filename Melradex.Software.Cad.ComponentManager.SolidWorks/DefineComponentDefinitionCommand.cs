/*
 * Turns the active SolidWorks document into a new component definition. Run checks that the
 * document is saved, rebuilt and fully loaded, gathers its template files and component
 * parameters, writes preview pictures to the temp folder and opens a dialog showing the proposed
 * definition. The dialog's OK handler stores the edited definition in _newComponentDefinition and
 * only then calls Execute. Execute copies the templates into the definition's template directory,
 * marks each copy as a component document, saves the definition and reloads the catalog. OK and
 * Cancel both end in Dispose, which releases the dialog and deletes the temporary pictures.
 */
namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
using System;
using System.Collections.Generic;
using System.IO;
using global::SolidWorks.Interop.sldworks;
using global::SolidWorks.Interop.swconst;
using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Tools.Localisation.Properties;




internal class DefineComponentDefinitionCommand : Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.Command
{
    /// <summary>
    /// Set only by the OK handler from the dialog's result, and Execute reads it, so Execute must
    /// not run before that handler; Dispose clears it again.
    /// </summary>
    private ComponentDefinition _newComponentDefinition = null;
    private Melradex.Software.Cad.ComponentManager.Ui.MelradexUserInterfaceCommand<ComponentDefinition> _melradexCommand = null;
    /// <summary>
    /// Paths of the temporary preview PNGs; each stays empty unless its file was saved, so Dispose
    /// deletes only files written by this run.
    /// </summary>
    private String _bitmapDetailFileName = "";
    private String _bitmapIconFileName = "";



	internal DefineComponentDefinitionCommand(Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework.CommandManager manager, DefineComponentDefinitionCommandDefinition definition ) : base(manager,definition)
	{
	}


	public override void Run()
	{
        ComponentManagerAddin cmAddin = (ComponentManagerAddin)base.RunningContext.Addin;

        // The guards are checked in order, and the first failure aborts with a localised message
        // before anything is changed or written.
        if (base.RunningContext.IsEditInContext)
        {
            throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_201);
        }
        if (base.RunningContext.ActiveDocument.NeedsRebuild())
        {
            throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_202);
        }
        if (base.RunningContext.ActiveDocument.IsDirty() || !base.RunningContext.ActiveDocument.IsSavedAtLeastOnce())
        {
            throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_203);
        }
        if (base.RunningContext.ActiveDocument.HasFroozenFeatures())
        {
            throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_231);
        }

        // Unloaded and future-version components are checked only when an assembly is being
        // edited.
        if (base.RunningContext.IsAssemblyEditing)
        {
            AssemblyDoc assemblyDoc = base.RunningContext.ActiveDocument as AssemblyDoc;
            if (assemblyDoc.HasUnloadedComponents())
            {
                throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_204);
            }
            if (assemblyDoc.HasFutureVersionComponents())
            {
                throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_233);
            }
        }

        SolidWorksComponentDocument swComponentDocument = new SolidWorksComponentDocument(base.RunningContext.ActiveDocument, cmAddin.ComponentManager );

        Dictionary<String, ModelDoc2> templateFilesContained;
        Dictionary<String, ComponentParameter> componentParameters;

        // Gets all the component Data involved.
        swComponentDocument.FindDataForDefinition ( out templateFilesContained, out componentParameters);

        // A definition needs at least one component parameter, so a document without any is
        // rejected here.
        if (componentParameters.Count == 0)
        {
            throw new System.ApplicationException(Software.Shared.Tools.Localisation.Properties.Resources.Message_206);
        }


        List<FileInfo>                  templateFiles = new List<FileInfo>();
        List<ComponentParameter>        compParameters = new List<ComponentParameter>();

        // Only the template file paths (the dictionary keys) are used; the open document objects
        // are not needed here.
        foreach (String fileName in templateFilesContained.Keys)
        {
            templateFiles.Add(new FileInfo(fileName));
        }

        foreach (ComponentParameter paramItem in componentParameters.Values)
        {
            compParameters.Add(paramItem);
        }

        String unitsMasort = base.RunningContext.ActiveDocument.GetDocumentUnitsString ( swUserUnitsType_e.swLengthUnit );
        base.RunningContext.ActiveDocument.GetDocumentUnitsString ( swUserUnitsType_e.swAngleUnit );

        String docFileName = base.RunningContext.ActiveDocument.GetPathName();

        ComponentDefinition newComponentDefinition = new ComponentDefinition(templateFiles, compParameters);
        // Names come from the saved file: for a document saved as Bracket.SLDPRT, the display name
        // and description are Bracket and the XML file is the relative name Bracket.xml.
        newComponentDefinition.DisplayName = System.IO.Path.GetFileNameWithoutExtension(docFileName);
        newComponentDefinition.Description = newComponentDefinition.DisplayName;
        newComponentDefinition.XmlFile     = new System.IO.FileInfo(System.IO.Path.ChangeExtension(newComponentDefinition.DisplayName, "xml"));
        // Length units are taken from the document, while angles are always given in degrees.
        newComponentDefinition.Units = new BaseUnits(unitsMasort, "°");


        String viewFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), newComponentDefinition.DisplayName + "View.bmp" );

        try
        {
            // The preview is taken for the active configuration, so a document with several
            // configurations is pictured as it is currently shown.
            Configuration swConfig = base.RunningContext.ActiveDocument.ConfigurationManager.ActiveConfiguration;
                
            using (System.Drawing.Bitmap prevBitmap = cmAddin.SolidWorks.GetDocumentPreview(docFileName, swConfig.Name))
            {
                if (prevBitmap != null)
                {
                    String bitmapIconFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), newComponentDefinition.DisplayName + "Icon.png");
                    prevBitmap.Save(bitmapIconFileName,  System.Drawing.Imaging.ImageFormat.Png);
                    _bitmapIconFileName = bitmapIconFileName;

                    // The icon has already been saved with its white background; MakeTransparent
                    // then changes the same bitmap, so only the detail picture gets a transparent
                    // background.
                    prevBitmap.MakeTransparent(System.Drawing.Color.White);
                    String bitmapDetailFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), newComponentDefinition.DisplayName + "Det.png");
                    prevBitmap.Save(bitmapDetailFileName, System.Drawing.Imaging.ImageFormat.Png);
                    _bitmapDetailFileName = bitmapDetailFileName;

                    // Both URIs are set only when a preview was obtained; otherwise the definition
                    // reaches the dialog without pictures.
                    newComponentDefinition.IconUri          = new Uri(_bitmapIconFileName);
                    newComponentDefinition.DetailPictureUri = new Uri(_bitmapDetailFileName );
                }
            }
        }
        catch (Exception excep)
        {
            // A failed preview is only traced, so the command still goes on to open the dialog.
            System.Diagnostics.Trace.TraceError(excep.Message);
        }
        finally
        {
            if (File.Exists(viewFileName))
            {
                File.Delete(viewFileName);
            }
        }


        base.Run();
        // The dialog is created under a wait cursor, and the previous cursor is restored even if
        // creation throws.
        System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        try
        {
            IntPtr SolidWorksWindow = base.RunningContext.Addin.SolidWorksWindowHandle;

            // The three handlers tie the dialog back to this command: OK runs Execute, Cancel
            // disposes, and Help opens the help.
            this._melradexCommand = new Ui.Wpf.CreateComponentDefinitionCommand(OkNotifyEventHandler, CancelNotifyEventHandler, HelpNotifyEventHandler, SolidWorksWindow, newComponentDefinition);
            _melradexCommand.Run();
        }
        finally
        {
            System.Windows.Forms.Cursor.Current = previousCursor;
        }
    }

	public override void Execute()
	{
		base.Execute();

        ComponentManagerAddin cmAddin = (ComponentManagerAddin)base.RunningContext.Addin;

        // Maps each template's source path to a path with the same file name inside the
        // definition's template directory; Dictionary.Add throws if two components share one
        // source path.
        Dictionary<String, String> sourceTargetView = new System.Collections.Generic.Dictionary<String,String>(); 
        foreach ( ComponentDoc compDoc in this._newComponentDefinition.Components )
        {
            String tempFileName = System.IO.Path.Combine(this._newComponentDefinition.TemplateDirectory.FullName, System.IO.Path.GetFileName(compDoc.TemplateFile.FullName) );
            sourceTargetView.Add(compDoc.TemplateFile.FullName, tempFileName );
        }

        cmAddin.SolidWorks.CopyDocumentsAndReplaceReferences(sourceTargetView);

        // The active document is taken as the original template. Its path identifies the main
        // component below, and it is closed before the copies are opened.
        ModelDoc2 origDoc = cmAddin.SolidWorks.ActiveDoc as ModelDoc2;
        String origName = origDoc.GetPathName();
        cmAddin.SolidWorks.CloseDocument(ref origDoc);


        List<String> filesToOpen = new List<String>();

        // Other source templates that are still open are closed and remembered so the finally
        // block can reopen them; the original is skipped because it is already closed.
        foreach (String fName in sourceTargetView.Keys)
        {
            if (fName != origName)
            {
                ModelDoc2 swDoc = cmAddin.SolidWorks.FindOpenDocument(fName);
                if (swDoc != null)
                {
                    cmAddin.SolidWorks.CloseDocument(ref swDoc);
                    filesToOpen.Add(fName);
                }
            }
        }

        try
        {
            // find CompDoc of origTemplateDoc
            ComponentDoc mainCompDoc = null;

            // The component whose template is the original document supplies the definition GUID
            // that every copy receives; each copy also gets its own component GUID.
            foreach (ComponentDoc doc in this._newComponentDefinition.Components)
            {
                if (doc.TemplateFile.FullName == origName)
                {
                    mainCompDoc = doc;
                    break;
                }
            }

            String compDefGuid = mainCompDoc.Guid;
            String compDefName = this._newComponentDefinition.DisplayName;
            String compGuid = "";


            foreach (ComponentDoc doc in this._newComponentDefinition.Components)
            {
                // Same target path as built for the copy map, so the copy is opened, not the
                // source.
                String tempFileName = System.IO.Path.Combine(this._newComponentDefinition.TemplateDirectory.FullName, System.IO.Path.GetFileName(doc.TemplateFile.FullName));
                compGuid = doc.Guid;

                ModelDoc2 newDoc = cmAddin.SolidWorks.OpenDocument(tempFileName);
                SolidWorksComponentDocument swCompDoc = new SolidWorksComponentDocument(newDoc, cmAddin.ComponentManager);
                swCompDoc.MakeComponentDocument(compDefGuid, compDefName, compGuid);

                if (swCompDoc.IsPart)
                {
                    // FirstFeature if component is a part 
                    FindFirstFeature findOriginalFeature = new FindFirstFeature(swCompDoc.ModelDocument, "OriginProfileFeature", false);
                    // In parts, when an OriginProfileFeature is found, the feature of the
                    // component attribute is reordered relative to it in the feature tree.
                    if (findOriginalFeature.HasFound)
                    {
                        PartDoc newPart = (PartDoc)newDoc;
                        newPart.ReorderFeature(swCompDoc.AttributeInstance.Feature.Name, findOriginalFeature.FirstFeature.Name);
                    }
                }

                // Each copy is saved and closed before the next one is opened.
                newDoc.SaveDocument();
                cmAddin.SolidWorks.CloseDocument(ref newDoc);
            }

            // Finally ...
            // save or component definition
            this._newComponentDefinition.SaveDefinition();

            // The definition is saved only after all the copies are written, and the catalog is
            // reloaded after that.
            cmAddin.ComponentManager.ReloadCatalog();
        }
        finally
        {
            // This runs even when the conversion fails: it reopens the closed templates first and
            // opens the original last.
            foreach (String fName in filesToOpen)
            {
                cmAddin.SolidWorks.OpenDocument(fName);
            }
            cmAddin.SolidWorks.OpenDocument(origName);
        }
	}

	public override void Dispose()
	{
        // After this, Execute has no definition to work on, so the command cannot be executed
        // again.
        this._newComponentDefinition = null;

        if (_melradexCommand != null)
        {
            _melradexCommand.Dispose();
            _melradexCommand = null;
        }

        // A failed delete of a temporary picture is only traced, so the rest of the cleanup and
        // base.Dispose still run.
        if (!String.IsNullOrEmpty(_bitmapIconFileName))
        {
            try
            {
                File.Delete(_bitmapIconFileName);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError(exc.Message);
            }
        }

        if (!String.IsNullOrEmpty(_bitmapDetailFileName))
        {
            try
            {
                File.Delete(_bitmapDetailFileName);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError(exc.Message);
            }
        }

        base.Dispose();   
	}


    private void OkNotifyEventHandler(object sender, Melradex.Software.Cad.ComponentManager.Ui.EventArgs<ComponentDefinition> eventArgs)
    {
        this._newComponentDefinition = eventArgs.Object;
        // Exceptions from Execute are reported instead of being thrown back into the dialog, and
        // Dispose runs whether Execute succeeded or failed.
        try
        {
            this.Execute();
        }
        catch (System.Exception e)
        {
            base.ReportException(e);
        }
        Dispose();
    }

    private void CancelNotifyEventHandler(object sender, System.EventArgs eventArgs)
    {
        // Cancelling writes nothing; it only releases the dialog and deletes the temporary
        // pictures.
        Dispose();
    }

    private void HelpNotifyEventHandler(object sender, EventArgs eventArgs)
    {
        base.OpenHelp();
    }		
}
}
