using SolidWorks.Interop.sldworks;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// The state of SolidWorks a command runs in; every property is read from SolidWorks when asked.
    /// </summary>
    public class RunningContext
    {
        internal RunningContext(SolidWorksAddin addin)
        {
            Addin = addin;
        }

        public SolidWorksAddin Addin { get; private set; }

        /// <summary>The active document, or null.</summary>
        public ModelDoc2 ActiveDocument
        {
            get { return Addin.SolidWorks.ActiveDoc as ModelDoc2; }
        }

        public bool HasActiveDocument
        {
            get { return ActiveDocument != null; }
        }

        /// <summary>The document being edited: in an assembly the component edited in context, else the active document.</summary>
        public ModelDoc2 EditDocument
        {
            get
            {
                AssemblyDoc assembly = ActiveDocument as AssemblyDoc;
                return assembly == null ? ActiveDocument : assembly.GetEditTarget() as ModelDoc2;
            }
        }

        /// <summary>True if the active assembly edits one of its components in context.</summary>
        public bool IsEditInContext
        {
            get
            {
                AssemblyDoc assembly = ActiveDocument as AssemblyDoc;
                return assembly != null && !assembly.IsEditingSelf();
            }
        }

        /// <summary>True if the active document is an assembly editing itself.</summary>
        public bool IsAssemblyEditing
        {
            get
            {
                AssemblyDoc assembly = ActiveDocument as AssemblyDoc;
                return assembly != null && assembly.IsEditingSelf();
            }
        }
    }
}
