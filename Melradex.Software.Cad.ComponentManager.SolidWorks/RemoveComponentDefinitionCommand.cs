/*
 * Run opens a dialog for choosing a definition and hands it three handlers. OK stores the chosen
 * definition in _definition, runs Execute, reports any exception and then disposes. Cancel
 * disposes straight away, and Help opens help without ending the command. _definition carries the
 * choice from the OK handler to Execute.
 */
using System;
using System.IO;

using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using Melradex.Software.Cad.ComponentManager.Ui;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// Removes a definition the user chooses from the catalogue: its XML file, its template
    /// documents and its pictures. The dialog is modeless while a document is active and modal
    /// otherwise.
    /// </summary>
    class RemoveComponentDefinitionCommand : Command
    {
        #region Fields

        MelradexUserInterfaceCommand<ComponentDefinition> _melradexCommand;
        /// <summary>
        /// This is null until the OK handler sets it, and Dispose clears it again, so Execute
        /// depends on the OK handler running first.
        /// </summary>
        ComponentDefinition _definition;

        #endregion

        #region Constructors

        internal RemoveComponentDefinitionCommand(CommandManager manager, RemoveComponentDefinitionCommandDefinition definition)
            : base(manager, definition)
        {
            _melradexCommand = null;
            _definition = null;
        }
        #endregion

        #region Command Overrides

        override public void Run()
        {
            base.Run();

            // The dialog calls back through these handlers, and both OK and Cancel end in Dispose.
            _melradexCommand = new Ui.Wpf.ChooseComponentDefinitionCommand(OkNotifyEventHandler, CancelNotifyEventHandler, HelpNotifyEventHandler,
                RunningContext.Addin.SolidWorksWindowHandle);
            if (RunningContext.HasActiveDocument)
            {
                _melradexCommand.Run();
            }
            else
            {
                _melradexCommand.RunModal();
            }
        }

        /// <summary>
        /// Deletes the files of the chosen definition, the XML file first so that the catalogue
        /// never lists a definition without templates, then reloads the catalogue.
        /// </summary>
        override public void Execute()
        {
            base.Execute();

            // If any delete throws, the files after it stay on disk and the catalogue is not
            // reloaded. The exception reaches ReportException in the OK handler.
            _definition.XmlFile.Delete();
            foreach (ComponentDoc doc in _definition.Components)
            {
                doc.TemplateFile.Delete();
            }
            // A definition may have no icon or detail picture, and a null URI is skipped.
            foreach (Uri picture in new[] { _definition.IconUri, _definition.DetailPictureUri })
            {
                if (picture != null)
                {
                    File.Delete(picture.LocalPath);
                }
            }

            ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;
            // The reload makes the catalogue stop listing the deleted definition.
            addin.ComponentManager.ReloadCatalog();
        }

        override public void Dispose()
        {
            _definition = null;
            // Setting the field to null after disposing means a second Dispose call does not
            // dispose the dialog again.
            if (_melradexCommand != null)
            {
                _melradexCommand.Dispose();
                _melradexCommand = null;
            }

            base.Dispose();
        }
        #endregion

        #region UserInterfaceEvents

        void OkNotifyEventHandler(object sender, EventArgs<ComponentDefinition> eventArgs)
        {
            _definition = eventArgs.Object;
            try
            {
                Execute();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }

            // This runs whether Execute succeeded or not.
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
        #endregion
    }
}
