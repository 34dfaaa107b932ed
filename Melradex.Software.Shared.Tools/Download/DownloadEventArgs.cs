using System;

namespace Melradex.Software.Shared.Tools.Download
{
    /// <summary>
    /// Progress of a running download.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        private long totalFileSize;
        private long currentFileSize;

        public DownloadEventArgs(long totalFileSize, long currentFileSize)
        {
            this.totalFileSize = totalFileSize;
            this.currentFileSize = currentFileSize;
        }

        /// <summary>
        /// Size of the whole file in bytes.
        /// </summary>
        public long TotalFileSize { get { return totalFileSize; } }

        /// <summary>
        /// Bytes received so far.
        /// </summary>
        public long CurrentFileSize { get { return currentFileSize; } }

        /// <summary>
        /// Bytes received so far in percent of the whole file (0 to 100).
        /// </summary>
        public int PercentDone
        {
            get { return totalFileSize > 0 ? (int)(currentFileSize * 100 / totalFileSize) : 0; }
        }
    }
}
