using System.Collections.Generic;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  /// <summary>
  /// Parses and evaluates formulas with Parser. The parser keeps its state in static fields, so
  /// one formula is handled at a time.
  /// </summary>
  public class FormularyCalculator : IFormularyEvalulator
  {
    private static readonly object ParserLock = new object();

    // Slack of the comparisons: the angle b comes back from radians a few ulps off the degrees given.
    private const double ComparisonTolerance = 1E-9;

    private static readonly Dictionary<MelradexErrorCodes, string> ErrorMessages = new Dictionary<MelradexErrorCodes, string>
    {
      { MelradexErrorCodes.DivisionZero, "Division by zero." },
      { MelradexErrorCodes.PowZero, "A power gives 0." },
      { MelradexErrorCodes.PowNotABetween, "A power is out of range." },
      { MelradexErrorCodes.NoSheetMetalThickness, "The formula uses the sheet thickness s, but none is given." },
      { MelradexErrorCodes.NoBendRadius, "The formula uses the bend radius r, but none is given." },
      { MelradexErrorCodes.NoOffset, "The formula uses the offset v, but none is given." },
      { MelradexErrorCodes.NoAlpha, "The formula uses the angle w, but none is given." },
      { MelradexErrorCodes.NoAlphaGrad, "The formula uses the angle b, but none is given." },
      { MelradexErrorCodes.ExpNotABetween, "An exponential is out of range." },
      { MelradexErrorCodes.ExpZero, "An exponential gives 0." },
      { MelradexErrorCodes.LogZero, "The logarithm ln needs a value greater than 0." },
      { MelradexErrorCodes.Log10Zero, "The logarithm lg needs a value greater than 0." },
    };

    private FormularyCalculator()
    {
    }

    /// <summary>
    /// The calculator that every caller shares.
    /// </summary>
    public static FormularyCalculator Instance { get; } = new FormularyCalculator();

    /// <summary>
    /// Checks the syntax of a formula; variables need no input.
    /// </summary>
    public bool TryParse(string formula)
    {
      string errorMessage;
      return TryParse(formula, out errorMessage);
    }

    /// <summary>
    /// Checks the syntax of a formula; variables need no input.
    /// </summary>
    public bool TryParse(string formula, out string errorMessage)
    {
      double result;
      return Run(formula, true, null, null, null, null, out result, out errorMessage);
    }

    /// <summary>
    /// Evaluates a formula; the angle is given in degrees, the lengths in mm.
    /// </summary>
    public bool TryEvalulate(string formula, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result)
    {
      string errorMessage;
      return TryEvalulate(formula, radius, inclusiveAngle, thickness, offset, out result, out errorMessage);
    }

    /// <summary>
    /// Evaluates a formula; the angle is given in degrees, the lengths in mm. On failure the
    /// message tells the error.
    /// </summary>
    public bool TryEvalulate(string formula, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result, out string errorMessage)
    {
      return Run(formula, false, radius, inclusiveAngle, thickness, offset, out result, out errorMessage);
    }

    private static bool Run(string formula, bool onlyParsing, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result, out string errorMessage)
    {
      result = 0;
      if (string.IsNullOrWhiteSpace(formula))
      {
        errorMessage = "The formula is empty.";
        return false;
      }

      var scanner = new Scanner(formula);
      bool accepted;
      double? value;
      int errorCode;
      lock (ParserLock)
      {
        accepted = Parser.Parse(scanner, onlyParsing, inclusiveAngle, offset, radius, thickness, ComparisonTolerance);
        value = Parser.Result;
        errorCode = Parser.ErrorCode;
      }

      if (scanner.SyntaxError != null)
        errorMessage = scanner.SyntaxError;
      else if (errorCode != 0)
        errorMessage = ErrorMessages[(MelradexErrorCodes)errorCode];
      else if (!accepted || !value.HasValue)
        errorMessage = "The formula gives no value.";
      else
      {
        result = value.Value;
        errorMessage = string.Empty;
        return true;
      }

      return false;
    }
  }
}
