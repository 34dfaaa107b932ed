using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Folder of the component catalogue with its definitions and sub-folders.
    /// </summary>
    public class ComponentFolder
    {
        /// <summary>
        /// Reads the catalogue folder tree at <paramref name="path"/>; every XML file is a definition.
        /// </summary>
        /// <exception cref="InvalidDataException">A definition file cannot be read.</exception>
        public ComponentFolder(string path)
        {
            Directory = new DirectoryInfo(path);
            SubFolders = Directory.GetDirectories().Select(d => new ComponentFolder(d.FullName)).ToList();
            SubTemplates = Directory.GetFiles("*.xml").Select(ComponentDefinition.Load).ToList();
        }

        /// <summary>
        /// The folder.
        /// </summary>
        public DirectoryInfo Directory { get; private set; }

        /// <summary>
        /// Sub-folders of the folder.
        /// </summary>
        public List<ComponentFolder> SubFolders { get; private set; }

        /// <summary>
        /// Definitions in the folder itself.
        /// </summary>
        public List<ComponentDefinition> SubTemplates { get; private set; }

        /// <summary>
        /// Definitions in the folder and all its sub-folders.
        /// </summary>
        public IEnumerable<ComponentDefinition> SubTemplatesRecursive
        {
            get { return SubTemplates.Concat(SubFolders.SelectMany(f => f.SubTemplatesRecursive)); }
        }
    }
}
