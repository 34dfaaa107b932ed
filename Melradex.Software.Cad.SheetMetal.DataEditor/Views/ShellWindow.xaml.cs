/*
 * Hands the window's closing and closed events to commands of the ShellWindowViewModel in
 * DataContext, so DataContext must hold that view model before the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views
{
    /// <summary>
    /// The main window. Its view model decides on closing: when its ClosingCommand cannot execute,
    /// the window stays open.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            this.InitializeComponent();
        }

        private ShellWindowViewModel ViewModel
        {
            get { return (ShellWindowViewModel)this.DataContext; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // ClosingCommand runs only when it can execute; otherwise e.Cancel keeps the window
            // open and CancelClosingCommand lets the view model react.
            if (this.ViewModel.ClosingCommand.CanExecute(null))
            {
                this.ViewModel.ClosingCommand.Execute(null);
            }
            else
            {
                e.Cancel = true;
                this.ViewModel.CancelClosingCommand.Execute(null);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Reached only after a close that was not cancelled in OnClosing.
            this.ViewModel.ClosedCommand.Execute(null);
        }
    }
}
