using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Progress of an asynchronous command, shared between the worker and the view.
    /// </summary>
    public class ProgressStatus : IProgressStatus
    {
        private double current;
        private double maximum;
        private double minimum;
        private string message;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<AsyncCompletedEventArgs> AsyncCompleted;

        public double Current { get { return this.current; } set { this.Set(ref this.current, value); } }

        public double Maximum { get { return this.maximum; } set { this.Set(ref this.maximum, value); } }

        public double Minimum { get { return this.minimum; } set { this.Set(ref this.minimum, value); } }

        public string Message { get { return this.message; } set { this.Set(ref this.message, value); } }

        public CancellationToken CancellationToken { get; set; }

        public void RaiseAsyncCompletedEvent(AsyncCompletedEventArgs args)
        {
            this.AsyncCompleted?.Invoke(this, args);
        }

        private void Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            storage = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
