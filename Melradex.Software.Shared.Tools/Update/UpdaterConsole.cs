/*
 * Console updater that compares a local version stamp with the one published on a distribution
 * host and, when the host's is newer, installs the new executables and DLLs. The constructors run
 * ReadConfig and then Initialize. If the configuration is missing or incomplete, no downloader is
 * created and Update returns false. Update downloads latest.txt, then the named zip, unpacks it
 * into downloadDir, moves the current exe/dll files into oldVersionDir and moves the new ones into
 * the working directory. Download events print a "#" bar shared through progressBars.
 */
using Melradex.Software.Shared.Tools.Download;
using Melradex.Software.Shared.Tools.Zip;
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Melradex.Software.Shared.Tools.Update 
{
    public class UpdaterConsole
    {
        private DateTime currentVersion;
        private WebFileDownloader fd = null;
        private UpdateDialog updateDialog = null;
        private bool enabled = false;

        private string distHost = null;
        private string productName = null;
        private string downloadDir = null;
        private string zipPassword = null;
        private string oldVersionDir = null;

        public String ProductName { get => productName; set => productName = value; }

        /// <summary>
        /// Number of "#" characters already printed for the current download; reset when a download
        /// completes.
        /// </summary>
        private int progressBars = 0;
        private UpdateConfig config = null;

        public UpdaterConsole() : this(string.Empty) { }
        public UpdaterConsole(String configFile) : this(UpdateConfig.Load(configFile)) { }
        public UpdaterConsole(UpdateConfig conf)
        {
            config = conf;
            ReadConfig();
            Initialize();
        }
        
        private void ReadConfig()
        {
            if (config == null)
            {
                enabled = false;
                return;
            }
            
            distHost = config.DistHost;
            productName = config.ProductName;
            downloadDir = config.DownloadDir;
            oldVersionDir = config.OldVersionDir;
            zipPassword = config.ZipPassword;
            enabled = config.Enabled;

            if (enabled)
            {
                if (String.IsNullOrEmpty(distHost) ||
                    String.IsNullOrEmpty(productName) ||
                    String.IsNullOrEmpty(downloadDir) ||
                    String.IsNullOrEmpty(oldVersionDir))
                {
                    enabled = false;
                    return;
                }
            }
            if (!enabled) return;
            distHost = distHost.TrimEnd('\\', '/');
            downloadDir = downloadDir.TrimEnd('\\', '/');
            oldVersionDir = oldVersionDir.TrimEnd('\\', '/');
        }

        /// <summary>
        /// Leaves currentVersion at the zero date when there is no download directory or no
        /// current.txt, so any parsed latest version compares as newer.
        /// </summary>
        private void Initialize() {
            if (!enabled) return;
            // Initialize the updater
            fd = new WebFileDownloader();
            fd.DownloadStarted += fd_DownloadStarted;
            fd.DownloadAborted += fd_DownloadAborted;
            fd.DownloadComplete += fd_DownloadComplete;
            fd.ProgressChanged += fd_ProgressChanged;

            // create local version directory and set local version to zero date
            if (!Directory.Exists(downloadDir))
            {
                Directory.CreateDirectory(downloadDir);
                currentVersion = new DateTime(0);
            }
            // if version file exists, read local version, else set to zero date
            else
                if (File.Exists(Path.Combine(downloadDir, "current.txt")))
                {
                    StreamReader sr = new StreamReader(Path.Combine(downloadDir, "current.txt"));
                    String v = sr.ReadLine();
                    sr.Close();
                    // An empty or missing first line gives the zero date; text in the wrong format
                    // makes ParseExact throw, which escapes the constructor.
                    currentVersion = ParseDateStr(v);
                }
                else
                    currentVersion = new DateTime(0);
        }

        /// <summary>
        /// Returns true only after a new version has been installed. It returns false when the
        /// updater is disabled, latest.txt is absent, the name is rejected, the version is up to
        /// date, the zip is absent, or any exception occurs; exceptions are logged.
        /// </summary>
        public bool Update()
        {
            // if updater not enabled, no update is done
            if (!enabled)
                return false;

            try
            {
                Log("Checking for new version...");
                // get latest version number
                fd.Download(distHost + "/" + productName + "/latest.txt", downloadDir);

                if (File.Exists(Path.Combine(downloadDir, "latest.txt")))
                {
                    StreamReader sr = new StreamReader(Path.Combine(downloadDir, "latest.txt"));
                    String latestVersionStr = sr.ReadLine();
                    sr.Close();
                    // Deleting the file after reading means the File.Exists check on the next call
                    // only succeeds if that call's download produced it.
                    File.Delete(Path.Combine(downloadDir, "latest.txt"));
                    // The name is used both as a URL segment and as a local file name, so a name
                    // that fails this check stops the update.
                    if (!Updater.IsPlainFileName(latestVersionStr))
                    {
                        return false;
                    }

                    // latest.txt names the zip file; removing ".zip" leaves the stamp that is
                    // parsed with Updater.DATETIMEPATTERN.
                    DateTime latestVersion = ParseDateStr(latestVersionStr.Replace(".zip", ""));
                    Log("Latest version: " + latestVersionStr.Replace(".zip", ""));

                    // compare the two version info
                    if (latestVersion > currentVersion)
                    {
                        Log("Downloading new version...");

                        // download the new version
                        fd.Download(distHost+"/"+productName+"/" + latestVersionStr, downloadDir);

                        // if there is an new version
                        if (File.Exists(Path.Combine(downloadDir, latestVersionStr)))
                        {
                            Log("Unzipping new version...");

                            // unzip the new version
                            Zipper.DoUnZipDir(Path.Combine(downloadDir, latestVersionStr), downloadDir, zipPassword);

                            // delete the zip file
                            File.Delete(Path.Combine(downloadDir, latestVersionStr));

                            // if old version directory exists
                            if (Directory.Exists(oldVersionDir))
                            {
                                Log("Removing old backup...");
                                // delete it
                                Directory.Delete(oldVersionDir, true);
                            }

                            // create a clean old version directory
                            Directory.CreateDirectory(oldVersionDir);

                            Log("Switching to new version...");

                            // update current version files
                            // for each file in download directory
                            foreach (String newFile in Directory.GetFiles(downloadDir))
                            {
                                // keep only exe or dll files
                                if (!newFile.Contains(".exe") && !newFile.Contains(".dll"))
                                {
                                    File.Delete(newFile);
                                    continue;
                                }

                                // check whether there is an older version of the file
                                String currentFile = GetFileName(newFile);
                                if (File.Exists(currentFile))
                                {
                                    // move it to old version directory
                                    File.Move(currentFile, Path.Combine(oldVersionDir, currentFile));
                                }
                                // File.Move fails if the target exists; the preceding move into
                                // oldVersionDir clears it.
                                File.Move(newFile, currentFile);
                            }

                            // update current version info
                            StreamWriter sw = new StreamWriter(Path.Combine(downloadDir, "current.txt"),false);
                            sw.WriteLine(latestVersionStr.Replace(".zip",""));
                            sw.Close();

                            Log("Update finished.");

                            Thread.Sleep(2000);
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        Log("We are up to date.");

                    Thread.Sleep(2000);
                }
                return false;
            }
            catch (Exception ex)
            {
                Log("ERROR: " + ex.Message);
                return false;
            }
        }

        private string GetFileName(String fileFullPath)
        {
            return Path.GetFileName(fileFullPath);
        }

        /// <summary>
        /// Uses the invariant culture so that parsing does not depend on the machine's locale
        /// settings.
        /// </summary>
        private DateTime ParseDateStr(String s)
        {
            if (!String.IsNullOrEmpty(s))
                return DateTime.ParseExact(s, Updater.DATETIMEPATTERN, CultureInfo.InvariantCulture);
            else
                return new DateTime(0);
        }

        private void ShowUpdateDialog()
        {
            if (updateDialog != null)
                updateDialog.ShowDialog();
        }

        private void Log(String s)
        {
            ConsoleLogPrefix();
            Console.Out.WriteLine(s);
        }
        /// <summary>
        /// Moves the cursor to column 0 so the timestamp starts at the beginning of the line, even
        /// after a partial progress line.
        /// </summary>
        private void ConsoleLogPrefix()
        {
            Console.CursorLeft = 0;
            Console.Out.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Console.Out.Write(" Update   ");
        }

        /// <summary>
        /// Prints only the difference since the last event; e.g. with progressBars at 3 and
        /// PercentDone at 7, it prints four "#" characters and stores 7. Lower or equal percentages
        /// print nothing.
        /// </summary>
        void fd_ProgressChanged(object sender, DownloadEventArgs e)
        {
            int percent = e.PercentDone;
            if (percent > progressBars)
            {
                for (int i = 0; i < percent - progressBars; i++)
                {
                    Console.Write("#");
                }
                progressBars = percent;
            }
        }

        void fd_DownloadComplete(object sender, EventArgs e)
        {
            Console.Write(" complete\n");
            progressBars = 0;
        }

        void fd_DownloadAborted(object sender, EventArgs e)
        {
            Console.Write(" aborted\n");
        }

        void fd_DownloadStarted(object sender, EventArgs e)
        {
            Console.Write("Downloading ");
        }
    }
}
