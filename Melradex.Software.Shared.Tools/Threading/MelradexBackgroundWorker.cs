/*
 * Runs DoWork handlers on one long-lived background thread that checks for a queued job every 10
 * milliseconds, reusing that thread across runs. RunWorkerAsync starts the thread on first use and
 * sets a pending-job flag. The loop in Run clears that flag, raises DoWork and then
 * RunWorkerCompleted, and keeps busy set meanwhile. Caller and worker share state only through
 * plain bool fields. Stop asks the loop to end, and Dispose waits until it has.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Melradex.Software.Shared.Tools.Threading
{
    public class MelradexBackgroundWorker
    {
        private bool busy;
        private bool running;
        private bool cancel;
        /// <summary>
        /// A single flag, so several calls made before the loop picks it up collapse into one run.
        /// </summary>
        private bool hasJob;
        /// <summary>
        /// Stop sets this together with cancel; Run checks it to decide whether to raise the final
        /// completion event.
        /// </summary>
        private bool shuttingDown;

        private Thread thread;

        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public bool IsBusy
        {
            get {
                return busy;
            }
        }

        public bool CancellationPending
        {
            get {
                return cancel;
            }
        }

        public void RunWorkerAsync()
        {
            if (!running)
            {
                Start();
            }
            // This is set after Start returns, so the new thread may sleep one 10 ms round before
            // it sees the job.
            hasJob = true;
        }

        public void Start()
        {
            // While an old thread is still finishing after Stop, running is still true, so no new
            // thread is started and cancel stays set.
            if (!running)
            {
                shuttingDown = false;
                cancel = false;
                // set before the thread starts, so that a second call at once starts no second thread
                running = true;
                thread = new Thread(new ThreadStart(Run));
                thread.Start();
            }
        }

        public void Stop()
        {
            cancel = true;
            shuttingDown = true;
        }

        public void Dispose()
        {
            Stop();
            // Blocks until Run leaves its loop, which cannot happen before a handler that is
            // already running returns.
            while (running)
            {
                Thread.Sleep(10);
            }
        }

        private void Run()
        {
            running = true;

            while (!cancel)
            {
                try
                {
                    while (!cancel)
                    {
                        if (hasJob)
                        {
                            busy = true;
                            // This is cleared before the handlers run, so a RunWorkerAsync call
                            // made during DoWork queues one more run.
                            hasJob = false;
                            if (DoWork != null)
                            {
                                DoWork(this, new DoWorkEventArgs(null));
                            }
                            if (RunWorkerCompleted != null)
                            {
                                // Result and error are both null and cancelled is false, whatever
                                // DoWork did with its event args.
                                RunWorkerCompleted(this, new RunWorkerCompletedEventArgs(null, null, false));
                            }
                            busy = false;
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception from either handler becomes the completion event's error. The
                    // outer loop then resumes polling unless cancel is set.
                    busy = false;
                    if (RunWorkerCompleted != null)
                    {
                        RunWorkerCompleted(this, new RunWorkerCompletedEventArgs(null, ex, cancel));
                    }
                }
            }

            // Stop always sets shuttingDown along with cancel, so this event is raised only when
            // the loop ended with shuttingDown still false.
            if (!shuttingDown)
            {
                if (RunWorkerCompleted != null)
                {
                    RunWorkerCompleted(this, new RunWorkerCompletedEventArgs(null, null, cancel));
                }
            }
            // This is cleared last, because Dispose and Start read it to learn that the thread has
            // finished.
            running = false;
        }
    }
}
