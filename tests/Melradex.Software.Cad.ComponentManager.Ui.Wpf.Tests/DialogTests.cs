/*
 * Drives the component manager's dialog commands without showing a window: each test sets
 * properties, calls Ok or Cancel, and checks the object passed to the Ok handler. The constructor
 * builds one Bracket definition with width, angle and count parameters and saves it into a
 * Brackets folder under Library inside a new temporary root, which ConfigBasePath points at, so
 * the dialogs' Definitions lists hold that single definition. The Ok overloads store the accepted
 * component or definition in _result, which stays null when a dialog refuses its input, and
 * Dispose removes the whole root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Melradex.Software.Shared.Tools.Configuration;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.Tests
{
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own root and saved
        /// definitions or output files never collide.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "cmui-" + Guid.NewGuid().ToString("N"));
        private readonly string _library;
        private object _result;

        public DialogTests()
        {
            // The invariant culture makes the expected value texts use a point as the decimal
            // separator, for example 25.4.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            MelradexConfigSettings.ConfigBasePath = _root;
            _library = Path.Combine(_root, "Library");
            ComponentDefinition bracket = Definition("Bracket", "Bracket.SLDASM", "Plate.SLDPRT");
            bracket.TemplateDirectory = new DirectoryInfo(Path.Combine(_library, "Brackets"));
            bracket.SaveDefinition();
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private static PhysicalValue Value(double number, string unit, double minimum, double maximum)
        {
            return new PhysicalValue(number, new PhysicalUnit(unit), minimum, maximum);
        }

        /// <summary>
        /// Places each template name in a work folder under the root; every parameter gets two
        /// values for the same size, for example 0.0254 m and 1 in for the width. The definition's
        /// units are set to millimetres and degrees.
        /// </summary>
        private ComponentDefinition Definition(string name, params string[] templates)
        {
            var definition = new ComponentDefinition(templates.Select(t => new FileInfo(Path.Combine(_root, "work", t))).ToList(), new List<ComponentParameter>
            {
                new ComponentParameter("D1@Sketch1", "Width", "W", Value(0.0254, "m", 0, double.NaN), Value(1, "in", 0, double.NaN)),
                new ComponentParameter("D2@Sketch1", "Angle", "A", Value(30, "°", -360, 360), Value(30, "°", -360, 360)),
                new ComponentParameter("D3@Pattern", "Count", "N", Value(4, "", 0, double.NaN), Value(4, "", 0, double.NaN)),
            });
            definition.DisplayName = name;
            definition.XmlFile = new FileInfo(name + ".xml");
            definition.Units = new BaseUnits("mm", "°");
            return definition;
        }

        /// <summary>
        /// There are two overloads because component dialogs and definition dialogs raise events
        /// with different payload types; both only record what was accepted.
        /// </summary>
        private void Ok(object sender, EventArgs<Component> e)
        {
            _result = e.Object;
        }

        private void Ok(object sender, EventArgs<ComponentDefinition> e)
        {
            _result = e.Object;
        }

        [Fact]
        public void CreateGivesComponentWithValuesUnitsAndTargetFiles()
        {
            var dialog = new CreateComponentCommand(Ok, null, IntPtr.Zero);
            dialog.Component = dialog.Definitions.Single();
            // With inches chosen, the width shows as 1; the angle and the count are not length
            // values, so they keep 30 and 4.
            dialog.LengthUnit = "in";
            Assert.Equal(new[] { "1", "30", "4" }, dialog.Values.Select(v => v.Text));
            // A typed unit overrides the chosen one: 40mm is converted and ends up as 0.04 m in
            // the result.
            dialog.Values[0].Text = "40mm";
            dialog.Values[2].Text = "6";
            dialog.Name = "B-40";
            dialog.Folder = Path.Combine(_root, "out");

            dialog.Ok();

            var component = (Component)_result;
            Assert.Equal(new[] { 0.04, 30, 6 }, component.Parameters.Select(p => Math.Round(p.Value.GetValue(), 12)));
            // The root template takes the component name with its own extension, while each
            // further template gets the name as a prefix, so Plate.SLDPRT becomes
            // B-40_Plate.SLDPRT; all of them land in the chosen folder.
            Assert.Equal(new[] { "B-40.SLDASM", "B-40_Plate.SLDPRT" }, component.Components.Select(d => Path.GetFileName(d.File.FullName)));
            Assert.All(component.Components, d => Assert.Equal(Path.Combine(_root, "out"), d.File.DirectoryName));
            Assert.Equal("Plate.SLDPRT", component.Components[1].TemplateFile.Name);
            Assert.Equal("B-40", component.Name);
            // Inches as the length unit mean the component is not marked as using SI units.
            Assert.False(component.IsSiUnits);
        }

        /// <summary>
        /// Parameter 0 is the width, with a minimum of 0, so blank text, a negative value, text
        /// that is not a number and a mass unit all fail. Parameter 1 is the angle, limited to -360
        /// to 360 degrees, so 400 is out of range and 5mm has the wrong dimension.
        /// </summary>
        [Theory]
        [InlineData(0, " ")]
        [InlineData(0, "-5")]
        [InlineData(0, "abc")]
        [InlineData(0, "5kg")]
        [InlineData(1, "400")]
        [InlineData(1, "5mm")]
        public void CreateRefusesEmptyUnconvertibleAndOutOfRangeValues(int parameter, string text)
        {
            var dialog = new CreateComponentCommand(Ok, null, null, IntPtr.Zero);
            dialog.Component = dialog.Definitions.Single();
            dialog.Folder = _root;
            dialog.Values[parameter].Text = text;

            Assert.Throws<FormatException>(() => dialog.Ok());
            Assert.Null(_result);
        }

        [Theory]
        [InlineData("", null)]
        [InlineData("B", "B_Plate.SLDPRT")]
        public void CreateRefusesMissingNameAndExistingTarget(string name, string existing)
        {
            var dialog = new CreateComponentCommand(Ok, null, null, IntPtr.Zero);
            // Ok is refused even before a definition has been chosen.
            Assert.Throws<InvalidOperationException>(() => dialog.Ok());
            dialog.Component = dialog.Definitions.Single();
            dialog.Name = name;
            dialog.Folder = _root;
            // With the name B, the extra template would be written as B_Plate.SLDPRT in the root,
            // so an existing file of that name must stop Ok.
            if (existing != null)
            {
                File.WriteAllText(Path.Combine(_root, existing), "");
            }

            Assert.Throws<InvalidOperationException>(() => dialog.Ok());
            Assert.Null(_result);
        }

        [Fact]
        public void InsertShowsAndBuildsInTheGivenUnits()
        {
            // Values appear in the given base units, so the 1 in width shows as 25.4 mm.
            var dialog = new InsertComponentCommand(Ok, null, null, IntPtr.Zero, new BaseUnits("mm", "°"));
            dialog.Component = dialog.Definitions.Single();
            Assert.Equal(new[] { "25.4", "30", "4" }, dialog.Values.Select(v => v.Text));
            // A plain number takes the shown unit: 50 means 50 mm, which is stored as 0.05 m.
            dialog.Values[0].Text = "50";
            dialog.Folder = _root;

            dialog.Ok();

            var component = (Component)_result;
            Assert.Equal(0.05, component.Parameters[0].Value.GetValue(), 12);
            // No name is set here, so the root file keeps the template name Bracket.SLDASM in the
            // chosen folder.
            Assert.Equal(Path.Combine(_root, "Bracket.SLDASM"), component.RootComponent.File.FullName);
            Assert.True(component.IsSiUnits);
        }

        [Fact]
        public void EditChangesTheValuesOfTheGivenComponent()
        {
            // Reads the saved Bracket definition back from the library as a component and shows
            // its values in inches.
            Component component = new ComponentFolder(_library).SubTemplatesRecursive.Single();
            component.Units = new BaseUnits("in", "°");
            var dialog = new EditComponentCommand(Ok, null, null, IntPtr.Zero, component);
            // The 2 is read in inches and becomes 0.0508 m, while 45° names its unit explicitly.
            dialog.Values[0].Text = "2";
            dialog.Values[1].Text = "45°";

            dialog.Ok();

            Assert.Same(component, _result);
            Assert.Equal(new[] { 0.0508, 45, 4 }, component.Parameters.Select(p => Math.Round(p.Value.GetValue(), 12)));
            // Editing keeps the root file equal to its template, so no new target file is chosen.
            Assert.Equal(component.RootComponent.TemplateFile, component.RootComponent.File);
        }

        [Fact]
        public void ReviewedDefinitionCarriesNamesPicturesAndCatalogueFolder()
        {
            ComponentDefinition proposal = Definition("Hook", "Hook.SLDPRT");
            var dialog = new CreateComponentDefinitionCommand(Ok, null, null, IntPtr.Zero, proposal);
            // Folders lists the catalogue folders below Library, with the library itself as an
            // empty entry; the proposed folder starts as the definition's name.
            Assert.Equal(new[] { "", "Brackets" }, dialog.Folders);
            Assert.Equal("Hook", dialog.Folder);
            proposal.Parameters[0].Name = "Length";
            proposal.Parameters[0].ShortName = "L";
            dialog.IconFile = Path.Combine(_root, "HookIcon.png");
            File.WriteAllText(dialog.IconFile, "icon");
            // A nested folder that does not exist yet is accepted, and Ok places the definition
            // under Library/Brackets/Hooks.
            dialog.Folder = Path.Combine("Brackets", "Hooks");

            dialog.Ok();

            Assert.Same(proposal, _result);
            Assert.Equal(Path.Combine(_library, "Brackets", "Hooks"), proposal.TemplateDirectory.FullName);
            Assert.Equal(new[] { "Length/L", "Angle/A", "Count/N" }, proposal.Parameters.Select(p => p.Name + "/" + p.ShortName));
            Assert.Equal(dialog.IconFile, proposal.IconUri.LocalPath);
            // No detail picture was set, so its URI stays null.
            Assert.Null(proposal.DetailPictureUri);
        }

        /// <summary>
        /// The cases are, in order, a blank short name, the name Bracket colliding with the
        /// existing Brackets folder, and an icon file that does not exist.
        /// </summary>
        [Theory]
        [InlineData("Hook", " ", "Hook", "")]
        [InlineData("Bracket", "L", "Brackets", "")]
        [InlineData("Hook", "L", "Hook", "missing.png")]
        public void ReviewRefusesEmptyNamesClashingFolderAndMissingPicture(string name, string shortName, string folder, string icon)
        {
            ComponentDefinition proposal = Definition(name, name + ".SLDPRT");
            var dialog = new CreateComponentDefinitionCommand(Ok, null, null, IntPtr.Zero, proposal);
            proposal.Parameters[0].ShortName = shortName;
            dialog.Folder = folder;
            dialog.IconFile = icon;

            Assert.Throws<InvalidOperationException>(() => dialog.Ok());
            Assert.Null(_result);
        }

        [Fact]
        public void EditedDefinitionIsSavedToItsXml()
        {
            var dialog = new EditComponentDefinitionCommand(Ok, null, null, IntPtr.Zero);
            dialog.Definition = dialog.Definitions.Single();
            dialog.Definition.DisplayName = "Angle bracket";
            // A non-ASCII short name checks that the saved XML keeps it when it is read back.
            dialog.Definition.Parameters[1].ShortName = "α";

            dialog.Ok();

            // Reading the library again shows that the change went to disk and not only to the
            // definition in memory.
            ComponentDefinition saved = new ComponentFolder(_library).SubTemplatesRecursive.Single();
            Assert.Equal(Path.Combine(_library, "Brackets", "Bracket.xml"), saved.XmlFile.FullName);
            Assert.Equal("Angle bracket", saved.DisplayName);
            Assert.Equal("α", saved.Parameters[1].ShortName);
            Assert.Same(dialog.Definition, _result);
        }

        [Fact]
        public void ChooseGivesTheChosenDefinitionAndRefusesNone()
        {
            var dialog = new ChooseComponentDefinitionCommand(Ok, null, null, IntPtr.Zero);
            // Ok without a chosen definition is refused.
            Assert.Throws<InvalidOperationException>(() => dialog.Ok());
            dialog.Definition = dialog.Definitions.Single();

            dialog.Ok();

            Assert.Equal("Bracket", ((ComponentDefinition)_result).DisplayName);
        }

        [Fact]
        public void CancelIsReportedOnceWhenTheHandlerDisposesTheDialog()
        {
            int cancelled = 0;
            ChooseComponentDefinitionCommand dialog = null;
            // The cancel handler disposes the dialog itself, so the second Cancel and the final
            // Dispose must do nothing and the handler runs exactly once.
            dialog = new ChooseComponentDefinitionCommand(Ok, (s, e) => { cancelled++; dialog.Dispose(); }, null, IntPtr.Zero);

            dialog.Cancel();
            dialog.Cancel();
            dialog.Dispose();

            Assert.Equal(1, cancelled);
        }
    }
}
