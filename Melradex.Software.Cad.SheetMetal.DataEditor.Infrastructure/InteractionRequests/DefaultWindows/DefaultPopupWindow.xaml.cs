using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.DefaultWindows
{
    /// <summary>
    /// Interaktionslogik für DefaultPopupWindow.xaml
    /// </summary>
    public partial class DefaultPopupWindow : Window
    {
        /// <summary>
        /// Parameterless constructor, so the window can be created without arguments to host
        /// request content.
        /// </summary>
        public DefaultPopupWindow()
        {
            // Builds the XAML tree, so the ContentControl field stays null until this has run.
            InitializeComponent();
        }

        /// <summary>
        /// The view model shown, when it is one; it decides on closing as the shell's does.
        /// </summary>
        private PopupWindowViewModelBase ViewModel
        {
            get
            {
                var notification = this.DataContext as INotification;
                return notification == null ? null : notification.Content as PopupWindowViewModelBase;
            }
        }

        /// <summary>
        /// When the view model's ClosingCommand cannot execute, the window stays open and its
        /// CancelClosingCommand runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            var viewModel = this.ViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (viewModel.ClosingCommand.CanExecute(null))
            {
                viewModel.ClosingCommand.Execute(null);
            }
            else
            {
                e.Cancel = true;
                viewModel.CancelClosingCommand.Execute(null);
            }
        }

        /// <summary>
        /// The view model's ClosedCommand runs before the Closed handlers, so the request's
        /// callback reads the final result.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            var viewModel = this.ViewModel;
            if (viewModel != null)
            {
                viewModel.ClosedCommand.Execute(null);
            }
            base.OnClosed(e);
        }
    }
}
