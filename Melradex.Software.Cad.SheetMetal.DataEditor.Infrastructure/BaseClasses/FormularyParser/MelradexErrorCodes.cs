namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  /// <summary>
  /// Evaluation errors the parser sets; 0 means no error.
  /// </summary>
  internal enum MelradexErrorCodes
  {
    DivisionZero = 1,
    PowZero = 2,
    PowNotABetween = 3,
    NoSheetMetalThickness = 4,
    NoBendRadius = 5,
    NoOffset = 6,
    NoAlpha = 7,
    NoAlphaGrad = 8,
    ExpNotABetween = 9,
    ExpZero = 10,
    LogZero = 11,
    Log10Zero = 12,
  }
}
