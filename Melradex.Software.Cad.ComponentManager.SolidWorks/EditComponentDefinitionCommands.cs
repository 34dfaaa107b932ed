/*
 * Defines the "EditComponentDefinition" command and the runtime command that opens a WPF editor
 * for component definitions, owned by the SolidWorks main window. Run builds the editor with OK,
 * Cancel and Help callbacks. It then calls the editor's Run when a document is active and RunModal
 * when none is. OK runs Execute, which reloads the component manager's catalogue, reports any
 * exception and then disposes. Cancel only disposes. The definition sets no precondition, so the
 * command can start with no document open, and it marks the command licence-protected.
 */
using System;
using System.Windows.Forms;

using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using Melradex.Software.Shared.Tools.Localisation;

using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf;


namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class EditComponentDefinitionCommandDefinition : CommandDefinition
    {
        #region Constructor

        public EditComponentDefinitionCommandDefinition (CommandManager manager)
            : base("EditComponentDefinition", manager)
        {
            DisplayName = Properties.Resources.Message_CmdEditDefinition;
            Description = Properties.Resources.Message_CmdEditDefinitionDescription;
            ShortDescription = Properties.Resources.Message_CmdEditDefinitionShortDescription;
            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.EditComponentDefinitionCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.EditComponentDefinitionCommandLarge.bmp";

            // No precondition is set because Run handles the no-document case itself by using
            // RunModal.
            Precondition = null;

            IsLicenseProtected = true;
        }
        #endregion

        #region Abstract Method Implementations

        override public Command CreateCommand(CommandManager manager)
        {
            return new EditComponentDefinitionCommand(manager, this);
        }
        #endregion
    }

    class EditComponentDefinitionCommand : Command
    {
        #region Fields

        /// <summary>
        /// The editor. Run creates it, and Dispose disposes it and clears it to null.
        /// </summary>
        MelradexUserInterfaceCommand<ComponentDefinition> _melradexCommand;

        #endregion

        #region Constructors

        internal EditComponentDefinitionCommand(CommandManager manager, EditComponentDefinitionCommandDefinition definition)
            : base(manager, definition)
        {
            _melradexCommand = null;
        }
        #endregion

        #region Command Overrides

        override public void Run()
        {
            base.Run();

            // The wait cursor covers only the editor's construction. The finally block restores it
            // even if construction throws.
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                IntPtr windowHandle = RunningContext.Addin.SolidWorksWindowHandle;

                _melradexCommand = new Ui.Wpf.EditComponentDefinitionCommand(
                    new EventHandler<EventArgs<ComponentDefinition>>(OkNotifyEventHandler),
                    new EventHandler(CancelNotifyEventHandler),
                    new EventHandler(HelpNotifyEventHandler),
                    windowHandle);
            }
            finally
            {
                Cursor.Current = currentCursor;
            }

            if (RunningContext.HasActiveDocument)
            {
                _melradexCommand.Run();
            }
            else
            {
                _melradexCommand.RunModal();
            }
        }

        override public void Execute()
        {
            base.Execute();

            // This cast assumes the running add-in is a ComponentManagerAddin. Any other type
            // throws InvalidCastException, which the OK handler reports.
            ComponentManagerAddin addin = (ComponentManagerAddin)RunningContext.Addin;
            addin.ComponentManager.ReloadCatalog();
        }

        override public void Dispose()
        {
            // The null check lets Dispose run again after the OK or Cancel handler has already
            // released the editor.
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
            try
            {
                // Exceptions are reported, not propagated, so the Dispose below still runs and the
                // editor is released.
                Execute();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }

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
