using System.Linq;
using SolidWorks.Interop.sldworks;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility
{
    /// <summary>
    /// Finds the first feature of a document, from the top of the feature tree, with a type name
    /// (or a name).
    /// </summary>
    public class FindFirstFeature
    {
        /// <param name="byName">True to compare the feature names instead of the type names.</param>
        public FindFirstFeature(ModelDoc2 modelDocument, string featureName, bool byName)
        {
            FirstFeature = Documents.Features(modelDocument).FirstOrDefault(f => (byName ? f.Name : f.GetTypeName2()) == featureName);
        }

        public bool HasFound
        {
            get { return FirstFeature != null; }
        }

        /// <summary>The feature found, or null.</summary>
        public Feature FirstFeature { get; private set; }
    }
}
