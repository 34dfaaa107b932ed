using System;
using System.Diagnostics;
using System.IO;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// Base of a SolidWorks add-in: connects to SolidWorks, creates the attribute definitions,
    /// command preconditions, commands and user interface of the add-in, and runs its commands
    /// when SolidWorks calls back.
    /// </summary>
    public abstract class SolidWorksAddin : ISolidWorksAddinDefault
    {
        #region Private Fields

        private UserInterfaceManager _userInterfaceManager;

        #endregion

        #region Public Properties

        /// <summary>Name of the application, used in messages.</summary>
        public string ApplicationName { get; protected set; }

        /// <summary>Grants the licences of protected commands.</summary>
        public ILicenseFramework LicenseManager { get; protected set; }

        /// <summary>The connected SolidWorks.</summary>
        public ISldWorks SolidWorks { get; private set; }

        /// <summary>The running SolidWorks version.</summary>
        public SolidWorksVersion SolidWorksVersion { get; private set; }

        /// <summary>Handle of the SolidWorks main window, the owner of dialogs.</summary>
        public IntPtr SolidWorksWindowHandle { get; private set; }

        /// <summary>The attribute definitions of the add-in.</summary>
        public AttributeManager AttributeManager { get; private set; }

        /// <summary>The command definitions and preconditions of the add-in.</summary>
        public CommandManager CommandManager { get; private set; }

        #endregion

        #region Add-in Steps

        /// <summary>First step of connecting, before anything is created.</summary>
        protected abstract void InitAddin();

        /// <summary>Last step of disconnecting; also runs after a failed connect.</summary>
        protected abstract void ExitAddin();

        /// <summary>Creates the attribute definitions; the base has none.</summary>
        protected virtual void CreateAttributeDefinitions(AttributeManager attributeManager)
        {
        }

        /// <summary>Creates the command preconditions; the base registers the active document, active part or assembly and edit assembly preconditions.</summary>
        protected virtual void CreateCommandPreconditions(CommandManager commandManager)
        {
            new ActiveDocumentPreCondition(commandManager);
            new ActivePartOrAssemblyPreCondition(commandManager);
            new EditAssemblyPreCondition(commandManager);
        }

        /// <summary>Creates the command definitions.</summary>
        protected abstract void CreateCommands(CommandManager commandManager);

        /// <summary>Defines menus, toolbars and tabs.</summary>
        protected abstract void DefineUserInterface(UserInterfaceManager userInterfaceManager);

        #endregion

        #region Connection

        /// <summary>
        /// Connects the add-in to SolidWorks; an error is reported and gives false.
        /// </summary>
        public bool ConnectToSW(object thisSW, int cookie)
        {
            try
            {
                SolidWorks = (ISldWorks)thisSW;
                SolidWorks.SetAddinCallbackInfo2(0, this, cookie);
                SolidWorksVersion = new SolidWorksVersion(SolidWorks.RevisionNumber());
                SolidWorksWindowHandle = new IntPtr(((Frame)SolidWorks.Frame()).GetHWnd());

                InitAddin();

                AttributeManager = new AttributeManager(this);
                CreateAttributeDefinitions(AttributeManager);
                AttributeManager.DefineAttributes();

                CommandManager = new CommandManager(this);
                CreateCommandPreconditions(CommandManager);
                CreateCommands(CommandManager);

                _userInterfaceManager = new UserInterfaceManager(this, cookie);
                DefineUserInterface(_userInterfaceManager);
                _userInterfaceManager.Create();
                return true;
            }
            catch (Exception exception)
            {
                ReportException(exception);
                RemoveUserInterface();
                ExitAddin();
                return false;
            }
        }

        /// <summary>
        /// Removes the user interface, ends the running commands and the add-in, and releases SolidWorks.
        /// </summary>
        public bool DisconnectFromSW()
        {
            RemoveUserInterface();
            if (CommandManager != null)
            {
                CommandManager.DisposeRunningCommands();
            }
            ExitAddin();
            if (LicenseManager is IDisposable)
            {
                ((IDisposable)LicenseManager).Dispose();
            }
            SolidWorks = null;
            return true;
        }

        private void RemoveUserInterface()
        {
            if (_userInterfaceManager != null)
            {
                _userInterfaceManager.Remove();
                _userInterfaceManager = null;
            }
        }

        #endregion

        #region Registration

        /// <summary>
        /// Writes the registry keys SolidWorks finds the add-in by, from its <see cref="AddinAttribute"/>.
        /// </summary>
        public static void RegisterForSolidWorks(Type addinType, string guid)
        {
            AddinAttribute addin = (AddinAttribute)System.Attribute.GetCustomAttribute(addinType, typeof(AddinAttribute));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AddinsKey(guid)))
            {
                key.SetValue(null, 0);
                key.SetValue("Title", addin.Title ?? addinType.Name);
                key.SetValue("Description", addin.Description ?? string.Empty);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StartupKey(guid)))
            {
                key.SetValue(null, addin.LoadAtStartup ? 1 : 0);
            }
        }

        /// <summary>
        /// Removes the registry keys written by <see cref="RegisterForSolidWorks"/>.
        /// </summary>
        public static void UnregisterForSolidWorks(Type addinType, string guid)
        {
            Registry.LocalMachine.DeleteSubKey(AddinsKey(guid), false);
            Registry.CurrentUser.DeleteSubKey(StartupKey(guid), false);
        }

        private static string AddinsKey(string guid)
        {
            return @"SOFTWARE\SolidWorks\Addins\{" + new Guid(guid) + "}";
        }

        private static string StartupKey(string guid)
        {
            return @"Software\SolidWorks\AddInsStartup\{" + new Guid(guid) + "}";
        }

        #endregion

        #region Callbacks

        /// <summary>Runs the command with this definition name.</summary>
        public void OnCommand(string commandName)
        {
            CommandManager.RunCommand(commandName);
        }

        /// <summary>1 if the precondition of the command is met, else 0.</summary>
        public int OnCommandEnable(string commandName)
        {
            return CommandManager.IsCommandEnabled(commandName) ? 1 : 0;
        }

        #endregion

        #region Messages and Help

        /// <summary>Shows the message of an exception to the user and traces it.</summary>
        public void ReportException(Exception exception)
        {
            Trace.TraceError(exception.ToString());
            ShowMessage(exception.Message, swMessageBoxIcon_e.swMbStop);
        }

        /// <summary>Shows an information to the user.</summary>
        public void InfoMessageBox(string message)
        {
            ShowMessage(message, swMessageBoxIcon_e.swMbInformation);
        }

        /// <summary>Shows a warning to the user.</summary>
        public void WarningMessageBox(string message)
        {
            ShowMessage(message, swMessageBoxIcon_e.swMbWarning);
        }

        private void ShowMessage(string message, swMessageBoxIcon_e icon)
        {
            if (SolidWorks != null)
            {
                SolidWorks.SendMsgToUser2(message, (int)icon, (int)swMessageBoxBtn_e.swMbOk);
            }
        }

        /// <summary>
        /// Opens the help page shipped beside the add-in (Help/index.html) with the default program; a
        /// missing page or a failure is reported.
        /// </summary>
        public void OpenOnlineHelp()
        {
            try
            {
                string page = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Help", "index.html");
                if (!File.Exists(page))
                {
                    throw new FileNotFoundException("The help page " + page + " does not exist.", page);
                }
                Process.Start(new ProcessStartInfo(page) { UseShellExecute = true });
            }
            catch (Exception exception)
            {
                ReportException(exception);
            }
        }

        #endregion
    }
}
