/*
 * Checks that Config.Load reads the library path and user culture from Config.xml in the folder
 * held by MelradexConfigSettings.ConfigBasePath, and that it falls back to defaults when no file
 * is there. Each test points that shared static setting at a new temporary folder before calling
 * Load, so the setting must be assigned before Load runs.
 */
using System;
using System.Globalization;
using System.IO;
using Melradex.Software.Shared.Tools.Configuration;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ConfigIsReadFromItsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Config.xml"), "<Config><LibraryPath>/srv/parts</LibraryPath><UserCulture>de-DE</UserCulture></Config>");
            MelradexConfigSettings.ConfigBasePath = folder;

            Config config = Config.Load();

            Assert.Equal("/srv/parts", config.LibraryPath.FullName);
            Assert.Equal("de-DE", config.UserCulture.Name);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DefaultWithoutFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));
            // The folder is never created, so Load finds no Config.xml and must return a Library
            // subfolder of the base path and the current UI culture.
            MelradexConfigSettings.ConfigBasePath = folder;

            Config config = Config.Load();

            Assert.Equal(Path.Combine(folder, "Library"), config.LibraryPath.FullName);
            Assert.Equal(CultureInfo.CurrentUICulture, config.UserCulture);
        }
    }
}
