using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Melradex.Software.Shared.Tools.Threading;
using Xunit;

namespace Melradex.Software.Shared.Tools.Tests
{
    public class BackgroundWorkerTests
    {
        [Fact]
        public void DoWorkRunsThenRunWorkerCompleted()
        {
            List<string> events = new List<string>();
            RunWorkerCompletedEventArgs completed = RunOnce(worker =>
            {
                worker.DoWork += (s, e) => { lock (events) events.Add("work busy=" + worker.IsBusy); };
            }, events);

            Assert.Null(completed.Error);
            Assert.Equal(new[] { "work busy=True", "completed" }, events);
        }

        [Fact]
        public void ExceptionInDoWorkArrivesInCompletedArgs()
        {
            InvalidOperationException failure = new InvalidOperationException("job failed");
            RunWorkerCompletedEventArgs completed = RunOnce(worker => worker.DoWork += (s, e) => { throw failure; }, new List<string>());

            Assert.Same(failure, completed.Error);
        }

        private static RunWorkerCompletedEventArgs RunOnce(Action<MelradexBackgroundWorker> setUp, List<string> events)
        {
            MelradexBackgroundWorker worker = new MelradexBackgroundWorker();
            RunWorkerCompletedEventArgs completed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            setUp(worker);
            worker.RunWorkerCompleted += (s, e) => { lock (events) events.Add("completed"); completed = e; done.Set(); };
            worker.RunWorkerAsync();
            Assert.True(done.WaitOne(5000));
            worker.Dispose();
            return completed;
        }
    }
}
