/*
 * Stores a catalogue component definition as an XML file and reads it back. SaveDefinition first
 * moves the XML file and the pictures into TemplateDirectory, then writes one root element
 * carrying the texts, units and picture names, a Document element per template and a Parameter
 * element per parameter. Load reverses this, resolving every file name against the XML file's
 * folder and turning any failure into an InvalidDataException. Before SaveDefinition runs,
 * TemplateDirectory, XmlFile and Units must be set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Definition of a component in the catalogue: its templates, parameters and pictures, kept as an
    /// XML file in the catalogue folder that holds the templates.
    /// </summary>
    public class ComponentDefinition : Component
    {
        #region Constructors

        /// <summary>
        /// Creates a definition of the given template documents, the first being the root; each gets
        /// a new identifier.
        /// </summary>
        public ComponentDefinition(List<FileInfo> templateFiles, List<ComponentParameter> parameters)
            : this(templateFiles.Select(f => new ComponentDoc(System.Guid.NewGuid().ToString(), f)).ToList(), parameters)
        {
        }

        /// <summary>
        /// Load uses this constructor so documents keep their stored identifiers; the public one
        /// gives each template a new one.
        /// </summary>
        private ComponentDefinition(List<ComponentDoc> components, List<ComponentParameter> parameters)
            : base(components, parameters)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// XML file of the definition; a relative name is saved in <see cref="TemplateDirectory"/>.
        /// </summary>
        public FileInfo XmlFile { get; set; }

        /// <summary>
        /// Catalogue folder holding the templates, the XML file and the pictures.
        /// </summary>
        public DirectoryInfo TemplateDirectory { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the definition into <see cref="TemplateDirectory"/> and copies its pictures there.
        /// Templates are named by file name; they are expected in the same folder.
        /// </summary>
        public void SaveDefinition()
        {
            TemplateDirectory.Create();
            // Only the name is kept, so the file follows the folder: "Valve.xml" from any folder
            // becomes TemplateDirectory\Valve.xml.
            XmlFile = new FileInfo(Path.Combine(TemplateDirectory.FullName, XmlFile.Name));
            // Pictures are copied before writing, because the XML holds only their file names,
            // which Load resolves in this folder.
            IconUri = CopyPicture(IconUri);
            DetailPictureUri = CopyPicture(DetailPictureUri);

            // A null description or absent picture is written as an empty attribute; Load accepts
            // empty texts and reads an empty picture name back as null.
            new XElement("ComponentDefinition",
                new XAttribute("DisplayName", DisplayName ?? string.Empty),
                new XAttribute("Description", Description ?? string.Empty),
                new XAttribute("LengthUnit", Units.LengthUnit),
                new XAttribute("AngleUnit", Units.AngleUnit),
                new XAttribute("Icon", IconUri == null ? string.Empty : Path.GetFileName(IconUri.LocalPath)),
                new XAttribute("DetailPicture", DetailPictureUri == null ? string.Empty : Path.GetFileName(DetailPictureUri.LocalPath)),
                Components.Select(d => new XElement("Document", new XAttribute("Guid", d.Guid), new XAttribute("File", d.TemplateFile.Name))),
                Parameters.Select(p => new XElement("Parameter",
                    new XAttribute("Id", p.Id), new XAttribute("Name", p.Name), new XAttribute("ShortName", p.ShortName),
                    ValueElement("Value", p.Value), ValueElement("DisplayValue", p.DisplayValue))))
                .Save(XmlFile.FullName);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Reads a definition written by <see cref="SaveDefinition"/>.
        /// </summary>
        /// <exception cref="InvalidDataException">The file is no readable definition.</exception>
        internal static ComponentDefinition Load(FileInfo xmlFile)
        {
            try
            {
                XElement root = XElement.Load(xmlFile.FullName);
                string folder = xmlFile.DirectoryName;
                // Document order is kept, so the first Document element becomes the root again.
                var definition = new ComponentDefinition(
                    root.Elements("Document").Select(d => new ComponentDoc(Required(d, "Guid"), new FileInfo(Path.Combine(folder, Required(d, "File"))))).ToList(),
                    root.Elements("Parameter").Select(p => new ComponentParameter(Required(p, "Id"), Required(p, "Name"), Required(p, "ShortName"),
                        ReadValue(p.Element("Value")), ReadValue(p.Element("DisplayValue")))).ToList());
                // RootComponent reads Components[0], so a definition without documents would fail
                // later, outside this check.
                if (definition.Components.Count == 0)
                {
                    throw new InvalidDataException("The definition names no document.");
                }
                definition.DisplayName = Required(root, "DisplayName");
                // Name starts as the display name; ComponentDialogCommand proposes it as the new
                // file name.
                definition.Name = definition.DisplayName;
                definition.Description = Required(root, "Description");
                definition.Units = new BaseUnits(Required(root, "LengthUnit"), Required(root, "AngleUnit"));
                definition.IconUri = PictureUri(folder, Required(root, "Icon"));
                definition.DetailPictureUri = PictureUri(folder, Required(root, "DetailPicture"));
                definition.XmlFile = xmlFile;
                // TemplateDirectory is set to the XML file's own folder, so a later SaveDefinition
                // writes the definition in place.
                definition.TemplateDirectory = xmlFile.Directory;
                return definition;
            }
            catch (Exception exception)
            {
                // Parse errors, missing attributes and bad numbers all end here, including the
                // InvalidDataExceptions thrown above, which are wrapped once more with the file
                // name; the cause stays as the inner exception.
                throw new InvalidDataException(string.Format("The component definition '{0}' cannot be read: {1}", xmlFile.FullName, exception.Message), exception);
            }
        }

        #endregion

        #region Private Methods

        private Uri CopyPicture(Uri picture)
        {
            if (picture == null)
            {
                return null;
            }
            string target = Path.Combine(TemplateDirectory.FullName, Path.GetFileName(picture.LocalPath));
            // A picture already in TemplateDirectory is not copied onto itself; any other is
            // copied, overwriting a file of the same name.
            if (Path.GetFullPath(picture.LocalPath) != target)
            {
                File.Copy(picture.LocalPath, target, true);
            }
            return new Uri(target);
        }

        private static Uri PictureUri(string folder, string fileName)
        {
            // An empty name stands for no picture, matching what SaveDefinition writes for a null
            // Uri.
            return fileName.Length == 0 ? null : new Uri(Path.Combine(folder, fileName));
        }

        private static XElement ValueElement(string name, PhysicalValue value)
        {
            // XAttribute formats doubles with XmlConvert, as the (double) casts in ReadValue parse
            // them, so the numbers survive any current culture.
            return new XElement(name, new XAttribute("Number", value.GetValue()), new XAttribute("Unit", value.Unit.Sign),
                new XAttribute("Minimum", value.Minimum), new XAttribute("Maximum", value.Maximum));
        }

        private static PhysicalValue ReadValue(XElement element)
        {
            if (element == null)
            {
                throw new InvalidDataException("A parameter value is missing.");
            }
            // A missing Number, Minimum or Maximum attribute makes the explicit (double)
            // conversion throw ArgumentNullException, which Load wraps.
            return new PhysicalValue((double)element.Attribute("Number"), new PhysicalUnit(Required(element, "Unit")),
                (double)element.Attribute("Minimum"), (double)element.Attribute("Maximum"));
        }

        private static string Required(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                // For example, a Document element without Guid gives "<Document> has no attribute
                // Guid.".
                throw new InvalidDataException(string.Format("<{0}> has no attribute {1}.", element.Name, name));
            }
            return attribute.Value;
        }

        #endregion
    }
}
