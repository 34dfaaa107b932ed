using System;
using System.Windows;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Window of a dialog command: shows the command by the template of its kind, with OK, Cancel and Help.
    /// A refused OK shows why and leaves the window open.
    /// </summary>
    internal partial class DialogWindow : Window
    {
        #region Private Attributes

        private readonly Action _ok;
        private readonly Action _cancel;
        private readonly Action _help;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the window on <paramref name="command"/>; the buttons call the given actions.
        /// </summary>
        internal DialogWindow(object command, Action ok, Action cancel, Action help)
        {
            _ok = ok;
            _cancel = cancel;
            _help = help;
            InitializeComponent();
            DataContext = command;
        }

        #endregion

        #region Private Methods

        private void OkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _ok();
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            _cancel();
        }

        private void HelpClick(object sender, RoutedEventArgs e)
        {
            _help();
        }

        #endregion
    }
}
