/*
 * Checks formula strings with TryParse and computes them with TryEvalulate from nullable radius,
 * inclusive angle, thickness and offset values; the overloads with errorMessage also report why a
 * call failed.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IFormularyEvalulator
    {
        bool TryParse(string formula);
        bool TryParse(string formula, out string errorMessage);
        bool TryEvalulate(string formula, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result);
        bool TryEvalulate(string formula, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result, out string errorMessage);
    }
}
