/*
 * Bend angle measuring choices; Default is 0, so an unset field holds it.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
  public enum BendAngleMeasuringMethod
  {
    Default,
    BendAngle,
    InclusiveAngle,
  }
}
