/*
 * Tests the data editor utilities against a new temporary root that Dispose deletes:
 * ConfigurationFile parsing, WorkingCopyDatabaseConnectionProvider, the fallback text of
 * LocalizationService and SimpleLogger trace output. CreateProvider makes a live folder, can write
 * a live database file with given text, and points the working copy at a work folder. The tests
 * then call Initialize, edit the copy, and call Terminate with or without making it live, followed
 * by Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;
using Microsoft.Practices.Prism.Logging;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Tests
{
    public class UtilityTests : IDisposable
    {
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "melradex-infra-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void ConfigurationFileReadsTagsCaseInsensitivelySkippingComments()
        {
            var file = Path.Combine(root, "melradex.cfg");
            // Lines that start with ';' after optional spaces are comments. Tag names match in any
            // case, spaces around the value are trimmed, surrounding quotes are removed, and a
            // line without a tag is skipped.
            File.WriteAllLines(file, new[]
            {
                "; MELRADEX_MSGLANG: fr",
                "   ;MELRADEX_UNITS_INCH: 0",
                "  melradex_datapath : \"D:\\Data\\Sheet\"",
                "Melradex_MsgLang:  EN ",
                "no tag line",
                "MELRADEX_UNITS_INCH: 1",
            });
            var configuration = new ConfigurationFile(file);
            Assert.Equal(@"D:\Data\Sheet", configuration.DataPath);
            // The language value is trimmed and lower-cased, so EN becomes en.
            Assert.Equal("en", configuration.Language);
            Assert.True(configuration.UseInchUnits);

            var other = Path.Combine(root, "other.cfg");
            File.WriteAllLines(other, new[] { "MELRADEX_UNITS_INCH: true" });
            // Setting Filename reads the new file, where the text true does not count as inch
            // units.
            configuration.Filename = other;
            Assert.False(configuration.UseInchUnits);
        }

        [Fact]
        public void WorkingCopyBecomesLiveWithBackupAndIsRemovedOnDispose()
        {
            Locator.Ensure();
            var provider = CreateProvider("v1");
            // Initialize copies the live database into the work folder and switches
            // DatabaseFolderPath there.
            provider.Initialize();
            var copy = Path.Combine(provider.DatabaseFolderPath, provider.DatabaseName + ".sdf");
            Assert.Equal(Path.Combine(root, "work"), provider.DatabaseFolderPath);
            Assert.Equal("v1", File.ReadAllText(copy));

            File.WriteAllText(copy, "v2");
            // Terminate(true) makes the edited copy live and keeps the previous live file as a
            // .bak in the live folder.
            provider.Terminate(true);
            Assert.Equal("v2", File.ReadAllText(provider.DatabaseFullFilename));
            Assert.Equal("v1", File.ReadAllText(Path.Combine(root, "live", provider.DatabaseName + ".bak")));

            // Dispose deletes the working copy but leaves the live database in place.
            provider.Dispose();
            Assert.False(File.Exists(copy));
            Assert.True(File.Exists(provider.DatabaseFullFilename));
        }

        [Fact]
        public void FailedActivationIsReportedAndKeepsTheWorkingCopy()
        {
            Locator.Ensure();
            var provider = CreateProvider("v1");
            provider.Initialize();
            var copy = Path.Combine(provider.DatabaseFolderPath, provider.DatabaseName + ".sdf");
            File.WriteAllText(copy, "v2");
            // Holding the live file open with FileShare.None blocks the replacement, so Terminate
            // throws InvalidOperationException and the edited copy stays in place.
            using (File.Open(provider.DatabaseFullFilename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Throws<InvalidOperationException>(() => provider.Terminate(true));
            }

            Assert.Equal("v2", File.ReadAllText(copy));
        }

        [Fact]
        public void WorkingCopyIsDiscardedWithoutMakingItLive()
        {
            var provider = CreateProvider("v1");
            provider.Initialize();
            File.WriteAllText(Path.Combine(provider.DatabaseFolderPath, provider.DatabaseName + ".sdf"), "v2");
            // Terminate(false) drops the edits: the live file keeps v1 and no backup is written.
            provider.Terminate(false);
            provider.Dispose();
            Assert.Equal("v1", File.ReadAllText(provider.DatabaseFullFilename));
            Assert.False(File.Exists(Path.Combine(root, "live", provider.DatabaseName + ".bak")));
        }

        [Fact]
        public void NoWorkingCopyWithoutLiveDatabase()
        {
            // Without a live file nothing is copied, so the provider keeps using the live folder
            // and never creates the work folder.
            var provider = CreateProvider(null);
            provider.Initialize();
            Assert.Equal(Path.Combine(root, "live"), provider.DatabaseFolderPath);
            Assert.False(Directory.Exists(Path.Combine(root, "work")));
        }

        [Fact]
        public void LocalizationFallsBackToFormattedTextAndRefusesEncryptedCatalogue()
        {
            var localization = new LocalizationService();
            // Without a loaded catalogue, the given default text is formatted with the arguments.
            Assert.Equal("Datenbank: 'x.sdf'", localization.GetLocalizedMelradexMessage(60576, "Datenbank: '{0}'", "x.sdf"));
            // A stream that is not a readable catalogue is refused with NotSupportedException, and
            // the fallback still works afterwards.
            Assert.Throws<NotSupportedException>(() => localization.SetMessageCatalog(new MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.Equal("Datenbank: 'y'", localization.GetLocalizedMelradexMessage(60576, "Datenbank: '{0}'", "y"));
            // Without arguments the text comes back as it is, so braces are not treated as format
            // items.
            Assert.Equal("100 {%}", localization.GetLocalizedMelradexMessage(1, "100 {%}"));
        }

        [Fact]
        public void SimpleLoggerWritesCategoryTaggedTraceLines()
        {
            var writer = new StringWriter();
            // The logger writes through Trace, so a listener on a StringWriter captures its lines;
            // removing the listener in finally keeps other tests' tracing unchanged.
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                var logger = new SimpleLogger();
                logger.Log("started", Category.Info, Priority.None);
                logger.Log("slow", Category.Warn, Priority.Medium);
                // A null message is written as Empty message, and the Exception category is tagged
                // ERROR.
                logger.Log(null, Category.Exception, Priority.High);
                // Debug messages must not appear in the output at all.
                logger.Log("details", Category.Debug, Priority.Low);
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            var text = writer.ToString();
            Assert.Contains("-> LogMsg (INFO): started", text);
            Assert.Contains("-> LogMsg (WARN): slow", text);
            Assert.Contains("-> LogMsg (ERROR): Empty message", text);
            Assert.DoesNotContain("details", text);
        }

        /// <summary>
        /// The live folder always exists, but the live database file is written only when
        /// liveContent is not null.
        /// </summary>
        private WorkingCopyDatabaseConnectionProvider CreateProvider(string liveContent)
        {
            var live = Directory.CreateDirectory(Path.Combine(root, "live")).FullName;
            var provider = new WorkingCopyDatabaseConnectionProvider(live) { WorkingCopyFolderPath = Path.Combine(root, "work") };
            if (liveContent != null)
            {
                File.WriteAllText(provider.DatabaseFullFilename, liveContent);
            }

            return provider;
        }
    }
}
