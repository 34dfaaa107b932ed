/*
 * Unit systems as flags; All is Metric | Imperial = 3, so test for a single system with a bitwise
 * AND, not equality.
 */
using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    [FlagsAttribute]
    public enum UnitSystemFlags
    {
        None = 0                                // 0000000000
        , Metric = 1                            // 0000000001
        , Imperial = 2                          // 0000000010
        , All = Metric | Imperial               // 0000000011
    }
}
