using System;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// A command whose delegate can be executed asynchronously.
    /// </summary>
    /// <remarks>
    /// Based on http://stackoverflow.com/questions/15765309/getprogress-in-delegatecommand-of-background-worker
    /// and http://stackoverflow.com/questions/7338717/what-is-the-atomic-operation-in-framework-4-0-for-decrementing-an-int-only-if
    /// </remarks>
    public class AsyncDelegateCommand : DelegateCommand<IProgressStatus>
    {
        /// <summary>
        /// The background worker.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// The exception during the execution of the delegate.
        /// </summary>
        private Exception executionException;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncDelegateCommand" /> class. 
        /// Instance of class typed as a return type <see cref="IProgressStatus" />.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        public AsyncDelegateCommand(Action<IProgressStatus> executeMethod) : this(executeMethod, p => true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncDelegateCommand" /> class. 
        /// Instance of class typed as a return type <see cref="IProgressStatus" />.
        /// </summary>
        /// <param name="executeMethod">The execute method.</param>
        /// <param name="canExecuteMethod">The can execute method.</param>
        public AsyncDelegateCommand(Action<IProgressStatus> executeMethod, Func<IProgressStatus, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
            this.backgroundWorker = new BackgroundWorker();

            // Progress is not reported
            this.backgroundWorker.WorkerReportsProgress = false;

            // Will the background operation support cancel?
            this.backgroundWorker.WorkerSupportsCancellation = false;

            this.backgroundWorker.DoWork += OnDoWork;
            this.backgroundWorker.RunWorkerCompleted += OnRunWorkerCompleted;
        }

        /// <summary>
        /// Executes the specified delegate asynchronously.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <remarks>
        /// This is the method that the execute Delegate calls to run the async Delegate
        /// </remarks>
        public void Execute(IProgressStatus progress)
        {
            // A call while the delegate still runs is ignored: the worker runs one delegate at a time.
            if (this.backgroundWorker.IsBusy)
            {
                return;
            }

            this.IsActive = true;
            this.backgroundWorker.RunWorkerAsync(progress);
        }

        /// <summary>
        /// Handles the <see cref="E:DoWork" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs" /> instance containing the event data.</param>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            var progress = e.Argument as IProgressStatus;
            e.Result = progress;

            // reset any previous execution exception
            this.executionException = null;
            try
            {
                base.Execute(progress);
            }
            catch (Exception ex)
            {
                this.executionException = ex;
            }
        }

        /// <summary>
        /// Handles the <see cref="E:RunWorkerCompleted" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs" /> instance containing the event data.</param>
        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Flag the command as having completed execution
            this.IsActive = false;
            var progress = e.Result as IProgressStatus;

            // make sure your async delegate handles exceptions, and passes them
            // out via the AsyncCompletedEventArgs, the user of your command needs
            // to handle these events appropriately

            // Raise an event to allow the user of the command to handle events when done
            progress.RaiseAsyncCompletedEvent(new AsyncCompletedEventArgs(
                this.executionException, 
                progress.CancellationToken.IsCancellationRequested, 
                null));
        }
    }
}
