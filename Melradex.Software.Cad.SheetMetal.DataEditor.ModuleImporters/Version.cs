/*
 * Exposes the running assembly's version through static properties, alongside fixed build
 * constants that are independent of the assembly metadata.
 */
#region using directives
using System;
using System.Reflection;
#endregion

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters
{
	public class Version
	{
		/// <summary>
		/// Reads the assembly metadata on every access, so the value follows the built assembly,
		/// not the constants below.
		/// </summary>
		static public int Major { get { return Assembly.GetExecutingAssembly().GetName().Version.Major; } }
		static public int Minor { get { return Assembly.GetExecutingAssembly().GetName().Version.Minor; } }

		static public string VersionString { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
		/// <summary>
		/// Const values are copied into callers at compile time, so other assemblies keep the old
		/// values until they are rebuilt.
		/// </summary>
		public const int REVISION = 639;
		public const string REVISIONSTR = "639";
		public const string AUTOVERSION = "1.06.39";
		public const string SVNVERSION = "r639-dev";
		public const string DATE = "28.7.2016";
		public const string DAYNUMBER = "16210";

		public const string YEAR = "2016";

		public const int MODIFIED = 0;
	}
}
