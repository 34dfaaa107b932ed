using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  /// <summary>
  /// Angle conversions of the formula language; "Grad" means degrees.
  /// </summary>
  internal static class MelradexMath
  {
    internal static double ConvertToRadian(double degrees)
    {
      return degrees * Math.PI / 180d;
    }

    internal static double ConvertToGrad(double radians)
    {
      return radians * 180d / Math.PI;
    }
  }
}
