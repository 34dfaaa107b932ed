/*
 * Holds the progress of an asynchronous command for a worker and a bound view: Current, Minimum,
 * Maximum and Message raise change notifications through Prism's SetProperty, and
 * CancellationToken is carried for the worker to observe, as nothing here checks it. The end is
 * announced through RaiseAsyncCompletedEvent.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Mvvm;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Progress of an asynchronous command, shared between the worker and the view.
    /// </summary>
    public class ProgressStatus : BindableBase, IProgressStatus
    {
        private double current;
        private double maximum;
        private double minimum;
        private string message;

        public event EventHandler<AsyncCompletedEventArgs> AsyncCompleted;

        /// <summary>
        /// SetProperty notifies only when the value differs, and nothing keeps Current between
        /// Minimum and Maximum.
        /// </summary>
        public double Current { get { return this.current; } set { this.SetProperty(ref this.current, value); } }

        public double Maximum { get { return this.maximum; } set { this.SetProperty(ref this.maximum, value); } }

        public double Minimum { get { return this.minimum; } set { this.SetProperty(ref this.minimum, value); } }

        public string Message { get { return this.message; } set { this.SetProperty(ref this.message, value); } }

        public CancellationToken CancellationToken { get; set; }

        public void RaiseAsyncCompletedEvent(AsyncCompletedEventArgs args)
        {
            // With no subscribers this does nothing; handlers run synchronously on the caller's
            // thread, which may not be the view's thread.
            this.AsyncCompleted?.Invoke(this, args);
        }
    }
}
