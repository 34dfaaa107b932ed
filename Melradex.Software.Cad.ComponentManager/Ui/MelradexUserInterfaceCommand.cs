using System;

namespace Melradex.Software.Cad.ComponentManager.Ui
{
    /// <summary>
    /// Dialog of a command: shown owned by a window, it reports OK with its result, Cancel and Help
    /// to the handlers it was given. Derived classes show the actual window.
    /// </summary>
    public abstract class MelradexUserInterfaceCommand<T> : IDisposable
    {
        #region Private Attributes

        private readonly EventHandler<EventArgs<T>> _okHandler;
        private readonly EventHandler _cancelHandler;
        private readonly EventHandler _helpHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the dialog command; <paramref name="helpHandler"/> may be null.
        /// </summary>
        protected MelradexUserInterfaceCommand(EventHandler<EventArgs<T>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle)
        {
            _okHandler = okHandler;
            _cancelHandler = cancelHandler;
            _helpHandler = helpHandler;
            OwnerWindowHandle = ownerWindowHandle;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Handle of the window owning the dialog; zero for none.
        /// </summary>
        public IntPtr OwnerWindowHandle { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the dialog modeless.
        /// </summary>
        public abstract void Run();

        /// <summary>
        /// Shows the dialog modal.
        /// </summary>
        public abstract void RunModal();

        /// <summary>
        /// Closes the dialog; also called after it has closed.
        /// </summary>
        public abstract void Dispose();

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reports OK with the dialog's result.
        /// </summary>
        protected void OnOk(T result)
        {
            if (_okHandler != null)
            {
                _okHandler(this, new EventArgs<T>(result));
            }
        }

        /// <summary>
        /// Reports Cancel.
        /// </summary>
        protected void OnCancel()
        {
            if (_cancelHandler != null)
            {
                _cancelHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reports a request for help.
        /// </summary>
        protected void OnHelp()
        {
            if (_helpHandler != null)
            {
                _helpHandler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
