using System.IO;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// One document of a component: its template and the document made from it.
    /// </summary>
    public class ComponentDoc
    {
        /// <summary>
        /// Creates the document entry; until a target is set, <see cref="File"/> is the template.
        /// </summary>
        public ComponentDoc(string guid, FileInfo templateFile)
        {
            Guid = guid;
            TemplateFile = templateFile;
            File = templateFile;
        }

        /// <summary>
        /// Identifier of the document within its component.
        /// </summary>
        public string Guid { get; private set; }

        /// <summary>
        /// Template document in the catalogue (for a definition not saved yet, the original document).
        /// </summary>
        public FileInfo TemplateFile { get; private set; }

        /// <summary>
        /// Target or actual document.
        /// </summary>
        public FileInfo File { get; set; }
    }
}
