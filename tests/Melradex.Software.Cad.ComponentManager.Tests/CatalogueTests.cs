/*
 * Round-trips component definitions through SaveDefinition and ComponentFolder: definitions saved
 * into nested folders of a temporary catalogue are read back recursively with their guids,
 * templates, pictures, description and parameters. An unreadable definition file makes the
 * ComponentFolder constructor throw InvalidDataException naming that file. Dispose deletes the
 * temporary folder only if a test created it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Melradex.Software.Cad.ComponentManager.Tests
{
    public class CatalogueTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));

        private FileInfo Write(string name, string text)
        {
            string path = Path.Combine(_root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return new FileInfo(path);
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        /// <summary>
        /// The templates are written into work, away from TemplateDirectory, so the test can see
        /// saving place them in the catalogue folder; the assembly comes first and its pin part
        /// second.
        /// </summary>
        private ComponentDefinition Define(string name, string folder, List<ComponentParameter> parameters)
        {
            var definition = new ComponentDefinition(new List<FileInfo> { Write("work/" + name + ".SLDASM", "asm"), Write("work/" + name + "Pin.SLDPRT", "prt") }, parameters);
            definition.DisplayName = name;
            definition.Description = name + " with a pin";
            definition.XmlFile = new FileInfo(name + ".xml");
            definition.Units = new BaseUnits("mm", "°");
            definition.TemplateDirectory = new DirectoryInfo(Path.Combine(_root, folder));
            return definition;
        }

        [Fact]
        public void SavedDefinitionIsReadBackFromNestedFolders()
        {
            // The value 0.0254 m and the displayed 1 in are the same length; a NaN maximum stands
            // for none and must come back as NaN.
            var length = new ComponentParameter("D1@Sketch1", "Width", "W", new PhysicalValue(0.0254, new PhysicalUnit("m"), 0, double.NaN), new PhysicalValue(1, new PhysicalUnit("in"), 0, double.NaN));
            var angle = new ComponentParameter("A1@Sketch1", "Angle", "A", new PhysicalValue(30, new PhysicalUnit("°"), -360, 360), new PhysicalValue(30, new PhysicalUnit("°"), -360, 360));
            ComponentDefinition bracket = Define("Bracket", "catalogue/Brackets/Small", new List<ComponentParameter> { length, angle });
            bracket.IconUri = new Uri(Write("work/BracketIcon.png", "icon").FullName);
            bracket.DetailPictureUri = new Uri(Write("work/BracketDet.png", "detail").FullName);
            bracket.SaveDefinition();
            Define("Plate", "catalogue", new List<ComponentParameter> { length }).SaveDefinition();

            // The reading starts at the catalogue root, so Bracket is found two folders down in
            // Brackets/Small and Plate directly in it.
            List<ComponentDefinition> read = new ComponentFolder(Path.Combine(_root, "catalogue")).SubTemplatesRecursive.ToList();

            // The order of reading is not relied on, so the names are sorted before comparing.
            Assert.Equal(new[] { "Bracket", "Plate" }, read.Select(d => d.DisplayName).OrderBy(n => n));
            ComponentDefinition back = read.Single(d => d.DisplayName == "Bracket");
            string folder = Path.Combine(_root, "catalogue", "Brackets", "Small");
            Assert.Equal(bracket.Guid, back.Guid);
            Assert.Equal(bracket.Components.Select(d => d.Guid), back.Components.Select(d => d.Guid));
            // The pin part keeps its second place and is found in the definition's folder, not in
            // work.
            Assert.Equal(Path.Combine(folder, "BracketPin.SLDPRT"), back.Components[1].TemplateFile.FullName);
            Assert.Equal("Bracket with a pin", back.Description);
            Assert.True(back.IsSiUnits);
            // The icon's text shows the file was copied along with the definition.
            Assert.Equal("icon", File.ReadAllText(back.IconUri.LocalPath));
            Assert.Equal(Path.Combine(folder, "BracketDet.png"), back.DetailPictureUri.LocalPath);
            Assert.Equal(new[] { "D1@Sketch1/Width/W/0.0254/m/1/in", "A1@Sketch1/Angle/A/30/°/30/°" },
                back.Parameters.Select(p => string.Join("/", p.Id, p.Name, p.ShortName, p.Value.GetValue(), p.Value.Unit.Sign, p.DisplayValue.GetValue(), p.DisplayValue.Unit.Sign)));
            Assert.Equal(-360, back.Parameters[1].Value.Minimum);
            Assert.True(double.IsNaN(back.Parameters[0].Value.Maximum));
        }

        [Fact]
        public void BrokenDefinitionIsReported()
        {
            // The root element is never closed, so this definition file cannot be read.
            FileInfo broken = Write("catalogue/Sub/Broken.xml", "<ComponentDefinition DisplayName=\"x\">");

            var error = Assert.Throws<InvalidDataException>(() => new ComponentFolder(Path.Combine(_root, "catalogue")));
            Assert.Contains(broken.FullName, error.Message);
        }
    }
}
