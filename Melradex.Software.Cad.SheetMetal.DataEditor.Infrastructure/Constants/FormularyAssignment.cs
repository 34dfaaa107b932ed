/*
 * Scope a formulary is bound to; Invalid is zero, so an unset value means Invalid.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
  public enum FormularyAssignment
  {
    Invalid,
    General,
    Machine,
    ToolGroupPair,
    Material,
  }
}
