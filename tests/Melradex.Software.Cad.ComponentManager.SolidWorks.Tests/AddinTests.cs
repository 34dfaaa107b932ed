using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Cad.Tools.SheetMetalSDK;
using Melradex.Software.Shared.Tools.Configuration;
using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swpublished;
using SolidWorks.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melradex.Software.Cad.ComponentManager.SolidWorks.Tests
{
    public class AddinTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "cmsw-" + Guid.NewGuid().ToString("N"));
        private SwApplication _sw;
        private ComponentManagerAddin _addin;
        private int _cookie;

        public AddinTests()
        {
            // Makes decimal texts such as 0.02 in the documents and entered values such as 100
            // parse and print with a point on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(Path.Combine(_root, "work"));
        }

        public void Dispose()
        {
            // A cookie of zero means no Connect, a refused revision, or a test that disconnected
            // and reset it itself, so nothing is disconnected twice.
            if (_cookie != 0)
            {
                _sw.DisconnectAddin(_cookie);
            }
            Directory.Delete(_root, true);
        }

        private string Library
        {
            get { return Path.Combine(_root, "Library"); }
        }

        /// <summary>
        /// The default revision is accepted; 23.0.0 and 25.1.0 are refused in
        /// AnotherRevisionIsRefused, which leaves the cookie at zero.
        /// </summary>
        private void Connect(string revision = "24.0.0")
        {
            _sw = new SwApplication(revision);
            _addin = new ComponentManagerAddin();
            _cookie = _sw.ConnectAddin(_addin);
            // The add-in reads its configuration below CommonApplicationData; the tests keep it in their folder.
            MelradexConfigSettings.ConfigBasePath = _root;
        }

        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(_root, "work", name);
            File.WriteAllLines(path, lines);
            return path;
        }

        private ModelDoc2 Open(string path)
        {
            return _sw.OpenDocument(path);
        }

        /// <summary>Creates the command from its definition, as the dispatcher does after the licence was granted.</summary>
        private Command Command(string definitionType)
        {
            // The definition types live in the add-in's own namespace, so a short name such as
            // CreateComponentCommandDefinition is resolved there; an unknown name gives a null
            // type.
            Type type = typeof(ComponentManagerAddin).Assembly.GetType(typeof(ComponentManagerAddin).Namespace + "." + definitionType);
            return _addin.CommandManager.FindCommandDefinition(type).CreateCommand(_addin.CommandManager);
        }

        /// <summary>
        /// Runs a command and answers its dialog with OK, which hands the result to the command's handler. The
        /// window needs WPF, which Mono lacks: showing it fails, and the dialog is answered where the command
        /// lets the failure out or reports it (a report is traced first).
        /// </summary>
        private void RunWithDialog<T>(Command command, Action<T> answer) where T : class
        {
            // The command keeps its dialog in this private field once it has created it, so
            // confirm reads it anew on each call.
            FieldInfo field = command.GetType().GetField("_melradexCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            bool answered = false;
            Action confirm = () =>
            {
                // The as cast gives null while the field is unset or holds another dialog type,
                // and answered keeps the answer from running twice, since confirm is called both
                // from the listener and after Run.
                T dialog = field.GetValue(command) as T;
                if (dialog != null && !answered)
                {
                    answered = true;
                    answer(dialog);
                    ((dynamic)dialog).Ok();
                }
            };
            // Any traced line triggers confirm, which answers the dialog at the point where the
            // command reports its failure.
            var reported = new Reported(confirm);
            Trace.Listeners.Add(reported);
            Exception failure = null;
            try
            {
                command.Run();
            }
            catch (Exception exception)
            {
                failure = exception;
            }
            finally
            {
                Trace.Listeners.Remove(reported);
            }
            confirm();
            Assert.True(answered, failure + string.Join("\n", _sw.Messages));
        }

        /// <summary>
        /// Only WriteLine triggers the action; Write is ignored.
        /// </summary>
        private class Reported : TraceListener
        {
            private readonly Action _reported;

            public Reported(Action reported)
            {
                _reported = reported;
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                _reported();
            }
        }

        private string Bracket()
        {
            // Two configurations and two values for MelradexWidth, one per configuration (0.02 and
            // 0.04), let the tests see that a new value reaches every configuration.
            return Write("Bracket.sldprt", "type part", "configuration Default", "configuration Long", "feature OriginProfileFeature - Origin",
                "feature Extrusion - Boss-Extrude1", "dimension MelradexWidth linear 0.02 0.04", "dimension D1 angular 0.5");
        }

        private void Define(string document)
        {
            Open(document);
            // The dialog is confirmed without changes, so the definition takes its defaults.
            RunWithDialog<DefinitionDialogCommand>(Command("DefineComponentDefinitionCommandDefinition"), dialog => { });
        }

        /// <summary>Creates the component "name" of the catalogue's only definition with the width given, as entered in mm.</summary>
        private string Create(string name, string width)
        {
            RunWithDialog<ComponentDialogCommand>(Command("CreateComponentCommandDefinition"), dialog =>
            {
                dialog.Component = dialog.Definitions.Single();
                dialog.Values[0].Text = width;
                dialog.Name = name;
                dialog.Folder = Path.Combine(_root, "work");
            });
            return Path.Combine(_root, "work", name + ".sldprt");
        }

        private static double[] Widths(SwDocument document)
        {
            // Throws unless the document has exactly one MelradexWidth dimension across all its
            // features.
            return document.Features.SelectMany(f => f.Dimensions).Single(d => d.Name == "MelradexWidth").Values.ToArray();
        }

        [Fact]
        public void ConnectBuildsTheUserInterfaceAndDisconnectRemovesIt()
        {
            Connect();
            SwCommandManager manager = _sw.CommandManagers[_cookie];

            // The Edit Component-only group is the context menu, and each command box on the tabs
            // holds three commands except one, which holds two.
            Assert.Equal(4 * 3, _sw.MenuItems.Count(m => m.Item.EndsWith("@&Tools")));
            Assert.Equal(new[]
            {
                "Create Component,-,Edit Definition,Remove Definition",
                "Create Component,Edit Component,-,Define Component,Edit Definition,Remove Definition",
                "Create Component,Insert Component,Edit Component,-,Define Component,Edit Definition,Remove Definition",
                "Edit Component",
                "Create Component,Insert Component,Edit Component,-,Define Component,Edit Definition,Remove Definition",
            }, manager.Groups.Select(g => string.Join(",", g.Items.Select(i => i.Name ?? "-"))));
            Assert.True(manager.Groups[3].IsContextMenu && manager.Groups[4].HasToolbar);
            Assert.Equal(new[] { 3, 3, 2, 3 }, manager.Tabs.SelectMany(t => t.Boxes).Select(b => b.Commands.Count));

            _sw.DisconnectAddin(_cookie);
            // Reset so that Dispose does not disconnect a second time.
            _cookie = 0;
            Assert.Empty(_sw.MenuItems);
            Assert.Empty(manager.Groups);
            Assert.Empty(manager.Tabs);
        }

        [Theory]
        [InlineData("23.0.0", "The MELRADEX Component Manager can not run with SolidWorks 2015.\nAt least SolidWorks 2016 is required.")]
        [InlineData("25.1.0", "Due to API changings the MELRADEX Component Manager cannot run with SolidWorks 2017.")]
        public void AnotherRevisionIsRefused(string revision, string message)
        {
            Connect(revision);

            // A refused revision gives zero as the cookie, exactly one message and no menu items.
            Assert.Equal(0, _cookie);
            Assert.Equal(new[] { message }, _sw.Messages);
            Assert.Empty(_sw.MenuItems);
        }

        [Fact]
        public void RegisterWritesAndUnregisterRemovesTheKeys()
        {
            const string addins = @"SOFTWARE\SolidWorks\Addins\{0a4df729-f928-4e77-b3d9-ebede9ecf7fa}";
            const string startup = @"Software\SolidWorks\AddInsStartup\{0a4df729-f928-4e77-b3d9-ebede9ecf7fa}";

            // Writes a key under LocalMachine with the title and a startup key under CurrentUser
            // whose default value is 1; unregistering removes both.
            ComponentManagerAddin.RegisterFunction(typeof(ComponentManagerAddin));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(addins))
            {
                Assert.Equal("MELRADEX Component Manager", key.GetValue("Title"));
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(startup))
            {
                Assert.Equal(1, key.GetValue(null));
            }

            ComponentManagerAddin.UnregisterFunction(typeof(ComponentManagerAddin));
            Assert.Null(Registry.LocalMachine.OpenSubKey(addins));
            Assert.Null(Registry.CurrentUser.OpenSubKey(startup));
        }

        [Theory]
        [InlineData("CreateComponent")]
        [InlineData("InsertComponent")]
        [InlineData("EditComponent")]
        [InlineData("RemoveComponent")]
        [InlineData("DefineComponentDefinition")]
        [InlineData("EditComponentDefinition")]
        [InlineData("RemoveComponentDefinition")]
        public void LicensedCommandsAreRefusedWithoutLicenceServer(string command)
        {
            Connect();

            // The callback is invoked by its string, as the menus would invoke it; with no licence
            // add-in connected, each licensed command gives just this message.
            _sw.InvokeCallback(_cookie, "OnCommand(" + command + ")");

            Assert.Equal(new[] { "Can not connect License Manager." }, _sw.Messages);
        }

        [Fact]
        public void HelpAndAboutRunWithoutLicence()
        {
            Connect();

            _sw.InvokeCallback(_cookie, "OnCommand(Help)");
            _sw.InvokeCallback(_cookie, "OnCommand(About)");

            Assert.DoesNotContain(_sw.Messages, m => m.Contains("index.html") || m.Contains("License"));
            Assert.Equal("MELRADEX Component Manager", _sw.Messages.Last().Split('\n')[0]);
            Assert.Contains("\nVersion 1.3.79.0\n", _sw.Messages.Last());
        }

        /// <summary>
        /// Connected as a second add-in, it answers each licence check with Reply, whatever it is
        /// asked.
        /// </summary>
        [Guid("90860817-4715-4F77-9970-E8362EC7335B")]
        public class Companion : ISwAddin, IMelradexShm
        {
            public string Reply;

            public bool ConnectToSW(object thisSW, int cookie) { return true; }
            public bool DisconnectFromSW() { return true; }
            public string CheckLicenseOfModule(string productId, string passwordVersion, string required, string salt) { return Reply; }
        }

        [Theory]
        [InlineData("")]
        [InlineData("0123456789abcdef")]
        public void GarbledLicenceReplyIsRefused(string reply)
        {
            Connect();
            _sw.ConnectAddin(new Companion { Reply = reply });

            _sw.InvokeCallback(_cookie, "OnCommand(CreateComponent)");

            // Both the empty reply and the sixteen hex digits are refused with exactly one
            // message.
            Assert.Single(_sw.Messages);
            // A granted Create would have opened its dialog, which makes the catalogue folder.
            Assert.False(Directory.Exists(Library));
        }

        [Theory]
        [InlineData("Bracket.sldprt", 1)]
        [InlineData("Frame.sldasm", 2)]
        public void DefineWritesTheDefinitionAndTaggedTemplatesIntoTheCatalogue(string root, int documents)
        {
            Connect();
            Bracket();
            // Frame holds a component referring to Bracket.sldprt, so defining Frame stores two
            // documents, the assembly and its part, while Bracket alone stores one.
            Write("Frame.sldasm", "type assembly", "feature Mate - Distance1", "dimension Gap linear 0.005", "component FullyResolved - Bracket.sldprt");

            Define(Path.Combine(_root, "work", root));

            // The definition's folder in the catalogue is named after the root document without
            // its extension, such as Library/Bracket.
            string folder = Path.Combine(Library, Path.GetFileNameWithoutExtension(root));
            var definition = new ComponentFolder(Library).SubTemplatesRecursive.Single();
            Assert.Equal(documents, definition.Components.Count);
            // Every stored template carries the definition's guid as its ComponentGUID parameter,
            // which marks it as a component.
            Assert.All(definition.Components, d => Assert.Contains("parameter ComponentGUID string " + definition.Guid,
                File.ReadAllText(Path.Combine(folder, d.TemplateFile.Name))));
            Assert.Equal("W", definition.Parameters.Single(p => p.Id == "MelradexWidth").ShortName);
            Assert.True(File.Exists(definition.IconUri.LocalPath));
            Assert.Empty(_sw.Messages);
        }

        [Fact]
        public void CreateCopiesTheTemplatesSetsTheValuesInEveryConfigurationAndSaves()
        {
            Connect();
            Define(Bracket());

            string created = Create("Bracket100", "100");

            // Both configurations hold 0.1, that is 100 mm in metres, and the saved document is
            // left active.
            Assert.Equal(new[] { 0.1, 0.1 }, Widths(DocumentFile.Read(created, null)));
            Assert.Equal(created, ((ModelDoc2)_sw.ActiveDoc).GetPathName());
            Assert.Empty(_sw.Messages);
        }

        [Fact]
        public void InsertAddsTheNewComponentToTheActiveAssembly()
        {
            Connect();
            Define(Bracket());
            var host = (SwAssembly)Open(Write("Host.sldasm", "type assembly"));
            // another document opened and the assembly made active again: closing the new part returns to the assembly
            Open(Write("Other.sldprt", "type part"));
            int errors = 0;
            _sw.ActivateDoc2(host.GetPathName(), false, ref errors);

            // Only the definition, name and folder are set, so the width keeps its value from the
            // dialog.
            RunWithDialog<ComponentDialogCommand>(Command("InsertComponentCommandDefinition"), dialog =>
            {
                dialog.Component = dialog.Definitions.Single();
                dialog.Name = "Bracket7";
                dialog.Folder = Path.Combine(_root, "work");
            });

            Assert.Equal(Path.Combine(_root, "work", "Bracket7.sldprt"), host.Components.Single().Path);
            Assert.Empty(_sw.Messages);
        }

        [Fact]
        public void EditChangesTheSelectedComponentAsOneUndoStep()
        {
            Connect();
            Define(Bracket());
            var host = (SwAssembly)Open(Write("Host.sldasm", "type assembly", "component FullyResolved - " + Create("Bracket100", "100")));
            host.Select(host.Components[0]);

            // Entering 50 gives 0.05 in both configurations, and the whole change is recorded as
            // one undo entry named Edit Component.
            RunWithDialog<ComponentDialogCommand>(Command("EditComponentCommandDefinition"), dialog => dialog.Values[0].Text = "50");

            Assert.Equal(new[] { 0.05, 0.05 }, Widths(host.Components[0].Model));
            Assert.Equal(new[] { "Edit Component" }, host.UndoRecords);
        }

        [Fact]
        public void EditReadsTheValuesOfComponentsInSubAssemblies()
        {
            Connect();
            Bracket();
            Write("Sub.sldasm", "type assembly", "component FullyResolved - Bracket.sldprt");
            // Frame contains Sub, which contains Bracket, so the width is read from a part two
            // levels down.
            Define(Write("Frame.sldasm", "type assembly", "component FullyResolved - Sub.sldasm"));
            Create("Frame100", "100");
            string shown = null;

            // Create left Frame100 active; the dialog shows the part's 0.1 back in mm as 100.
            RunWithDialog<ComponentDialogCommand>(Command("EditComponentCommandDefinition"), dialog => shown = dialog.Values[0].Text);

            Assert.Equal("100", shown);
        }

        [Theory]
        [InlineData(false, "The active part is not a component.")]
        [InlineData(true, "The selected part is not a component.")]
        public void EditRefusesNonComponents(bool inAssembly, string message)
        {
            Connect();
            // Bracket is never defined here, so neither the opened part nor its component in the
            // assembly carries a component tag.
            string part = Bracket();
            if (inAssembly)
            {
                var host = (SwAssembly)Open(Write("Host.sldasm", "type assembly", "component FullyResolved - " + part));
                host.Select(host.Components[0]);
            }
            else
            {
                Open(part);
            }

            Command("EditComponentCommandDefinition").Run();

            Assert.Equal(new[] { message }, _sw.Messages);
        }

        [Fact]
        public void RemoveDefinitionRemovesItFromTheCatalogue()
        {
            Connect();
            Define(Bracket());

            RunWithDialog<DefinitionDialogCommand>(Command("RemoveComponentDefinitionCommandDefinition"), dialog => dialog.Definition = dialog.Definitions.Single());

            // No file of the definition stays anywhere below the catalogue.
            Assert.Empty(Directory.GetFiles(Library, "*", SearchOption.AllDirectories));
            Assert.Empty(_sw.Messages);
        }

        [Theory]
        [InlineData(false, "The active document is not a component.")]
        [InlineData(true, "")]
        public void ActiveDocumentIsComponentPreconditionTellsWhy(bool component, string message)
        {
            Connect();
            Define(Bracket());
            // The catalogue's copy in Library/Bracket is a tagged template, while the work file is
            // not, so only the first counts as a component.
            Open(component ? Path.Combine(Library, "Bracket", "Bracket.sldprt") : Bracket());
            Type type = typeof(ComponentManagerAddin).Assembly.GetType(typeof(ComponentManagerAddin).Namespace + ".ActiveDocumentIsComponentPrecondition");
            string told;

            Assert.Equal(component, _addin.CommandManager.FindCommandPrecondition(type).IsComplied(out told));
            // A complied precondition gives an empty reason.
            Assert.Equal(message, told);
        }
    }
}
