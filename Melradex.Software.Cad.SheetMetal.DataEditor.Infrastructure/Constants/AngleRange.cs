/*
 * Bit flags for angle bounds; each is a power of two, so bounds combine with bitwise OR.
 */
using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
  [Flags]
  public enum AngleRange : long
  {
    None = 0,
    GreaterThan0Degree = 1,
    GreaterThanOrEqualTo0Degree = 2,
    LessThan180Degree = 4,
    LessThanOrEqualTo180Degree = 8,
  }
}
