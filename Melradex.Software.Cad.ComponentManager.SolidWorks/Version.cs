/*
 * Reports the running assembly's version numbers, read at run time through reflection, next to a
 * set of fixed build constants.
 */
using System;
using System.Reflection;
   
namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
   public class Version
    {
        public static int Major
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Major; }
        }

        public static int Minor
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Minor; }
        }

        public static String VersionString
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }


        /// <summary>
        /// These are compile-time constants, unlike the properties above, so nothing in this class
        /// keeps them equal to the assembly version that reflection reports.
        /// </summary>
        public const Int32      REVISION    = 379;
        public const String     REVISIONSTR = "379"; 
        public const String     AUTOVERSION = "1.03.79";
        public const String     SVNVERSION  = "r379-dev";
        public const String     DATE        = "6.1.2016";
		public const String     DAYNUMBER   = "16006";
		public const String     YEAR        = "2016";
        public const Int32      MODIFIED    = 0;
    }
}
