using System;
using System.Reflection;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Interface
{
  /// <summary>
  /// The constants are fixed text, while Major, Minor and VersionString read this assembly's
  /// version at run time, so the two can differ.
  /// </summary>
  public class Version
  {
    /// <summary>
    /// Software version
    /// </summary>
    public const int REVISION = 625;
    /// <summary>
    /// Software version
    /// </summary>
    public const string REVISIONSTR = "625";
    /// <summary>
    /// Software version
    /// </summary>
    public const string AUTOVERSION = "1.06.25";
    /// <summary>
    /// Software version
    /// </summary>
    public const string SVNVERSION = "r625-dev";
    /// <summary>
    /// Software version
    /// </summary>
    public const string DATE = "28.7.2016";
    /// <summary>
    /// Software version
    /// </summary>
    public const string DAYNUMBER = "16210";
    /// <summary>
    /// Software version
    /// </summary>
    public const string YEAR = "2016";
    /// <summary>
    /// Software version
    /// </summary>
    public const int MODIFIED = 0;

    public static int Major
    {
      get
      {
        return Assembly.GetExecutingAssembly().GetName().Version.Major;
      }
    }
    public static int Minor
    {
      get
      {
        return Assembly.GetExecutingAssembly().GetName().Version.Minor;
      }
    }
    public static string VersionString
    {
      get
      {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }
    }
  }
}
