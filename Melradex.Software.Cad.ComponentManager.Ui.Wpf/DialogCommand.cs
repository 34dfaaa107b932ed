using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Interop;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Dialog command shown in a <see cref="DialogWindow"/>: the command holds what the window edits and
    /// builds the result on OK. It keeps no WPF object in its fields (the window is made in Run/RunModal).
    /// </summary>
    public abstract class DialogCommand<T> : MelradexUserInterfaceCommand<T>, INotifyPropertyChanged
    {
        #region Private Attributes

        private Action _closeWindow;
        private bool _finished;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the dialog command with the window title <paramref name="title"/>; <paramref name="helpHandler"/> may be null.
        /// </summary>
        protected DialogCommand(EventHandler<EventArgs<T>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle, string title)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle)
        {
            HasHelp = helpHandler != null;
            Title = title;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Raised when the dialog's data changed as a whole (another component or unit chosen).
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Title of the window.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// True when a help handler was given; the window then offers Help.
        /// </summary>
        public bool HasHelp { get; private set; }

        /// <summary>
        /// Definitions of the catalogue to choose from; null when the dialog is on a given component or definition.
        /// </summary>
        public List<ComponentDefinition> Definitions { get; protected set; }

        /// <summary>
        /// True when a definition is chosen from the catalogue.
        /// </summary>
        public bool ChoosesDefinition
        {
            get { return Definitions != null; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the dialog modeless, owned by the owner window.
        /// </summary>
        public override void Run()
        {
            Show(false);
        }

        /// <summary>
        /// Shows the dialog modal, owned by the owner window.
        /// </summary>
        public override void RunModal()
        {
            Show(true);
        }

        /// <summary>
        /// Closes the window if it is open; reports nothing.
        /// </summary>
        public override void Dispose()
        {
            _finished = true;
            Action closeWindow = _closeWindow;
            _closeWindow = null;
            if (closeWindow != null)
            {
                closeWindow();
            }
        }

        /// <summary>
        /// OK of the window: builds the result by the dialog's rules, reports it and closes the dialog.
        /// </summary>
        /// <exception cref="FormatException">A value is empty, no value, or out of its range.</exception>
        /// <exception cref="InvalidOperationException">The entries are incomplete or clash with existing files.</exception>
        public void Ok()
        {
            T result = BuildResult();
            _finished = true;
            OnOk(result);
            Dispose();
        }

        /// <summary>
        /// Cancel of the window (also closing it): reports Cancel once and closes the dialog.
        /// </summary>
        public void Cancel()
        {
            if (!_finished)
            {
                _finished = true;
                OnCancel();
            }
            Dispose();
        }

        /// <summary>
        /// Help of the window.
        /// </summary>
        public void Help()
        {
            OnHelp();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the result from the dialog's entries; throws when an entry is refused.
        /// </summary>
        protected abstract T BuildResult();

        /// <summary>
        /// Tells the window that all the dialog's data changed.
        /// </summary>
        protected void OnDataChanged()
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(null));
            }
        }

        /// <summary>
        /// Reads the catalogue at <see cref="Config.LibraryPath"/>; the folder is made when missing.
        /// </summary>
        protected static ComponentFolder LoadCatalogue()
        {
            var library = Config.Load().LibraryPath;
            library.Create();
            return new ComponentFolder(library.FullName);
        }

        #endregion

        #region Private Methods

        private void Show(bool modal)
        {
            var window = new DialogWindow(this, Ok, Cancel, Help);
            new WindowInteropHelper(window).Owner = OwnerWindowHandle;
            _closeWindow = window.Close;
            window.Closed += (sender, e) =>
            {
                _closeWindow = null;
                Cancel();
            };
            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        #endregion
    }
}
