/*
 * Tests the updater end to end against a temporary dist folder, which a local HttpListener serves
 * or which is read directly as a path. Publish writes a zip and a latest.txt naming it, and
 * WriteConfig writes update.xml pointing at dist, app/download and app/old. RunProgram, or a
 * direct Update call on Updater or UpdaterConsole, then tells whether an update happened. The
 * constructor makes app the current directory; Dispose restores the previous one, closes any
 * listener and deletes the whole tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Melradex.Software.Shared.Tools.Update;
using Xunit;

namespace Melradex.Software.Shared.Tools.Tests
{
    /// <summary>
    /// The updater activates files in the program's folder and the console updater in the current
    /// directory, so each test has its own program folder, which is also the current directory;
    /// they run one after another, and not beside the other WinForms tests.
    /// </summary>
    [Collection("WinForms")]
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// The Guid gives each test instance its own root, so leftovers from one test never reach
        /// another.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "melradex-update-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory from
        /// before app becomes current.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string dist;
        private readonly string app;
        /// <summary>
        /// The listener stays null unless Serve is called, which is why Dispose checks it.
        /// </summary>
        private HttpListener listener;

        public UpdaterTests()
        {
            // the test host runs tests on pool threads: a form made there must not leave Mono's WinForms
            // context behind, or later awaits on that thread (HttpWebRequest) never resume
            WindowsFormsSynchronizationContext.AutoInstall = false;
            dist = Directory.CreateDirectory(Path.Combine(root, "dist")).FullName;
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            Environment.CurrentDirectory = app;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            // Closing the listener makes the blocked GetContext throw, which ends the server
            // thread.
            if (listener != null) listener.Close();
            Directory.Delete(root, true);
        }

        [Fact]
        public void DateModeUpdateFromHttpActivatesNewFilesAndSecondRunFindsNothing()
        {
            File.WriteAllText(Path.Combine(app, "app.exe"), "old program");
            Publish("Tool", "2026-12-13_10-00-00.zip", "secret", "app.exe", "new program");
            string config = WriteConfig("Tool", Serve(), "secret", "");

            Assert.True(RunProgram(config));
            Assert.Equal("new program", File.ReadAllText(Path.Combine(app, "app.exe")));
            Assert.Equal("old program", File.ReadAllText(Path.Combine(app, "old", "app.exe")));
            Assert.Equal("2026-12-13_10-00-00", File.ReadAllLines(Path.Combine(app, "download", "current.txt"))[0]);

            // With the same zip still listed in latest.txt, the second run must report no update
            // and leave app.exe as it is.
            Assert.False(RunProgram(config));
            Assert.Equal("new program", File.ReadAllText(Path.Combine(app, "app.exe")));
        }

        [Fact]
        public void VersionModeComparesVersionsNumericallyForProductNamesWithUnderscore()
        {
            // An underscore inside the product name makes the zip name harder to split into
            // product and version.
            Publish("My_Tool", "My_Tool_1.10.0.0.zip", "secret", "app.exe", "1.10");
            string config = WriteConfig("My_Tool", Serve(), "secret", "<UseVersionForUpdate>true</UseVersionForUpdate>");

            Assert.False(new Updater(config).Update());
            // 1.10 is newer than 1.9 only when compared part by part as numbers; compared as text,
            // "1.9" would rank above "1.10".
            Assert.True(RunProgram(config, "1.9.0.0"));
            Assert.Equal("1.10", File.ReadAllText(Path.Combine(app, "app.exe")));
            Assert.False(RunProgram(config, "1.10.0.0"));
        }

        [Fact]
        public void UncModeUpdatesFromAFilePath()
        {
            Publish("Tool", "2026-12-13_10-00-00.zip", null, "app.dll", "from share");
            // With UncUrl, DistHost is the plain dist folder and no server runs; the null password
            // publishes an unencrypted zip.
            string config = WriteConfig("Tool", dist, "", "<UncUrl>true</UncUrl>");

            Assert.True(RunProgram(config));
            Assert.Equal("from share", File.ReadAllText(Path.Combine(app, "app.dll")));
        }

        [Fact]
        public void UpdateWithoutPublishedVersionClosesTheDialog()
        {
            Directory.CreateDirectory(Path.Combine(dist, "Tool"));
            string config = WriteConfig("Tool", Serve(), "", "");

            Assert.False(new Updater(config).Update());
            // This polls for up to 100 × 20 ms, about two seconds, for the dialog to close.
            for (int i = 0; i < 100 && Application.OpenForms.OfType<UpdateDialog>().Any(); i++) Thread.Sleep(20);
            Assert.Empty(Application.OpenForms.OfType<UpdateDialog>());
        }

        [Fact]
        public void ConsoleUpdateActivatesOnlyProgramFiles()
        {
            Publish("Tool", "2026-12-13_10-00-00.zip", "secret", "app.exe", "new program", "notes.txt", "notes");
            string config = WriteConfig("Tool", Serve(), "secret", "");

            Assert.True(new UpdaterConsole(config).Update());
            Assert.Equal("new program", File.ReadAllText(Path.Combine(app, "app.exe")));
            // notes.txt is in the zip, but the console updater must not place it in the program
            // folder.
            Assert.False(File.Exists(Path.Combine(app, "notes.txt")));
            Assert.False(new UpdaterConsole(config).Update());
        }

        [Fact]
        public void FailedUnzipLeavesNoFileForTheNextUpdate()
        {
            File.WriteAllText(Path.Combine(app, "hello.txt"), "hello");
            Publish("Tool", "2026-12-13_10-00-00.zip", "secret", "hello.txt", "hello");
            string url = Serve();
            // The wrong password makes the unzip fail, so no update is reported.
            Assert.False(RunProgram(WriteConfig("Tool", url, "wrong", "")));

            // Publishing again rewrites latest.txt to name the newer zip; the first zip stays in
            // dist.
            Publish("Tool", "2026-12-14_10-00-00.zip", "secret", "app.exe", "new program");
            Assert.True(RunProgram(WriteConfig("Tool", url, "secret", "")));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(app, "hello.txt")));
            // No downloaded zip may remain in the program folder after the failed attempt and the
            // later success.
            Assert.Empty(Directory.GetFiles(app, "*.zip"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<UpdateConfig><Enabled>false</Enabled><ProductName>Tool</ProductName></UpdateConfig>")]
        public void ConsoleUpdaterWithoutConfigFileOrDisabledIsNotUpdated(string config)
        {
            string file = Path.Combine(root, "update.xml");
            // In the null case no file is written, so the updater gets a path that does not exist.
            if (config != null) File.WriteAllText(file, config);
            Assert.False(new UpdaterConsole(file).Update());
        }

        /// <summary>
        /// Runs the example program from the program folder, started in another directory, and tells
        /// whether it reports an update.
        /// </summary>
        private bool RunProgram(params string[] args)
        {
            // The program and its two libraries are copied into app, overwriting earlier copies,
            // because some tests run the program more than once.
            foreach (string file in new[] { "UpdaterExample.exe", "Melradex.Software.Shared.Tools.dll", "ICSharpCode.SharpZipLib.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, file), true);
            }
            // Each argument is quoted, so paths with spaces survive. The config path comes first,
            // with an optional version after it. The working directory is root, so the program
            // starts outside its own folder.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "UpdaterExample.exe") + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process program = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full output pipe cannot block
                // the child.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output.Contains("Updated:");
            }
        }

        /// <summary>
        /// Puts a zip of the given name/content pairs and latest.txt naming it into dist/product.
        /// </summary>
        private void Publish(string product, string zipName, string password, params string[] files)
        {
            // files holds name and content pairs, so its length must be even; for example, the
            // arguments "app.exe", "new program" make one entry.
            string folder = Directory.CreateDirectory(Path.Combine(dist, product)).FullName;
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(folder, zipName))))
            {
                // A null password leaves the zip unencrypted.
                zip.Password = password;
                for (int i = 0; i < files.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(files[i]));
                    byte[] content = System.Text.Encoding.UTF8.GetBytes(files[i + 1]);
                    zip.Write(content, 0, content.Length);
                }
            }
            // latest.txt is overwritten on every call, so it always names the zip published last.
            File.WriteAllText(Path.Combine(folder, "latest.txt"), zipName + Environment.NewLine);
        }

        private string WriteConfig(string product, string distHost, string password, string extra)
        {
            string file = Path.Combine(root, "update.xml");
            // extra is placed just before the closing tag to add optional elements such as
            // UseVersionForUpdate or UncUrl.
            File.WriteAllText(file, "<UpdateConfig><Enabled>true</Enabled><DistHost>" + distHost + "</DistHost><ProductName>" + product
                + "</ProductName><DownloadDir>" + Path.Combine(app, "download") + "</DownloadDir><OldVersionDir>" + Path.Combine(app, "old")
                + "</OldVersionDir><ZipPassword>" + password + "</ZipPassword><UpdateDialogOnlyWhenUpdating>false</UpdateDialogOnlyWhenUpdating>"
                + extra + "</UpdateConfig>");
            return file;
        }

        /// <summary>
        /// Serves the dist folder on a free port of 127.0.0.1 and returns its URL.
        /// </summary>
        private string Serve()
        {
            // Port 0 lets the system choose a free port, and the probe is stopped so HttpListener
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The unescaped URL path is taken relative to dist, so a request for
                        // Tool/latest.txt reads dist/Tool/latest.txt.
                        string file = Path.Combine(dist, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                        if (File.Exists(file))
                        {
                            byte[] content = File.ReadAllBytes(file);
                            context.Response.ContentLength64 = content.Length;
                            context.Response.OutputStream.Write(content, 0, content.Length);
                        }
                        else
                        {
                            // A missing file gets a 404, as happens for latest.txt when nothing
                            // has been published.
                            context.Response.StatusCode = 404;
                        }
                        // Closing the response sends it and frees the connection for the next
                        // request.
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // the listener was closed
                }
            }) { IsBackground = true }.Start();
            return url;
        }
    }
}
