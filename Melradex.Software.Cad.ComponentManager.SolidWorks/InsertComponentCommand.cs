using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Tools.Localisation.Properties;

using Melradex.Software.Cad.ComponentManager.Ui;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
	/// <summary>
	/// Definition of the command for inserting a existion component into a SolidWorks model.
	/// </summary>
	internal class InsertComponentCommandDefinition : CommandDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InsertComponentCommandDefinition"/> class.
		/// </summary>
		/// <param name="manager">The command manager for this command definition.</param>
		public InsertComponentCommandDefinition(CommandManager manager)
			: base(@"InsertComponent", manager)
		{
			DisplayName = Resources.Message_CmdInsert;
			Description = Resources.Message_CmdInsertDescription;
			ShortDescription = Resources.Message_CmdInsertShortDescription;
			UndoName = Resources.Message_CmdInsertUndo;
			SmallBitmapResource = @"Melradex.Software.Cad.ComponentManager.SolidWorks.Images.InsertComponentCommandSmall.bmp";
			LargeBitmapResource = @"Melradex.Software.Cad.ComponentManager.SolidWorks.Images.InsertComponentCommandLarge.bmp";
			// The command is available only when the precondition registered for assembly editing
			// is met.
			Precondition = manager.FindCommandPrecondition(typeof(EditAssemblyPreCondition));
			IsLicenseProtected = true;
		}
		public override Command CreateCommand(CommandManager manager)
		{
			return new InsertComponentCommand(manager, this);
		}
	}
	/// <summary>
	/// Insert a component into a model.
	/// </summary>
	internal class InsertComponentCommand
		: Command
	{
		/// <summary>
		/// Set by the OK handler from the dialog result; it stays null until then.
		/// </summary>
		private Component _newComponent;
		private MelradexUserInterfaceCommand<Component> _melradexCommand;

		internal InsertComponentCommand(CommandManager manager, InsertComponentCommandDefinition definition)
			: base(manager, definition)
		{
			_newComponent = null;
			_melradexCommand = null;
		}


		/// <summary>
		/// Shows the dialog only; the model is changed in Execute, which is called from the OK
		/// handler.
		/// </summary>
		public override void Run()
		{
			base.Run();

			//Get base units
			Cursor cur = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// The dialog gets the document's length unit and degrees as its base units.
				string unitLength = Documents.GetDocumentUnitsString(RunningContext.ActiveDocument, swUserUnitsType_e.swLengthUnit);
				IntPtr WindowHandle = RunningContext.Addin.SolidWorksWindowHandle;
				_melradexCommand = new Ui.Wpf.InsertComponentCommand(OkNotifyEventHandler, CancelNotifyEventHandler, HelpNotifyEventHandler, WindowHandle, new BaseUnits(unitLength, "°"));
			}
			finally
			{
				// The cursor is restored even if the dialog could not be created.
				Cursor.Current = cur;
			}

			//Create Ui
			_melradexCommand.Run();
		}
		/// <summary>
		/// Execution of the command command.
		/// </summary>
		public override void Execute()
		{
			// Checked again at execution, since the active document may have changed while the
			// dialog was open.
			base.Execute();

			if (!RunningContext.IsAssemblyEditing)
			{
				throw new ApplicationException(Resources.Message_217);
			}

			//Get the ComponentManager
			ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;

			//Store the components as files in the local file system
			Dictionary<string, string> fileNames = new Dictionary<string, string>();
			// Maps each template path to its target path. A template used twice names the same
			// target, so it is copied once.
			foreach (ComponentDoc c in _newComponent.Components)
			{
				fileNames[c.TemplateFile.FullName] = c.File.FullName;
			}
			addin.SolidWorks.CopyDocumentsAndReplaceReferences(fileNames);


			//Create submodel
			ModelDoc2 rootModel = null;
			// While rootModel is non-null, the finally block closes it. Each step sets it to null
			// once ownership has passed on.
			try
			{
				//Open the model dsaving the new component to disk
				rootModel = addin.SolidWorks.OpenDocument(_newComponent.RootComponent.File.FullName);
				
				//Init component
				SolidWorksComponentDocument modelDoc = new SolidWorksComponentDocument(rootModel, addin.ComponentManager);
				// Properties, units and values are applied in this order, then the model is
				// rebuilt before it is saved.
				modelDoc.SetDefaultProperties();
				modelDoc.SetUnitSystem(_newComponent);
				modelDoc.SetComponentValues(_newComponent);
				modelDoc.ModelDocument.EditRebuild3();


				//Store and close the model
				rootModel.SaveDocument();
				// The document is saved and closed, then reopened hidden below, so the insert uses
				// the stored file.
				Documents.CloseDocument(addin.SolidWorks, ref rootModel);
				rootModel = null;


				//Open _newComponent.RootComponent.File.FullName
				rootModel = addin.SolidWorks.OpenDocumentHidden(_newComponent.RootComponent.File.FullName);

				//Insert model into hostmodel
				AssemblyDoc asmDoc = (AssemblyDoc)RunningContext.ActiveDocument;
				// The host assembly must be active before AddComponent5 places the component.
				addin.SolidWorks.ActivateDocument(asmDoc as ModelDoc2);
				asmDoc.AddComponent5(rootModel.GetPathName(), 0, "", false, "", 0, 0, 0);
				RunningContext.ActiveDocument.ViewZoomtofit2();
				asmDoc.TranslateComponent();
				// The opened component is now referenced by the assembly, so it must not be closed
				// in finally.
				rootModel = null;
			}
			finally
			{
				if (rootModel != null)
				{
					CommandManager.Addin.SolidWorks.CloseDocument(ref rootModel);
				}
			}
			
		}

		
		/// <summary>
		/// Liefert die verwendeten Resourcen wieder frei.
		/// </summary>
		public override void Dispose()
		{
			//Free model parameters
			_newComponent = null;
			//Free forms
			if (_melradexCommand != null)
			{
				_melradexCommand.Dispose();
				_melradexCommand = null;
			}

			base.Dispose();
		}


		/// <summary>
		/// Dispose is always called after Execute, so one OK ends the command whether it succeeds
		/// or fails.
		/// </summary>
		void OkNotifyEventHandler(object sender, EventArgs<Component> eventArgs)
		{
			_newComponent = eventArgs.Object;
			try
			{
				Execute();
			}
			catch (Exception ex)
			{
				//Errormessage
				ReportException(ex);
			}
			// Frees the dialog and component data whether Execute threw or not.
			Dispose();
		}
		void CancelNotifyEventHandler(object sender, EventArgs eventArgs)
		{
			Dispose();
		}
		void HelpNotifyEventHandler(object sender, EventArgs eventArgs)
		{
			OpenHelp();
		}
	}
}
