using System;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// Describes a SolidWorks add-in class: the texts SolidWorks shows for it, the SolidWorks version
    /// it is written for and whether it loads when SolidWorks starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddinAttribute : System.Attribute
    {
        /// <summary>Title shown in the add-in list of SolidWorks.</summary>
        public string Title { get; set; }

        /// <summary>Description shown in the add-in list of SolidWorks.</summary>
        public string Description { get; set; }

        /// <summary>SolidWorks version (year) the add-in is written for, e.g. 2016.</summary>
        public int SolidWorksVersion { get; set; }

        /// <summary>True if SolidWorks loads the add-in at start-up.</summary>
        public bool LoadAtStartup { get; set; }
    }
}
