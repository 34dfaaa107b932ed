using System;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// A running command. Run starts it (it runs until disposed), Execute does its work, Dispose ends
    /// it; Dispose may be called more than once.
    /// </summary>
    public abstract class Command : IDisposable
    {
        #region Constructor

        protected Command(CommandManager manager, CommandDefinition definition)
        {
            CommandManager = manager;
            Definition = definition;
            RunningContext = new RunningContext(manager.Addin);
        }

        #endregion

        #region Public Properties

        public CommandManager CommandManager { get; private set; }

        public CommandDefinition Definition { get; private set; }

        /// <summary>The state of SolidWorks, read when asked.</summary>
        public RunningContext RunningContext { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the command.
        /// </summary>
        /// <exception cref="InvalidOperationException">A running command blocks it.</exception>
        public virtual void Run()
        {
            CommandManager.Start(this);
        }

        /// <summary>
        /// Checks the precondition again, as the state may have changed since the command started.
        /// </summary>
        /// <exception cref="ApplicationException">The precondition is not met.</exception>
        public virtual void Execute()
        {
            string message;
            if (Definition.Precondition != null && !Definition.Precondition.IsComplied(out message))
            {
                throw new ApplicationException(message);
            }
        }

        /// <summary>Ends the command.</summary>
        public virtual void Dispose()
        {
            CommandManager.End(this);
        }

        #endregion

        #region Protected Methods

        protected void ReportException(Exception exception)
        {
            CommandManager.Addin.ReportException(exception);
        }

        protected void OpenHelp()
        {
            CommandManager.Addin.OpenOnlineHelp();
        }

        protected void InfoMessageBox(string message)
        {
            CommandManager.Addin.InfoMessageBox(message);
        }

        protected void WarningMessageBox(string message)
        {
            CommandManager.Addin.WarningMessageBox(message);
        }

        #endregion
    }
}
