using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Dialog on a component definition: a proposed one, or one chosen from the catalogue; the names,
    /// short names and pictures are edited in the definition itself.
    /// </summary>
    public abstract class DefinitionDialogCommand : DialogCommand<ComponentDefinition>
    {
        #region Private Attributes

        private readonly DirectoryInfo _library;
        private readonly bool _savesDefinition;
        private ComponentDefinition _definition;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the dialog on <paramref name="proposal"/>, placed into a catalogue folder chosen in the dialog,
        /// or on a definition chosen from the catalogue when it is null.
        /// </summary>
        protected DefinitionDialogCommand(EventHandler<EventArgs<ComponentDefinition>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle,
            string title, ComponentDefinition proposal, bool editsDefinition, bool savesDefinition)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, title)
        {
            ComponentFolder catalogue = LoadCatalogue();
            _library = catalogue.Directory;
            _savesDefinition = savesDefinition;
            EditsDefinition = editsDefinition;
            if (proposal == null)
            {
                Definitions = catalogue.SubTemplatesRecursive.ToList();
            }
            else
            {
                Folders = AllFolders(catalogue).Select(folder => folder.Directory.FullName.Substring(_library.FullName.Length).TrimStart(Path.DirectorySeparatorChar)).ToList();
                Folder = proposal.DisplayName;
                Definition = proposal;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// True when the definition is edited in the dialog.
        /// </summary>
        public bool EditsDefinition { get; private set; }

        /// <summary>
        /// Existing catalogue folders, relative to the catalogue; null when the folder is not chosen.
        /// </summary>
        public List<string> Folders { get; private set; }

        /// <summary>
        /// True when the catalogue folder of the definition is chosen in the dialog.
        /// </summary>
        public bool ChoosesFolder
        {
            get { return Folders != null; }
        }

        /// <summary>
        /// Catalogue folder, relative to the catalogue, the definition goes into.
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// The definition.
        /// </summary>
        public ComponentDefinition Definition
        {
            get { return _definition; }
            set
            {
                // A list losing its selection sets null; the definition stays.
                if (value != null)
                {
                    _definition = value;
                    IconFile = value.IconUri == null ? string.Empty : value.IconUri.LocalPath;
                    DetailPictureFile = value.DetailPictureUri == null ? string.Empty : value.DetailPictureUri.LocalPath;
                    OnDataChanged();
                }
            }
        }

        /// <summary>
        /// Picture file of the icon; empty for none.
        /// </summary>
        public string IconFile { get; set; }

        /// <summary>
        /// Picture file of the detail picture; empty for none.
        /// </summary>
        public string DetailPictureFile { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks the edited definition, sets its pictures and catalogue folder, and saves it if the dialog does so.
        /// </summary>
        protected override ComponentDefinition BuildResult()
        {
            if (_definition == null)
            {
                throw new InvalidOperationException("Choose a component definition.");
            }
            if (EditsDefinition)
            {
                if (string.IsNullOrWhiteSpace(_definition.DisplayName) || _definition.Parameters.Any(p => string.IsNullOrWhiteSpace(p.Name) || string.IsNullOrWhiteSpace(p.ShortName)))
                {
                    throw new InvalidOperationException("The definition and every parameter need a name, the parameters also a short name.");
                }
                _definition.IconUri = PictureUri(IconFile);
                _definition.DetailPictureUri = PictureUri(DetailPictureFile);
            }
            if (ChoosesFolder)
            {
                var directory = new DirectoryInfo(Path.Combine(_library.FullName, Folder ?? string.Empty));
                if (_definition.Components.Select(d => d.TemplateFile.Name).Concat(new[] { _definition.XmlFile.Name }).Any(name => File.Exists(Path.Combine(directory.FullName, name))))
                {
                    throw new InvalidOperationException(string.Format("The folder '{0}' holds files of the definition's names already.", directory.FullName));
                }
                _definition.TemplateDirectory = directory;
            }
            if (_savesDefinition)
            {
                _definition.SaveDefinition();
            }
            return _definition;
        }

        #endregion

        #region Private Methods

        private static IEnumerable<ComponentFolder> AllFolders(ComponentFolder folder)
        {
            return new[] { folder }.Concat(folder.SubFolders.SelectMany(AllFolders));
        }

        private static Uri PictureUri(string file)
        {
            if (string.IsNullOrWhiteSpace(file))
            {
                return null;
            }
            if (!File.Exists(file))
            {
                throw new InvalidOperationException(string.Format("The picture '{0}' does not exist.", file));
            }
            return new Uri(Path.GetFullPath(file));
        }

        #endregion
    }

    /// <summary>
    /// Dialog reviewing a proposed definition before the add-in saves it: names, description, parameter names
    /// and short names, pictures and the catalogue folder, which sets <see cref="ComponentDefinition.TemplateDirectory"/>.
    /// </summary>
    public class CreateComponentDefinitionCommand : DefinitionDialogCommand
    {
        /// <summary>
        /// Creates the dialog on <paramref name="proposal"/>; OK gives the same definition, reviewed.
        /// </summary>
        public CreateComponentDefinitionCommand(EventHandler<EventArgs<ComponentDefinition>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle,
            ComponentDefinition proposal)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Define Component", proposal, true, false)
        {
        }
    }

    /// <summary>
    /// Dialog editing a definition of the catalogue; OK saves it to its XML file.
    /// </summary>
    public class EditComponentDefinitionCommand : DefinitionDialogCommand
    {
        /// <summary>
        /// Creates the dialog on the catalogue at <see cref="Config.LibraryPath"/>.
        /// </summary>
        public EditComponentDefinitionCommand(EventHandler<EventArgs<ComponentDefinition>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Edit Component Definition", null, true, true)
        {
        }
    }

    /// <summary>
    /// Dialog choosing a definition of the catalogue.
    /// </summary>
    public class ChooseComponentDefinitionCommand : DefinitionDialogCommand
    {
        /// <summary>
        /// Creates the dialog on the catalogue at <see cref="Config.LibraryPath"/>.
        /// </summary>
        public ChooseComponentDefinitionCommand(EventHandler<EventArgs<ComponentDefinition>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Choose Component Definition", null, false, false)
        {
        }
    }
}
