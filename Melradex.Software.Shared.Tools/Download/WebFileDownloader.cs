using System;
using System.IO;
using System.Net;

namespace Melradex.Software.Shared.Tools.Download
{
    /// <summary>
    /// Downloads one file synchronously from an http(s) URL or a file/UNC path into a folder,
    /// under the source's file name. Errors are not thrown: they end the download with
    /// <see cref="DownloadAborted"/> and leave no file behind.
    /// </summary>
    public class WebFileDownloader
    {
        private long fileSize;

        public event EventHandler DownloadStarted;
        public event EventHandler<DownloadEventArgs> ProgressChanged;
        public event EventHandler DownloadComplete;
        public event EventHandler DownloadAborted;

        /// <summary>
        /// Size in bytes of the file being downloaded, 0 while unknown.
        /// </summary>
        public long FileSize { get { return fileSize; } }

        /// <summary>
        /// Downloads the source into the target directory; returns true when the file was written.
        /// </summary>
        public bool Download(string url, string targetDirectory)
        {
            string target = null;
            fileSize = 0;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                    url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    Uri uri = new Uri(url);
                    using (WebResponse response = WebRequest.Create(uri).GetResponse())
                    {
                        fileSize = Math.Max(0, response.ContentLength);
                        target = Path.Combine(targetDirectory, Uri.UnescapeDataString(Path.GetFileName(uri.AbsolutePath)));
                        Copy(response.GetResponseStream(), target);
                    }
                }
                else
                {
                    // file:// URL, UNC or local path; off Windows a UNC "\\host\share\file" is read as the path "//host/share/file"
                    string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    path = path.Replace('\\', Path.DirectorySeparatorChar);
                    using (Stream source = File.OpenRead(path))
                    {
                        fileSize = source.Length;
                        target = Path.Combine(targetDirectory, Path.GetFileName(path));
                        Copy(source, target);
                    }
                }
            }
            catch (Exception e)
            {
                WebException webError = e as WebException;
                if (webError != null && webError.Response != null) webError.Response.Close();
                if (target != null && File.Exists(target)) File.Delete(target);
                if (DownloadAborted != null) DownloadAborted(this, EventArgs.Empty);
                return false;
            }
            if (DownloadComplete != null) DownloadComplete(this, EventArgs.Empty);
            return true;
        }

        private void Copy(Stream source, string target)
        {
            using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
            {
                if (DownloadStarted != null) DownloadStarted(this, EventArgs.Empty);
                byte[] buffer = new byte[8192];
                long current = 0;
                int read;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    current += read;
                    if (ProgressChanged != null) ProgressChanged(this, new DownloadEventArgs(Math.Max(fileSize, current), current));
                }
            }
        }
    }
}
