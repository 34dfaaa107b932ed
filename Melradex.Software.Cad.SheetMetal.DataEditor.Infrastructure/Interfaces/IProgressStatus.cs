/*
 * Observable progress state with a Minimum to Maximum range, the Current value, a message and a
 * cancellation token, plus a completion event raised through RaiseAsyncCompletedEvent.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IProgressStatus : INotifyPropertyChanged
    {
        event EventHandler<AsyncCompletedEventArgs> AsyncCompleted;
        double Current { get; set; }
        double Maximum { get; set; }
        double Minimum { get; set; }
        string Message { get; set; }
        CancellationToken CancellationToken { get; set; }
        void RaiseAsyncCompletedEvent(AsyncCompletedEventArgs args);
    }
}
