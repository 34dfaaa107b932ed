/*
 * Tests that MelradexBackgroundWorker runs DoWork on another thread while IsBusy is true, that
 * RunWorkerCompleted fires only after DoWork, that an exception thrown in DoWork reaches the
 * completed event's Error, and that calls to RunWorkerAsync made while a job runs never start a
 * second DoWork alongside it. RunOnce drives the single-run tests: it attaches a completion
 * handler that records the event, keeps its args and signals, then waits up to five seconds before
 * disposing the worker.
 */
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
            // The list is locked because the DoWork and completion handlers may run on different
            // threads.
            List<string> events = new List<string>();
            RunWorkerCompletedEventArgs completed = RunOnce(worker =>
            {
                worker.DoWork += (s, e) => { lock (events) events.Add("work busy=" + worker.IsBusy); };
            }, events);

            Assert.Null(completed.Error);
            // The order shows that DoWork finished before the completion handler ran.
            Assert.Equal(new[] { "work busy=True", "completed" }, events);
        }

        [Fact]
        public void ExceptionInDoWorkArrivesInCompletedArgs()
        {
            InvalidOperationException failure = new InvalidOperationException("job failed");
            RunWorkerCompletedEventArgs completed = RunOnce(worker => worker.DoWork += (s, e) => { throw failure; }, new List<string>());

            // Assert.Same requires the very exception object that was thrown, not a wrapper around
            // it.
            Assert.Same(failure, completed.Error);
        }

        [Fact]
        public void BackToBackRunsNeverRunDoWorkAtOnce()
        {
            // the calls race the new thread's start, so they are tried on many workers
            for (int i = 0; i < 30; i++)
            {
                MelradexBackgroundWorker worker = new MelradexBackgroundWorker();
                // active counts the DoWork handlers running right now, so any increment that
                // reaches 2 means two jobs overlapped.
                int active = 0, completed = 0;
                bool overlapped = false;
                ManualResetEvent started = new ManualResetEvent(false), done = new ManualResetEvent(false);
                worker.DoWork += (s, e) =>
                {
                    overlapped |= Interlocked.Increment(ref active) > 1;
                    started.Set();
                    Thread.Sleep(50);
                    Interlocked.Decrement(ref active);
                };
                // done is set once two runs have completed.
                worker.RunWorkerCompleted += (s, e) => { if (Interlocked.Increment(ref completed) == 2) done.Set(); };
                worker.RunWorkerAsync();
                worker.RunWorkerAsync();
                // This waits until the first job is inside DoWork, so the next call lands while
                // that job still runs.
                Assert.True(started.WaitOne(5000));
                // a second worker thread would take this job while the first still runs
                worker.RunWorkerAsync();
                Assert.True(done.WaitOne(5000));
                worker.Dispose();
                Assert.False(overlapped);
            }
        }

        private static RunWorkerCompletedEventArgs RunOnce(Action<MelradexBackgroundWorker> setUp, List<string> events)
        {
            MelradexBackgroundWorker worker = new MelradexBackgroundWorker();
            RunWorkerCompletedEventArgs completed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            setUp(worker);
            // e is stored before done is set, so the caller reads it only after the wait succeeds.
            worker.RunWorkerCompleted += (s, e) => { lock (events) events.Add("completed"); completed = e; done.Set(); };
            worker.RunWorkerAsync();
            Assert.True(done.WaitOne(5000));
            worker.Dispose();
            return completed;
        }
    }
}
