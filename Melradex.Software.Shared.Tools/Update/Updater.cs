/*
 * Updates the running program from a published archive. The configuration is checked and
 * normalised once at construction. Update then fetches latest.txt from the product folder on
 * DistHost; its first line names the newest archive. That name is compared either with the
 * timestamp stored in DownloadDir\current.txt or with a version the caller passes in. When it is
 * newer, the archive is downloaded and unzipped into DownloadDir. Each extracted file replaces its
 * namesake in the startup folder, and the replaced file is moved into OldVersionDir. Progress goes
 * out through LogMessage while a dialog runs on its own thread.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Melradex.Software.Shared.Tools.Zip;
using Melradex.Software.Shared.Tools.Download;

namespace Melradex.Software.Shared.Tools.Update
{
    public class Updater
    {
        /// <summary>
        /// The timestamp pattern used both to name archives and to parse names back, always with
        /// the invariant culture.
        /// </summary>
        public const string DATETIMEPATTERN = "yyyy-MM-dd_HH-mm-ss";

        /// <summary>
        /// Stays at the default DateTime when current.txt is absent or empty, or in version mode,
        /// so any dated archive then counts as newer.
        /// </summary>
        DateTime currentVersionDateTime;
        private WebFileDownloader fd;
        private UpdateDialog updateDialog;
        /// <summary>
        /// False unless ReadConfig accepted the configuration; when false, fd and updateDialog are
        /// never created.
        /// </summary>
        private bool enabled = false;
        private UpdateConfig config;

        public event EventHandler<StringEventArgs> LogMessage;

        public Updater() : this(string.Empty) { }

        public Updater(string configFile) : this(UpdateConfig.Load(configFile)) { }

        public Updater(UpdateConfig conf)
        {
            config = conf;
            ReadConfig();
            Initialize();
        }

        private void ReadConfig()
        {
            // A null configuration, or any one of the four required strings missing, leaves the
            // updater disabled.
            if (config == null) 
            {
                enabled = false;
                return;
            }

            if (string.IsNullOrEmpty(config.DistHost) ||
                string.IsNullOrEmpty(config.ProductName) ||
                string.IsNullOrEmpty(config.DownloadDir) ||
                string.IsNullOrEmpty(config.OldVersionDir))
            {
                enabled = false;
                return;
            }

            config.DistHost = config.DistHost.TrimEnd('\\', '/');
            config.DownloadDir = Path.Combine(Application.StartupPath, config.DownloadDir.TrimEnd('\\', '/'));
            config.OldVersionDir = Path.Combine(Application.StartupPath, config.OldVersionDir.TrimEnd('\\', '/'));
            
            enabled = config.Enabled;
        }

        private void Initialize()
        {
            // Returns early when disabled, so Update(string) must check enabled before it touches
            // fd or updateDialog.
            if (!enabled) return;
            fd = new WebFileDownloader();
            updateDialog = new UpdateDialog(this, fd);
            if (!Directory.Exists(config.DownloadDir))
                Directory.CreateDirectory(config.DownloadDir);
            // Version mode needs no stored timestamp, so the current.txt read is skipped.
            if (config.UseVersionForUpdate) return;
            // read actual version
            currentVersionDateTime = new DateTime();
            if (File.Exists(Path.Combine(config.DownloadDir, "current.txt")))
            {
                StreamReader sr = new StreamReader(Path.Combine(config.DownloadDir, "current.txt"));
                string currentVersionStr = sr.ReadLine();
                sr.Close();
                // ParseExact throws if the line does not match DATETIMEPATTERN, and that exception
                // leaves the constructor.
                currentVersionDateTime = ParseDateStr(currentVersionStr);
            }
        }

        /// <summary>
        /// Search and download updates from Update-Web-Server.
        /// </summary>
        /// <returns>true, if restart is necessary</returns>
        public bool Update()
        {
            // Returns false in version mode, because only the overload taking a version string can
            // compare versions.
            if (config == null || !config.Enabled) { return false; }

            if (config.UseVersionForUpdate) { return false; }
            return Update(string.Empty);
        }

        public bool Update(string version)
        {
            // Returns before the try, so the finally that closes the dialog runs only once the
            // dialog exists.
            if (!enabled) return false;

            try
            {
                if (!config.UpdateDialogOnlyWhenUpdating)
                {
                    Thread dialogThread = new Thread(new ThreadStart(ShowUpdateDialog));
                    dialogThread.Start();
                    // Pumps messages and pauses briefly so the dialog thread has shown the dialog
                    // before logging begins.
                    Application.DoEvents(); Thread.Sleep(50); Application.DoEvents();
                }
                Log("Suche nach Aktualisierungen...");
                if (config.UncUrl)
                {
                    // Builds a share path such as \\server\Product\latest.txt; the other branch
                    // builds host/Product/latest.txt.
                    fd.Download("\\\\" + config.DistHost + "\\" + config.ProductName + "\\latest.txt", config.DownloadDir);
                }
                else
                {
                    fd.Download(config.DistHost + "/" + config.ProductName + "/latest.txt", config.DownloadDir);
                }
                if (File.Exists(Path.Combine(config.DownloadDir, "latest.txt")))
                {
                    StreamReader sr = new StreamReader(Path.Combine(config.DownloadDir, "latest.txt"));
                    string latestVersion = sr.ReadLine();
                    sr.Close();
                    File.Delete(Path.Combine(config.DownloadDir, "latest.txt"));
                    // Rejects any name with a directory part or invalid characters, so it can only
                    // refer to a file directly inside the product folder and DownloadDir.
                    if (!IsPlainFileName(latestVersion))
                    {
                        return false;
                    }
                    Log("Letzte Version: " + latestVersion.Replace(".zip", ""));
                    bool newVersionExists = false;
                    if (!config.UseVersionForUpdate)
                    {
                        // The archive name minus ".zip" must match DATETIMEPATTERN, or ParseExact
                        // throws and the catch below returns false.
                        newVersionExists = ParseDateStr(latestVersion.Replace(".zip", "")) > currentVersionDateTime;
                    }
                    else
                    {
                        newVersionExists = CompareVersions(version, ParseVersion(latestVersion));
                    }
                    if (newVersionExists)
                    {// its the newer version
                        if (config.UpdateDialogOnlyWhenUpdating)
                        {
                            Thread dialogThread = new Thread(new ThreadStart(ShowUpdateDialog));
                            dialogThread.Start();
                            Application.DoEvents(); Thread.Sleep(50); Application.DoEvents();
                        }
                        Log("Neue Version gefunden, starte Download...");
                        if (config.UncUrl)
                        {
                            fd.Download("\\\\" + config.DistHost + "\\" + config.ProductName + "\\" + latestVersion, config.DownloadDir);
                        }
                        else
                        {
                            fd.Download(
                                config.DistHost 
                                + "/" 
                                + config.ProductName + "/" 
                                + latestVersion, config.DownloadDir);
                        }
                        // unzip archiv
                        if (File.Exists(Path.Combine(config.DownloadDir, latestVersion)))
                        {
                            Log("Entpacke neue Version...");
                            try
                            {
                                Zipper.DoUnZipDir(Path.Combine(config.DownloadDir, latestVersion), config.DownloadDir, config.ZipPassword);
                            }
                            finally
                            {
                                // The archive is deleted even when extraction throws, so a failed
                                // archive never lies in DownloadDir with the extracted files.
                                File.Delete(Path.Combine(config.DownloadDir, latestVersion));
                            }
                            // remove & create old dir
                            if (Directory.Exists(config.OldVersionDir))
                            {
                                Log("Entferne alte Sicherungen...");
                                // Recreating the folder empty means it holds only the files that
                                // this update replaced.
                                Directory.Delete(config.OldVersionDir, true);
                            }
                            Directory.CreateDirectory(config.OldVersionDir);
                            // move new version
                            Log("Neue Version wird aktiviert...");
                            // Every top-level file in DownloadDir is moved into the startup
                            // folder. Subfolders are not included, because GetFiles lists files
                            // only.
                            foreach (string newFile in Directory.GetFiles(config.DownloadDir))
                            {
                                // the program's folder, wherever the program was started from
                                string currentFile = Path.Combine(Application.StartupPath, GetFileName(newFile));
                                if (File.Exists(currentFile))
                                {
                                    // File.Move fails if the target exists, so the old file is
                                    // moved aside first.
                                    File.Move(currentFile, Path.Combine(config.OldVersionDir, GetFileName(newFile)));
                                }
                                File.Move(newFile, currentFile);
                            }
                            if (!config.UseVersionForUpdate)
                            {
                                // write current version
                                StreamWriter fsCurrent = new StreamWriter(Path.Combine(config.DownloadDir, "current.txt"), false);
                                // Stores the name without ".zip" in the form that Initialize
                                // parses on the next start.
                                fsCurrent.WriteLine(latestVersion.Replace(".zip", ""));
                                fsCurrent.Close();
                            }
                            Log("Aktualisierung abgeschlossen.");
                            // Pauses two seconds while the dialog is still open, before the
                            // finally closes it.
                            Thread.Sleep(2000);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {// no new version
                        Log("Keine Aktualisierungen gefunden.");
                        Thread.Sleep(2000);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, from download, parsing, extraction or file moves, is logged by its
                // message and reported as no restart needed.
                Log("Fehler: " + ex.Message);
                return false;
            }
            finally
            {
                // every path closes the dialog, whose thread would otherwise keep the process alive
                updateDialog.Close();
            }
        }

        private string ParseVersion(string newVersionStr)
        {
            int versionIndex = newVersionStr.LastIndexOf("_");
            // Without an underscore, the whole name minus ".zip" is taken as the version.
            if (versionIndex > -1 && newVersionStr.Length > versionIndex)
            {
                newVersionStr = newVersionStr.Substring(versionIndex + 1);
            }
            return newVersionStr.Replace(".zip", "");
        }

        private bool CompareVersions(string oldVersion, string newVersion)
        {
            VersionInfo vOld = VersionInfo.Parse(oldVersion);
            VersionInfo vNew = VersionInfo.Parse(newVersion);
            if (vOld == null || vNew == null)
            {
                // If either string fails to parse, no update is reported.
                return false;
            }
            return vOld < vNew;
        }

        internal static bool IsPlainFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
            {
                return false;
            }
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            // GetFileName strips any directory part, so equality holds only for a bare name such
            // as "a.zip" and not for "sub/a.zip".
            return name == Path.GetFileName(name);
        }

        private string GetFileName(string fileFullPath)
        {
            return Path.GetFileName(fileFullPath);
        }

        private void ShowUpdateDialog()
        {
            if (updateDialog != null)
                updateDialog.ShowDialog();
        }

        private void Log(string s)
        {
            // Messages are dropped when no handler is attached.
            if (LogMessage != null) LogMessage(this, new StringEventArgs(s));
        }

        #region static de/serialization-functions

        public static string UpdateFileFromVersionInfo(FileVersionInfo fileVersion)
        {
            VersionInfo v = new VersionInfo(fileVersion.FileMajorPart, fileVersion.FileMinorPart, fileVersion.FileBuildPart, fileVersion.FilePrivatePart);
            // Produces the product name, an underscore and the version, which is the form
            // ParseVersion splits at the last underscore.
            return fileVersion.ProductName + "_" + v.ToString() + ".zip";
        }

        public static string UpdateFileFromDateTime(string productName, DateTime dateTime)
        {
            // The productName argument is not used; the result is only the timestamp plus ".zip",
            // which ParseDateStr can read back.
            return dateTime.ToString(DATETIMEPATTERN, CultureInfo.InvariantCulture) + ".zip";
        }

        private DateTime ParseDateStr(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return DateTime.ParseExact(s, Updater.DATETIMEPATTERN, CultureInfo.InvariantCulture);
            }
            // An empty or null string gives the default DateTime instead of throwing.
            return new DateTime();
        }

        #endregion

        public string ProductName
        {
            get { return config.ProductName; }
            // Reads and writes go straight through to the configuration object.
            set { config.ProductName = value; } 
        }
    }
}
