using System.Globalization;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// The version of the running SolidWorks; its major revision is the year minus 1992 (24 = 2016).
    /// </summary>
    public class SolidWorksVersion
    {
        /// <summary>Reads the version from a revision number "major.minor.build".</summary>
        public SolidWorksVersion(string revisionNumber)
        {
            MajorRevision = int.Parse(revisionNumber.Split('.')[0], CultureInfo.InvariantCulture);
        }

        /// <summary>The major revision.</summary>
        public int MajorRevision { get; private set; }

        /// <summary>The name of the version, e.g. "SolidWorks 2016".</summary>
        public string Version
        {
            get { return VersionString(MajorRevision); }
        }

        /// <summary>True if the running version is older than the major revision.</summary>
        public bool IsBefore(int majorRevision)
        {
            return MajorRevision < majorRevision;
        }

        /// <summary>True if the running version is the major revision or newer.</summary>
        public bool IsAtLeast(int majorRevision)
        {
            return MajorRevision >= majorRevision;
        }

        /// <summary>The name of a major revision, e.g. 18 gives "SolidWorks 2010".</summary>
        public static string VersionString(int majorRevision)
        {
            return "SolidWorks " + (majorRevision + 1992).ToString(CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return Version;
        }
    }
}
