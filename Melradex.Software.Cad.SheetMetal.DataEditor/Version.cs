using System;
using System.Reflection;

namespace Melradex.Software.Cad.SheetMetal.DataEditor
{
	/// <summary>
	/// The constants are fixed build values, while Major, Minor and VersionString are read from the
	/// executing assembly at run time, so the two can differ.
	/// </summary>
	public class Version
	{
        /// <summary>
        /// Besitzt den Wert des aktuellen Revisionsnummer.
        /// </summary>
        public const int REVISION = 650;

        /// <summary>
        /// Besitzt den Wert der aktuellen Revisionsnummer als Zeichenfolge.
        /// </summary>
        public const string REVISIONSTR = "650";

        /// <summary>
        /// Besitzt den Wert der aktuellen Versionsnummer als Zeichenfolge.
        /// </summary>
        public const string AUTOVERSION = "1.06.50";

        /// <summary>
        /// Besitzt den Wert der aktuellen Svn:version als Zeichenfolge.
        /// </summary>
        public const string SVNVERSION = "r650-dev";

        /// <summary>
        /// Besitzt den Wert des aktuellen Datums als Zeichenfolge. (dd.mm.yyyy)
        /// </summary>
        public const string DATE = "28.7.2016";

        /// <summary>
        /// Besitzt den Wert der ab 1.1.2001 verstrichenen Tage als Zeichenfolge.
        /// </summary>
        public const string DAYNUMBER = "16210";

        /// <summary>
        /// Besitzt den string der Jahreszahl als Zeichenfolge.
        /// </summary>
        public const string YEAR = "2016";

        /// <summary>
        /// repressentiert den Modified-Zustand.
        /// </summary>
        public const int MODIFIED = 0;

        /// <summary>
        /// Besitzt den Wert des aktuellen Hauptversionsnummer.
        /// </summary>
        public static int Major
        {
            get
            {
                // GetExecutingAssembly is the assembly containing this class, not necessarily the
                // entry application.
                return Assembly.GetExecutingAssembly().GetName().Version.Major;
            }
        }
        
        /// <summary>
        /// Besitzt den Wert des aktuellen Subversionsnummer.
        /// </summary>
        public static int Minor
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.Minor;
            }
        }

        /// <summary>
        /// Besitzt den Wert des aktuellen Versionsnummer als Zeichenfolge.
        /// </summary>
        public static string VersionString
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
	}
}
