/*
 * Build constants fixed at compile time, plus static properties that read the running assembly's
 * version on each call.
 */
using System;


namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure
{
  /// <summary>
  /// Inside this namespace the name Version means this class, not System.Version.
  /// </summary>
  public class Version
  {
    public const int REVISION = 643;
    public const string REVISIONSTR = "643";
    public const string AUTOVERSION = "1.06.43";
    public const string SVNVERSION = "r643-dev";
    public const string DATE = "28.7.2016";
    public const string DAYNUMBER = "16210";
    public const string YEAR = "2016";
    public const int MODIFIED = 0;

    /// <summary>
    /// Reads the assembly metadata through reflection, not the constants above.
    /// </summary>
    public static int Major
    {
      get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major; }
    }
    public static int Minor
    {
      get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor; }
    }
    public static string VersionString
    {
      get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();  }
    }
  }
}
