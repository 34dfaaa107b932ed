/*
 * Shows an updater's log messages and download progress in a small Windows Forms window. The
 * constructor subscribes to the updater's LogMessage event and to the downloader's start,
 * progress, complete and aborted events. Those events may arrive on a non-UI thread, so each
 * handler first records its data in a field (the log queue or the last progress arguments) and
 * then runs the control-touching method through Invoke when needed. Close, Hide and Unhide can
 * likewise be called from any thread.
 */
using Melradex.Software.Shared.Tools.Download;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melradex.Software.Shared.Tools.Update
{
    public class UpdateDialog : Form
    {
        private WebFileDownloader fileDownloader;
        /// <summary>
        /// Most recent progress arguments, written by fd_ProgressChanged and read by UpdateProgress
        /// on the UI thread.
        /// </summary>
        private DownloadEventArgs lastDownloadEventArgs;
        /// <summary>
        /// Messages waiting to be appended to tbLog; LogIntern empties it.
        /// </summary>
        private Queue<string> log;
        private IContainer components;
        private TextBox tbLog;
        private ProgressBar progressDownload;
        
        public UpdateDialog(Updater updater, WebFileDownloader fd)
        {
            log = new Queue<string>();
            fileDownloader = fd;
            InitializeComponent();
            // Runs after InitializeComponent because that method sets Text to "Updater", which
            // this line replaces.
            Text = updater.ProductName + " Updater";
            updater.LogMessage += updater_LogMessage;
            fileDownloader.DownloadStarted += fd_DownloadStarted;
            fileDownloader.ProgressChanged += fd_ProgressChanged;
            fileDownloader.DownloadComplete += fd_DownloadComplete;
            fileDownloader.DownloadAborted += fd_DownloadAborted;
        }

        void updater_LogMessage(object sender, StringEventArgs e)
        {
            log.Enqueue(e.Msg);
            // While the form is hidden, messages only queue up; they are flushed by the next
            // visible log message or by the complete or aborted handler, which flush regardless of
            // visibility.
            if (Visible)
                if (InvokeRequired)
                    Invoke(new MethodInvoker(LogIntern));
                else
                    LogIntern();
        }

        private void LogIntern()
        {
            while (log.Count > 0)
                tbLog.Text += log.Dequeue() + Environment.NewLine;
            // Putting the caret at the end and scrolling to it keeps the newest line in view.
            tbLog.Select(tbLog.Text.Length, 0);
            tbLog.ScrollToCaret();
        }

        private void fd_DownloadAborted(object sender, EventArgs e)
        {
            log.Enqueue("Download abgebrochen.");
            if (InvokeRequired)
                Invoke(new MethodInvoker(LogIntern));
            else
                LogIntern();
        }

        private void fd_DownloadComplete(object sender, EventArgs e)
        {
            log.Enqueue("Download abgeschlossen.");
            if (InvokeRequired)
                Invoke(new MethodInvoker(LogIntern));
            else
                LogIntern();
        }

        void fd_ProgressChanged(object sender, DownloadEventArgs e)
        {
            lastDownloadEventArgs = e;
            if (InvokeRequired)
                Invoke(new MethodInvoker(UpdateProgress));
            else
                UpdateProgress();
        }

        void fd_DownloadStarted(object sender, EventArgs e)
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(InitProgress));
            else
                InitProgress();
        }

        private void InitProgress()
        {
            progressDownload.Value = 0;
            progressDownload.Maximum = (int)fileDownloader.FileSize;
        }

        private void UpdateProgress()
        {
            if (lastDownloadEventArgs == null)
                return;
            // Maximum is set before Value so that the new Value lies within the range the
            // ProgressBar accepts.
            progressDownload.Maximum = (int)lastDownloadEventArgs.TotalFileSize;
            progressDownload.Value = (int)lastDownloadEventArgs.CurrentFileSize;
        }

        /// <summary>
        /// Declared with new, so callers that hold the dialog as a plain Form reference reach
        /// Form.Close directly and skip this marshalling.
        /// </summary>
        public new void Close()
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(base.Close));
            else
                base.Close();
        }

        public void Unhide()
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => Visible = true));
            else
                Visible = true;
        }

        public new void Hide()
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => Visible = false));
            else
                Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tbLog = new TextBox();
            progressDownload = new ProgressBar();
            SuspendLayout();
            // 
            // tbLog
            // 
            tbLog.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbLog.Location = new Point(12, 12);
            tbLog.Multiline = true;
            tbLog.Name = "tbLog";
            tbLog.ReadOnly = true;
            tbLog.ScrollBars = ScrollBars.Vertical;
            tbLog.Size = new Size(460, 79);
            tbLog.TabIndex = 0;
            // 
            // progressDownload
            // 
            progressDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressDownload.Location = new Point(12, 97);
            progressDownload.Name = "progressDownload";
            progressDownload.Size = new Size(460, 23);
            progressDownload.TabIndex = 1;
            // 
            // UpdateDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 132);
            Controls.Add(progressDownload);
            Controls.Add(tbLog);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Updater";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
